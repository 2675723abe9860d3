/*
 * Holds the on-screen status of one clip: the clip's fields are copied into properties that raise
 * change notifications, and a row style is chosen from shared display settings based on the test
 * state and test type. ImageLayoutContent derives the text shown for the clip from the current
 * style. Setting TestState calls SelectStyle, which replaces CurrentStyle, which in turn raises
 * ImageLayoutContent, so the displayed text and style follow each state change. Two commands let a
 * debug user simulate a clip being present or missing; both send a serialized ClipStatus for this
 * clip's address through Communication.
 */
using System;
using System.Windows;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;

using ClipTest = DORLELIO.Cliptest.Base.DataTypes.Clip;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class ClipStatusViewModel : ViewModelBase
    {
        #region private and protected fields
        private Guid _id;
        private string _address;
        private string _description;
        private string _name;
        private int _led;
        private ClipTestState _testState;

        private SortableString _x;
        private SortableString _y;
        private double _left;
        private double _top;
        private double _top2;

        private RowStyleViewModel _currentStyle;
        private SortableString _clipGroupName;

        private Visibility _visibility;
        private TestType _testType;
        #endregion

        #region public properties
        /// <summary>
        /// Every setter returns early when the new value equals the stored one, so bindings are
        /// notified only on real changes; strings and value types compare by value here.
        /// </summary>
        public Guid Id
        {
            get => _id;
            set
            {
                if (value == _id) return;
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public string Address
        {
            get => _address;
            set
            {
                if (value == _address) return;
                _address = value;
                RaisePropertyChanged(nameof(Address));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description) return;
                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (value == _name) return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public int LED
        {
            get => _led;
            set
            {
                if (value == _led) return;
                _led = value;
                RaisePropertyChanged(nameof(LED));
            }
        }

        public ClipTestState TestState
        {
            get => _testState;
            set
            {
                // SelectStyle runs before TestState is raised, so CurrentStyle and
                // ImageLayoutContent notifications reach bindings first; the style also depends on
                // TestType at the moment of the call.
                if (value == _testState) return;
                _testState = value;
                SelectStyle();
                RaisePropertyChanged(nameof(TestState));
            }
        }

        public string TestStateString => TestState.ToString();

        /// <summary>
        /// Reads CurrentStyle, so a style must already have been selected; with content type Led
        /// and LED 7 the result is "7", and any content type not listed gives an empty string.
        /// </summary>
        public string ImageLayoutContent
        {
            get
            {
                switch (CurrentStyle.ImageLayoutContentType)
                {
                    case ImageLayoutContentType.None:
                        return string.Empty;
                    case ImageLayoutContentType.Led:
                        return string.Format("{0}", LED);
                    case ImageLayoutContentType.Description:
                        return Description;
                    case ImageLayoutContentType.ClipGroup:
                        return (string)ClipGroupName;
                    case ImageLayoutContentType.Name:
                        return Name;
                }
                return string.Empty;
            }
        }


        public SortableString X
        {
            get => _x;
            set
            {
                // X, Y, ClipGroupName and CurrentStyle compare by reference, so assigning a
                // different instance with equal content still raises a notification.
                if (ReferenceEquals(value, _x)) return;
                _x = value;
                RaisePropertyChanged(nameof(X));
            }
        }

        public SortableString Y
        {
            get => _y;
            set
            {
                if (ReferenceEquals(value, _y)) return;
                _y = value;
                RaisePropertyChanged(nameof(Y));
            }
        }

        public double Left
        {
            get => _left;
            set
            {
                if (value == _left) return;
                _left = value;
                RaisePropertyChanged(nameof(Left));
            }
        }

        public double Top
        {
            get => _top;
            set
            {
                if (value == _top) return;
                _top = value;
                RaisePropertyChanged(nameof(Top));
            }
        }

        public double Top2
        {
            get => _top2;
            set
            {
                if (value == _top2) return;
                _top2 = value;
                RaisePropertyChanged(nameof(Top2));
            }
        }

        public RowStyleViewModel CurrentStyle
        {
            get => _currentStyle;
            set
            {
                if (ReferenceEquals(value, _currentStyle)) return;
                _currentStyle = value;
                RaisePropertyChanged(nameof(CurrentStyle));
                // ImageLayoutContent is computed from the style's content type, so it is raised
                // here so that bindings re-read it whenever the style instance changes.
                RaisePropertyChanged(nameof(ImageLayoutContent));
            }
        }

        public SortableString ClipGroupName
        {
            get => _clipGroupName;
            set
            {
                if (ReferenceEquals(value, _clipGroupName)) return;
                _clipGroupName = value;
                RaisePropertyChanged(nameof(ClipGroupName));
            }
        }

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (value == _visibility) return;
                _visibility = value;
                RaisePropertyChanged(nameof(Visibility));
            }
        }

        public TestType TestType
        {
            get => _testType;
            set
            {
                if (value == _testType) return;
                _testType = value;
                RaisePropertyChanged(nameof(TestType));
            }
        }
        #endregion

        public ICommand SimulateClipChangeCommand { get; private set; }
        void SimulateClipChangeCommand_ExecuteHandler(object parameter)
        {
            // Only a boxed ClipState is accepted; null or any other type is logged as an error and
            // nothing is sent.
            if (parameter is ClipState)
            {
                ClipState state = (ClipState)parameter;
                SimulateClipChange(state);
            }
            else
            {
                Logger.Log(LogLevels.Error, "DebugMode clip not possible. Parameter invalid.", LogDestination.File);
            }
        }

        public ICommand SimulateToggleClipCommand { get; private set; }
        void SimulateToggleClipCommand_ExecuteHandler(object parameter)
        {
            // The toggle acts only while debug mode is enabled in the local settings.
            if (!LocalSettingsViewModel.DebugModeIsEnabled)
                return;

            // Single clicks are ignored. If the parameter is not a MouseButtonEventArgs, the
            // null-conditional yields null, null < 2 is false, and the toggle proceeds.
            if ((parameter as MouseButtonEventArgs)?.ClickCount < 2)
                return;

            // The state sent depends on the test type: for Clipport an Ok clip sends Exist and any
            // other state sends Missing; for other test types an Ok clip sends Missing and any
            // other state sends Exist.
            if (TestType == TestType.Clipport)
            {
                SimulateClipChange(TestState == ClipTestState.Ok ? ClipState.Exist :
                            ClipState.Missing);
            }
            else
            {
                SimulateClipChange(TestState == ClipTestState.Ok ? ClipState.Missing :
                ClipState.Exist);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor so both commands exist even when the clip is
        /// null or copying throws. A null clip is logged as fatal and leaves every property at its
        /// default. An exception during copying is logged at Debug level, which can leave the
        /// object partly filled.
        /// </summary>
        public ClipStatusViewModel(ClipTest clp, TestType testType) : this()
        {
            try
            {
                if (!(clp is null))
                {
                    Id = clp.Id;
                    Address = clp.Address;
                    LED = clp.LED;
                    // At this point TestType still holds its default, so the style chosen here may
                    // be replaced by the SelectStyle call below.
                    TestState = clp.TestState;
                    // X and Y are taken through Clone instead of the clip's own references; a null
                    // source, or a clone that is not a SortableString, leaves the property null.
                    X = clp.X?.Clone() as SortableString;
                    Y = clp.Y?.Clone() as SortableString;
                    Top = clp.Top;
                    Left = clp.Left;
                    Description = clp.Description;
                    // A clip without a group, or a group without a name, gets an empty group name
                    // rather than null.
                    ClipGroupName = (SortableString)(clp.ClipGroup?.Name ?? string.Empty);
                    Name = clp.Name;
                    TestType = testType;

                    // Runs again now that TestType is set, because the style lookup depends on
                    // both TestState and TestType.
                    SelectStyle();
                }
                else
                {
                    Logger.Log(LogLevels.Fatal, "Clip was null in ClipStatusViewModel constructor", LogDestination.File);
                }
            }
            catch (Exception exc)
            {
                Logger.Log(LogLevels.Debug, exc, LogDestination.File);
            }
        }

        /// <summary>
        /// Both commands are built from execute handlers alone, so neither command supplies a
        /// can-execute check.
        /// </summary>
        public ClipStatusViewModel() : base() 
        {
            SimulateClipChangeCommand = new RelayCommand(SimulateClipChangeCommand_ExecuteHandler);
            SimulateToggleClipCommand = new RelayCommand(SimulateToggleClipCommand_ExecuteHandler);
        }


        /// <summary>
        /// Maps the test state to one of the shared style sets, then picks the entry for the
        /// current TestType. Ok and OkIdle share one set, and WrongClip and NeedlessClip both use
        /// SharedNeedless. Any state not listed leaves CurrentStyle as it was, which can be null on
        /// a new instance.
        /// </summary>
        private void SelectStyle()
        {
            switch (TestState)
            {
                case ClipTestState.Ok:
                case ClipTestState.OkIdle:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedOk.GetStyle(TestType);
                        break;
                    }
                case ClipTestState.Missing:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedMissing.GetStyle(TestType);
                        break;
                    }
                case ClipTestState.WrongClip:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedNeedless.GetStyle(TestType);
                        break;
                    }
                case ClipTestState.NeedlessClip:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedNeedless.GetStyle(TestType);
                        break;
                    }
                case ClipTestState.SkipIdle:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedUnconfigured.GetStyle(TestType);
                        break;
                    }
                case ClipTestState.OkGroup:
                    {
                        CurrentStyle = DisplaySettingsViewModel.SharedGroupOk.GetStyle(TestType);
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a status that carries only this clip's address and the requested state. It logs
        /// the status, serializes it, and sends it wrapped with the WriteAvailableClips action. The
        /// displayed state is not changed here; TestState changes only when something sets it.
        /// </summary>
        private void SimulateClipChange(ClipState state)
        {
            ClipStatus cs = new ClipStatus
            {
                State = state,
                Address = Address
            };

            Logger.Log(LogLevels.Info, string.Format("DebugMode clip - address: '{0}' state: '{1}'", cs.Address, cs.State), LogDestination.File);
            Communication.SendData(new DataContainer(ProcessActions.WriteAvailableClips, Helper.Serialize(cs, false)));
        }
    }
}
