/*
 * View model for a dashboard tile that shows a line of text, with bookmarks filled from the
 * current test, a scanner message or a test counter, plus a background and a foreground brush.
 * Settings arrive through Update(DashboardControlSettingsBase), which stores them in config and
 * then, on the WPF dispatcher, renders the text and builds the brushes. Each test and
 * data-exchange handler first checks the control Type, then builds a string and passes it with a
 * brush to Update(string, Brush), which sets the bound properties on the dispatcher. The counter
 * field keeps the last counter value between counter messages and later test events.
 */
using System;
using System.Windows.Media;
using System.Windows.Threading;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class TextViewModel : DashboardViewModelBase
{
    #region fields

    /// <summary>
    /// Current settings, replaced on every call to Update(DashboardControlSettingsBase); most
    /// handlers read it when they build the text.
    /// </summary>
    TextControlSettings config;

    /// <summary>
    /// Last value picked by GetCount; Counter-type tiles append it to config.Text in TestStarted,
    /// TestFinished and the settings refresh. It starts at 0 until a counter message arrives.
    /// </summary>
    int counter = 0;

    string text;

    Brush backgroundBrush;
    Brush foregroundBrush;

    DisplaySettingsViewModel display;
    TextConfigurationViewModel configurationModel;

    #endregion fields

    #region properties

    public string Text
    {
        get { return text; }
        set
        {
            // Change notification is raised only when the value differs; for brushes the
            // comparison is by reference, so a new brush of the same colour still notifies.
            if (value != text)
            {
                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }
    }

    public Brush BackgroundBrush
    {
        get { return backgroundBrush; }
        set
        {
            if (value != backgroundBrush)
            {
                backgroundBrush = value;
                RaisePropertyChanged(nameof(BackgroundBrush));
            }
        }
    }

    public Brush ForegroundBrush
    {
        get { return foregroundBrush; }
        set
        {
            if (value != foregroundBrush)
            {
                foregroundBrush = value;
                RaisePropertyChanged(nameof(ForegroundBrush));
            }
        }
    }

    public DisplaySettingsViewModel Display
    {
        get { return display; }
        set
        {
            if (value != display)
            {
                display = value;
                RaisePropertyChanged(nameof(Display));
            }
        }
    }

    public override DockConfigurationViewModelBase ConfigurationModel
    {
        get
        {
            // Created on first access from the config held at that moment, and reused afterwards;
            // Save only calls back into it once it exists.
            if (configurationModel == null)
            {
                configurationModel = new TextConfigurationViewModel(config);
            }
            return configurationModel;
        }
    }

    #endregion

    #region methods

    public async void Update(string text, Brush backgroundBrush)
    {
        try
        {
            // Awaiting the DispatcherOperation moves the property updates onto the UI thread;
            // anything thrown there is logged as Fatal instead of escaping the async void method.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() =>
            {
                Text = text;
                // With a static background colour, the brush passed in by a handler, such as the
                // started or finished brush, is ignored.
                if (!config.UseStaticBackgroundColor)
                {
                    BackgroundBrush = backgroundBrush;
                }
            }));
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex);
        }
    }

    public void HandleNextScan(object? sender, DataExchangeEventArgs e)
    {
        bool isScanner = Type == DashboardControlType.Scanner;
        if (!isScanner) return;

        var setting = e.DataContainer.Data.Deserialize<ScannerMessageSetting>();

        // Shows the scan's comment when it is non-empty, otherwise the message type's name, and an
        // empty string when the data cannot be deserialized.
        string? s = setting == null
            ? string.Empty
            : !string.IsNullOrEmpty(setting.Comment)
                ? setting.Comment
                : setting.MessageType.ToString();

        // Passing the current BackgroundBrush keeps the background as it is.
        Update(s, BackgroundBrush);
    }

    public void HandleCounterUpdate(object? sender, DataExchangeEventArgs e)
    {
        if (Type != DashboardControlType.Counter) return;

        var counter = e.DataContainer.Data.Deserialize<CounterMessage>();
        if (counter == null)
        {
            // An unreadable counter message shows the configured text followed by -1; for example,
            // "Count: " becomes "Count: -1". The stored counter is left unchanged.
            Update(ReplaceBookmarks($"{config.Text}{-1}", null), BackgroundBrush);
            return;
        }

        var counterType = config.CounterType;
        // Picks one of the three counter blocks in the message by the configured CounterType; for
        // any other value this.counter keeps its previous value.
        switch (counterType)
        {
            case CounterType.Session: this.counter = GetCount(counter.SessionCounter);
                break;
            case CounterType.User: this.counter = GetCount(counter.ClientCounter);
                break;
            case CounterType.Global: this.counter = GetCount(counter.UserCounter);
                break;
        }

        Update(ReplaceBookmarks($"{config.Text}{this.counter}", null), BackgroundBrush);
    }

    /// <summary>
    /// This algorithm may return -1
    /// </summary>
    /// <param name="b"></param>
    /// <returns>-1 is returned, if algorithm can not decide on value.</returns>
    int GetCount(Counter b)
    {
        // Stays -1 only for a null counter block; once the block exists, a test type or result not
        // listed below yields 0.
        int result = -1;

        if (b != null)
        {
            result = 0;
            var testType = config.TestType;

            // The result is read from two settings. For example, TestType Normal with TestResult
            // NIO returns b.ClipTestsNIO, and Empty with Tests returns b.EmptyTests.
            switch (testType)
            {
                case EventingTestType.All:
                    switch (config.TestResult)
                    {
                        case EventingTestResult.IO:
                            result = b.TestsIO;
                            break;
                        case EventingTestResult.NIO:
                            result = b.TestsNIO;
                            break;
                        case EventingTestResult.Tests:
                            result = b.Tests;
                            break;
                    }
                    break;
                case EventingTestType.Normal:
                    switch (config.TestResult)
                    {
                        case EventingTestResult.IO:
                            result = b.ClipTestsIO;
                            break;
                        case EventingTestResult.NIO:
                            result = b.ClipTestsNIO;
                            break;
                        case EventingTestResult.Tests:
                            result = b.ClipTests;
                            break;
                    }
                    break;
                case EventingTestType.Empty:
                    switch (config.TestResult)
                    {
                        case EventingTestResult.IO:
                            result = b.EmptyTestsIO;
                            break;
                        case EventingTestResult.NIO:
                            result = b.EmptyTestsNIO;
                            break;
                        case EventingTestResult.Tests:
                            result = b.EmptyTests;
                            break;
                    }
                    break;
            }
        }

        return result;
    }

    public override void TestStarted(object? sender, TestChangedEventArgs e)
    {
        // Counter tiles append the last count, so a test start does not lose the number shown by
        // the previous counter message.
        var text = Type == DashboardControlType.Counter ? $"{config.Text}{counter}" : config.Text;
        Update(ReplaceBookmarks(text, e.Test), DashboardOperatorWindowViewModel.GetBrushStarted());
    }

    public override void TestChanged(object? sender, TestChangedEventArgs e)
    {
        bool isText = Type == DashboardControlType.Text;
        // Only plain Text tiles refresh on a test change; Counter and Scanner tiles keep their
        // last text.
        if (!isText) return;
        Update(ReplaceBookmarks(config.Text, e.Test), BackgroundBrush);
    }

    public override void TestFinished(object? sender, TestChangedEventArgs e)
    {
        var text = Type == DashboardControlType.Counter ? $"{config.Text}{counter}" : config.Text;
        // The background follows the test result unless a static background colour is configured.
        Update(ReplaceBookmarks(text, e.Test), DashboardOperatorWindowViewModel.GetBrushFinished(e.Test.Result));
    }

    public override void TestTimeChanged(object? sender, TestChangedEventArgs e)
    {
        try
        {
            // Re-renders only when the configured text contains one of the time or duration
            // bookmarks, so ticks leave other tiles untouched.
            if (!config.Text.Contains($"{PrintingBookmarks.DurationMs}") &&
                !config.Text.Contains($"{PrintingBookmarks.Duration}") &&
                !config.Text.Contains($"{PrintingBookmarks.TimeS}") &&
                !config.Text.Contains($"{PrintingBookmarks.Time}") &&
                !config.Text.Contains($"{PrintingBookmarks.TimeMs}"))
            {
                return;
            }

            Update(ReplaceBookmarks(config.Text, e.Test), BackgroundBrush);
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Error, ex);
        }
    }

    public override DashboardControlSettingsBase Save()
    {
        if (configurationModel != null)
        {
            // Applies the settings saved by the configuration view model. Update assigns config
            // before it returns, so the config returned below already holds them.
            Update(configurationModel.Save(Id));
        }
        return config;
    }

    public override void Update(DashboardControlSettingsBase configuration = null)
    {
        try
        {
            // A null argument falls back to the configuration view model's saved settings. Other
            // types: the direct cast throws and is logged by the outer catch, while as yields null
            // and leads to the default below.
            config = configuration == null
                ? (TextControlSettings)configurationModel?.Save(Id)
                : configuration as TextControlSettings;

            if (config == null)
            {
                Logger.Log(LogLevels.Warn,$"Configuration for control={Id} is null");
                // The default is a Text tile with empty text and this control's Id, so the
                // dispatcher step below still has settings to render.
                config = new TextControlSettings(DashboardControlType.Text, string.Empty){Id = Id};
            }

            // Not awaited, so exceptions thrown inside the delegate, such as an unparsable colour
            // string, are caught and logged there.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() =>
            {
              try
              {
                // No test is passed, so bookmarks are filled without test data.
                var text = Type == DashboardControlType.Counter ? $"{config.Text}{counter}" : config.Text;
                // The text is set directly on the dispatcher before the brush below is set from the
                // static colour or the accent brush.
                Text = ReplaceBookmarks(text, null);

                if (config.UseStaticBackgroundColor)
                {
                    // Background and Foreground are colour strings parsed by ColorConverter; an
                    // unparsable value throws and is logged, and the properties set before that
                    // point keep their new values.
                    BackgroundBrush = new SolidColorBrush(
                        (Color)System.Windows.Media.ColorConverter.ConvertFromString(config.Background));
                }
                else
                {
                    BackgroundBrush = ThemeManager.AccentBrush;
                }

                // Unlike the background, the foreground is always rebuilt from the settings
                // string.
                ForegroundBrush = new SolidColorBrush(
                (Color)System.Windows.Media.ColorConverter.ConvertFromString(config.Foreground));
              }
              catch (Exception e)
              {
                Logger.Log(LogLevels.Error, e);
              }
            }));

        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Error, e);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Only a flag is set, so a second call returns at once; no other resources are released
        // here.
        if (_disposed) return;

        _disposed = true;
    }

    #endregion
}
