/*
 * Holds the board title and background brush shown by a board dock view, and changes them from
 * outside the UI thread. Abort, Update and Reset each queue their change on the application
 * dispatcher at Send priority. The bound properties are therefore set on the UI thread, ahead of
 * other pending dispatcher work. Abort shows the board over the "status_red" accent's board brush,
 * Update uses a brush from the caller, and Reset clears the title and restores the brush of the
 * detected theme accent. The test start and finish callbacks feed the current board's title into
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using MahApps.Metro;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DockingControls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
  public class BoardViewModel : PageViewModelBase, IDockViewModel
  {
    private string _boardName;
    #region Public Properties
    public string BoardName
    {
      get => _boardName;
      set
      {
        if (value == _boardName) return;
        _boardName = value;
        RaisePropertyChanged(nameof(BoardName));
      }
    }

    private Brush _backgroundBrush;
    public Brush BackgroundBrush
    {
      get => _backgroundBrush;
      set
      {
        // Brushes compare by reference here, so a new brush instance with the same colour still
        // raises a change notification.
        if (value == _backgroundBrush) return;
        _backgroundBrush = value;
        RaisePropertyChanged(nameof(BackgroundBrush));
      }
    }

    private DisplaySettingsViewModel _display;
    public DisplaySettingsViewModel Display
    {
      get => _display;
      set
      {
        if (value == _display) return;
        _display = value;
        RaisePropertyChanged(nameof(Display));
      }
    }
    #endregion
  
    #region Constructor / Destructor

    protected override void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        _disposed = true;
      }
    }
    #endregion

    private void UpdateTheme()
    {
      var theme = ThemeManager.DetectAppStyle();
      BoardName = string.Empty;
      // If no app style is detected, the null-conditional short-circuits the whole chain and the
      // background brush becomes null.
      BackgroundBrush = (Brush)theme?.Item2.Resources["OperatorBoardBackgroundBrush"];
    }
    #region Public Methods

    public async void Abort(string board)
    {
      await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
        new Action(() =>
        {
          BackgroundBrush = (Brush)ThemeManager.GetAccent("status_red").Resources["OperatorBoardBackgroundBrush"];
          BoardName = board;
        }));
    }

    public async void Update(string board, Brush backgroundBrush)
    {
      try
      {
        // Exceptions from the dispatched update are logged here; callers of this async void method
        // get no task to await.
        await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
          new Action(() =>
          {
            BackgroundBrush = backgroundBrush;
            BoardName = board;
          }));
      }
      catch (Exception exception)
      {
        Logger.Log(LogLevels.Error, exception);
      }
    }

    public async void Reset()
    {
      // UpdateTheme runs on the UI thread and reads the theme as it is when the queued call
      // executes.
      await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
        new Action(UpdateTheme));
    }
    #endregion
    public void UpdateCounter(CounterMessage counterMessage)
    {
    }

    public void UpdateCounter(CliptestViewModel test)
    {
    }

    public void UpdateConfiguration(OperatorHeaderSettings settings)
    {
    }

    public string Name => "BoardView";
    public void TestStarted(CliptestViewModel currentTest, Brush brush)
    {
      // Start and finish both show the current board's title and differ only by the brush the
      // caller passes.
      Update(currentTest.CurrentBoard.Title, brush);
    }

    public void TestChanged(CliptestViewModel currentTest, IEnumerable<ClipStatusViewModel> clips)
    {
    }

    public void TestFinished(CliptestViewModel currentTest, Brush brush)
    {
      Update(currentTest.CurrentBoard.Title, brush);
    }
  }
}
