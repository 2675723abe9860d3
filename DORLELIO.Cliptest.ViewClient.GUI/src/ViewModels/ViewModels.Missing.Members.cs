/*
 * Supplies two dashboard panes and small additions to several view models. One pane turns the
 * board status of the current test into start and stop animation events; the other fills a grid
 * with the test's clips, filtered by the enabled clip states. Both panes refresh from the test
 * carried by their TestStarted, TestChanged and TestFinished overrides. MainViewModel's additions
 * set the connection state and drop a timed-out user interaction request before the next pending
 * one is shown. The printing confirmation's constructor takes its scanner setup from
 * SettingsViewModel and subscribes to service responses.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using System.Windows.Data;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using Telerik.Windows.Controls;

// Members that 002's callers use and the first commit lacks, written from those callers.
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>Dashboard pane that plays the clip test / empty test animation of the board (AnimationView).</summary>
    public class AnimationViewModel : DashboardViewModelBase
    {
        /// <summary>
        /// This is null when the settings passed in are not AnimationControlSettings, and Save then
        /// falls through to the next source.
        /// </summary>
        private readonly AnimationControlSettings _settings;
        private AnimationConfigurationViewModel _configurationModel;

        public AnimationViewModel(DashboardControlSettingsBase settings, Visibility headerVisibility, DisplaySettingsViewModel display) : base(settings)
        {
            HeaderVisibility = headerVisibility;
            _settings = settings as AnimationControlSettings;
        }

        // the colour settings dialog the dashboard opens when the panel is added; its values are what the panel saves
        public override DockConfigurationViewModelBase ConfigurationModel
        {
            get
            {
                // The dialog model is built once, from _settings, on the first read and then
                // cached. Later reads return the same instance, so values edited in the dialog are
                // still there when Save reads them.
                if (_configurationModel != null) return _configurationModel;
                _configurationModel = new AnimationConfigurationViewModel { Type = Type };
                _configurationModel.Update(_settings);
                return _configurationModel;
            }
        }

        /// <summary>
        /// Save takes the dialog's values once the dialog has been opened, otherwise the settings
        /// the pane was built with, and base.Save() only if both are missing. For example, a pane
        /// never configured and built with a non-animation settings object falls back to
        /// base.Save().
        /// </summary>
        public override DashboardControlSettingsBase Save() => (DashboardControlSettingsBase)_configurationModel?.Save(Id) ?? _settings ?? base.Save();

        public Visibility HeaderVisibility { get; }
        public BoardStatus LastBoardStatus { get; private set; }

        public event EventHandler StartCliptestAnimation;
        public event EventHandler StopCliptestAnimation;
        public event EventHandler StartEmptytestAnimation;
        public event EventHandler StopEmptytestAnimation;

        /// <summary>
        /// LastBoardStatus is stored before any event is raised, so handlers see the new status.
        /// Only the non-running statuses stop the animations, and they stop both. Going straight
        /// from ClipTestRunning to EmptyTestRunning starts the empty test animation but sends no
        /// stop for the clip test one.
        /// </summary>
        public void UpdateBoardStatus(BoardStatus status)
        {
            LastBoardStatus = status;
            switch (status)
            {
                case BoardStatus.ClipTestRunning: StartCliptestAnimation?.Invoke(this, EventArgs.Empty); break;
                case BoardStatus.EmptyTestRunning: StartEmptytestAnimation?.Invoke(this, EventArgs.Empty); break;
                default:
                    StopCliptestAnimation?.Invoke(this, EventArgs.Empty);
                    StopEmptytestAnimation?.Invoke(this, EventArgs.Empty);
                    break;
            }
        }

        public override void TestStarted(object sender, TestChangedEventArgs e) => UpdateBoardStatus(e.Test.BoardStatus);
        /// <summary>
        /// Only TestChanged checks for a null test. The started and finished handlers read
        /// e.Test.BoardStatus directly.
        /// </summary>
        public override void TestChanged(object sender, TestChangedEventArgs e) { if (e.Test != null) UpdateBoardStatus(e.Test.BoardStatus); }
        public override void TestFinished(object sender, TestChangedEventArgs e) => UpdateBoardStatus(e.Test.BoardStatus);
        protected override void Dispose(bool disposing) { }
    }

    /// <summary>Dashboard pane listing the clips of the enabled states in the configured columns (GridLayoutView).</summary>
    public class GridLayoutViewModel : DashboardViewModelBase
    {
        private readonly GridLayoutControlSettings _settings;

        public GridLayoutViewModel(DashboardControlSettingsBase settings) : base(settings)
        {
            // Unlike the animation pane, this pane replaces a missing or mismatched settings
            // object with defaults, so _settings is never null.
            _settings = settings as GridLayoutControlSettings ?? new GridLayoutControlSettings();
        }

        public RadGridView Grid { get; set; }

        /// <summary>
        /// Grid must be set before this is called. Turning off AutoGenerateColumns and clearing the
        /// columns stops generated or earlier columns from mixing in. Only visible columns are
        /// added, in Index order, each bound to the property named by column.Name.
        /// </summary>
        public void ConfigureColumns()
        {
            Grid.AutoGenerateColumns = false;
            Grid.Columns.Clear();
            foreach (var column in _settings.FilterGridColumns.Where(c => c.IsVisible).OrderBy(c => c.Index))
            {
                Grid.Columns.Add(new GridViewDataColumn { Header = column.Name.ToString(), DataMemberBinding = new Binding(column.Name.ToString()) });
            }
        }

        /// <summary>
        /// An empty EnabledClipStates means no filter, so every clip is shown. Otherwise only clips
        /// whose TestState is listed are shown. ToList gives the grid a snapshot that is refreshed
        /// on the next test notification. Nothing happens while Grid is unset or the test is null.
        /// </summary>
        private void ShowClips(CliptestViewModel test)
        {
            if (Grid != null && test != null)
                Grid.ItemsSource = test.Clips.Where(c => !_settings.EnabledClipStates.Any() || _settings.EnabledClipStates.Contains(c.TestState)).ToList();
        }

        public override void TestStarted(object sender, TestChangedEventArgs e) => ShowClips(e.Test);
        public override void TestChanged(object sender, TestChangedEventArgs e) => ShowClips(e.Test);
        public override void TestFinished(object sender, TestChangedEventArgs e) => ShowClips(e.Test);
        protected override void Dispose(bool disposing) { }
    }

    public partial class DashboardOperatorWindowViewModel
    {
        public event EventHandler<TestChangedEventArgs> CurrentTestCompleted;

        private void ShowClearWindow()
        {
            // The confirm text is looked up by this method's name. The callback ignores its
            // argument and clears the layout.
            var confirm = new ConfirmDialogViewModel(string.Empty, LocalizeManager.Instance[nameof(ShowClearWindow)], true);
            DialogManager.ShowDialog(confirm, OwningWindow, _ => ClearLayout(), null, DialogSize.Small);
        }
    }

    internal static class Technical
    {
        /// <summary>
        /// The constant equals its own name, so the id string follows the identifier if it is
        /// renamed.
        /// </summary>
        public const string BARCODE_PROCESSOR_ID = nameof(BARCODE_PROCESSOR_ID);
    }

    internal static class ClipTestViewClientViewModel
    {
        // no default layout is shipped: loading it fails (logged) and the grid keeps the layout of its xaml
        public static string DefaultListViewSettings => null;
    }

    public partial class MainViewModel
    {
        private void OnAccessDeniedDialogClosed(ConfirmDialogViewModel dialog) => Logger.Log(LogLevels.Info, $"Access denied ({dialog.Source})");

        /// <summary>
        /// Results map only to Connected or Disconnected. The Online state is set by SetOnline.
        /// </summary>
        private void OnResultSucceeded() => CurrentConnectionState = ConnectionState.Connected;

        private void OnResultFailed() => CurrentConnectionState = ConnectionState.Disconnected;

        // an unanswered request is dropped from the buffer; the next one is shown
        private void MessageTimeout(UserInteractionMessage message)
        {
            // ShowNextUserInteractionMessage takes the buffered request with the earliest
            // RequestedAt. The expired request is removed first so that the call below does not
            // pick it again.
            serverMessageBuffer.Remove(message);
            Logger.Log(LogLevels.Debug, $"Request for '{message.Action}' requested at {message.RequestedAt} timed out");
            ShowPendingUserInteractionMessages();
        }
    }

    public partial class ScanCodeConfigurationViewModel
    {
        public bool EventForLeftShift { get; set; }
    }

    public partial class UserInteractionViewModel
    {
        private const string NotAcknowledgedCommentSuffix = ": not acknowledged";
    }

    public partial class SettingsViewModel
    {
        public bool CloseSubscribesToClipboard { get; set; }
    }

    public partial class ConfirmPrintingViewModel
    {
        /// <summary>
        /// The first enabled scanner becomes the active setting, or null if none is enabled. Every
        /// scanner's non-empty escape sequence, whether that scanner is enabled or not, becomes a
        /// line terminator. The constructor also attaches OnDataReceived to
        /// Communication.ResponseReceived.
        /// </summary>
        public ConfirmPrintingViewModel(string checkValue, Guid printoutId, bool authorizedReprintOnly, bool cancelEnabled, OperatorGroups? group, SettingsViewModel settings)
        {
            d_CheckValue = checkValue;
            d_PrintoutId = printoutId;
            d_AuthorizedReprintOnly = authorizedReprintOnly;
            d_CancelEnabled = cancelEnabled;
            d_Setting = settings.Scanners.Elements.FirstOrDefault(s => s.IsEnabled);
            d_LineTerminators = settings.Scanners.Elements.Select(s => s.EscapeSequence).Where(e => !string.IsNullOrEmpty(e)).ToList();
            d_Config = settings.ScanCodeSettings.Save();
            HandleUserChanged(group);
            ReprintButtonCommand = new RelayCommand(ExecuteReprint, CanExecuteReprint);
            NegativeButtonCommand = new RelayCommand(ExecuteNegative, CanExecuteNegative);
            Communication.ResponseReceived += OnDataReceived;
        }
    }

    public static class DialogScheduleExtensions
    {
        // the pending request a dialog answers is the one of its action
        public static bool DoOnSchedule(this ConfirmDialogViewModel dialog, UserInteractionMessage message) => message.Action == dialog.Action;
        public static bool DoOnSchedule(this InputDialogViewModel dialog, UserInteractionMessage message) => message.Action == dialog.Action;

        /// <summary>
        /// This C# extension block adds a static Inactive member to OperatorStateViewModel. Every
        /// read returns the one shared instance built with true.
        /// </summary>
        extension(OperatorStateViewModel)
        {
            public static OperatorStateViewModel Inactive => InactiveState;
        }

        private static readonly OperatorStateViewModel InactiveState = new OperatorStateViewModel(true);
    }

    // Stand-in for the Citrix HDX clipboard switch of the host: nothing to switch here.
    internal static class ClipboardAccess
    {
        /// <summary>
        /// This only writes the requested state to the log at debug level.
        /// </summary>
        public static void SetHDX(bool enabled) => Logger.Log(LogLevels.Debug, $"HDX clipboard {(enabled ? "on" : "off")}");
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators
{
    public abstract partial class OperatorWindowViewModelBase
    {
        // server messages are shown in every window
        public bool CommunicationActive { get; set; } = true;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public abstract partial class DockConfigurationViewModelBase
    {
        /// <summary>
        /// Configuration dialogs show their header unless a caller sets this otherwise.
        /// </summary>
        public Visibility HeaderVisibility { get; set; } = Visibility.Visible;
    }
}
