/*
 * Backs an editor for a dashboard clip grid. Update turns a GridLayoutControlSettings into one
 * filter toggle per test state and one GridLayoutColumnViewModel per configured column. Save reads
 * the sort order and column positions back from the Preview DataGrid into those models and builds
 * a new settings object. ApplyFilterPreview narrows AvailableClipsModels into FilteredClipsModels
 * by selected states, regex patterns and an LED range, and it runs again whenever any toggle or
 * column model raises PropertyChanged. The static SortData rebuilds the grid's sort descriptions
 * from the settings' SortIndex values, and SortColumns pushes stored indexes back into
 * DisplayIndex. Save dereferences all eight named column properties, so Update must first have
 * received a configuration containing each of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls
{
    public class GridLayoutConfigurationViewModel : DockConfigurationViewModelBase
    {
        /// <summary>
        /// Holds the last configuration accepted by Update. SortData reads its FilterGridColumns to
        /// rebuild the Preview's sorting, and the field stays null until the first non-null Update.
        /// </summary>
        private GridLayoutControlSettings settings;
        private ExtendedObservableCollection<GridClipViewModel> _availableClipsModels;
        private ExtendedObservableCollection<GridClipViewModel> _filteredClipsModels;
        private List<FilterClipStatesViewModel> _filterClipStates;
        private List<GridLayoutColumnViewModel> _gridLayoutColumns;
        private GridLayoutColumnViewModel _columnLed;
        private GridLayoutColumnViewModel _columnClipState;
        private GridLayoutColumnViewModel _columnAddress;
        private GridLayoutColumnViewModel _columnX;
        private GridLayoutColumnViewModel _columnY;
        private GridLayoutColumnViewModel _columnName;
        private GridLayoutColumnViewModel _columnDescription;
        private GridLayoutColumnViewModel _columnGroup;
        private Color _backgroundBrush;
        private bool _useStaticBackgroundColor;

        /// <summary>
        /// Holds the grid that shows the filtered clips and is assigned from outside. Update, Save
        /// and SortData skip grid work while it is null, but SortColumns iterates its columns
        /// directly.
        /// </summary>
        public DataGrid Preview { get; set; }

        /// <summary>
        /// Holds the full set of clips the filters work from, and starts as an empty collection
        /// from the constructor. The setter only notifies when a different instance is assigned, so
        /// changing the collection's contents does not by itself refresh FilteredClipsModels.
        /// </summary>
        public ExtendedObservableCollection<GridClipViewModel> AvailableClipsModels
        {
            get => _availableClipsModels;
            set
            {
                if (ReferenceEquals(value, _availableClipsModels)) return;
                _availableClipsModels = value;
                RaisePropertyChanged(nameof(AvailableClipsModels));
            }
        }

        /// <summary>
        /// Holds the output of ApplyFilterPreview. Each run replaces it with a new collection
        /// rather than editing it in place, so bindings see a property change every time. It stays
        /// null until the first run.
        /// </summary>
        public ExtendedObservableCollection<GridClipViewModel> FilteredClipsModels
        {
            get => _filteredClipsModels;
            set
            {
                if (ReferenceEquals(value, _filteredClipsModels)) return;
                _filteredClipsModels = value;
                RaisePropertyChanged(nameof(FilteredClipsModels));
            }
        }

        /// <summary>
        /// Has one entry per ClipTestState value, built by GetClipStateFilterSettings. The
        /// IsSelected flags decide which states pass the filter and which are saved as
        /// EnabledClipStates.
        /// </summary>
        public List<FilterClipStatesViewModel> FilterClipStates 
        {
            get => _filterClipStates;
            set
            {
                if (ReferenceEquals(value, _filterClipStates)) return;
                _filterClipStates = value;
                RaisePropertyChanged(nameof(FilterClipStates));
            }
        }

        /// <summary>
        /// Holds every column model created by the last Update, in the order of the configuration's
        /// FilterGridColumns. The named Column properties below point into this list.
        /// </summary>
        public List<GridLayoutColumnViewModel> GridLayoutColumns
        {
            get => _gridLayoutColumns;
            set
            {
                if (ReferenceEquals(value, _gridLayoutColumns)) return;
                _gridLayoutColumns = value;
                RaisePropertyChanged(nameof(GridLayoutColumns));
            }
        }

        /// <summary>
        /// UpdateColumn sets this from the matching configuration entry. If a configuration lists
        /// the same column twice, the last entry wins here, while both entries stay in
        /// GridLayoutColumns.
        /// </summary>
        public GridLayoutColumnViewModel ColumnLed
        {
            get => _columnLed;
            set
            {
                if (ReferenceEquals(value, _columnLed)) return;
                _columnLed = value;
                RaisePropertyChanged(nameof(ColumnLed));
            }
        }

        public GridLayoutColumnViewModel ColumnClipState
        {
            get => _columnClipState;
            set
            {
                if (ReferenceEquals(value, _columnClipState)) return;
                _columnClipState = value;
                RaisePropertyChanged(nameof(ColumnClipState));
            }
        }

        public GridLayoutColumnViewModel ColumnAddress
        {
            get => _columnAddress;
            set
            {
                if (ReferenceEquals(value, _columnAddress)) return;
                _columnAddress = value;
                RaisePropertyChanged(nameof(ColumnAddress));
            }
        }

        public GridLayoutColumnViewModel ColumnX
        {
            get => _columnX;
            set
            {
                if (ReferenceEquals(value, _columnX)) return;
                _columnX = value;
                RaisePropertyChanged(nameof(ColumnX));
            }
        }

        public GridLayoutColumnViewModel ColumnY
        {
            get => _columnY;
            set
            {
                if (ReferenceEquals(value, _columnY)) return;
                _columnY = value;
                RaisePropertyChanged(nameof(ColumnY));
            }
        }

        public GridLayoutColumnViewModel ColumnName
        {
            get => _columnName;
            set
            {
                if (ReferenceEquals(value, _columnName)) return;
                _columnName = value;
                RaisePropertyChanged(nameof(ColumnName));
            }
        }

        public GridLayoutColumnViewModel ColumnDescription
        {
            get => _columnDescription;
            set
            {
                if (ReferenceEquals(value, _columnDescription)) return;
                _columnDescription = value;
                RaisePropertyChanged(nameof(ColumnDescription));
            }
        }

        public GridLayoutColumnViewModel ColumnGroup
        {
            get => _columnGroup;
            set
            {
                if (ReferenceEquals(value, _columnGroup)) return;
                _columnGroup = value;
                RaisePropertyChanged(nameof(ColumnGroup));
            }
        }

        /// <summary>
        /// Update fills this by parsing the configuration's Background string, falling back to
        /// white when that string is empty. Save writes it back as a string.
        /// </summary>
        public Color BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                if (value == _backgroundBrush) return;
                _backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }

        public bool UseStaticBackgroundColor
        {
            get => _useStaticBackgroundColor;
            set
            {
                if (value == _useStaticBackgroundColor) return;
                _useStaticBackgroundColor = value;
                RaisePropertyChanged(nameof(UseStaticBackgroundColor));
            }
        }

        /// <summary>
        /// Builds seven sample clips, each pairing a different test state with its matching row
        /// style. LED numbers run 1 to 7 and the X/Y values ascend, while address, group and
        /// description are the same for all.
        /// </summary>
        private IEnumerable<GridClipViewModel> GetTestClips()
        {
            return new List<GridClipViewModel>()
            {
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetOkDefaults(), "Normal"),
                        LED = 1, Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.Ok, X = (SortableString)"11375",
                        Y = (SortableString)"12825"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetMissingDefaults(), "Normal"), LED = 2,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.MissingInConfiguration,
                        X = (SortableString)"12689", Y = (SortableString)"12625"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetNeedlessDefaults(), "Normal"), LED = 3,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.UnExpected,
                        X = (SortableString)"13025", Y = (SortableString)"13125"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetNeedlessDefaults(), "Normal"), LED = 4,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.Maintenance, X = (SortableString)"13350",
                        Y = (SortableString)"13425"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle =
                            new RowStyleViewModel(RowStyle.GetUnconfiguredDefaults(), "Normal"), LED = 5,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.OutOfService,
                        X = (SortableString)"14025", Y = (SortableString)"14125"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetNeedlessDefaults(), "Normal"), LED = 6,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.Defect, X = (SortableString)"14450",
                        Y = (SortableString)"14525"
                    }
                },
                new GridClipViewModel()
                {
                    Clip = new ClipStatusViewModel()
                    {
                        Address = "0x0A46", ClipGroupName = (SortableString)"TEST",
                        Description = "Segment 1, address 70, Clip 22 ",
                        CurrentStyle = new RowStyleViewModel(RowStyle.GetGroupOkDefaults(), "Normal"), LED = 7,
                        Name = "LlLllLLlLLLlLlLLlLLLLllLLlLLlLLll", TestState = ClipTestState.GroupOk, X = (SortableString)"14850",
                        Y = (SortableString)"14925"
                    }
                }
            };
        }

        /// <summary>
        /// Only the source collection is created here; filters, column models and settings arrive
        /// through Update.
        /// </summary>
        public GridLayoutConfigurationViewModel()
        {
            AvailableClipsModels = new ExtendedObservableCollection<GridClipViewModel>(
                );
        }


        public void Update(GridLayoutControlSettings configuration)
        {
            // A null configuration is only logged, and the previous settings, filters and column
            // models remain in place.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Debug, "Die übergebene Konfiguration ist NULL",
                    LogDestination.NextStartupDump);
            }
            else
            {
                settings = configuration;
                // Replaces the filter toggles with fresh ones that are wired to
                // ApplyFilterPreview.
                FilterClipStates = GetClipStateFilterSettings(configuration).ToList();
                // UpdateColumn appends into this new empty list. A column property that is absent
                // from the new configuration keeps its previous model.
                GridLayoutColumns = new List<GridLayoutColumnViewModel>();
                foreach (var column in configuration.FilterGridColumns)
                {
                    UpdateColumn(column);
                }

                // Reapplies the configured sorting straight away when a grid is attached.
                if (Preview != null)
                {
                    SortData(Preview, settings);
                }

                // ColorConverter returns object, hence the cast. A string it cannot parse throws
                // here, after the filters and columns have already been replaced.
                BackgroundBrush = 
                    (Color) ColorConverter.ConvertFromString(
                        string.IsNullOrEmpty(configuration.Background) ? "#FFFFFF" : configuration.Background);
                UseStaticBackgroundColor = configuration.UseStaticBackgroundColor;
            }
        }


        /// <summary>
        /// Any change on a filter toggle, such as IsSelected flipping, rebuilds the preview.
        /// </summary>
        private void OnFilterMenuPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyFilterPreview();
        }

        /// <summary>
        /// Enum.GetValues yields every ClipTestState, so each state gets a toggle even if the
        /// configuration never mentions it. Only states contained in EnabledClipStates start
        /// selected.
        /// </summary>
        private IEnumerable<FilterClipStatesViewModel> GetClipStateFilterSettings(GridLayoutControlSettings configuration)
        {
            var enabledClipStates =  new List<FilterClipStatesViewModel>();
            foreach (ClipTestState clipTestStates in Enum.GetValues(typeof(ClipTestState)))
            {
                var fcsvm = new FilterClipStatesViewModel { State = clipTestStates, IsSelected = configuration.EnabledClipStates.Contains(clipTestStates)};
                fcsvm.PropertyChanged += OnFilterMenuPropertyChanged;
                enabledClipStates.Add(fcsvm);
            }

            return enabledClipStates;
        }

        /// <summary>
        /// Wraps one column setting and subscribes to its PropertyChanged, so edits to patterns or
        /// LED bounds refresh the preview. It then stores the model in the matching named property.
        /// A column name outside the eight cases is still added to GridLayoutColumns but gets no
        /// named property.
        /// </summary>
        private void UpdateColumn(GridLayoutColumnSetting column)
        {
            GridLayoutColumnViewModel model = new GridLayoutColumnViewModel(column);
            model.PropertyChanged += (s, e) => ApplyFilterPreview();
            GridLayoutColumns.Add(model);
            switch (column.Name)
            {
                case DashboardGridColumn.Address:
                    ColumnAddress = model;
                    break;
                case DashboardGridColumn.Led:
                    ColumnLed = model;
                    break;
                case DashboardGridColumn.Name:
                    ColumnName = model;
                    break;
                case DashboardGridColumn.Description:
                    ColumnDescription = model;
                    break;
                case DashboardGridColumn.Group:
                    ColumnGroup = model;
                    break;
                case DashboardGridColumn.ClipState:
                    ColumnClipState = model;
                    break;
                case DashboardGridColumn.X:
                    ColumnX = model;
                    break;
                case DashboardGridColumn.Y:
                    ColumnY = model;
                    break;
            }
        }

        /// <summary>
        /// Collects the current editor state into a new settings object for the given id. It then
        /// feeds that object back through Update, so the view model is rebuilt from exactly what
        /// was saved.
        /// </summary>
        public GridLayoutControlSettings Save(Guid id)
        {
            if (Preview != null)
            {
                // Clears the old sort flags first, so columns no longer sorted in the grid are
                // saved with SortIndex 0, which SortData treats as unsorted.
                ResetSorting();
                // Numbering starts at 1 because 0 means unsorted. For example, a grid sorted by X
                // then Name stores X as 1 and Name as 2.
                int sortIndex = 1;
                foreach (var description in Preview.Items.SortDescriptions.ToList())
                {
                    SetColumnSorting(description, sortIndex);
                    sortIndex++;
                }

                // Records where each column currently sits, so columns the user has reordered in
                // the grid keep their positions in the saved settings.
                foreach (var column in Preview.Columns)
                {
                    // Headers are matched by their text against DashboardGridColumn names, and
                    // columns whose header does not parse are ignored.
                    if (!Enum.TryParse($"{column.Header}", out DashboardGridColumn columnType))
                    {
                        continue;
                    }

                    switch (columnType)
                    {
                        case DashboardGridColumn.Address:
                            ColumnAddress.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.Led:
                            ColumnLed.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.Name:
                            ColumnName.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.Description:
                            ColumnDescription.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.Group:
                            ColumnGroup.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.ClipState:
                            ColumnClipState.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.X:
                            ColumnX.Index = column.DisplayIndex;
                            break;
                        case DashboardGridColumn.Y:
                            ColumnY.Index = column.DisplayIndex;
                            break;
                    }
                }
            }

            // The caller's id tags the new settings.
            GridLayoutControlSettings model = new GridLayoutControlSettings(Type) { Id = id };
            // Color.ToString gives a #AARRGGBB string, which Update parses back with
            // ColorConverter.
            model.Background = BackgroundBrush.ToString();
            model.UseStaticBackgroundColor = UseStaticBackgroundColor;
            // Only selected states are stored. Unselected ones come back on load because
            // GetClipStateFilterSettings builds a toggle for every enum value.
            model.EnabledClipStates =
                FilterClipStates.Where(fcs => fcs.IsSelected).Select(fcs => fcs.State).ToList();
            // The column list is rebuilt in a fixed order regardless of display order, because the
            // display position was already stored in each column's Index above.
            model.FilterGridColumns.Clear();
            model.FilterGridColumns.Add(ColumnClipState.Save());
            model.FilterGridColumns.Add(ColumnLed.Save());
            model.FilterGridColumns.Add(ColumnAddress.Save());
            model.FilterGridColumns.Add(ColumnName.Save());
            model.FilterGridColumns.Add(ColumnDescription.Save());
            model.FilterGridColumns.Add(ColumnGroup.Save());
            model.FilterGridColumns.Add(ColumnY.Save());
            model.FilterGridColumns.Add(ColumnX.Save());

            // Update also re-sorts the Preview from the saved SortIndex values.
            Update(model);
            return model;
        }

        /// <summary>
        /// Each step narrows a fresh list, so the result holds only the clips that pass every
        /// active filter. A filter with an empty pattern, or with both LED bounds at zero, is
        /// skipped. Once either LED bound is set, both are applied: FilterMin 2 with FilterMax 5
        /// keeps LEDs 2 to 5.
        /// </summary>
        public void ApplyFilterPreview()
        {
            try
            {
                // ClipStates filtern (IsSelected)
                var visibleStates = FilterClipStates.Where(fcs=>fcs.IsSelected).Select(fcs=>fcs.State);
                // visibleStates is a deferred query, so it re-reads FilterClipStates for each clip
                // tested.
                var list = this.AvailableClipsModels.Where(c => visibleStates.Contains(c.Clip.TestState)).ToList();

                // Name filtern
                if (!string.IsNullOrEmpty(ColumnName.FilterPattern))
                    list = list.Where(b => Regex.IsMatch(b.Clip.Name, ColumnName.FilterPattern)).ToList();

                // Description filtern
                if (!string.IsNullOrEmpty(ColumnDescription.FilterPattern))
                    list = list.Where(b => Regex.IsMatch(b.Clip.Description, ColumnDescription.FilterPattern))
                        .ToList();

                // X filtern
                if (!string.IsNullOrEmpty(ColumnX.FilterPattern))
                    list = list.Where(b => Regex.IsMatch((string)b.Clip.X, ColumnX.FilterPattern)).ToList();

                // Y filtern
                if (!string.IsNullOrEmpty(ColumnY.FilterPattern))
                    list = list.Where(b => Regex.IsMatch((string)b.Clip.Y, ColumnY.FilterPattern)).ToList();

                // LED Min/Max filtern
                if (ColumnLed.FilterMin > 0 || ColumnLed.FilterMax > 0)
                    list = list.Where(b => b.Clip.LED >= ColumnLed.FilterMin && b.Clip.LED <= ColumnLed.FilterMax).ToList();

                // Patterns match anywhere in the text unless anchored. On the sample clips, an X
                // pattern of ^14 keeps 14025, 14450 and 14850.
                FilteredClipsModels = new ExtendedObservableCollection<GridClipViewModel>(list);

                // Re-sorts after the collection is replaced, so the grid keeps the configured
                // order. SortData returns at once when Preview is null.
                SortData(Preview, settings);
            }
            catch (Exception ex)
            {
                // An invalid regex pattern makes Regex.IsMatch throw ArgumentException. It lands
                // here as a warning, and FilteredClipsModels keeps its previous contents.
                Logger.Log(LogLevels.Warn, ex, LogDestination.NextStartupDump);
            }
        }

        /// <summary>
        /// Maps one grid sort description to its column model by the ending of its property path,
        /// such as Clip.Y, and gives that column position i in the sort order. IsSortedDescending
        /// is set true exactly when the direction is Descending. A path matching none of the eight
        /// properties changes nothing, yet the caller still consumes i, which leaves a gap that
        /// SortData's ordering tolerates.
        /// </summary>
        private void SetColumnSorting(SortDescription sort, int i)
        {
            var ascendingSorting = sort.Direction == ListSortDirection.Descending;
            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.Y)))
            {
                ColumnY.SortIndex = i;
                ColumnY.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.X)))
            {
                ColumnX.SortIndex = i;
                ColumnX.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.Address)))
            {
                ColumnAddress.SortIndex = i;
                ColumnAddress.IsSortedDescending = ascendingSorting;
                return;
            }
            
            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.LED)))
            {
                ColumnLed.SortIndex = i;
                ColumnLed.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.TestState)))
            {
                ColumnClipState.SortIndex = i;
                ColumnClipState.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.Name)))
            {
                ColumnName.SortIndex = i;
                ColumnName.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.Description)))
            {
                ColumnDescription.SortIndex = i;
                ColumnDescription.IsSortedDescending = ascendingSorting;
                return;
            }

            if (sort.PropertyName.EndsWith(nameof(GridClipViewModel.Clip) + "." + nameof(ClipStatusViewModel.ClipGroupName)))
            {
                ColumnGroup.SortIndex = i;
                ColumnGroup.IsSortedDescending = ascendingSorting;
                return;
            }
        }

        /// <summary>
        /// Puts all eight columns back to unsorted and ascending before Save reads the grid's
        /// current sort descriptions.
        /// </summary>
        private void ResetSorting()
        {
            ColumnClipState.SortIndex = 0;
            ColumnClipState.IsSortedDescending = false;
            ColumnLed.SortIndex = 0;
            ColumnLed.IsSortedDescending = false;
            ColumnAddress.SortIndex = 0;
            ColumnAddress.IsSortedDescending = false;
            ColumnName.SortIndex = 0;
            ColumnName.IsSortedDescending = false;
            ColumnDescription.SortIndex = 0;
            ColumnDescription.IsSortedDescending = false;
            ColumnGroup.SortIndex = 0;
            ColumnGroup.IsSortedDescending = false;
            ColumnX.SortIndex = 0;
            ColumnX.IsSortedDescending = false;
            ColumnY.SortIndex = 0;
            ColumnY.IsSortedDescending = false;
        }

        /// <summary>
        /// Rebuilds sorting from scratch by clearing sort descriptions and header arrows. It then
        /// adds the settings' columns with SortIndex above 0 in SortIndex order. For example, X
        /// with 1 and Name with 2 gives a primary sort on X and a secondary sort on Name.
        /// </summary>
        public static void SortData(DataGrid grid, GridLayoutControlSettings settings)
        {
            if (grid == null)
            {
                return;
            }

            grid.Items.SortDescriptions.Clear();
            //1. Reset Column Sorting
            foreach (DataGridColumn column in grid.Columns)
            {
                column.SortDirection = null;
            }

            //2. Regenerating Grid Sort Settings
            foreach (var sortColumn in settings.FilterGridColumns.Where(c=>c.SortIndex > 0).OrderBy(c=>c.SortIndex))
            {
                // Grid headers hold DashboardGridColumn values, which are matched against each
                // setting's Name. A setting with no matching column makes shouldApply true, so it
                // is skipped.
                DataGridColumn column = grid.Columns.FirstOrDefault(c => (DashboardGridColumn)c.Header == sortColumn.Name);
                bool? shouldApply = column == null;

                if (!shouldApply.GetValueOrDefault(false))
                {
                    var sortingDirection =
                        sortColumn.IsSortedDescending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                    // SortMemberPath is the same path whose ending SetColumnSorting matches, so
                    // sorting set here reads back to the same columns in Save.
                    grid.Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, sortingDirection));
                    // Shows the sort arrow on the column header so it agrees with the sort
                    // description just added.
                    column.SortDirection = sortingDirection;
                }
            }

            // Makes the items view re-sort with the new descriptions.
            grid.Items.Refresh();
        }

        /// <summary>
        /// Applies the static sort to the attached Preview, using the last settings from Update.
        /// </summary>
        public void SortData()
        {
            SortData(Preview, settings);
        }

        /// <summary>
        /// Moves each recognised column to the DisplayIndex stored in its model, reversing the
        /// index capture in Save. Preview must be non-null here. Because DisplayIndex values are
        /// assigned one at a time, the DataGrid may shift other columns as each one is placed.
        /// </summary>
        public void SortColumns()
        {
            foreach (DataGridColumn column in Preview.Columns)
            {
                if (!Enum.TryParse($"{column.Header}", out DashboardGridColumn columnType))
                {
                    continue;
                }

                switch (columnType)
                {
                    case DashboardGridColumn.Address:
                        column.DisplayIndex = ColumnAddress.Index;
                        break;
                    case DashboardGridColumn.Led:
                        column.DisplayIndex = ColumnLed.Index;
                        break;
                    case DashboardGridColumn.Name:
                        column.DisplayIndex = ColumnName.Index;
                        break;
                    case DashboardGridColumn.Description:
                        column.DisplayIndex = ColumnDescription.Index;
                        break;
                    case DashboardGridColumn.Group:
                        column.DisplayIndex = ColumnGroup.Index;
                        break;
                    case DashboardGridColumn.ClipState:
                        column.DisplayIndex = ColumnClipState.Index;
                        break;
                    case DashboardGridColumn.X:
                        column.DisplayIndex = ColumnX.Index;
                        break;
                    case DashboardGridColumn.Y:
                        column.DisplayIndex = ColumnY.Index;
                        break;
                }
            }
        }

    }
}
