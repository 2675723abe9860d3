/*
 * Carries an authentication outcome: a success flag, false by default, and an error message.
 */
namespace DORLELIO.Library.BlazorComponents.Identity
{
    public class AuthenticationResult
    {
        public bool Succeeded { get; set; } = false;
        public string ErrorMessage { get; set; }
    }
}
