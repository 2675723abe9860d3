/*
 * Base class for services that need a logger named after the concrete subclass and, optionally,
 * the sign-in manager used to read the current user's name.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

namespace DORLELIO.Library.BlazorComponents.Identity
{
    public class BaseService
    {


        protected readonly ILogger Logger;
        protected readonly SignInManager<ApplicationUser> SignInManager;



        /// <summary>
        /// This is null when the logger-only constructor was used, or when there is no context,
        /// user or identity.
        /// </summary>
        protected string UserName => SignInManager?.Context?.User?.Identity?.Name;

        public BaseService(ILoggerFactory loggerFactory)
        {
            Logger = loggerFactory.CreateLogger(GetType().Name);
        }

        public BaseService(SignInManager<ApplicationUser> signInManager, ILoggerFactory loggerFactory)
        {
            SignInManager = signInManager;
            Logger = loggerFactory.CreateLogger(GetType().Name);
        }

    }
}
