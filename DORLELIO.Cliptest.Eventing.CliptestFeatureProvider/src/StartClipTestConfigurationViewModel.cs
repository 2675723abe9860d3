/*
 * Holds the editable workplace, variant and board of a start-test action for a bound view. A
 * configuration enters through the constructor or Update, and each value passes through its
 * property setter so the view is notified. Save turns the current values back into a new
 * configuration object.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Editing screen state for a start-test action with workplace, variant and board.
    /// </summary>
    public class StartClipTestConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;
        private string _variant;
        private string _board;
        public string Workplace
        {
            get => _workplace;
            set
            {
                // Plain string equality means assigning the same text, or null over null, raises
                // no PropertyChanged, while a change only in letter case still counts as a change.
                if (value == _workplace)
                {
                    return;
                }

                _workplace = value;
                RaisePropertyChanged("Workplace");
            }
        }

        public string Variant
        {
            get => _variant;
            set
            {
                if (value == _variant)
                {
                    return;
                }

                _variant = value;
                RaisePropertyChanged("Variant");
            }
        }

        public string Board
        {
            get => _board;
            set
            {
                if (value == _board)
                {
                    return;
                }

                _board = value;
                RaisePropertyChanged("Board");
            }
        }

        public StartClipTestConfigurationViewModel() : base()
        {
        }

        /// <summary>
        /// Chaining to the parameterless constructor runs the base setup before Update copies the
        /// values in.
        /// </summary>
        public StartClipTestConfigurationViewModel(StartClipTestConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Id and Name are not copied; only workplace, variant and board go into the new object.
        /// </summary>
        public StartClipTestConfiguration Save()
        {
            // Each call builds a fresh object, so later edits on this screen do not reach an
            // object returned earlier.
            return new StartClipTestConfiguration()
            {
                Workplace = this.Workplace,
                Variant = this.Variant,
                Board = this.Board
            };
        }

        /// <summary>
        /// A null configuration is logged and leaves the fields unchanged.
        /// </summary>
        public void Update(StartClipTestConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update StartClipTestConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }
            // Assigning through the properties instead of the fields raises a change notification
            // for each value that differs, so an already bound view refreshes.
            Workplace = configuration.Workplace;
            Variant = configuration.Variant;
            Board = configuration.Board;
        }
    }
}
