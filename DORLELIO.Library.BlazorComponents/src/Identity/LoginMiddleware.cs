/*
 * Handles "/login" and "/logout" before the rest of the pipeline and passes every other request
 * on. A login request names, by a GUID query key, a LoginInfo placed beforehand in the static
 * Logins table; the entry is signed in directly when it holds an ApplicationUser, otherwise by
 * password, and on success it is removed and the browser redirected. Logout signs out and
 * redirects to the static RedirectTo. The static members are shared by all requests.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORLELIO.Library.BlazorComponents.Identity
{
    public class LoginMiddleware
    {
        private readonly RequestDelegate _next;
        public static Action<AuthenticationResult> CallBack { get; set; }
        /// <summary>
        /// Entries are not removed after a failed or two-factor password attempt, so they stay
        /// under the same key.
        /// </summary>
        public static IDictionary<Guid, LoginInfo> Logins { get; private set; } = new ConcurrentDictionary<Guid, LoginInfo>();
        public static string RedirectTo { get; set; }

        public LoginMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context, SignInManager<ApplicationUser> signInMgr)
        {
            try
            {
                if (context.Request.Path == "/login" && context.Request.Query.ContainsKey("key"))
                {
                    // Guid.Parse throws on a malformed key and the indexer throws for an unknown
                    // key; both end in the catch's redirect.
                    Guid key = Guid.Parse(context.Request.Query["key"]);
                    LoginInfo info = Logins[key];
                    // Email is preferred when present, e.g. Email "a@b" with User "a" signs in as
                    // "a@b".
                    string user = string.IsNullOrEmpty(info.Email) ? info.User : info.Email; // First try with email
                    // A preset ApplicationUser is signed in without a password check and without
                    // calling CallBack.
                    if (info.ApplicationUser != null)
                    {
                        Logins.Remove(key);
                        await signInMgr.SignInAsync(info.ApplicationUser, false);
                        Redirect(context, info.RedirectTo);
                    }
                    else
                    {
                        // Not persistent; lockoutOnFailure is true, so failed attempts count
                        // towards lockout.
                        var result = await signInMgr.PasswordSignInAsync(user, info.Password, false, true);
                        // The password is cleared whatever the outcome so it no longer sits in the
                        // shared table.
                        info.Password = null;
                        if (result.Succeeded)
                        {
                            Logins.Remove(key);
                            info.CallBack?.Invoke(new AuthenticationResult { Succeeded = true });
                            Redirect(context, info.RedirectTo);
                        }
                        else
                        {
                            // The entry is kept, and the two-factor page receives its key in the
                            // path.
                            if (result.RequiresTwoFactor) context.Response.Redirect("/loginwith2fa/" + key.ToString());
                            else context.Response.Redirect("/loginfailed");
                        }
                    }
                }
                else if (context.Request.Path == "/logout")
                {
                    await signInMgr.SignOutAsync();
                    // Logout uses the static RedirectTo, not a per-login target.
                    Redirect(context, RedirectTo);
                }
                else
                {
                    await _next.Invoke(context);
                }
            }
            catch (Exception) when (!context.Response.HasStarted)
            {
                // Any failure, including a bad key, redirects instead of returning an error page,
                // unless the response has started: then the redirect would throw, and the error is
                // passed on.
                Redirect(context, RedirectTo);
            }
        }

        /// <summary>
        /// A null or empty target falls back to the site root.
        /// </summary>
        private void Redirect(HttpContext context, string redirectTo)
        {
            context.Response.Redirect(string.IsNullOrEmpty(redirectTo) ? "/" : redirectTo);
        }
    }
}
