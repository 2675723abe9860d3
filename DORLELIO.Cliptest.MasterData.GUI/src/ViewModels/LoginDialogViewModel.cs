using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>The login dialog: the password typed; closing it asks LoginViewModel to check it.</summary>
    public class LoginDialogViewModel : DialogViewModelBase
    {
        public string PasswordInput { get; set; }
    }
}
