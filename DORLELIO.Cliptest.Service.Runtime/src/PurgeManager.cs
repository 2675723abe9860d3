/*
 * Runs database purges through a Processor in the mode set by a PurgeConfiguration's start type.
 * UpdateSettings stops the current mode, stores the new configuration, then starts it. Interval
 * mode runs a background loop that purges, waits, and repeats until its token is cancelled.
 * Disposing stops the current mode the same way.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Service.Runtime;

public class PurgeManager : IDisposable
{
    private CancellationTokenSource cancellationTokenSource;

    private TaskFactory taskFactory;

    private bool disposed;

    private PurgeConfiguration purgeConfiguration;

    private Processor processor;

    public event EventHandler DisablePurgeRequested;

    public PurgeManager(Processor processor)
    {
        this.processor = processor;
        taskFactory = new TaskFactory();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Because stopping an AtEnd configuration runs a purge, disposing with that mode
                // purges one last time.
                StopPurge();
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Dispose();
                    cancellationTokenSource = null;
                }
                Logger.Log(LogLevels.Trace, "Disposing PurgeManager", LogDestination.All);
            }
            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    private void StopPurge()
    {
        // A null configuration matches no case, so nothing runs. Once and AtStart need no stopping
        // because they only purge when started.
        switch (purgeConfiguration?.StartType)
        {
            case PurgeStartTypes.AtEnd:
                processor.PurgeDatabase(purgeConfiguration);
                break;
            case PurgeStartTypes.Interval:
                cancellationTokenSource?.Cancel();
                break;
        }
    }

    public void UpdateSettings(PurgeConfiguration configuration)
    {
        // Stopping before the configuration is replaced means an AtEnd purge still uses the old
        // settings. It also cancels the old interval loop before a new token source is created.
        StopPurge();
        purgeConfiguration = configuration;
        StartPurge();
    }

    private void StartPurge()
    {
        if (purgeConfiguration == null)
        {
            Logger.Log(LogLevels.Error, "Purge is disabled", LogDestination.All);
            return;
        }
        switch (purgeConfiguration.StartType)
        {
            case PurgeStartTypes.Once:
                processor.PurgeDatabase(purgeConfiguration);
                // After its single purge, Once mode raises DisablePurgeRequested so subscribers
                // can turn purging off.
                OnDisablePurgeRequested();
                break;
            case PurgeStartTypes.AtStart:
                processor.PurgeDatabase(purgeConfiguration);
                break;
            case PurgeStartTypes.Interval:
                cancellationTokenSource = new CancellationTokenSource();
                taskFactory.StartNew(PurgeLoop, cancellationTokenSource.Token);
                break;
        }
    }

    /// <summary>
    /// Each pass purges first and then waits Interval minutes. For example, an Interval of 30
    /// purges at once and then every 30 minutes.
    /// </summary>
    private async void PurgeLoop()
    {
        while (cancellationTokenSource != null && !cancellationTokenSource.Token.IsCancellationRequested)
        {
            processor.PurgeDatabase(purgeConfiguration);
            try
            {
                await Task.Delay(TimeSpan.FromMinutes(purgeConfiguration.Interval), cancellationTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
                // Cancelling the token ends the delay with TaskCanceledException, which is the
                // normal way out of the loop.
                break;
            }
            catch (Exception ex)
            {
                // Any other failure during the wait is logged as fatal and also ends the loop.
                Logger.Log(LogLevels.Fatal, ex, LogDestination.All);
                break;
            }
        }
    }

    private void OnDisablePurgeRequested()
    {
        this.DisablePurgeRequested?.Invoke(this, EventArgs.Empty);
    }
}
