/*
 * Provides the About dialog's data and its one close button. The Version property reads the
 * version of the assembly that holds this class, and the two-argument constructor wires the
 * affirmative command and presets the dialog result.
 */
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.DataTypes;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class AboutDialogViewModel : AboutDialogViewModelBase
    {
        public string Version => typeof(AboutDialogViewModel).Assembly.GetName().Version.ToString();

        #region Commands

        #region Affirmative

        public ICommand AffirmativeButtonCommand { get; private set; }

        private void AffirmativeButtonCommand_ExecuteHandler(object parameter)
        {
            RaiseRequestClose();
        }

        private bool AffirmativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion

        #endregion

        #region Constructors

        public AboutDialogViewModel()
        {
        }

        public AboutDialogViewModel(string featureAvailable, string featureNotAvailable) : base(featureAvailable, featureNotAvailable)
        {
            AffirmativeButtonCommand = new RelayCommand(
                AffirmativeButtonCommand_ExecuteHandler,
                AffirmativeButtonCommand_CanExecuteHandler);

            // The execute handler only requests close and never sets Result, so Result is preset
            // here and the dialog always ends as affirmative.
            Result = DialogResult.Affirmative;
        }

        #endregion
    }
}
