/*
 * Runs a four-step clip exchange wizard: pick the modes, pick the old clip, pick the new clip,
 * then confirm. The Next, Previous and Restart commands switch SelectedView between the child view
 * models by comparing references, and set the visibility of the three buttons for each step. The
 * CanExecute handlers allow a move only when a clip is selected and no pressing is in progress.
 * Both selection view models are built when leaving mode selection, from the chosen modes, and
 * share the clip collection and settings given to the constructor. Their teaching or scanning
 * start and stop events are re-raised as TeachingStarted and TeachingStopped, and the picked clips
 * are copied into the confirmation view model as the wizard advances.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using static System.Windows.Visibility;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
	public partial class ClipExchangeViewModel : PageViewModelBase
    {
        /// <summary>
        /// Handed to the press, scan and confirmation view models. Set by the two-argument
        /// constructor and left null by the parameterless one.
        /// </summary>
        private SettingsViewModel settings;
        /// <summary>
        /// The same collection instance is passed to every selection view model this class creates.
        /// It is null when only the parameterless constructor ran.
        /// </summary>
        private readonly ObservableCollection<Clip> _clips;
        /// <summary>
        /// Holds one of ModeSelection, OldClipSelection, NewClipSelection or ConfirmExchange. The
        /// command handlers tell which wizard step is active by comparing references against this
        /// field.
        /// </summary>
        private ClipExchangeViewModelBase _selectedView;
        private ClipExchangeModeSelectionViewModel _modeSelection;
        /// <summary>
        /// Replaced with a fresh instance every time Next leaves mode selection, so a selection
        /// made earlier does not carry over.
        /// </summary>
        private ClipExchangeViewModelBase _oldClipSelection;
        private ClipExchangeViewModelBase _newClipSelection;
        private ClipExchangeConfirmViewModel _confirmExchange;
        /// <summary>
        /// These three fields are never set by either constructor. They keep the default Visibility
        /// value, Visible, until the first navigation command assigns them.
        /// </summary>
        private Visibility _canGoBack;
        private Visibility _canGoForward;
        private Visibility _canRestart;
        /// <summary>
        /// A single flag covers both selection steps, because the old and new selection view models
        /// report to the same handlers.
        /// </summary>
        private bool _teachingIsStarted;

        /// <summary>
        /// View model of currently selected page.
        /// </summary>
        public ClipExchangeViewModelBase SelectedView
        {
            get => _selectedView;
            set
            {
                // Compares by reference. PropertyChanged is raised only when a different instance
                // is assigned.
                if (value != _selectedView)
                {
                    _selectedView = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// View model of current clip exchange mode selection.
        /// </summary>
        public ClipExchangeModeSelectionViewModel ModeSelection
        {
            get => _modeSelection;
            set
            {
                if (value != _modeSelection)
                {
                    _modeSelection = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// View model of old clip selection.
        /// </summary>
        public ClipExchangeViewModelBase OldClipSelection
        {
            get => _oldClipSelection;
            set
            {
                if (value != _oldClipSelection)
                {
                    // The previous instance is unsubscribed before the new one is subscribed.
                    // Without this, replaced view models would keep calling the handlers and would
                    // also stay reachable through the delegates.
                    if (OldClipSelection != null)
                    {
                        // The press view model reports Teaching events and the scan view model
                        // reports Scanning events, but both go to the same pair of handlers. Any
                        // other selection type matches no case and gets no subscription.
                        switch (OldClipSelection)
                        {
                            case ClipSelectionPressViewModel selectionPress:
                                selectionPress.TeachingStarted -= TeachingStarted_Handler;
                                selectionPress.TeachingStopped -= TeachingStopped_Handler;
                                break;
                            case ClipSelectionScanViewModel selectionScan:
                                selectionScan.ScanningStarted -= TeachingStarted_Handler;
                                selectionScan.ScanningStopped -= TeachingStopped_Handler;
                                break;
                        }
                    }
                    if (value != null)
                    {
                        switch (value)
                        {
                            case ClipSelectionPressViewModel selectionPress:
                                selectionPress.TeachingStarted += TeachingStarted_Handler;
                                selectionPress.TeachingStopped += TeachingStopped_Handler;
                                break;
                            case ClipSelectionScanViewModel selectionScan:
                                selectionScan.ScanningStarted += TeachingStarted_Handler;
                                selectionScan.ScanningStopped += TeachingStopped_Handler;
                                break;
                        }
                    }
                    // The field is assigned only after the event wiring. During the unsubscribe
                    // step, the getter therefore still returns the outgoing instance.
                    _oldClipSelection = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// View model of new clip selection.
        /// </summary>
        public ClipExchangeViewModelBase NewClipSelection
        {
            get => _newClipSelection;
            set
            {
                if (value != _newClipSelection)
                {
                    // Uses the same unsubscribe-then-subscribe order as OldClipSelection, so that
                    // at most one set of handlers is attached per selection instance.
                    if (NewClipSelection != null)
                    {
                        switch (NewClipSelection)
                        {
                            case ClipSelectionPressViewModel selectionPress:
                                selectionPress.TeachingStarted -= TeachingStarted_Handler;
                                selectionPress.TeachingStopped -= TeachingStopped_Handler;
                                break;
                            case ClipSelectionScanViewModel selectionScan:
                                selectionScan.ScanningStarted -= TeachingStarted_Handler;
                                selectionScan.ScanningStopped -= TeachingStopped_Handler;
                                break;
                        }
                    }
                    if (value != null)
                    {
                        switch (value)
                        {
                            case ClipSelectionPressViewModel selectionPress:
                                selectionPress.TeachingStarted += TeachingStarted_Handler;
                                selectionPress.TeachingStopped += TeachingStopped_Handler;
                                break;
                            case ClipSelectionScanViewModel selectionScan:
                                selectionScan.ScanningStarted += TeachingStarted_Handler;
                                selectionScan.ScanningStopped += TeachingStopped_Handler;
                                break;
                        }
                    }
                    _newClipSelection = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// View model of final clip exchange confirmation.
        /// </summary>
        public ClipExchangeConfirmViewModel ConfirmExchange
        {
            get => _confirmExchange;
            // Only the constructor and Dispose assign this property, so the same confirmation
            // instance is reused across restarts.
            private set
            {
                if (value != _confirmExchange)
                {
                    _confirmExchange = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Type of visibility for back button.
        /// </summary>
        public Visibility CanGoBack
        {
            get => _canGoBack;
            set
            {
				if (value != _canGoBack)
				{
					_canGoBack = value;
					RaisePropertyChanged();
				}
			}
        }

        /// <summary>
        /// Type of visibility for forward button.
        /// </summary>
        public Visibility CanGoForward
        {
            get => _canGoForward;
            set
            {
				if (value != _canGoForward)
				{
					_canGoForward = value;
					RaisePropertyChanged();
				}
			}
        }

        /// <summary>
        /// Type of visibility for restart button.
        /// </summary>
        public Visibility CanRestart
        {
            get => _canRestart;
            set
            {
				if (value != _canRestart)
				{
					_canRestart = value;
					RaisePropertyChanged();
				}
			}
        }

        /// <summary>
        /// Flag indicating that at least one of the selection types is teaching.
        /// </summary>
        public bool TeachingIsStarted
        {
            get => _teachingIsStarted;
            set
            {
				// Raises PropertyChanged only on a real change. Repeated start events therefore
				// notify bindings once.
				if (value != _teachingIsStarted)
				{
					_teachingIsStarted = value;
					RaisePropertyChanged();
				}
			}
        }

        /// <summary>
        /// Command to navigate to next page.
        /// </summary>
        public ICommand NextCommand { get; private set; }

        /// <summary>
        /// Each branch moves the wizard forward by one step and sets the button visibility for the
        /// target step. When ConfirmExchange is selected, no branch matches and the method does
        /// nothing.
        /// </summary>
        private void NextCommand_ExecutedHandler(object param)
        {
            if (SelectedView == ModeSelection)
            {
                // Assigning through the properties rewires the teaching events onto the new
                // instances.
                OldClipSelection = GetNewSelectionViewModel(ModeSelection.SelectedModeOldClip, true);
                // The Description from the factory is the mode-specific message. It is inserted
                // into an old-clip or new-clip template, so the same mode text is framed
                // differently on the two steps.
                OldClipSelection.Description = string.Format(Properties.Resources.ClipExchangeSelectionMessageOldClip, OldClipSelection.Description);
                NewClipSelection = GetNewSelectionViewModel(ModeSelection.SelectedModeNewClip, false);
                NewClipSelection.Description = string.Format(Properties.Resources.ClipExchangeSelectionMessageNewClip, NewClipSelection.Description);
                SelectedView = OldClipSelection;
                CanGoBack = Visible;
                CanGoForward = Visible;
                CanRestart = Hidden;
            }
            else if (SelectedView == OldClipSelection)
            {
                // The chosen clip is copied into the confirmation view model before the view
                // changes. Going back and picking again overwrites it on the next Next.
                ConfirmExchange.OldClip = OldClipSelection.SelectedClip;
                SelectedView = NewClipSelection;
                CanGoBack = Visible;
                CanGoForward = Visible;
                CanRestart = Hidden;
            }
            else if (SelectedView == NewClipSelection)
            {
                ConfirmExchange.NewClip = NewClipSelection.SelectedClip;
                SelectedView = ConfirmExchange;
                CanGoBack = Visible;
                // On the confirmation step, Forward is hidden and Restart is shown, because
                // Restart is the way back to mode selection once the exchange is done.
                CanGoForward = Hidden;
                CanRestart = Visible;
            }
        }

        /// <summary>
        /// Decides whether Next is enabled for the active step. Mode selection has no precondition,
        /// while each clip step requires a selected clip and no press in progress.
        /// </summary>
        private bool NextCommand_CanExecuteHandler(object param)
        {
            if (SelectedView == ModeSelection)
            {
                return true;
            }
            else if (SelectedView == OldClipSelection)
            {
                // Any exception while reading the selection state yields false, which disables the
                // button instead of propagating out of the command query.
                try
                {
                    // Only the press view model can block navigation through
                    // ClipPressingIsStarted. Every other selection type counts as not pressing.
                    bool notPressing = OldClipSelection is ClipSelectionPressViewModel ? !((ClipSelectionPressViewModel)OldClipSelection).ClipPressingIsStarted : true;
                    return OldClipSelection.SelectedClip != null && notPressing;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else if (SelectedView == NewClipSelection)
            {
                try
                {
                    bool notPressing = NewClipSelection is ClipSelectionPressViewModel ? !((ClipSelectionPressViewModel)NewClipSelection).ClipPressingIsStarted : true;
                    // The new clip must compare unequal to the old clip. For example, if the same
                    // clip is picked on both steps, CompareTo returns 0 and Next stays disabled.
                    return NewClipSelection.SelectedClip != null && NewClipSelection.SelectedClip.CompareTo(OldClipSelection.SelectedClip) != 0 && notPressing;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else if (SelectedView == ConfirmExchange)
            {
                // On the confirmation step, Next is reported executable only after the exchange is
                // done, even though executing it there changes nothing.
                return ConfirmExchange.ExchangeDone;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Command to navigate to previous page.
        /// </summary>
        public ICommand PreviousCommand { get; private set; }

        /// <summary>
        /// Moves the wizard back by one step. Going from the new clip step to the old clip step
        /// leaves the buttons alone, since both steps use the same visibility (back and forward
        /// shown, restart hidden).
        /// </summary>
        private void PreviousCommand_ExecutedHandler(object param)
        {
            if (SelectedView == OldClipSelection)
            {
                // Returning to mode selection keeps both selection view models. They are replaced
                // only when Next is pressed again from mode selection.
                SelectedView = ModeSelection;
                CanGoBack = Hidden;
                CanGoForward = Visible;
                CanRestart = Hidden;
            }
            else if (SelectedView == NewClipSelection)
            {
                SelectedView = OldClipSelection;
            }
            else if (SelectedView == ConfirmExchange)
            {
                SelectedView = NewClipSelection;
                CanGoBack = Visible;
                CanGoForward = Visible;
                CanRestart = Hidden;
            }
        }

        /// <summary>
        /// Back is disabled while the press view model on the current clip step is pressing, so
        /// teaching cannot be left halfway.
        /// </summary>
        private bool PreviousCommand_CanExecuteHandler(object param)
        {
            if (SelectedView == ModeSelection)
            {
                // Reports true on the first step even though execution does nothing there and the
                // back button is hidden.
                return true;
            }
            else if (SelectedView == OldClipSelection)
            {
                try
                {
                    return OldClipSelection is ClipSelectionPressViewModel ? !((ClipSelectionPressViewModel)OldClipSelection).ClipPressingIsStarted : true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else if (SelectedView == NewClipSelection)
            {
                try
                {
                    return NewClipSelection is ClipSelectionPressViewModel ? !((ClipSelectionPressViewModel)NewClipSelection).ClipPressingIsStarted : true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else if (SelectedView == ConfirmExchange)
            {
                // Once the exchange is done, going back is blocked. Restart becomes the only way
                // to begin a new exchange.
                return !ConfirmExchange.ExchangeDone;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Command to restart selection cycle.
        /// </summary>
        public ICommand RestartCommand { get; private set; }

        /// <summary>
        /// Acts only on the confirmation step. The view switches to mode selection and the
        /// confirmation view model resets its own state, while the selection view models stay until
        /// the next Next replaces them.
        /// </summary>
        private void RestartCommand_ExecutedHandler(object param)
        {
            if (SelectedView == ConfirmExchange)
            {
                SelectedView = ModeSelection;
                ConfirmExchange.Restart();
                CanGoBack = Hidden;
                CanGoForward = Visible;
                CanRestart = Hidden;
            }
        }

        private bool RestartCommand_CanExecuteHandler(object param)
        {
            // Permanently executable. The visibility of the restart button and the step check in
            // the execute handler limit when it has an effect.
            return true;
        }

        /// <summary>
        /// Event handler triggered on clip exchange selection teaching start.
        /// </summary>
        public event EventHandler TeachingStarted;

        /// <summary>
        /// Procedure triggered on selection teaching start.
        /// </summary>
        private void TeachingStarted_Handler(object sender, EventArgs args)
        {
			// The flag is set before the event is re-raised, so listeners already see
			// TeachingIsStarted as true. The original sender is replaced by this view model.
			TeachingIsStarted = true;
            OnTeachingStarted();
            void OnTeachingStarted()
			{
				// Copying the delegate to a local means the null check and the call use the same
				// value, even if a subscriber detaches in between.
				EventHandler handler = TeachingStarted;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
        }

        /// <summary>
        /// Event handler triggered on clip exchange selection teaching stop.
        /// </summary>
        public event EventHandler TeachingStopped;

        /// <summary>
        /// Procedure triggered on selection teaching stop.
        /// </summary>
        private void TeachingStopped_Handler(object sender, EventArgs args)
        {
			// Clears the shared flag whichever selection stopped. With the old and new selections
			// both teaching, the first stop clears the flag.
			TeachingIsStarted = false;
			OnTeachingStopped();
			void OnTeachingStopped()
			{
				EventHandler handler = TeachingStopped;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
        }

        /// <summary>
        /// Builds the selection view model for a mode. Press and scan get the settings, every type
        /// except master data gets the old-or-new flag, and master data gets only the message and
        /// clips. A mode without a case returns null.
        /// </summary>
        private ClipExchangeViewModelBase GetNewSelectionViewModel(ClipExchangeModes mode, bool isOldClip)
        {
			ClipExchangeViewModelBase output;
			switch (mode)
			{
				case ClipExchangeModes.SelectionPress:
					output = new ClipSelectionPressViewModel(Properties.Resources.ClipExchangeSelectionMessageSelectionPress, _clips, settings, isOldClip);
					break;
				case ClipExchangeModes.SelectionScan:
					output = new ClipSelectionScanViewModel(Properties.Resources.ClipExchangeSelectionMessageSelectionScan, _clips, settings, isOldClip);
					break;
				case ClipExchangeModes.SelectionManual:
					output = new ClipSelectionManualViewModel(Properties.Resources.ClipExchangeSelectionMessageSelectionManual, _clips, isOldClip);
					break;
				case ClipExchangeModes.SelectionMasterData:
					output = new ClipSelectionMasterDataViewModel(Properties.Resources.ClipExchangeSelectionMessageSelectionMasterData, _clips);
					break;
				default:
					output = null;
					break;
			}
			return output;
		}

        /// <summary>
        /// Creates only the three relay commands, each pairing an execute handler with its
        /// CanExecute handler. The two-argument constructor chains to this one first, so the
        /// commands exist before any state is set.
        /// </summary>
        public ClipExchangeViewModel()
        {
            NextCommand = new Base.GUI.MvvmLib.DataTypes.RelayCommand(NextCommand_ExecutedHandler, NextCommand_CanExecuteHandler);
            PreviousCommand = new Base.GUI.MvvmLib.DataTypes.RelayCommand(PreviousCommand_ExecutedHandler, PreviousCommand_CanExecuteHandler);
            RestartCommand = new Base.GUI.MvvmLib.DataTypes.RelayCommand(RestartCommand_ExecutedHandler, RestartCommand_CanExecuteHandler);
        }

        /// <summary>
        /// ModeSelection is created and selected first, so the wizard starts on mode selection. The
        /// selection view models do not exist yet and are built later by Next.
        /// </summary>
        public ClipExchangeViewModel(ObservableCollection<Clip> clips, SettingsViewModel settings) : this()
        {
            ModeSelection = new ClipExchangeModeSelectionViewModel();
            SelectedView = ModeSelection;
            ConfirmExchange = new ClipExchangeConfirmViewModel(settings);
            this.settings = settings;
            this._clips = clips;
        }

        /// <summary>
        /// Clears the child view models by assigning null through the properties. For the two
        /// selections, this also detaches the teaching handlers before disposal completes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The _disposed check makes repeated calls no-ops. Managed children are released only
            // when disposing is true.
            var disposed = _disposed;
            if (!disposed)
            {
                if (disposing)
                {
                    if (OldClipSelection != null)
                    {
                        OldClipSelection.Dispose();
                        OldClipSelection = null;
                    }
                    if (NewClipSelection != null)
                    {
                        NewClipSelection.Dispose();
                        NewClipSelection = null;
                    }
                    if (ConfirmExchange != null)
                    {
                        ConfirmExchange.Dispose();
                        ConfirmExchange = null;
                    }

                    // Mode selection is released last. Setting the properties to null also raises
                    // PropertyChanged for each of them.
                    if (ModeSelection != null)
                    {
                        ModeSelection.Dispose();
                        ModeSelection = null;
                    }
                }
                _disposed = true;
            }
        }
    }
}
