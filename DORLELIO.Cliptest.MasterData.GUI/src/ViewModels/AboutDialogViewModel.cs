/*
 * Supplies an about dialog with the version of the assembly that defines this class and a confirm
 * command whose only action is to ask the dialog to close.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class AboutDialogViewModel : AboutDialogViewModelBase
    {
        private ICommand _affirmativeButtonCommand;


        /// <summary>
        /// Read again on each access from the assembly that defines this class and formatted by
        /// Version.ToString, for example 1.0.0.0.
        /// </summary>
        public string Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Assembly.GetAssembly(typeof(AboutDialogViewModel)).GetName()
                    .Version.ToString();
            }
        }


        public ICommand AffirmativeButtonCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _affirmativeButtonCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _affirmativeButtonCommand = value;
        }


        /// <summary>
        /// Requests closing without setting any dialog result, and CanExecuteAffirmativeButton
        /// keeps the button enabled at all times.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteAffirmativeButton(object _)
        {
            RaiseRequestClose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteAffirmativeButton(object _)
        {
            return true;
        }
    }
}
