/*
 * Wraps a clip collection for a grid and exposes it through a filtered ICollectionView, together
 * with layout settings and a layout id. CurrentClips must be set before ClipsView is first read,
 * because the view is built lazily from the collection present at that moment and then kept.
 * DataGridLayoutFilterViewModel is an empty view model declared alongside it.
 */
using System;
using System.Windows.Data;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using Telerik.Windows.Data;
using System.ComponentModel;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// Defines ViewModel <see cref="DataGridLayoutEntryViewModel"/> and <see cref="DataGridLayoutFilterViewModel"/> for GridView rendering with rows filtering.
/// </summary>
public class DataGridLayoutEntryViewModel : Base.GUI.ViewModels.PageViewModelBase
{

    #region Private Members

    private ObservableItemCollection<ClipStatusViewModel>? _currentClips;
    private ICollectionView? _clipsView;
    private DataGridLayoutEntrySetting? _viewSettings;
    private Guid _layoutId;

    #endregion

    #region Public Members

    public ObservableItemCollection<ClipStatusViewModel>? CurrentClips
    {
        get { return _currentClips; }

        set
        {
            // Notification is raised only when the new value differs, so assigning the current
            // collection again is silent.
            if (value != _currentClips)
            {
                _currentClips = value;
                RaisePropertyChanged(nameof(CurrentClips));
            }
        }
    }

    public ICollectionView? ClipsView
    {
        get
        {
            // If CurrentClips is still null, this returns null and tries again on the next read.
            // Once the view is built, replacing CurrentClips does not rebuild it.
            if (_clipsView is null && CurrentClips is not null)
            {
                _clipsView = new CollectionViewSource() { Source = CurrentClips }.View;
                // Each item of the source collection is run through ClipFilter to decide whether
                // the view shows it.
                _clipsView.Filter = ClipFilter;
            }
            return _clipsView;
        }
    }

    public DataGridLayoutEntrySetting? ViewSettings
    {
        get
        {
            return _viewSettings;
        }

        set
        {
            if (value != _viewSettings)
            {
                _viewSettings = value;
                RaisePropertyChanged(nameof(ViewSettings));
            }

        }
    }

    public Guid LayoutId
    {
        get
        {
            return _layoutId;
        }

        set
        {
            // Guid compares by value, so setting an equal id raises no change notification.
            if (value != _layoutId)
            {
                _layoutId = value;
                RaisePropertyChanged(nameof(LayoutId));
            }
        }
    }
    #endregion

    #region Constructor
    public DataGridLayoutEntryViewModel()
    {
    }

    #endregion

    #region Public Input Methods

    public void LoadSettings(bool useDefaults)
    {
    }

    public void SaveSettings(bool requestSave = true)
    {
    }

    #endregion

    #region Private Core Methods

    /// <summary>
    /// Keeps any item that is a ClipStatusViewModel and hides everything else, null included. No
    /// other criteria are applied.
    /// </summary>
    private bool ClipFilter(object? item)
    {


        var clipItem = (item as ClipStatusViewModel);
        return clipItem is not null ? true : false;
    }

    protected override void Dispose(bool disposing)
    {
        // The _disposed flag makes every Dispose call after the first do nothing.
        if (!_disposed)
        {
            if (disposing)
            {
            }

            _disposed = true;
        }
    }
    #endregion

}
public class DataGridLayoutFilterViewModel : Base.GUI.ViewModels.ViewModelBase
{
    public DataGridLayoutFilterViewModel()
    {
    }
}
