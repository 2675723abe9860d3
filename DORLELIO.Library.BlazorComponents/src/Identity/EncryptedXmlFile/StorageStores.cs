/*
 * Implements ASP.NET Core Identity's user and role stores directly over the lists that
 * StaticStorage.GetInstance() holds, so UserManager and RoleManager read and change those lists.
 * Both stores find entries by the Guid's string form or by a case-insensitive name, so the
 * uppercased normalized names Identity passes in match the stored spelling without a normalized
 * copy being kept. Each user holds its role membership twice, as role ids and as role names, and
 * the role methods update both lists. AddStorageIdentity registers the two stores with Identity.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;

namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile
{
    /// <summary>
    /// User store over StaticStorage; changes stay in memory until StaticStorage.Save.
    /// </summary>
    public class StorageUserStore : IQueryableUserStore<ApplicationUser>, IUserPasswordStore<ApplicationUser>, IUserRoleStore<ApplicationUser>
    {
        /// <summary>
        /// Fetched anew on every access rather than cached; the write methods lock on this list
        /// object itself.
        /// </summary>
        private static List<ApplicationUser> Users => StaticStorage.GetInstance().Users;
        /// <summary>
        /// Ordinal comparison that ignores case, so a normalized name such as "ADMIN" still matches
        /// a stored "admin".
        /// </summary>
        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Exposes the live list as IQueryable, so queries through UserManager.Users see users
        /// added or removed through this store.
        /// </summary>
        IQueryable<ApplicationUser> IQueryableUserStore<ApplicationUser>.Users => Users.AsQueryable();

        public Task<IdentityResult> CreateAsync(ApplicationUser user, CancellationToken cancellationToken)
        {
            // Appends without checking for an existing Id or user name.
            lock (Users) Users.Add(user);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<IdentityResult> UpdateAsync(ApplicationUser user, CancellationToken cancellationToken)
        {
            lock (Users)
            {
                // The stored user is found by Id; an unknown Id gives a NotFound failure instead
                // of adding the user.
                int i = Users.FindIndex(u => u.Id == user.Id);
                if (i < 0) return Task.FromResult(IdentityResult.Failed(new IdentityError { Code = "NotFound", Description = "User not found" }));
                // the stored hash stays: an edited copy (Administration's grid masks it) changes no password
                user.PasswordHash = Users[i].PasswordHash;
                // The passed instance becomes the stored one, so later changes the caller makes to
                // it act on the storage list directly.
                Users[i] = user;
            }
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<IdentityResult> DeleteAsync(ApplicationUser user, CancellationToken cancellationToken)
        {
            // Removes every entry with that Id and reports success even when none matched.
            lock (Users) Users.RemoveAll(u => u.Id == user.Id);
            return Task.FromResult(IdentityResult.Success);
        }

        /// <summary>
        /// Compares with Guid.ToString(), the lowercase hyphenated form, so an id string in another
        /// format or case finds nothing and yields null.
        /// </summary>
        public Task<ApplicationUser> FindByIdAsync(string userId, CancellationToken cancellationToken) =>
            Task.FromResult(Users.FirstOrDefault(u => u.Id.ToString() == userId));

        /// <summary>
        /// Identity passes the normalized (uppercased) name; the case-insensitive match finds the
        /// user as it is stored.
        /// </summary>
        public Task<ApplicationUser> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken) =>
            Task.FromResult(Users.FirstOrDefault(u => Same(u.UserName, normalizedUserName)));

        public Task<string> GetUserIdAsync(ApplicationUser user, CancellationToken cancellationToken) => Task.FromResult(user.Id.ToString());
        public Task<string> GetUserNameAsync(ApplicationUser user, CancellationToken cancellationToken) => Task.FromResult(user.UserName);
        public Task SetUserNameAsync(ApplicationUser user, string userName, CancellationToken cancellationToken) { user.UserName = userName; return Task.CompletedTask; }
        /// <summary>
        /// The normalized name is derived from UserName on every call, which is why
        /// SetNormalizedUserNameAsync can discard its argument.
        /// </summary>
        public Task<string> GetNormalizedUserNameAsync(ApplicationUser user, CancellationToken cancellationToken) => Task.FromResult(user.UserName?.ToUpperInvariant());
        public Task SetNormalizedUserNameAsync(ApplicationUser user, string normalizedName, CancellationToken cancellationToken) => Task.CompletedTask;

        public Task SetPasswordHashAsync(ApplicationUser user, string passwordHash, CancellationToken cancellationToken)
        {
            // the password's own path: the stored user takes the new hash too
            user.PasswordHash = passwordHash;
            // The passed user may be a separate copy of the stored one, so the stored entry is
            // patched as well; a user not yet in the list gets the hash only on the passed object.
            lock (Users)
            {
                ApplicationUser stored = Users.FirstOrDefault(u => u.Id == user.Id);
                if (stored != null) stored.PasswordHash = passwordHash;
            }
            return Task.CompletedTask;
        }
        public Task<string> GetPasswordHashAsync(ApplicationUser user, CancellationToken cancellationToken) => Task.FromResult(user.PasswordHash);
        /// <summary>
        /// A null or empty hash counts as no password.
        /// </summary>
        public Task<bool> HasPasswordAsync(ApplicationUser user, CancellationToken cancellationToken) => Task.FromResult(!string.IsNullOrEmpty(user.PasswordHash));

        public Task AddToRoleAsync(ApplicationUser user, string roleName, CancellationToken cancellationToken)
        {
            // An unknown role name throws instead of returning a failed result; the name lookup
            // ignores case.
            ApplicationRole role = StaticStorage.GetInstance().Roles.FirstOrDefault(r => Same(r.Name, roleName))
                ?? throw new InvalidOperationException("Role " + roleName + " not found");
            // Both lists are guarded against duplicates, so adding the same role twice leaves one
            // id and one name.
            if (!user.Roles.Contains(role.Id)) user.Roles.Add(role.Id);
            if (!user.RoleNames.Any(n => Same(n, role.Name))) user.RoleNames.Add(role.Name);
            return Task.CompletedTask;
        }

        public Task RemoveFromRoleAsync(ApplicationUser user, string roleName, CancellationToken cancellationToken)
        {
            ApplicationRole role = StaticStorage.GetInstance().Roles.FirstOrDefault(r => Same(r.Name, roleName));
            // Even when the role no longer exists in storage, its name is still removed from
            // RoleNames, so a leftover name can be cleared.
            if (role != null) user.Roles.Remove(role.Id);
            user.RoleNames.RemoveAll(n => Same(n, roleName));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Answers from RoleNames only and returns a copy, so the caller cannot change the user's
        /// list through the result.
        /// </summary>
        public Task<IList<string>> GetRolesAsync(ApplicationUser user, CancellationToken cancellationToken) =>
            Task.FromResult<IList<string>>(user.RoleNames.ToList());

        /// <summary>
        /// Unlike GetRolesAsync, this checks ids: the name must belong to an existing role whose Id
        /// is in user.Roles, so a RoleNames entry alone does not count.
        /// </summary>
        public Task<bool> IsInRoleAsync(ApplicationUser user, string roleName, CancellationToken cancellationToken) =>
            Task.FromResult(StaticStorage.GetInstance().Roles.Any(r => Same(r.Name, roleName) && user.Roles.Contains(r.Id)));

        /// <summary>
        /// Matches on RoleNames, the same source that GetRolesAsync uses.
        /// </summary>
        public async Task<IList<ApplicationUser>> GetUsersInRoleAsync(string roleName, CancellationToken cancellationToken) =>
            Users.Where(u => u.RoleNames.Any(n => Same(n, roleName))).ToList();

        public void Dispose() { }
    }

    /// <summary>
    /// Role store over StaticStorage.
    /// </summary>
    public class StorageRoleStore : IRoleStore<ApplicationRole>
    {
        /// <summary>
        /// Fetched from StaticStorage on every access; the write methods lock on this list.
        /// </summary>
        private static List<ApplicationRole> Roles => StaticStorage.GetInstance().Roles;

        public Task<IdentityResult> CreateAsync(ApplicationRole role, CancellationToken cancellationToken)
        {
            lock (Roles) Roles.Add(role);
            return Task.FromResult(IdentityResult.Success);
        }

        /// <summary>
        /// Reports success without touching storage; a role obtained through FindByIdAsync or
        /// FindByNameAsync is the stored object, so changes to it are already in the list.
        /// </summary>
        public Task<IdentityResult> UpdateAsync(ApplicationRole role, CancellationToken cancellationToken) => Task.FromResult(IdentityResult.Success);

        public Task<IdentityResult> DeleteAsync(ApplicationRole role, CancellationToken cancellationToken)
        {
            lock (Roles) Roles.RemoveAll(r => r.Id == role.Id);
            return Task.FromResult(IdentityResult.Success);
        }

        public Task<string> GetRoleIdAsync(ApplicationRole role, CancellationToken cancellationToken) => Task.FromResult(role.Id.ToString());
        public Task<string> GetRoleNameAsync(ApplicationRole role, CancellationToken cancellationToken) => Task.FromResult(role.Name);
        public Task SetRoleNameAsync(ApplicationRole role, string roleName, CancellationToken cancellationToken) { role.Name = roleName; return Task.CompletedTask; }
        public Task<string> GetNormalizedRoleNameAsync(ApplicationRole role, CancellationToken cancellationToken) => Task.FromResult(role.Name?.ToUpperInvariant());
        public Task SetNormalizedRoleNameAsync(ApplicationRole role, string normalizedName, CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Same Guid string match as the user store: only the lowercase hyphenated form finds the
        /// role.
        /// </summary>
        public Task<ApplicationRole> FindByIdAsync(string roleId, CancellationToken cancellationToken) =>
            Task.FromResult(Roles.FirstOrDefault(r => r.Id.ToString() == roleId));

        /// <summary>
        /// Identity passes the uppercased normalized name; the case-insensitive comparison finds
        /// the stored role.
        /// </summary>
        public Task<ApplicationRole> FindByNameAsync(string normalizedRoleName, CancellationToken cancellationToken) =>
            Task.FromResult(Roles.FirstOrDefault(r => string.Equals(r.Name, normalizedRoleName, StringComparison.OrdinalIgnoreCase)));

        public void Dispose() { }
    }

    public static class StorageIdentityExtensions
    {
        /// <summary>
        /// Registers Identity over the encrypted XML storage file and the IdentityService.
        /// </summary>
        public static IdentityBuilder AddStorageIdentity(this IServiceCollection services)
        {
            // IdentityService is registered per scope alongside the stores; AddIdentity also sets
            // up Identity's cookie authentication, which Startup then adjusts with
            // ConfigureApplicationCookie.
            services.AddScoped<IdentityService>();
            return services.AddIdentity<ApplicationUser, ApplicationRole>()
                .AddUserStore<StorageUserStore>()
                .AddRoleStore<StorageRoleStore>()
                .AddDefaultTokenProviders();
        }
    }
}
