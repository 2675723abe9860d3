/*
 * Seeds the identity store with default roles and users through the ASP.NET Core Identity
 * managers. SeedData first makes sure each given role exists, falling back to the admin and user
 * role names. When no users are given, it creates a root super user and uses it as the only user
 * list. It then adds missing roles to given users the store already holds, creates the users it
 * does not hold along with their RoleNames, and calls StaticStorage.Save only if a user was
 * created. The first failed IdentityResult is returned unchanged, and any exception becomes a
 * failed result with code Exception and the exception's message.
 */
using Microsoft.AspNetCore.Identity;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile
{
    public static class IdentityInitializer
    {
        /// <summary>
        /// These are writable public fields, so reassigning them before SeedData changes the
        /// fallback role names and the root account it builds.
        /// </summary>
        public static string AdminRoleName = "ADMIN";

        public static string UserRoleName = "USER";

        public static string RootUserName = "root";

        /// <summary>
        /// Passed to CreateAsync as the root account's password, and only when SeedData builds the
        /// default root user itself.
        /// </summary>
        public static string RootDefaultPassword = "r0oT#0815";

        /// <summary>
        /// Seeds with the defaults only: the admin and user roles plus the root super user.
        /// </summary>
        public static async Task<IdentityResult> SeedData(
            UserManager<ApplicationUser> userManager,
            RoleManager<ApplicationRole> roleManager
        )
        {
            return await SeedData(userManager, roleManager, null, null);
        }

        /// <summary>
        /// Null and empty lists are handled alike and replaced by the defaults. Every given user
        /// needs a UserName and a non-null RoleNames, because both are read for each entry.
        /// </summary>
        public static async Task<IdentityResult> SeedData(
            UserManager<ApplicationUser> userManager,
            RoleManager<ApplicationRole> roleManager,
            IEnumerable<ApplicationUser>? buildInUsers,
            IEnumerable<ApplicationRole>? buildInRoles
        )
        {
            try
            {
                // For example, passing null or an empty list yields two roles, ADMIN and USER, as
                // long as the name fields keep their defaults.
                if (buildInRoles == null || buildInRoles.Any() == false)
                    buildInRoles = new List<ApplicationRole>
                    {
                        new ApplicationRole { Name = AdminRoleName },
                        new ApplicationRole { Name = UserRoleName }
                    };

                IdentityResult rolesCreationResult = await SeedRoles(roleManager, buildInRoles);

                // Users are left alone once a role fails, because the role assignments further
                // down refer to these role names.
                if (rolesCreationResult != null && !rolesCreationResult.Succeeded)
                {
                    return rolesCreationResult;
                }

                if (buildInUsers == null || buildInUsers.Any() == false)
                {
                    // The admin role is carried only in RoleNames; Roles starts empty and Sid is
                    // an empty string.
                    ApplicationUser su = new ApplicationUser()
                    {
                        UserName = RootUserName,
                        Name = RootUserName,
                        Email = RootUserName + "@localhost",
                        Sid = string.Empty,
                        UserType = ApplicationUserType.SuperUser,
                        Roles = new List<Guid>(),
                        RoleNames = new List<string> { AdminRoleName }
                    };

                    // If creating the root fails, seeding ends with that result before any role is
                    // assigned.
                    IdentityResult result = await userManager.CreateAsync(su, RootDefaultPassword);

                    if (result != null && !result.Succeeded)
                    {
                        return result;
                    }

                    // Reusing the root as the user list lets the first loop below assign its
                    // RoleNames once the store finds it by name, and the second loop then skips it
                    // as existing.
                    buildInUsers = new List<ApplicationUser> { su };
                }

                // Given users the store already holds get any RoleNames they still lack; users the
                // store does not hold yet get their roles when created below.
                foreach (ApplicationUser user in buildInUsers)
                {
                    ApplicationUser storedUser = await userManager.FindByNameAsync(user.UserName);
                    if (storedUser == null)
                    {
                        continue;
                    }

                    // Iterating a copy keeps the loop valid even if AddToRoleAsync changes the
                    // RoleNames of storedUser, which can be the same object as user.
                    foreach(string roleName in user.RoleNames.ToList())
                    {
                        // Roles the user already holds are skipped, so no duplicate assignment is
                        // attempted.
                        if (await userManager.IsInRoleAsync(storedUser, roleName))
                        {
                            continue;
                        }

                        IdentityResult userAddedToRoleResult = await userManager.AddToRoleAsync(storedUser, roleName);
                        if (userAddedToRoleResult != null && !userAddedToRoleResult.Succeeded)
                        {
                            return userAddedToRoleResult;
                        }
                    }
                }

                // Set only when this loop creates a user; role assignments made in the loop above
                // leave it false.
                bool changes = false;

                foreach (ApplicationUser user in buildInUsers)
                {
                    ApplicationUser userExists = await userManager.FindByNameAsync(user.UserName);

                    if (userExists == null)
                    {

                        IdentityResult userCreationResult = await userManager.CreateAsync(user, user.PasswordHash);

                        if (!userCreationResult.Succeeded)
                        {
                            return userCreationResult;
                        }

                        changes = true;

                        // Roles are assigned after CreateAsync succeeds, because assigning them
                        // needs the user to be in the store already.
                        var userAddToRolesResult = await userManager.AddToRolesAsync(user, user.RoleNames.ToList());

                        if (!userAddToRolesResult.Succeeded)
                        {
                            return userAddToRolesResult;
                        }
                    }
                }

                if (changes)
                {
                    // A failed save becomes a failed result whose description is the save
                    // exception's message.
                    if (!StaticStorage.Save(out Exception exception))
                    {
                        List<IdentityError> errors = new List<IdentityError>
                        {
                            new IdentityError
                            {
                                Code = "Exception",
                                Description = exception.Message
                            }
                        };
                        return IdentityResult.Failed(errors.ToArray());
                    }
                }

                return IdentityResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception thrown by the managers is returned as a single IdentityError
                // rather than passed on to the caller.
                List<IdentityError> errors = new List<IdentityError>
                {
                    new IdentityError
                    {
                        Code = "Exception",
                        Description = ex.Message
                    }
                };
                return IdentityResult.Failed(errors.ToArray());
            }
        }

        /// <summary>
        /// Creates each listed role that the role manager does not report as existing, and stops at
        /// the first failed creation. It returns Success when every role either already existed or
        /// was created, and turns any exception into one IdentityError with code Exception.
        /// </summary>
        private static async Task<IdentityResult> SeedRoles(
            RoleManager<ApplicationRole> roleManager,
            IEnumerable<ApplicationRole> buildInRoles
        )
        {
            try
            {
                foreach (ApplicationRole role in buildInRoles)
                {
                    bool roleExits = await roleManager.RoleExistsAsync(role.Name);

                    if (!roleExits)
                    {
                        IdentityResult result = await roleManager.CreateAsync(role);

                        if (!result.Succeeded)
                        {
                            return result;
                        }
                    }
                }
                return IdentityResult.Success;
            }
            catch (Exception ex)
            {
                List<IdentityError> errors = new List<IdentityError>
                {
                    new IdentityError
                    {
                        Code = "Exception",
                        Description = ex.Message
                    }
                };
                return IdentityResult.Failed(errors.ToArray());
            }
        }
    }
}
