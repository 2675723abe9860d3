/*
 * Holds a file path for a web dashboard control. ExecuteSelectPath lets the user pick an HTML or
 * image file through a Windows Forms open-file dialog and writes the choice into Path. The Path
 * setter raises PropertyChanged only on an actual change. Save wraps Path, the base Type and an id
 * into WebControlSettings, and Update copies Path and Type back.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    /// <summary>
    ///  Kind of view model for WebConfigControl.
    /// </summary>
    public partial class WebConfigurationViewModel : DockConfigurationViewModelBase
    {
        #region Private members

        private string path;

        /// <summary>
        /// Hidden from the debugger's variable windows, but the value is still readable through
        /// SelectPathCommand.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand selectPathCommand;

        #endregion

        #region Public properties

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                if (value == path)
                {
                    return;
                }

                path = value;
                RaisePropertyChanged(nameof(Path));
            }
        }

        public ICommand SelectPathCommand
        {
            get
            { return selectPathCommand; }

            // Only this class can replace the command, and replacing it raises no change
            // notification.
            private set
            {
                selectPathCommand = value;
            }
        }

        #endregion

        #region Private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteSelectPath(object _)
        {
            // The dialog starts from the current Path. CheckFileExists refuses names of files that
            // do not exist, and RestoreDirectory restores the process's current directory
            // afterwards.
            var od = new OpenFileDialog
            {
                InitialDirectory = Path,
                CheckFileExists = true,
                RestoreDirectory = true,
                FilterIndex = 7,
                Filter = @"All Supported files|*.htm;*.html;*.jpg;*.jpeg;*.png;*.bmp|Html files (*.htm, *.html)|*.htm;*.html|Image files (*.jpg, *.jpeg, *.png, *bmp)|*.jpg;*.jpeg;*.png;*bmp"
            };

            // Cancelling or closing the dialog leaves Path unchanged.
            if (od.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            Path = od.FileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteSelectPath(object _)
        {
            // Selection is never disabled.
            return true;
        }

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WebControlSettings Save(Guid id)
        {
            // Only Type, Path and the id go into the saved settings.
            return new WebControlSettings(Type, Path) { Id = id };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(WebControlSettings configuration)
        {
            // A null configuration is logged and skipped, and Path and Type keep their values.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, @"Configuration cannot be null.", LogDestination.None);
                return;
            }

            Path = configuration.Path;
            Type = configuration.ControlType;
        }

        #endregion
    }
}
