/*
 * Drives a dashboard image tile. It keeps a path template from ImageControlSettings and publishes
 * it as Source after ReplaceBookmarks fills it from the current test and the last scanner message,
 * unless the tile is a logo. Update loads _imageModel, which the test-start and test-finish
 * dispatcher actions read, so it is meant to run before those events arrive. A custom scan or a
 * test start refreshes Source. Test start and finish also recolor the background on the dispatcher
 * when no static color is set.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using System;
using System.Windows;
using System.Windows.Media;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
  public partial class ImageViewModel : DashboardViewModelBase
  {
    #region Variables

    private ImageControlSettings _imageModel;
    private CliptestViewModel _currentTest;
    private ScannerMessage _scannerMessage;
    private string _imagePath;
    private string _imageSource;
    private bool _isLogo;
    private Brush _backgroundBrush;
    private ImageConfigurationViewModel _configurationModel;

    #endregion

    #region Properties

    public string Path
    {
      get => _imagePath;
      set
      {
        if (value == _imagePath) return;
        _imagePath = value;
        RaisePropertyChanged(nameof(Path));
      }
    }

    public string Source
    {
      get => _imageSource;
      set
      {
        if (value == _imageSource) return;
        _imageSource = value;
        RaisePropertyChanged(nameof(Source));
      }
    }

    public bool IsLogo
    {
      get => _isLogo;
      set
      {
        if (value == _isLogo) return;
        _isLogo = value;
        RaisePropertyChanged(nameof(IsLogo));
      }
    }

    public Brush BackgroundBrush
    {
      get => _backgroundBrush;
      set
      {
        if (Equals(value, _backgroundBrush)) return;
        _backgroundBrush = value;
        RaisePropertyChanged(nameof(BackgroundBrush));
      }
    }

    /// <summary>
    /// Built lazily once and cached, so a later Update does not replace it; before any settings are
    /// loaded it starts from fresh Image settings around the current Path.
    /// </summary>
    public override DockConfigurationViewModelBase ConfigurationModel => _configurationModel ??= new ImageConfigurationViewModel(_imageModel ?? new ImageControlSettings(DashboardControlType.Image, Path));

    #endregion

    #region Event Implementations

    public void HandleCustomScan(object sender, DataExchangeEventArgs e)
    {
      // Kept so that later refreshes, such as on test start, reuse the last scan; until the first
      // scan this field is null.
      _scannerMessage = Helper.Deserialize<ScannerMessage>(e.DataContainer.Data);
      SetPicGuiImage();
    }

    private void SetPicGuiImage()
    {
      try
      {
        bool isLogo = IsLogo;
        // A logo keeps whatever Source Update assigned.
        if (isLogo) return;

        // Always filled from the template Path, never from the previous Source, so repeated
        // refreshes do not stack replacements.
        Source = ReplaceBookmarks(Path, _currentTest, _scannerMessage);
        Logger.Log(LogLevels.Trace, "Replace Image Source: " + Source, LogDestination.File);
      }
      catch (Exception exception)
      {
        Logger.Log(LogLevels.Error, exception);
      }
    }

    public override void TestStarted(object sender, TestChangedEventArgs e)
    {
      try
      {
        // The brush is set on the UI thread; BeginInvoke returns at once, so the Source refresh
        // below can run before the recolor.
        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
        {
          if (!_imageModel.UseStaticBackgroundColor) BackgroundBrush = DashboardOperatorWindowViewModel.GetBrushStarted();
        }));

        // Stored so that scans arriving later during this test fill bookmarks from it.
        _currentTest = e.Test;
        SetPicGuiImage();
      }
      catch (Exception exception)
      {
        Logger.Log(LogLevels.Error, exception);
      }
    }

    /// <summary>
    /// Intentionally empty: changes during a test neither refresh the image nor recolor it.
    /// </summary>
    public override void TestChanged(object sender, TestChangedEventArgs e)
    {
    }

    public override void TestFinished(object sender, TestChangedEventArgs e)
    {
      try
      {
        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
        {
          // The lambda captures e and reads the test result only when the dispatcher runs it.
          if (!_imageModel.UseStaticBackgroundColor) BackgroundBrush = DashboardOperatorWindowViewModel.GetBrushFinished(e.Test.Result);
        }));
      }
      catch (Exception exception)
      {
        Logger.Log(LogLevels.Error, exception);
      }
    }

    #endregion

    #region Methods    
    /// <summary>
    /// Pending edits from an opened configuration go through Update first, so the returned settings
    /// include them; otherwise the loaded settings are returned as they are.
    /// </summary>
    public override DashboardControlSettingsBase Save()
    {
      if (_configurationModel != null)
        Update(_configurationModel.Save(Id));
      return _imageModel;
    }

    public override void Update(DashboardControlSettingsBase? configuration = null)
    {
      try
      {
        // A settings object of another type becomes null through the as cast and falls into the
        // default below.
        _imageModel = configuration is null ? _configurationModel?.Save(Id) : configuration as ImageControlSettings;
        if (_imageModel == null)
        {
          // The default keeps this widget's Id, so a later Save still identifies the same tile.
          _imageModel = new ImageControlSettings(DashboardControlType.Image, string.Empty) { Id = this.Id };
          Logger.Log(LogLevels.Warn, $"CliptestViewClient: Widget Image: ClientSettings is empty or invalid: Id={Id}");
        }

        // Source starts as the unfilled Path; a logo tile keeps it that way.
        Path = _imageModel.Path;
        Source = Path;
        SetPicGuiImage();
        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
        {
          // A Background string the converter cannot parse is caught and logged on the dispatcher.
          try { BackgroundBrush = _imageModel.UseStaticBackgroundColor ? new SolidColorBrush((Color)ColorConverter.ConvertFromString(_imageModel.Background)) : ThemeManager.AccentBrush; }
          catch (Exception e) { Logger.Log(LogLevels.Error, e); }
        }));
      }
      catch (Exception exception)
      {
        Logger.Log(LogLevels.Error, exception);
      }
    }

    #endregion

    #region Overwritten Methods    

    protected override void Dispose(bool disposing)
    {
      // Only marks the instance disposed; nothing else is released here.
      if (_disposed) return;

      _disposed = true;
    }

    #endregion
  }
}
