/*
 * Backs a dashboard panel that shows a test's timeout and remaining time, laid out with an
 * orientation taken from its settings. Test start, finish and time-change events push both times
 * onto the UI dispatcher, where the property setters raise change notifications only for new
 * values. Settings come in through Update(configuration), either passed in or read from the lazily
 * built configuration model, and Save applies that model's settings before returning them.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class ProgressViewModel : DashboardViewModelBase
{
    #region members

    /// <summary>
    /// Current settings; after Update runs without error this is never null, falling back to
    /// default settings that carry this panel's Id.
    /// </summary>
    private ProgressControlSettings? _configuration;
    private TimeSpan _remainingTime;
    private TimeSpan _timeOut;
    private Orientation _orientation;
    /// <summary>
    /// Built on the first read of ConfigurationModel from whatever _configuration held then; later
    /// Update calls don't rebuild it.
    /// </summary>
    private ProgressConfigurationViewModel? _progressConfigurationModel;

    #endregion

    #region properties

    public TimeSpan RemainingTime
    {
        get => _remainingTime;
        set
        {
            // required to prevent calling loops
            if(_remainingTime == value) { return; }
            _remainingTime = value;

            RaisePropertyChanged(nameof(RemainingTime));
        }
    }

    public TimeSpan TimeOut
    {
        get => _timeOut;
        set
        {
            // required to prevent calling loops
            if(_timeOut == value) { return; }

            _timeOut = value;
            RaisePropertyChanged(nameof(TimeOut));
        }
    }

    public Orientation Orientation
    {
        get => _orientation;
        set
        {
            // required to prevent calling loops
            if(value == _orientation) { return; }
            _orientation = value;
            RaisePropertyChanged(nameof(Orientation));
        }
    }

    public override DockConfigurationViewModelBase? ConfigurationModel
    {
        get
        {
            if(_progressConfigurationModel is not null) { return _progressConfigurationModel; }
            _progressConfigurationModel = new ProgressConfigurationViewModel(_configuration);
            return _progressConfigurationModel;
        }
    }

    #endregion

    #region functions

    // made async to prevent dead locks in the base thread
    public async void Update(TimeSpan timeout, TimeSpan remaining)
    {
        try
        {
            // Send is the highest dispatcher priority, so both times are set ahead of
            // lower-priority queued work, and setting them on the UI thread keeps the change
            // notifications there for bound controls.
            await Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() =>
            {
                TimeOut = timeout;
                RemainingTime = remaining;
            }));
        }
        catch(Exception e)
        {
            // Failures, including a null Application.Current, are only logged, because an async
            // void method has no caller to receive them.
            Logger.Log(LogLevels.Fatal, e);
        }
    }
    
    public override DashboardControlSettingsBase? Save()
    {
        // Without a configuration model nothing was edited, so the current settings are returned
        // unchanged.
        if(_progressConfigurationModel is not null)
        {
            // Applies the edited settings to this panel first, so the returned _configuration
            // already reflects them.
            Update(_progressConfigurationModel.Save(Id));
        }
        return _configuration;
    }

    public override void Update(DashboardControlSettingsBase? configuration = null)
    {
        #region exception trap
        try
        {
            // Without an argument the settings come from the configuration model, as in the other
            // panels; a configuration of another settings type gives null through as.
            _configuration = (configuration ?? _progressConfigurationModel?.Save(Id)) as ProgressControlSettings;

            #region check configuration
            if(_configuration is null)
            {
                // The fallback keeps _configuration non-null for the dispatched lambda below,
                // which reads its Orientation.
                _configuration = new ProgressControlSettings {Id = Id};
                Logger.Log(LogLevels.Trace, $"Update ProgressViewControl: configuration is null ({Id})");
            }
            #endregion

            // The lambda reads _configuration when it runs, not when it is queued; an Orientation
            // string that doesn't parse leaves the current orientation as it was.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() =>
            {
                // required after deselecting and switch of selection of elements
                if(Enum.TryParse(_configuration.Orientation, out Orientation orientation) == false) { return; }
                Orientation = orientation;
            }));
        }
        #endregion
        #region exception handling
        catch(Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }
        #endregion
    }

    #region events

    public override void TestStarted(object sender, TestChangedEventArgs e)
    {
        // Start, finish and time ticks all route the test state's two spans through the
        // dispatching Update, while TestChanged ignores its event.
        Update(e.Test.State.Timeout, e.Test.State.RemainingTime);
    }

    public override void TestChanged(object sender, TestChangedEventArgs e)
    {
        ;
    }

    public override void TestFinished(object sender, TestChangedEventArgs e)
    {
        Update(e.Test.State.Timeout, e.Test.State.RemainingTime);
    }

    public override void TestTimeChanged(object sender, TestChangedEventArgs e)
    {
        Update(e.Test.State.Timeout, e.Test.State.RemainingTime);
    }

    #endregion

    #region IDispose

    /// <summary>
    /// Holds no resources of its own, so disposing only marks the instance, and repeat calls return
    /// early.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if(_disposed) { return; }

        if(disposing)
        {
        }

        _disposed = true;
    }

    #endregion

    #endregion
}
