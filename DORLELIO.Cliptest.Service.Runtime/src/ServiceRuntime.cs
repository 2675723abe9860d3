/*
 * Runs the service by driving the shared Processor held in StaticProcessor. Start initialises it
 * with the config and logs the result. Only on success does Start forward the processor's
 * BasicConfigurationChanged events as this object's own. Stop logs the reason and disposes, which
 * unsubscribes that handler and releases the shared instance, so a later GetInstance call builds a
 * new Processor.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using System;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// This is the actual engine of this service
/// </summary>
[System.ComponentModel.Composition.Export(typeof(IServiceRuntime))]
public class ServiceRuntime : IServiceRuntime, IDisposable
{
    private bool _disposed = false;

    public string Name => FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(9108);

    public string Description => string.Empty;

    public event System.EventHandler BasicConfigurationChanged;

    protected void OnBasicConfigurationChanged()
    {
        BasicConfigurationChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public bool Start(AppConfigService config)
    {
        // Init returns its failure text through prompt. On failure the method returns before
        // subscribing, so no handler is attached to the processor.
        bool success = StaticProcessor.GetInstance().Init(config, out string prompt);

        if (!success)
        {
            Logger.Log(LogLevels.Error, Name + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(23430) + prompt);
            return success;
        }

        Logger.Log(LogLevels.Info, Name + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(23530));

        StaticProcessor.GetInstance().BasicConfigurationChanged += OnProcessorBasicConfigurationChanged;

        return success;
    }

    private void OnProcessorBasicConfigurationChanged(object sender, EventArgs e)
    {
        OnBasicConfigurationChanged();
    }

    public void Stop(string reason)
    {
        Logger.Log(LogLevels.Info, Name + FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(23556) + reason);
        Dispose();
    }

    private void Dispose(bool disposing)
    {
        // _disposed makes the release run once: calling Stop and then Dispose unsubscribes and
        // releases the shared processor a single time.
        if (!_disposed)
        {
            if (disposing)
            {
                // If the shared instance was already released elsewhere, GetInstance here creates
                // a fresh Processor, which ReleaseInstance then shuts down and disposes.
                StaticProcessor.GetInstance().BasicConfigurationChanged -= OnProcessorBasicConfigurationChanged;

                StaticProcessor.ReleaseInstance(FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF.COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN.EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(23624));
            }

            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        System.GC.SuppressFinalize(this);
    }
}
