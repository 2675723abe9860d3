/*
 * Checks Windows credentials against the local machine's account store, a domain, or an LDAP bind,
 * then maps the authenticated principal to an ApplicationUser from the supplied UserManager. A
 * stored entry whose Sid equals the principal's SID wins. Otherwise the first group of the
 * principal whose SID has a stored entry supplies roles, type and authentication type for a newly
 * built ApplicationUser, which this code does not store. Failures surface as plain Exceptions
 * whose messages tell wrong credentials, unknown user and missing authorization apart.
 * FindPrincipals separately searches a domain by partial account name.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Threading.Tasks;

namespace DORLELIO.Library.BlazorComponents.Identity
{
    public class IdentityService : BaseService
    {

        #region Public

        public IdentityService(ILoggerFactory loggerFactory)
            : base(loggerFactory)
        {
        }

        /// <summary>
        /// ValidateCredentials runs to completion on the calling thread before the task is
        /// returned; because the method is async, its exceptions are carried by the returned task.
        /// </summary>
        public async Task<ApplicationUser> ValidateCredentialsAsync(string domain, string user, string password, UserManager<ApplicationUser> userManager, bool useLdap)
        {
            return await Task.FromResult<ApplicationUser>(ValidateCredentials(domain, user, password, userManager, useLdap));
        }

        /// <summary>
        /// Returns a user or throws, never null.
        /// </summary>
        public ApplicationUser ValidateCredentials(string domain, string user, string password, UserManager<ApplicationUser> userManager, bool useLdap)
        {
            if (useLdap)
            {
                return ValidateCredentialsLDAP(domain, user, password, userManager);
            }
            else
            {
                // A null or empty domain selects the local machine's account store, otherwise the
                // named domain.
                using var principalContext = string.IsNullOrEmpty(domain) ? new PrincipalContext(ContextType.Machine) : new PrincipalContext(ContextType.Domain, domain);
                // The machine store is checked with negotiated authentication, while a domain is checked with
                // negotiated, sealed authentication.
                bool result = string.IsNullOrEmpty(domain) ? principalContext.ValidateCredentials(user, password, ContextOptions.Negotiate) : principalContext.ValidateCredentials(user, password, ContextOptions.Negotiate | ContextOptions.Sealing);
                if (!result) throw new Exception("User or password wrong!");
                var userPrincipal = UserPrincipal.FindByIdentity(principalContext, user);
                if (userPrincipal == null) throw new Exception("User not found!");
                // A direct SID match takes precedence over group mapping, so a user-specific entry
                // overrides any group entry.
                var appUser = userManager.Users.FirstOrDefault(u => u.Sid == userPrincipal.Sid.Value);
                if (appUser != null)
                {
                    return appUser;
                }
                else
                {
                    // GetGroups lists only direct memberships; the first group in enumeration
                    // order with a stored entry decides the roles, so with several mapped groups
                    // the result depends on that order.
                    var groups = userPrincipal.GetGroups(userPrincipal.Context);
                    foreach (var groupPrincipal in groups)
                    {
                        var group = userManager.Users.FirstOrDefault(u => u.Sid == groupPrincipal.Sid.Value);
                        if (group != null)
                        {
                            // Identity fields (name, UPN, SID, email) come from the principal,
                            // authorization fields from the group's stored entry.
                            return new ApplicationUser
                            {
                                Name = userPrincipal.Name,
                                UserName = userPrincipal.UserPrincipalName,
                                RoleNames = group.RoleNames,
                                Roles = group.Roles,
                                Sid = userPrincipal.Sid.Value,
                                UserType = group.UserType,
                                AuthenticationType = group.AuthenticationType,
                                Email = userPrincipal.EmailAddress,
                                EmailConfirmed = group.EmailConfirmed
                            };
                        }
                    }
                    // Reached when neither the user nor any of its direct groups has a stored
                    // entry.
                    throw new Exception("User not authorized!");
                }
            }
        }

        /// <summary>
        /// Binding to the directory with the user's own credentials is the password check here; the
        /// later lookup and group mapping mirror the non-LDAP path.
        /// </summary>
        public ApplicationUser ValidateCredentialsLDAP(string domain, string user, string password, UserManager<ApplicationUser> userManager)
        {
            try
            {
                using DirectoryEntry search = new DirectoryEntry("LDAP://" + domain, user, password, AuthenticationTypes.Secure);
                // Reading NativeObject forces the bind, which throws DirectoryServicesCOMException
                // for bad credentials.
                object nativeObject = search.NativeObject;
                {
                    // The lookup context is opened without the user's credentials, so it runs
                    // under the process's identity.
                    using var principalContext = new PrincipalContext(ContextType.Domain, domain);
                    var userPrincipal = UserPrincipal.FindByIdentity(principalContext, user);
                    if (userPrincipal == null) throw new Exception("User not found!");
                    var appUser = userManager.Users.FirstOrDefault(u => u.Sid == userPrincipal.Sid.Value);
                    if (appUser != null)
                    {
                        return appUser;
                    }
                    else
                    {
                        // GetAuthorizationGroups includes nested memberships, unlike GetGroups in
                        // the non-LDAP path, so a user can match through an indirect group here.
                        var groups = userPrincipal.GetAuthorizationGroups();
                        foreach (var groupPrincipal in groups)
                        {
                            var group = userManager.Users.FirstOrDefault(u => u.Sid == groupPrincipal.Sid.Value);
                            if (group != null)
                            {
                                return new ApplicationUser
                                {
                                    Name = userPrincipal.Name,
                                    UserName = userPrincipal.UserPrincipalName,
                                    RoleNames = group.RoleNames,
                                    Roles = group.Roles,
                                    Sid = userPrincipal.Sid.Value,
                                    UserType = group.UserType,
                                    AuthenticationType = group.AuthenticationType,
                                    Email = userPrincipal.EmailAddress,
                                    EmailConfirmed = group.EmailConfirmed
                                };
                            }
                        }
                        throw new Exception("User not authorized!");
                    }
                }
            }
            catch (System.DirectoryServices.DirectoryServicesCOMException)
            {
                // Only directory COM errors are remapped; the "User not found!" and "User not
                // authorized!" exceptions pass through unchanged.
                throw new Exception("User or password wrong!");
            }
        }

        /// <summary>
        /// Exceptions never fault the task: they are caught and returned inside a PrincipalResult
        /// that carries the exception.
        /// </summary>
        public Task<PrincipalResult> FindPrincipals(string domainName, string principalName, bool findGroup)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Without a domain name the context uses the default domain.
                    var principalContext = !string.IsNullOrEmpty(domainName) ? new PrincipalContext(ContextType.Domain, domainName) : new PrincipalContext(ContextType.Domain);
                    // The name is wrapped in wildcards for a contains match, e.g. "ann" becomes
                    // "*ann*"; user searches are limited to enabled accounts, group searches are
                    // not.
                    var principal = !findGroup ? new UserPrincipal(principalContext) { SamAccountName = "*" + principalName + "*", Enabled = true } as Principal : new GroupPrincipal(principalContext) { SamAccountName = "*" + principalName + "*" };
                    // Take(10) caps the result at ten principals.
                    List<Principal> principals = new PrincipalSearcher(principal).FindAll().Take(10).ToList();
                    return new PrincipalResult(principals);
                }
                catch (Exception ex)
                {
                    return new PrincipalResult(true, ex.ToString()) { Exception = ex };
                }
            });
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Chooses the store as ValidateCredentials does; FindByIdentity yields null when no
        /// principal matches.
        /// </summary>
        private Task<UserPrincipal> GetUserPrincipal(string domainName, string principalName)
        {
            return Task.Run(() =>
            {
                var principalContext = string.IsNullOrEmpty(domainName) ? new PrincipalContext(ContextType.Machine) : new PrincipalContext(ContextType.Domain, domainName);
                var userPrincipal = UserPrincipal.FindByIdentity(principalContext, principalName);
                return userPrincipal;
            });
        }


        #endregion Private
    }
}
