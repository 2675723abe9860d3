// Written for the build: the polling timer the production interfaces use (033), missing from the first commit.
namespace DORLELIO.Cliptest.Interfaces.Controls;

/// <summary>
/// Runs a task every interval from Start until Stop; a run is skipped while the previous one is still busy.
/// </summary>
public class TimerTask
{
  private readonly Action _task;
  private System.Threading.Timer? _timer;
  private int _running;

  public TimeSpan Interval { get; }

  public TimerTask(TimeSpan interval, Action task)
  {
    Interval = interval;
    _task = task;
  }

  public void Start()
  {
    _timer ??= new System.Threading.Timer(_ =>
    {
      if (Interlocked.Exchange(ref _running, 1) == 1) return;
      try { _task(); } finally { _running = 0; }
    }, null, Interval, Interval);
  }

  public void Stop()
  {
    _timer?.Dispose();
    _timer = null;
  }
}
