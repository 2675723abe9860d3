/*
 * An event action that stops the System.Timers.Timer passed to its constructor and returns an
 * ActionResult carrying its own Id. Saving writes the action's Id and name, tagged with its type
 * name, into the provider's DefaultConfigurations list.
 */
using System;
using System.Linq;
using System.Timers;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Actions;

public class ActionStopTimer : ActionBase
{
    #region Extends ActionBase

    private Timer _timer;

    public override string CapDefaultName => DefaultName;
    public override bool AllowDuplication => false;

    public override string Description => "Stops the configurable timer.";
    public override EventActionTypes SupportedDataTypes => EventActionTypes.String;
    private const string DefaultName = "Stop Timer";

    #endregion

    #region ctor

    public ActionStopTimer(Guid instanceId, string instanceName, string providerName, Timer timer) : base(instanceId, instanceName, providerName, default, DefaultName)
    {
        this._timer = timer;
    }
    
    public ActionStopTimer(Guid instanceId, string instanceName, string providerName, Timer timer, Guid id, string name) : base(instanceId,instanceName,providerName, id, name)
    {
        this._timer = timer;
    }
    #endregion

    public override ActionResult Execute(FeatureProviderEventArgs args)
    {
        // The null-conditional call skips stopping when no timer was supplied, and a result is
        // returned either way.
        _timer?.Stop();
        return new ActionResult(Id);
    }

    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration config)
        {
            // Removing the first entry with this Id before adding means a second save replaces the
            // entry this action wrote earlier instead of appending another.
            var existingConfiguration = config.DefaultConfigurations
                .FirstOrDefault(c => c.Id == Id);
            if (existingConfiguration is not null)
                config.DefaultConfigurations.Remove(existingConfiguration);

            config.DefaultConfigurations.Add(new DefaultConfiguration(Id, Name, nameof(ActionStopTimer)));
        }
        else
        {
            // Any other settings type is left unchanged, and only an error is logged.
            Logger.Log(LogLevels.Error,
                "Could not save configuration of ActionStopTimer (invalid configuration type).", LogDestination.None);
        }
    }
}
