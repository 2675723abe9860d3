using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{

    /// <summary>
    /// MVVM view model class of the main view
    /// </summary>
    public partial class MainViewModel : PageViewModelBase
    {
        /// <summary>
        /// Starts the supervisor login process for the source of the given dialog.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSupervisorLoginFromDialog(ConfirmDialogViewModel dialog)
        {
            // The group is fixed to Supervisor here while the login source comes from the dialog
            // itself, so the sign-in is attributed to whatever raised the confirmation rather than
            // to this view.
            StartLoginProcess(OperatorGroups.Supervisor, dialog.Source);
        }

        /// <summary>
        /// Starts the supervisor login process from the application menu.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSupervisorLoginFromMenu()
        {
            // Same supervisor group as the dialog path; only the source differs, marking the
            // request as coming from the application menu.
            StartLoginProcess(OperatorGroups.Supervisor,
                LoginDialogSources.ApplicationMenu);
        }

        /// <summary>
        /// Starts the operator login process from the application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartOperatorLoginFromApplication()
        {
            // Ordinary operators use this path, tagged with the application as source since no
            // user action started it.
            StartLoginProcess(OperatorGroups.Operator,
                LoginDialogSources.Application);
        }
    }
}
