using System.ComponentModel;

using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.ClientSettings;

using Telerik.Windows.Data;

using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// ViewModel-Klasse für die Ergebnisse eines ClipStateEmptyTests
    /// </summary>
    public partial class ClipStateEmptyTestGridViewModel : LayoutViewModelBase
    {
        ICollectionView? _clipDockCollection;
        ICollectionView? _clipNonDockCollection;

        Telerik.Windows.Data.ObservableItemCollection<ClipStatusViewModel>? _clips;
        public Telerik.Windows.Data.ObservableItemCollection<ClipStatusViewModel>? CurrentClips
        {
            get => _clips;
            set
            {
                if (_clips != value) {
                    _clips = value;
                    // Both views are dropped so the next read of IOClips or NIOClips builds them
                    // over the new collection instead of the old one.
                    _clipDockCollection = null;
                    _clipNonDockCollection = null;
                    RaisePropertyChanged(nameof(CurrentClips));
                    RaisePropertyChanged(nameof(IOClips));
                    RaisePropertyChanged(nameof(NIOClips));
                }
            }
        }

        /// <summary>
        /// Aufbereitung für Anzeige im Grid mit allen <see cref="ClipStatusViewModel"/> die TestState == Idle sind
        /// </summary>
        public ICollectionView? IOClips
        {
            get
            {
                // Built lazily on first read and then reused, so the sort and filter are attached
                // only once per collection; while no clips are set this stays null.
                if (_clipDockCollection == null && _clips != null) {
                    // Each view gets its own CollectionViewSource, so the two grids filter the
                    // same clips independently rather than sharing one default view.
                    _clipDockCollection = new System.Windows.Data.CollectionViewSource { Source = CurrentClips }.View;

                    _clipDockCollection.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));
                    // A clip in any state other than Idle or Docked appears in neither list.
                    _clipDockCollection.Filter = NonDockStatusFilter;
                };

                return _clipDockCollection;
            }
        }

        /// <summary>
        /// Aufbereitung für Anzeige im Grid mit allen <see cref="ClipStatusViewModel"/> die TestState == Docked sind
        /// </summary>
        public ICollectionView? NIOClips
        {
            get
            {
                if (_clipNonDockCollection == null && _clips != null) {
                    _clipNonDockCollection = new System.Windows.Data.CollectionViewSource { Source = CurrentClips }.View;

                    _clipNonDockCollection.SortDescriptions.Add(new SortDescription(nameof(ClipStatusViewModel.Id), ListSortDirection.Ascending));
                    _clipNonDockCollection.Filter = DockStatusFilter;
                };

                return _clipNonDockCollection;
            }
        }

        /// <summary>
        /// Static, so every instance of this view model shares the same column widths and the last
        /// value set applies to all grids.
        /// </summary>
        private static double _columnWidthLED;
        /// <summary>
        /// Breite der Spalte mit LED-Anzeige
        /// </summary>
        public static double ColumnWidthLED { get => _columnWidthLED; private set => _columnWidthLED = value; }

        private static double _columnWidthCoordinates;
        /// <summary>
        /// Breite der Spalte mit Koordinatenanzeige
        /// </summary>
        public static double ColumnWidthCoordinates { get => _columnWidthCoordinates; private set => _columnWidthCoordinates = value; }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Create(DORLELIO.Cliptest.Base.GUI.ViewModels.Test.CliptestViewModel currentTest)
        {
            // The base class is set up before the clips are assigned, which raises the change
            // notification for the grids.
            base.Create(currentTest);

            CurrentClips = currentTest.Clips;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override LayoutSettingsBase SaveSettings()
        {
            // Only the two static column widths are saved; the clip lists are not part of the
            // layout.
            var s = new ClipStateEmptyTestLayoutSettings
            {
                ColumnWidthCoordinates = ColumnWidthCoordinates,
                ColumnWidthLED = ColumnWidthLED
            };

            return s;
        }

        /// <summary>
        /// Filter für Lister zur Anzeigen aller <see cref="ClipStatusViewModel"/> mit <see cref="ClipStatusViewModel.TestState"/> == <see cref="ClipTestState.Docked"/>
        /// </summary>
        /// <param name="b">zu prüfendes <see cref="ClipStatusViewModel"/></param>
        /// <returns><c>true</c> für <see cref="ClipStatusViewModel.TestState"/> == <see cref="ClipTestState.Docked"/>, ansonsten <c>false</c></returns>
        private bool DockStatusFilter(object b)
        {
            // Items that are not a ClipStatusViewModel, including null, are filtered out.
            var clipStatus = b as ClipStatusViewModel;

            if (clipStatus != null)
                return clipStatus.TestState == ClipTestState.Docked;
            return false;
        }

        /// <summary>
        /// Filter für Lister zur Anzeigen aller <see cref="ClipStatusViewModel"/> mit <see cref="ClipStatusViewModel.TestState"/> == <see cref="ClipTestState.Idle"/>
        /// </summary>
        /// <param name="b">zu prüfendes <see cref="ClipStatusViewModel"/></param>
        /// <returns><c>true</c> für <see cref="ClipStatusViewModel.TestState"/> == <see cref="ClipTestState.Idle"/>, ansonsten <c>false</c></returns>
        private bool NonDockStatusFilter(object b)
        {
            bool ret;

            var clipStatus = b as ClipStatusViewModel;
            if (clipStatus != null)
                ret = clipStatus.TestState == ClipTestState.Idle;
            else
                ret = false;

            return ret;
        }


        /// <summary>
        /// Interne Funktion für Dispose, bitte immer die externe Dispose-Funktion nutzen.
        /// </summary>
        /// <param name="disposing">Gibt an, ob Dispose benutzt wird</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Guarded so a second call does nothing; there are no resources of its own to release,
            // and the base Dispose is not called.
            if (!_disposed)
            {
                if (disposing)
                {
                }
                _disposed = true;
            }
        }
    }
}
