using DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

namespace DORLELIO.Library.BlazorComponents.Identity
{
    /// <summary>
    /// Holds a pending login between the form and the /login request that completes it.
    /// </summary>
    public class LoginInfo
    {
        public string Email { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// When set, the user is signed in directly with no password check.
        /// </summary>
        public ApplicationUser ApplicationUser { get; set; }
        /// <summary>
        /// The callback and the redirect target of the login component that started this login.
        /// </summary>
        public System.Action<AuthenticationResult> CallBack { get; set; }
        public string RedirectTo { get; set; }
    }
}
