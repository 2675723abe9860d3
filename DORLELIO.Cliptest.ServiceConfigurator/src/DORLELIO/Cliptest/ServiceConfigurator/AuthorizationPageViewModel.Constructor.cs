// Written for the build (missing from the first commit): the constructor that gives the gate its password and command.
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

namespace DORLELIO.Cliptest.ServiceConfigurator
{
    internal partial class AuthorizationPageViewModel
    {
        public AuthorizationPageViewModel(string plainPassword)
        {
            PlainPassword = plainPassword;
            LoadFileCommand = new RelayCommand(LoadFile, CanLoadFile);
        }
    }
}
