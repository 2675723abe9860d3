using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.ClientSettings;
using System.Collections.ObjectModel;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// Offers bindings to display settings.
    /// </summary>
    public partial class DisplaySettingsViewModel : PageViewModelBase
    {
        private ObservableCollection<ClipStateStyleViewModel> stateStyles;

        private ClipStateStyleViewModel selectedStateStyle;

        private double headerFontSize;

        private double clipAnimationSize;

        private bool hasDefaultValues;

        private bool isFilteringAllowed;

        private int desktopAlertDuration;

        private int visuRefreshInterval;

        private bool disableClipUpdatesInLiveMode;

        private bool disableTestSyncCheck;

        private bool showScanReceivedInformation;

        private AlertStyleViewModel popupInfoStyle;

        private AlertStyleViewModel popupErrorStyle;

        /// <summary>
        /// The value which is the equality tolerance for double values.
        /// </summary>
        private const double DOUBLE_EQUALITY_TOLERANCE = 1.53E-06;

        /// <summary>
        /// Gets the clip state styles for the clipstates okay, missing, and needless.
        /// </summary>
        public ObservableCollection<ClipStateStyleViewModel> StateStyles
        {
            get
            {
                return this.stateStyles;
            }
            set
            {
                // Reference comparison: assigning the same collection raises no notification,
                // while a different collection with equal content does.
                if (this.stateStyles == value)
                    return;
                this.stateStyles = value;
                // Changing the style collection does not mark the settings as changed.
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected state style.
        /// </summary>
        public ClipStateStyleViewModel SelectedStateStyle
        {
            get
            {
                return this.selectedStateStyle;
            }
            set
            {
                // Reference comparison; the selection is view state only and does not mark the
                // settings as changed.
                if (this.selectedStateStyle == value)
                    return;
                this.selectedStateStyle = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the shared style for the clip marker-label "OK"->"Okay".
        /// </summary>
        public static ClipStateStyleViewModel SharedOk { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the shared style for okay clip groups.
        /// </summary>
        public static ClipStateStyleViewModel SharedGroupOk { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the shared style for the clip marker-label "MISSING"->"Missing".
        /// </summary>
        public static ClipStateStyleViewModel SharedMissing { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the shared style for the clip marker-label "NEEDLESS"->"Needless".
        /// </summary>
        public static ClipStateStyleViewModel SharedNeedless { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the shared style for the clip marker-label "NOCONFIG"->"Unconfigured".
        /// </summary>
        public static ClipStateStyleViewModel SharedUnconfigured { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets or sets the value for the font size of the header in clip markers.
        /// </summary>
        public double HeaderFontSize
        {
            get
            {
                return this.headerFontSize;
            }
            set
            {
                // Compared with a tolerance, since a bound double can come back from the view with
                // small rounding differences.
                if (DoubleEquals(value, this.headerFontSize))
                    return;
                this.headerFontSize = value;
                this.RaisePropertyChanged();
                // Only this setter and IsFilteringAllowed mark the settings as changed; the other
                // setters raise PropertyChanged only.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the value for the size that clips marker boxes enlarge to when new clips arrive.
        /// </summary>
        public double ClipAnimationSize
        {
            get
            {
                return this.clipAnimationSize;
            }
            set
            {
                if (DoubleEquals(value, this.clipAnimationSize))
                    return;
                this.clipAnimationSize = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has the default values.
        /// </summary>
        public bool HasDefaultValues
        {
            get
            {
                return this.hasDefaultValues;
            }
            set
            {
                // Plain flag for the view; changing it does not mark the settings as changed.
                if (value == this.hasDefaultValues)
                    return;
                this.hasDefaultValues = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether to allow filtering in spreadsheet-like control.
        /// </summary>
        public bool IsFilteringAllowed
        {
            get
            {
                return this.isFilteringAllowed;
            }
            set
            {
                if (value == this.isFilteringAllowed)
                    return;
                this.isFilteringAllowed = value;
                this.RaisePropertyChanged();
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets the duration of desktop alerts.
        /// </summary>
        public int DesktopAlertDuration
        {
            get
            {
                return this.desktopAlertDuration;
            }
            set
            {
                // Setting the same value raises no notification. Unlike the header font size, this
                // does not mark the settings as changed.
                if (value == this.desktopAlertDuration)
                    return;
                this.desktopAlertDuration = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the visualization refresh interval.
        /// </summary>
        public int VisuRefreshInterval
        {
            get
            {
                return this.visuRefreshInterval;
            }
            set
            {
                // Setting the same value raises no notification; no range is enforced here, so
                // zero or negative values are stored as given.
                if (value == this.visuRefreshInterval)
                    return;
                this.visuRefreshInterval = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value whether to disable clip updates in live mode.
        /// </summary>
        public bool DisableClipUpdatesInLiveMode
        {
            get
            {
                return this.disableClipUpdatesInLiveMode;
            }
            set
            {
                if (value == this.disableClipUpdatesInLiveMode)
                    return;
                this.disableClipUpdatesInLiveMode = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value whether to disable the sync check when starting a new test.
        /// </summary>
        public bool DisableTestSyncCheck
        {
            get
            {
                return this.disableTestSyncCheck;
            }
            set
            {
                if (value == this.disableTestSyncCheck)
                    return;
                this.disableTestSyncCheck = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value whether to show scan received information to the user.
        /// </summary>
        public bool ShowScanReceivedInformation
        {
            get
            {
                return this.showScanReceivedInformation;
            }
            set
            {
                if (value == this.showScanReceivedInformation)
                    return;
                this.showScanReceivedInformation = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style for information popup alert.
        /// </summary>
        public AlertStyleViewModel PopupInfoStyle
        {
            get
            {
                return this.popupInfoStyle;
            }
            set
            {
                // Reference comparison: the replaced style object is not updated in place, while
                // Update changes the existing object's content instead.
                if (this.popupInfoStyle == value)
                    return;
                this.popupInfoStyle = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the style for error popup alert.
        /// </summary>
        public AlertStyleViewModel PopupErrorStyle
        {
            get
            {
                return this.popupErrorStyle;
            }
            set
            {
                if (this.popupErrorStyle == value)
                    return;
                this.popupErrorStyle = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Packs the current settings into a settings object.
        /// </summary>
        /// <returns>Display settings packed in DisplaySettings type.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisplaySettings Save()
        {
            // The five clip styles are read from the static shared instances, not from instance
            // fields, so every DisplaySettingsViewModel saves the same styles. Each of them, and
            // both popup styles, must be non-null here.
            var retVal = new DisplaySettings()
            {
                OkStyle = SharedOk.CliptestStyle.Save(),
                OkStyleUseDifferentStyles = SharedOk.UseDifferentStyles,
                OkStyleEmptytest = SharedOk.EmptytestStyle.Save(),
                MissingStyle = SharedMissing.CliptestStyle.Save(),
                MissingStyleUseDifferentStyles = SharedMissing.UseDifferentStyles,
                MissingStyleEmptytest = SharedMissing.EmptytestStyle.Save(),
                NeedlessStyle = SharedNeedless.CliptestStyle.Save(),
                NeedlessStyleUseDifferentStyles = SharedNeedless.UseDifferentStyles,
                NeedlessStyleEmptytest = SharedNeedless.EmptytestStyle.Save(),
                UnconfiguredStyle = SharedUnconfigured.CliptestStyle.Save(),
                UnconfiguredStyleUseDifferentStyles = SharedUnconfigured.UseDifferentStyles,
                UnconfiguredStyleEmptytest = SharedUnconfigured.EmptytestStyle.Save(),
                GroupOkStyle = SharedGroupOk.CliptestStyle.Save(),
                GroupOkStyleUseDifferentStyles = SharedGroupOk.UseDifferentStyles,
                GroupOkStyleEmptytest = SharedGroupOk.EmptytestStyle.Save(),
                HeaderFontSize = this.HeaderFontSize,
                ClipAnimationSize = this.ClipAnimationSize,
                IsFilteringAllowed = this.IsFilteringAllowed,
                DesktopAlertDuration = this.DesktopAlertDuration,
                VisuRefreshInterval = this.VisuRefreshInterval,
                DisableClipUpdatesInLiveMode = this.DisableClipUpdatesInLiveMode,
                DisableTestSyncCheck = this.DisableTestSyncCheck,
                ShowScanReceivedInformation = this.ShowScanReceivedInformation,
                AlertErrorStyle = this.PopupErrorStyle.Save(),
                AlertInfoStyle = this.PopupInfoStyle.Save(),
            };

            // Logged only after the settings object is fully built, so a failure in any Save call
            // leaves no log entry.
            Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Info, "DisplaySettings returned", LogDestination.File);

            return retVal;
        }

        /// <summary>
        /// Updates the view-model from the given settings.
        /// </summary>
        /// <param name="settings">The settings containing the item style information.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(DisplaySettings settings)
        {
            // A null argument is rejected before any state is touched, so the view-model is never
            // left half-updated by it.
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Cleared before anything is applied, so the flag is false even if applying the
            // settings fails partway.
            this.HasDefaultValues = false;

            // The shared styles are static and bound by controls, so they are updated on the UI
            // thread; Invoke blocks until that work is done, so the scalar values below are
            // applied only after the styles.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // If style does not exist yet, leave as is (the controls will be initialized via default styles)
                if (settings.OkStyle != null)
                {
                    // Missing and needless styles are read only when an okay style is stored; a
                    // settings object without an okay style leaves all three, and the group style,
                    // at their current values.
                    SharedOk.Update(settings.OkStyle, settings.OkStyleUseDifferentStyles, settings.OkStyleEmptytest);
                    // Settings without a group style reuse the okay style for groups, so older
                    // stored settings still give groups a look matching single okay clips.
                    if (settings.GroupOkStyle != null)
                        SharedGroupOk.Update(settings.GroupOkStyle, settings.GroupOkStyleUseDifferentStyles, settings.GroupOkStyleEmptytest);
                    else
                        SharedGroupOk.Update(settings.OkStyle, settings.OkStyleUseDifferentStyles, settings.OkStyleEmptytest);

                    if (settings.MissingStyle != null)
                        SharedMissing.Update(settings.MissingStyle, settings.MissingStyleUseDifferentStyles, settings.MissingStyleEmptytest);
                    if (settings.NeedlessStyle != null)
                        SharedNeedless.Update(settings.NeedlessStyle, settings.NeedlessStyleUseDifferentStyles, settings.NeedlessStyleEmptytest);
                }

                // The unconfigured style is checked on its own, outside the okay-style check, so
                // it is applied even when no okay style is stored.
                if (settings.UnconfiguredStyle != null)
                    SharedUnconfigured.Update(settings.UnconfiguredStyle, settings.UnconfiguredStyleUseDifferentStyles, settings.UnconfiguredStyleEmptytest);
            });

            // These go through the property setters, so each changed value raises PropertyChanged;
            // header font size and filtering also set SettingsViewModel.SettingsChanged.
            this.HeaderFontSize = settings.HeaderFontSize;
            this.ClipAnimationSize = settings.ClipAnimationSize;
            this.IsFilteringAllowed = settings.IsFilteringAllowed;
            this.DesktopAlertDuration = settings.DesktopAlertDuration;
            this.VisuRefreshInterval = settings.VisuRefreshInterval;
            this.DisableClipUpdatesInLiveMode = settings.DisableClipUpdatesInLiveMode;
            this.DisableTestSyncCheck = settings.DisableTestSyncCheck;
            this.ShowScanReceivedInformation = settings.ShowScanReceivedInformation;
            // A missing alert style falls back to the built-in defaults instead of keeping the
            // current style, so loading always leaves both popups in a defined state.
            this.PopupErrorStyle.Update(settings.AlertErrorStyle ?? AlertStyle.GetErrorDefaults());
            this.PopupInfoStyle.Update(settings.AlertInfoStyle ?? AlertStyle.GetInfoDefaults());

            // Logged only after every value and both popup styles are applied.
            Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Info, "DisplaySettings loaded", LogDestination.File);
        }

        /// <summary>
        /// Initializes the view-model with default values.
        /// </summary>
        /// <returns>View-model.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DisplaySettingsViewModel Initialize()
        {
            // HasDefaultValues is set after construction; a later Update clears it again.
            var viewModel = new DisplaySettingsViewModel(DisplaySettings.GetDefaults()) { HasDefaultValues = true };
            return viewModel;
        }

        /// <summary>
        /// Determines whether the specified values are approximately equal.
        /// </summary>
        /// <param name="value0">First value.</param>
        /// <param name="value1">Second value.</param>
        /// <returns>True if the specified values are approximately equal.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool DoubleEquals(double value0, double value1)
        {
            // The exact comparison catches equal infinities, whose difference is NaN and would
            // fail the tolerance test. Values closer than 1.53E-06 count as equal, so 12.0 and
            // 12.000001 raise no change notification.
            return ((value0 == value1) || (Math.Abs(value0 - value1) < DOUBLE_EQUALITY_TOLERANCE));
        }

        /// <summary>
        /// Releases the managed and unmanaged resources used by the <see cref="DisplaySettingsViewModel"/>.
        /// </summary>
        /// <param name="disposing">A value indicating whether managed resources are being disposed.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the instance is marked disposed.
            if (this._disposed)
                return;

            _disposed = true;
        }
    }
}
