/*
 * Splits one clip collection into four sorted, filtered views, one per test-state group, for a
 * clip-state grid layout. Create takes the clip collection from the current test and assigns it to
 * CurrentClips. That setter clears each cached view and raises change notifications. Each view
 * property then rebuilds its view on the next read. SaveSettings copies the two static column
 * widths into a new settings object.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using System.ComponentModel;
using System.Windows.Data;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class ClipStateGridViewModel : LayoutViewModelBase
    {
        /// <summary>
        /// Cached view behind IOClips; null means it is built again on the next read.
        /// </summary>
        private ICollectionView _SourceIOGridView;

        private ObservableItemCollection<ClipStatusViewModel> _currentClips;
        public ObservableItemCollection<ClipStatusViewModel> CurrentClips
        {
            get => _currentClips;
            // Assigning the same instance returns early, so the existing views and their sort and
            // filter settings are kept.
            set
            {
                if (value == _currentClips) return;
                _currentClips = value;
                // All four caches are cleared before the notifications, so that a binding
                // re-reading any view property gets a view over the new collection instead of the
                // old one.
                _SourceIOGridView = null;
                _SourceNIOGridView = null;
                _SourceNLNIOGridView = null;
                _SourceUNCFGridView = null;

                RaisePropertyChanged(nameof(IOClips));
                RaisePropertyChanged(nameof(NIOClips));
                RaisePropertyChanged(nameof(NLNIOClips));
                RaisePropertyChanged(nameof(UNCFClips));
            }
        }

        /// <summary>
        /// Returns null while CurrentClips is null. Otherwise it builds the view once per
        /// collection, sorted by Id ascending and showing only clips whose TestState is Ok.
        /// </summary>
        public ICollectionView IOClips
        {
            get
            {
                if (_SourceIOGridView == null && CurrentClips != null)
                {
                    _SourceIOGridView = new CollectionViewSource { Source = CurrentClips }.View;
                    _SourceIOGridView.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));

                    _SourceIOGridView.Filter = delegate (object x)
                    {
                        // Items that are not a ClipStatusViewModel, and null items, fail the cast
                        // and are filtered out.
                        var clip = x as ClipStatusViewModel;
                        var result = clip != null && clip.TestState == ClipTestState.Ok;

                        return result;
                    };
                }

                return _SourceIOGridView;
            }
        }

        private ICollectionView _SourceNIOGridView;
        /// <summary>
        /// Same lazy pattern as IOClips, showing only clips whose TestState is Missing.
        /// </summary>
        public ICollectionView NIOClips
        {
            get
            {
                if (_SourceNIOGridView == null && CurrentClips != null)
                {
                    _SourceNIOGridView = new CollectionViewSource { Source = CurrentClips }.View;
                    _SourceNIOGridView.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));

                    _SourceNIOGridView.Filter = delegate (object x)
                    {
                        var clip = x as ClipStatusViewModel;
                        var result = clip != null && clip.TestState == ClipTestState.Missing;

                        return result;
                    };
                }

                return _SourceNIOGridView;
            }
        }

        private ICollectionView _SourceNLNIOGridView;
        /// <summary>
        /// Same lazy pattern, but it keeps two states: clips in NLNIO or NL both appear here, so
        /// one grid shows both groups.
        /// </summary>
        public ICollectionView NLNIOClips
        {
            get
            {
                if (_SourceNLNIOGridView == null && CurrentClips != null)
                {
                    _SourceNLNIOGridView = new CollectionViewSource { Source = CurrentClips }.View;
                    _SourceNLNIOGridView.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));

                    _SourceNLNIOGridView.Filter = delegate (object x)
                    {
                        var clip = x as ClipStatusViewModel;
                        var result = clip != null && (clip.TestState == ClipTestState.NLNIO || clip.TestState == ClipTestState.NL);

                        return result;
                    };
                }

                return _SourceNLNIOGridView;
            }
        }

        private ICollectionView _SourceUNCFGridView;
        /// <summary>
        /// Same lazy pattern, showing only clips whose TestState is UNCF.
        /// </summary>
        public ICollectionView UNCFClips
        {
            get
            {
                if (_SourceUNCFGridView == null && CurrentClips != null)
                {
                    _SourceUNCFGridView = new CollectionViewSource { Source = CurrentClips }.View;
                    _SourceUNCFGridView.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));

                    _SourceUNCFGridView.Filter = delegate (object x)
                    {
                        var clip = x as ClipStatusViewModel;
                        var result = clip != null && clip.TestState == ClipTestState.UNCF;

                        return result;
                    };
                }

                return _SourceUNCFGridView;
            }
        }

        /// <summary>
        /// Static, so all instances of this view model share one pair of widths; only this type can
        /// set them.
        /// </summary>
        public static double ColumnWidthLED { get; private set; }
        public static double ColumnWidthCoordinates { get; private set; }

        /// <summary>
        /// The base setup runs first, then the test's clip collection goes through the CurrentClips
        /// setter, which resets the four views.
        /// </summary>
        public override void Create(CliptestViewModel currentTest)
        {
            base.Create(currentTest);
            CurrentClips = currentTest.Clips;
        }

        /// <summary>
        /// Builds a fresh settings object each call from the current static widths; nothing else is
        /// saved.
        /// </summary>
        public override LayoutSettingsBase SaveSettings()
        {
            var settings = new ClipStateLayoutSettings();
            settings.ColumnWidthCoordinates = ColumnWidthCoordinates;
            settings.ColumnWidthLED = ColumnWidthLED;
            return settings;
        }


        /// <summary>
        /// Only sets the disposed flag the first time; later calls find it set and do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
                _disposed = true;
        }
    }
}
