/*
 * Drives the operator window by holding the operator header and the selected layout, and turning
 * scanner input into scan events. Text written to ScanInput is buffered until it ends with the
 * configured escape sequence. The buffered text is then decoded and raised through OnScanReceived,
 * the same path that scans reported by the header take. Test lifecycle events (started, changed,
 * finished, aborted) update the header's colour and counters and create, update or finish the
 * layout. Server messages such as variants, counters, project name, connection state and next scan
 * are written into the header or ScanText. Dispose detaches the event handlers before disposing
 * the layout and header, and only then runs the base clean-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.GUI.Helpers;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Events;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

public partial class OperatorWindowViewModel : OperatorWindowViewModelBase

{

    #region attributes

    /// <summary>
    /// Supplies the escape sequence and address stamping length that ScanInput reads, so it must be
    /// set before ScanInput is first written.
    /// </summary>
    private ScannerSettingViewModel _scannerSetting;

    private IOperatorHeaderViewModel _header;

    private ILayoutViewModel _selectedLayout;

    private string _scanText;

    private string _scanInput;

    /// <summary>
    /// Passed unchanged to RS232Scanner.DecodeMessage when a buffered scan is completed.
    /// </summary>
    private ScannerMessageConfiguration _scannerMessageConfiguration;

    /// <summary>
    /// Derived from the current test's timeout when a test starts.
    /// </summary>
    private bool _timeoutDisabled;

    private bool _usbScannerEnabled;



    #endregion



    #region properties

    public IOperatorHeaderViewModel Header

    {

        get => _header;

        set

        {

            if (value == _header) return;

            _header = value;

            RaisePropertyChanged(nameof(Header));
        }
    }

    public ILayoutViewModel SelectedLayout
    {

        get => _selectedLayout;

        set

        {

            if (value == _selectedLayout) return;

            _selectedLayout = value;

            RaisePropertyChanged(nameof(SelectedLayout));
        }
    }

    /// <summary>
    /// Reads the version of the assembly that holds this view model, so it reports the assembly's
    /// own version rather than the calling application's.
    /// </summary>
    public string Version => Assembly.GetAssembly(typeof(OperatorWindowViewModel)).GetName().Version.ToString();

    public string ScanText
    {

        get => _scanText;

        set {

            if (value == _scanText) return;

            _scanText = value;

            RaisePropertyChanged(nameof(ScanText));
        }
    }

    public string ScanInput

    {

        get => _scanInput;

        set

        {

            // Text that does not end with the escape sequence, or any text when there is none, is
            // only buffered; a repeated value raises no change notification.
            if (string.IsNullOrEmpty(_scannerSetting.EscapeSequence) || !value.EndsWith(_scannerSetting.EscapeSequence))

            {

                if (value == _scanInput) return;

                _scanInput = value;

                RaisePropertyChanged(nameof(ScanInput));

                return;
            }

            // Decodes the text buffered by earlier writes, not value itself. With "ABC" buffered
            // and escape "\r", writing "ABC\r" decodes "ABC".
            var scanner = RS232Scanner.DecodeMessage(_scanInput, _scannerMessageConfiguration, _scannerSetting.AddressStampingLength);

            OnScanReceived(new ScannerReceivedEventArgs { Data = scanner });

            // Clearing the buffer and notifying empties the bound input, so the next scan starts
            // from nothing.
            _scanInput = string.Empty;

            RaisePropertyChanged(nameof(ScanInput));
        }
    }

    public bool TimeoutDisabled

    {

        get => _timeoutDisabled;

        set

        {

            if (value == _timeoutDisabled) return;

            _timeoutDisabled = value;

            RaisePropertyChanged(nameof(TimeoutDisabled));
        }
    }

    public bool UsbScannerEnabled
    {

        get => _usbScannerEnabled;

        set
        {

            if (value == _usbScannerEnabled) return;

            _usbScannerEnabled = value;

            RaisePropertyChanged(nameof(UsbScannerEnabled));
        }
    }

    #endregion



    #region methods



    /// <summary>
    /// Forwards a layout's save request unchanged, so the layout's settings are saved through this
    /// view model's own save path.
    /// </summary>
    private void LayoutSettingsViewModelOnRequestSettingsSave(object sender, LayoutSettingsEventArgs e)

    {

        OnRequestSettingsSave(e);
    }

    public override void SetCountEmptyTestsOnly(bool enable)

    {

        Header.CountEmptyTestsOnly = enable;
    }

    public override void Reset()

    {

        // The selection is cleared before the list it points into.
        Header.SelectedVariant = null;

        Header.Variants = null;
    }

    /// <summary>
    /// Runs synchronously on the UI dispatcher, because the header view models are created and
    /// bound there. With no current application or dispatcher, nothing happens. Exceptions thrown
    /// inside the delegate reach the catch block and are logged.
    /// </summary>
    private void LoadOperatorHeaderSettings(OperatorHeaderSettings settings)

    {

        try

        {

            Application.Current?.Dispatcher?.Invoke(() =>

            {

        // A header type other than Normal or Extended leaves the existing Header in place, and
        // that header is still reconfigured below.
        switch (settings.SelectedOperatorHeader)

        {

            case OperatorHeaderType.Normal:

                Header = new OperatorHeaderViewModel(Display);

                break;

            case OperatorHeaderType.Extended:

                Header = new ExtendedOperatorHeaderViewModel(Display);

                break;

        }

        // The settings are loaded into a settings view model and read back with Save, which yields
        // the configuration object the header accepts.
        var h = new OperatorHeaderSettingsViewModel();

        h.Update(settings);
                Header?.UpdateConfiguration(h.Save());

        if (Header is null) return;

                // Removing the handler before adding it means repeated loads on the same header
                // subscribe only once.
                Header.ScanReceived -= HeaderOnScanReceived;

                Header.ScanReceived += HeaderOnScanReceived;
            });
        }
        catch (Exception e)

        {

            Logger.Log(LogLevels.Error, e);
        }
    }

    /// <summary>
    /// Header scans go through the same OnScanReceived path as keyboard-wedge scans.
    /// </summary>
    private void HeaderOnScanReceived(object sender, ScannerReceivedEventArgs e)

    {

        OnScanReceived(e);
    }

    /// <inheritdoc />
    /// <summary>

    /// Called when production server connection state has been changed.

    /// </summary>

    public override void HandleProductionServerConnectionChanged(bool connected)

    {

        switch (connected)

        {

            case true:

                // A restored connection clears both the flag and the message. A lost one sets the
                // resource error text, which is also logged at Error level.
                Header.ShowProductionServerConnectionStateError = false;

                Header.ProductionServerConnectionStateErrorMessage = string.Empty;

                Logger.Log(LogLevels.Info, Resources.ProductionServerConnectionEstablishedMessageOK);

                break;

            case false:

                Header.ShowProductionServerConnectionStateError = true;

                Header.ProductionServerConnectionStateErrorMessage = Resources.ProductionServerConnectionEstablishedMessageError;

                Logger.Log(LogLevels.Error, Resources.ProductionServerConnectionEstablishedMessageError);

                break;
        }
    }

    public override void ShowLicenseError(string errorText)

    {

        if (Header is null) return;



        Header.ShowLicenseError = true;

        // With empty text the error is still shown, but the previous message is kept.
        if (string.IsNullOrEmpty(errorText)) return;

        Header.LicenseErrorMessage = errorText;
    }



    public override void HideLicenseError()

    {

        if (Header is null) return;



        Header.ShowLicenseError = false;
    }



    /// <inheritdoc />
    /// <summary>

    /// Reacts on current test started event.

    /// </summary>

    protected override void CurrentTest_TestStarted(object sender, EventArgs e)

    {

        try

        {

            // A timeout of zero or less disables the timeout display. So does a sender that is not
            // a CliptestViewModel, because the null comparison is false. A timeout of 00:00:30
            // enables it.
            if ((sender as CliptestViewModel)?.State.Timeout > TimeSpan.FromSeconds(0)) TimeoutDisabled = false;

            else TimeoutDisabled = true;



            // Orange marks a test in progress. TestFinished replaces it with emerald or red.
            Header.Update(sender as CliptestViewModel, ThemeManager.OrangeBrush);

            Header.UpdateCounter(sender as CliptestViewModel);



            SelectedLayout?.Create(sender as CliptestViewModel);
        }
        catch (Exception ex)

        {

            Logger.Log(LogLevels.Error, ex);
        }
    }



    /// <inheritdoc />
    /// <summary>

    /// Reacts on current test changed event.

    /// </summary>

    protected override void CurrentTest_TestChanged(object sender, TestChangedEventArgs e)

    {

        try

        {

            Header?.UpdateCounter(sender as CliptestViewModel);

            SelectedLayout?.Update(e.ChangedClips, sender as CliptestViewModel);
        }
        catch (Exception ex)

        {

            Logger.Log(LogLevels.Error, ex);
        }
    }



    /// <inheritdoc />
    /// <summary>

    /// Reacts on current test finished event.

    /// </summary>

    protected override void CurrentTest_TestFinished(object sender, EventArgs e)

    {

        try

        {

            // Result is null when the sender is not a CliptestViewModel.
            var result = sender is CliptestViewModel cliptestViewModel ? (TestResult?)cliptestViewModel.Result : null;

            // Only TestResult.IO gives emerald. Every other result, including null, gives red.
            Header.Update(sender as CliptestViewModel, result == TestResult.IO ? ThemeManager.EmeraldBrush : ThemeManager.RedBrush);
            Header.UpdateCounter(sender as CliptestViewModel);

            SelectedLayout?.Finish(sender as CliptestViewModel);
        }
        catch (Exception ex)

        {

            Logger.Log(LogLevels.Error, ex);
        }
    }



    /// <inheritdoc />
    /// <summary>

    /// Reacts on current test aborted event.

    /// </summary>

    protected override void CurrentTest_TestAborted(object sender, EventArgs e)

    {

        try

        {

            // Uses CurrentTest.CurrentBoard rather than the sender, unlike the other test
            // handlers.
            Header.Abort(CurrentTest.CurrentBoard);
        }
        catch (Exception ex)

        {

            Logger.Log(LogLevels.Error, ex);
        }
    }



    public override void HandleVariantsList(VariantList variantsList)

    {

        // Sorts the incoming list in place, so the caller's list is reordered too.
        variantsList.Variants.Sort();

        // Simulated scans are disabled while the collection is rebuilt, and enabled again once the
        // selection is restored.
        Header.SimulateScanDisabled = true;



        if (Header.Variants is null)

        {

            Header.Variants = new ExtendedObservableCollection<Variant>();
        }



        // The previous selection is matched again by Id, because the rebuilt list holds new
        // Variant objects. If that Id is no longer present, the selection becomes null.
        var oldSelectedVariant = Header.SelectedVariant;

        Header.Variants.Clear();

        Header.Variants.AddRange(variantsList.Variants);

        if (oldSelectedVariant != null)

        {

            Header.SelectedVariant = Header.Variants.FirstOrDefault(v => v.Id.Equals(oldSelectedVariant.Id));
        }



        Header.SimulateScanDisabled = false;
    }



    public override void HandleServiceCounterChanged(DataContainer container)

    {

        // The counter arrives serialized in container.Data and is deserialized as a CounterMessage
        // before it reaches the header.
        Header.UpdateCounter(Helper.Deserialize<CounterMessage>(container.Data));
    }



    public override void HandleProductionServerProjectNameChanged(ServerMessage message)

    {

        Header.ProjectName = message.Message;
    }

    /// <inheritdoc />
    /// <summary>

    /// Updates current test board layout.

    /// </summary>

    public override void Update(CliptestViewModel currentTest)

    {

        // Rebuilds the layout with Create, the same call the test-started handler makes.
        SelectedLayout.Create(currentTest);
    }



    /// <inheritdoc />

    /// <summary>

    /// Disposes current view model.

    /// </summary>

    protected override void Dispose(bool disposing)

    {

        // A repeated call does nothing. The base clean-up runs after this view model's own one.
        if (_disposed) return;

        if (disposing)

        {

            // The save handler is detached before disposal, so the disposed layout can no longer
            // request a settings save through this view model.
            if (SelectedLayout is not null)

            {

                SelectedLayout.RequestSettingsSave -= LayoutSettingsViewModelOnRequestSettingsSave;

                SelectedLayout.Dispose();

                SelectedLayout = null;
            }



            // The header is disposed but the property keeps its reference.
            if (Header is not null)

            {

                Header.ScanReceived -= HeaderOnScanReceived;

                Header.Dispose();
            }
        }



        base.Dispose(disposing);

        _disposed = true;
    }



    public override void UpdateNextScan(DataContainer container)

    {

        var nextScan = Helper.Deserialize<ScannerMessageSetting>(container.Data);

        // Data that does not deserialize to a scanner message setting shows a fixed warning
        // instead of a prompt.
        if (nextScan == null)

        {

            ScanText = "Please check settings! No valid xml scanner message.";

            return;
        }

        // The prompt is _title followed by the message comment, or by the message type's name when
        // the comment is empty.
        ScanText = _title + (!string.IsNullOrEmpty(nextScan.Comment) ? nextScan.Comment : nextScan.MessageType.ToString());
    }

    #endregion
}
