namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    #region Using

    using System.Collections.Generic;
    using System.Linq;

    using Base.DataTypes;
    using Base.DataTypes.Enums;
    using Base.GUI.MvvmLib.DataTypes;
    using Base.GUI.ViewModels;
    using Base.GUI.ViewModels.Test;

    #endregion

    /// <summary>
    /// A wrapper for MatrixColumnModel matching the GUI's me:MatrixView.
    /// </summary>
    public class MatrixColumnViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Boolean configuring if LED numbers should be shown in the results.
        /// </summary>
        public static bool MatrixLayoutShowLED { get; set; }

        /// <summary>
        /// Boolean configuring if Description text should be shown in the results.
        /// </summary>
        public static bool MatrixLayoutShowDescription { get; set; }

        private ExtendedObservableCollection<ClipStatusViewModel> _items;

        /// <summary>
        /// The list of clips to match up with the Row Key filters to be shown in this column.
        /// </summary>
        public ExtendedObservableCollection<ClipStatusViewModel> Items
        {
            get
            {
                return _items;
            }

            set
            {
                // The check compares references only: assigning the same collection instance again
                // raises no change notification, even if its contents changed.
                if (!ReferenceEquals(value, _items))
                {
                    _items = value;
                    this.RaisePropertyChanged(nameof(this.Items));
                }
            }
        }

        /// <summary>
        /// The count of clips that have neither passed nor are in progress.
        /// </summary>
        public int? MissingCount
        {
            get
            {
                int? missing;

                // Check to see if the items have been set yet.
                if (_items == null || !_items.Any())
                {
                    missing = null;
                }
                else
                {
                    // Every state other than Pass and InProgress counts as open, including
                    // Unconfigured, Warning, Needless, Nla and Group.
                    missing = _items.Count(clp => clp.TestState != ClipTestState.Ok && clp.TestState != ClipTestState.InProgress);
                }

                // A count of zero is returned as null, so a column with every clip passed or in
                // progress shows an empty cell rather than "0".
                return missing == 0 ? null : missing;
            }
        }

        private RowStyleViewModel _style;

        /// <summary>
        /// The current style class that is applied to this Column (including all Clips).
        /// </summary>
        public RowStyleViewModel CurrentStyle
        {
            get
            {
                return _style;
            }

            set
            {
                if (!ReferenceEquals(value, _style))
                {
                    _style = value;
                    this.RaisePropertyChanged(nameof(this.CurrentStyle));
                }
            }
        }

        private SortableString _header;

        /// <summary>
        /// The value of the column key for grouping and sorting.
        /// </summary>
        public SortableString ColumnKey
        {
            get
            {
                return _header;
            }

            set
            {
                if (!ReferenceEquals(value, _header))
                {
                    _header = value;
                    this.RaisePropertyChanged(nameof(this.ColumnKey));
                }
            }
        }

        private string _value;

        /// <summary>
        /// The value to be outputted on the Grid.
        /// </summary>
        public string OutputText
        {
            get
            {
                return _value;
            }

            set
            {
                // Strings are compared by value, so writing the same text again raises no
                // notification.
                if (value != _value)
                {
                    _value = value;
                    this.RaisePropertyChanged(nameof(this.OutputText));
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor that requires all fields.
        /// </summary>
        /// <param name="columnKey">The grouping key value.</param>
        /// <param name="clips">The list of clips in this row that match the grouping key.</param>
        /// <param name="excluded">If this group matches the Exclude filter.</param>
        /// <param name="testType">The <see cref="TestType"/> being checked.</param>
        public MatrixColumnViewModel(SortableString columnKey, List<ClipStatusViewModel> clips, bool excluded, TestType testType)
        {
            // A null key becomes an empty key, so grouping and sorting always have a value to
            // compare.
            this.ColumnKey = columnKey ?? (SortableString)string.Empty;

            // When the group is excluded, the clips are dropped and Items stays null.
            if (!excluded)
            {
                Items = new ExtendedObservableCollection<ClipStatusViewModel>(clips);
                this.UpdateOutputByLayoutFields();
            }

            UpdateStyleByTestState(testType);
        }

        /// <summary>
        /// Uses the styling for every tile and the testing definition to update the color shown on the tile.
        /// </summary>
        /// <param name="testType">The type of test being run for all clips.</param>
        private void UpdateStyleByTestState(TestType testType)
        {
            if (Items == null)
            {
                // Excluded columns never get Items, so they end up with no style and no output
                // text.
                CurrentStyle = null;
            }
            else if (Items.Any())
            {
                // The checks run in priority order, and a single matching clip decides the style:
                // Unconfigured, then Warning or Needless, then Nla, then all-Group, then OK. For
                // example, one Unconfigured clip among ten passed ones gives the Unconfigured
                // style.
                if (Items.Any(clp => clp.TestState == ClipTestState.Unconfigured))
                {
                    CurrentStyle = DisplaySettingsViewModel.SharedUnconfigured.GetStyle(testType);
                }
                else if (Items.Any(clp => clp.TestState == ClipTestState.Warning || clp.TestState == ClipTestState.NeedlessPressed))
                {
                    CurrentStyle = DisplaySettingsViewModel.SharedNeedless.GetStyle(testType);
                }
                else if (Items.Any(clp => clp.TestState == ClipTestState.Nla))
                {
                    CurrentStyle = DisplaySettingsViewModel.SharedMissing.GetStyle(testType);
                }
                else if (Items.All(clp => clp.TestState == ClipTestState.Group))
                {
                    CurrentStyle = DisplaySettingsViewModel.SharedGroupOk.GetStyle(testType);
                }
                else
                {
                    CurrentStyle = DisplaySettingsViewModel.SharedOk.GetStyle(testType);
                }
            }
            else
            {
                // Most logical state, if no clips are yet in this group.
                CurrentStyle = DisplaySettingsViewModel.SharedOk.GetStyle(testType);
            }
        }

        /// <summary>
        /// Returns true if the Item is Nla, Warning or Needless.
        /// </summary>
        /// <param name="item">The ClipStatusViewModel of a single Clip</param>
        /// <returns>True if the Clip is in one of these states.</returns>
        private bool SinglePropertyIntegration(object item)
        {
            if (item is ClipStatusViewModel clip)
            {
                return clip.TestState == ClipTestState.Nla
                       || clip.TestState == ClipTestState.Warning
                       || clip.TestState == ClipTestState.NeedlessPressed;
            }

            return false;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Updates the list of items based on a new module list.
        /// </summary>
        /// <param name="columnClips">A subset of the updated module list that matches the grouping definitions.</param>
        /// <param name="testType">The <see cref="TestType"/> state for this clip.</param>
        public void Update(IEnumerable<ClipStatusViewModel> columnClips, TestType testType)
        {
            foreach (var clip in columnClips)
            {
                // Clips are matched by Id. A matching entry is removed and the new instance is
                // appended, so updated clips move to the end of Items. Clips in Items that are
                // absent from columnClips are kept.
                var updateClip = this.Items.FirstOrDefault(match => match.Id.Equals(clip.Id));

                if (updateClip != null)
                {
                    this.Items.Remove(updateClip);
                }

                this.Items.Add(clip);
            }

            this.UpdateOutputByLayoutFields();
            // The output text is refreshed first, then the style is recomputed from the same
            // updated Items.
            UpdateStyleByTestState(testType);
        }

        /// <summary>
        /// Updates the color of the Style based on the test parameters.
        /// </summary>
        public void UpdateStyle(TestType testType)
        {
            UpdateStyleByTestState(testType);
        }

        /// <summary>
        /// Updates the color and text output for this column
        /// </summary>
        private void UpdateOutputByLayoutFields()
        {
            ClipStatusViewModel led = default;

            if (MatrixLayoutShowLED)
            {
                // The LED comes from the first clip in Items order that is neither Pass nor
                // InProgress. These are the same clips MissingCount counts.
                led = this.Items.FirstOrDefault(clp => clp.TestState != ClipTestState.Ok && clp.TestState != ClipTestState.InProgress);
            }

            // Later layout settings overwrite earlier ones: description wins over LED, and LED
            // wins over the open count. The count is only what remains when neither flag is set.
            this.OutputText = this.MissingCount != null ? $"{this.MissingCount}" : string.Empty;
            if (MatrixLayoutShowLED)
            {
                this.OutputText = led != null ? $"{led.LED}" : string.Empty;
            }

            if (MatrixLayoutShowDescription)
            {
                var des = this.Items.FirstOrDefault(clp => clp.TestState != ClipTestState.Ok && clp.TestState != ClipTestState.InProgress);

                if (des != null && !string.IsNullOrEmpty(des.Description))
                {
                    this.OutputText = des.Description ?? "";
                    return;
                }

                // With descriptions enabled, the text is cleared when no open clip has a
                // description, even if an LED number was set just above.
                this.OutputText = string.Empty;
            }
        }

        #endregion
    }
}
