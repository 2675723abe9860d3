/*
 * Presents one clip as a bindable item for a test view: position, labels, test state, icon and the
 * row style for its current state. The style is not stored per clip. SelectStyle chooses it from a
 * shared set of ClipStateStyleViewModel entries, first by test state and then by test type, and
 * chooses again whenever TestState changes. ImageLayoutContent then reads the chosen style to
 * decide which clip field to show. Two commands fake a clip press or release: they build a
 * serialized ClipStatusUpdate and raise SimulationRequested instead of changing state directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using DORLELIO.Library.FontAwesome.WPF;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels.Test
{
    public class ClipStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// SelectStyle searches this shared style set. The parameterless constructor sets it to an
        /// empty list, so a lookup before the real set arrives yields a null style instead of
        /// failing.
        /// </summary>
        private IEnumerable<ClipStateStyleViewModel> _styles;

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
        private int? _fontAwesomeIconNumber;
        private FontAwesomeStyle _fontAwesomeIconStyle;

        public Guid Id
        {
            get { return _id; }
            set
            {
                if (value == _id)
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged("Id");
            }
        }
        public string Address
        {
            get { return _address; }
            set
            {
                if (value == _address)
                {
                    return;
                }
                _address = value;
                RaisePropertyChanged("Address");
            }
        }
        public string Description
        {
            get { return _description; }
            set
            {
                if (value == _description)
                {
                    return;
                }
                _description = value;
                RaisePropertyChanged("Description");
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name)
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public int LED
        {
            get { return _led; }
            set
            {
                if (value == _led)
                {
                    return;
                }
                _led = value;
                RaisePropertyChanged("LED");
            }
        }
        public ClipTestState TestState
        {
            get { return _testState; }
            set
            {
                if (value == _testState)
                {
                    return;
                }
                _testState = value;
                // The style is reselected before the change notifications, so listeners of
                // TestState already see the matching CurrentStyle.
                SelectStyle();
                RaisePropertyChanged("TestState");
                RaisePropertyChanged("TestStateString");
            }
        }
        public string TestStateString => TestState.ToString();

        /// <summary>
        /// Chooses the displayed text by the current style's ImageLayoutContentType. A null
        /// CurrentStyle makes the switch value null, which matches no case and falls to default,
        /// giving an empty string. Setting CurrentStyle raises a change for this property; changes
        /// to LED, Description, Name or ClipGroupName do not.
        /// </summary>
        public string ImageLayoutContent
        {
            get
            {
                switch (CurrentStyle?.ImageLayoutContentType)
                {
                    case (ImageLayoutContentType.None):
                        return string.Empty;
                    case (ImageLayoutContentType.LED):
                        return $"{LED}";
                    case (ImageLayoutContentType.Description):
                        return Description;
                    case (ImageLayoutContentType.ClipGroupName):
                        return (string)ClipGroupName;
                    case (ImageLayoutContentType.Name):
                        return Name;
                    default:
                        return string.Empty;
                }
            }
        }

        public SortableString X
        {
            get { return _x; }
            set
            {
                // Compared by reference, so assigning an equal but distinct SortableString still
                // raises a change.
                if (ReferenceEquals(value, _x))
                {
                    return;
                }
                _x = value;
                RaisePropertyChanged("X");
            }
        }
        public SortableString Y
        {
            get { return _y; }
            set
            {
                if (ReferenceEquals(value, _y))
                {
                    return;
                }
                _y = value;
                RaisePropertyChanged("Y");
            }
        }

        public double Left
        {
            get { return _left; }
            set
            {
                if (value == _left)
                {
                    return;
                }

                _left = value;
                RaisePropertyChanged("Left");
            }
        }
        public double Top
        {
            get { return _top; }
            set
            {
                if (value == _top)
                {
                    return;
                }

                _top = value;
                RaisePropertyChanged("Top");
            }
        }
        public double Top2
        {
            get { return _top2; }
            set
            {
                if (value == _top2)
                {
                    return;
                }
                _top2 = value;
                RaisePropertyChanged("Top2");
            }
        }

        public RowStyleViewModel CurrentStyle
        {
            get { return _currentStyle; }
            set
            {
                if (ReferenceEquals(value, _currentStyle))
                {
                    return;
                }
                _currentStyle = value;
                RaisePropertyChanged("CurrentStyle");
                RaisePropertyChanged("ImageLayoutContent");
            }
        }

        public SortableString ClipGroupName
        {
            get { return _clipGroupName; }
            set
            {
                if (ReferenceEquals(value, _clipGroupName))
                {
                    return;
                }
                _clipGroupName = value;
                RaisePropertyChanged("ClipGroupName");
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (value == _visibility)
                {
                    return;
                }
                _visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }
        public TestType TestType
        {
            get { return _testType; }
            set
            {
                if (value == _testType)
                {
                    return;
                }
                _testType = value;
                RaisePropertyChanged("TestType");
            }
        }
        public int? IconNumber
        {
            get { return _fontAwesomeIconNumber; }
            set
            {
                if (value == _fontAwesomeIconNumber)
                {
                    return;
                }
                _fontAwesomeIconNumber = value;
                RaisePropertyChanged("IconNumber");
            }
        }
        public FontAwesomeStyle IconStyle
        {
            get { return _fontAwesomeIconStyle; }
            set
            {
                if (value == _fontAwesomeIconStyle)
                {
                    return;
                }
                _fontAwesomeIconStyle = value;
                RaisePropertyChanged("IconStyle");
            }
        }

        public event EventHandler<DataExchangeEventArgs> SimulationRequested;
        /// <summary>
        /// Subscribers receive the DataContainer built in SimulateClipChange. This view model does
        /// not change its own TestState when simulating.
        /// </summary>
        protected void OnSimulationRequested(DataExchangeEventArgs e)
        {
            SimulationRequested?.Invoke(this, e);
        }

        public ICommand SimulateClipChangeCommand { get; private set; }
        private void SimulateClipChangeCommand_ExecuteHandler(object parameter)
        {
            // Expects a ClipState as the command parameter; anything else, including null, only
            // logs a warning.
            if (parameter is ClipState state)
            {
                SimulateClipChange(state);
            }
            else
            {
                Logger.Log(LogLevels.Warn, $"DebugMode clip not possible. Parameter invalid.", LogDestination.File);
            }
        }

        public ICommand SimulateToggleClipCommand { get; private set; }
        private void SimulateToggleClipCommand_ExecuteHandler(object parameter)
        {
            // When the parameter is mouse input, only a double click proceeds: ClickCount 1
            // returns here, while 2 or more continues. A parameter that is not
            // MouseButtonEventArgs gives null, and null < 2 is false, so it also continues.
            if ((parameter as MouseButtonEventArgs)?.ClickCount < 2)
            {
                return;
            }

            // The simulated state flips the current result. For a ClipTest, a Missing or TestFault
            // clip is simulated as Pressed and any other state as NotPressed. For other test types
            // the mapping is reversed, so an EmptyTest in TestFault becomes NotPressed.
            if (TestType == TestType.ClipTest)
            {
                SimulateClipChange(TestState == ClipTestState.Missing || TestState == ClipTestState.TestFault ? ClipState.Pressed : ClipState.NotPressed);
            }
            else
            {
                SimulateClipChange(TestState == ClipTestState.Missing || TestState == ClipTestState.TestFault ? ClipState.NotPressed : ClipState.Pressed);
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the commands exist and _styles is an
        /// empty list before any property is set. Any exception is logged as fatal and swallowed,
        /// which leaves whatever fields were set before the failure. A null clip is logged and
        /// leaves all defaults.
        /// </summary>
        public ClipStatusViewModel(Clip clp, TestType testType, IEnumerable<ClipStateStyleViewModel> styles) : this()
        {
            try
            {
                if (clp != null)
                {
                    Id = clp.Id;
                    Address = clp.Address;
                    LED = clp.LED;
                    // TestState is set while _styles is still the empty list, so the SelectStyle
                    // call in its setter leaves CurrentStyle null. The real style is chosen at the
                    // end, once _styles and TestType are assigned.
                    TestState = clp.TestState;
                    X = clp.X?.Clone() as SortableString;
                    Y = clp.Y?.Clone() as SortableString;
                    Top = clp.Top;
                    Left = clp.Left;
                    Description = clp.Description;
                    // A clip without a group gets an empty group name rather than null, by
                    // converting string.Empty to SortableString.
                    ClipGroupName = (SortableString)(clp.ClipGroup?.Name ?? string.Empty);
                    Name = clp.Name;
                    // Clips with no icon get the same icon number and style that the parameterless
                    // constructor sets.
                    IconNumber = clp.IconNumber ?? 0xf111;
                    IconStyle = clp.IconStyle ?? FontAwesomeStyle.Regular;

                    TestType = testType;

                    // TestType and _styles are both inputs to the lookup, so they must be assigned
                    // before SelectStyle. Moving this call earlier would select with the empty set
                    // or the wrong test type.
                    _styles = styles;
                    SelectStyle();
                }
                else
                {
                    Logger.Log(LogLevels.Error, $"Clip was null in ClipStatusViewModel constructor", LogDestination.File);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, LogDestination.File);
            }
        }

        public ClipStatusViewModel()
        {
            _styles = new List<ClipStateStyleViewModel>();

            SimulateClipChangeCommand = new RelayCommand(SimulateClipChangeCommand_ExecuteHandler);
            SimulateToggleClipCommand = new RelayCommand(SimulateToggleClipCommand_ExecuteHandler);

            IconNumber = 0xf111;
            IconStyle = FontAwesomeStyle.Regular;
        }

        /// <summary>
        /// Maps TestState to a style entry, then lets that entry pick by TestType. Ok and Testing
        /// both use the Ok entry, NotTested and TestingFault both use the Testing entry, and the
        /// others use their own state; None leaves CurrentStyle as it was. If no entry matches,
        /// FirstOrDefault gives null and CurrentStyle becomes null. Only the TestState setter and
        /// the constructor call this, so changing TestType or an entry's UseDifferentStyles later
        /// does not reselect.
        /// </summary>
        private void SelectStyle()
        {
            switch (TestState)
            {
                case (ClipTestState.None):
                    {
                        break;
                    }
                case (ClipTestState.Ok):
                case (ClipTestState.Testing):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.Ok)?.GetStyle(TestType);
                        break;
                    }
                case (ClipTestState.Missing):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.Missing)?.GetStyle(TestType);
                        break;
                    }
                case (ClipTestState.NotTested):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.Testing)?.GetStyle(TestType);
                        break;
                    }
                case (ClipTestState.TestingFault):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.Testing)?.GetStyle(TestType);
                        break;
                    }
                case (ClipTestState.TestOk):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.TestOk)?.GetStyle(TestType);
                        break;
                    }
                case (ClipTestState.TestFault):
                    {
                        CurrentStyle = _styles.FirstOrDefault(s => s.StyleState == ClipTestState.TestFault)?.GetStyle(TestType);
                        break;
                    }
            }
        }

        private void SimulateClipChange(ClipState state)
        {
            // Only the state and the address are sent. The status is serialized with
            // Helper.Serialize and wrapped in a DataContainer tagged as a ClipStatusUpdate action.
            var clipStatus = new ClipStatus { State = state, Address = Address };
            Logger.Log(LogLevels.Info, $"DebugMode clip - address: '{clipStatus.Address}' state: '{clipStatus.State}'", LogDestination.File);
            var container = new DataContainer(ProcessActions.ClipStatusUpdate, Helper.Serialize(clipStatus));

            OnSimulationRequested(new DataExchangeEventArgs(container));
        }
    }
}
