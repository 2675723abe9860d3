/*
 * Holds the editable receiver settings for a settings page. Update copies a ReceiverSetting into
 * the properties, the UI edits them through change-notifying setters, and Save builds a new
 * ReceiverSetting from the current values. Each setter ignores an equal value, and all setters
 * except ReceiverTest also set SettingsViewModel.SettingsChanged so the page shows as modified. A
 * ReceiverSettingTestViewModel built on this instance is owned here: Update replaces it,
 * StopReceiver stops it and Dispose disposes it.
 */
#nullable enable

using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public partial class ReceiverSettingViewModel : PageViewModelBase
{
    private ReceiverProtocols _protocol;
    private RS232SettingsBaseViewModel _comPort;
    private bool _isEnabled;
    private bool _isReceiving;
    private bool _invertClipStates;
    private ReceiverSettingTestViewModel _receiverTest;

    public ReceiverProtocols Protocol
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _protocol;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Returning on an equal value stops a binding that writes back the same value from
            // raising a notification or setting the SettingsChanged flag.
            if (value == _protocol)
                return;
            _protocol = value;
            RaisePropertyChanged(nameof(Protocol));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public RS232SettingsBaseViewModel ComPort
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _comPort;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _comPort)
                return;
            _comPort = value;
            RaisePropertyChanged(nameof(ComPort));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public bool IsEnabled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _isEnabled;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _isEnabled)
                return;
            _isEnabled = value;
            RaisePropertyChanged(nameof(IsEnabled));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public bool IsReceiving
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _isReceiving;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _isReceiving)
                return;
            _isReceiving = value;
            RaisePropertyChanged(nameof(IsReceiving));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public bool InvertClipStates
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _invertClipStates;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _invertClipStates)
                return;
            _invertClipStates = value;
            RaisePropertyChanged(nameof(InvertClipStates));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public ReceiverSettingTestViewModel ReceiverTest
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _receiverTest;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // Unlike the other setters, this one does not mark the settings as changed, because
            // Save does not write the test view model.
            if (value == _receiverTest)
                return;
            _receiverTest = value;
            RaisePropertyChanged(nameof(ReceiverTest));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReceiverSetting Save()
    {
        // ComPort must be set, for example by Update, before Save is called, because
        // ComPort.SaveChanges() is called without a null check.
        return new ReceiverSetting
        {
            ComPort = ComPort.SaveChanges(),
            Protocol = Protocol,
            IsEnabled = IsEnabled,
            InvertClipStates = InvertClipStates,
            IsReceiving = IsReceiving
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(ReceiverSetting receiver)
    {
        // A null setting leaves every current value and the existing test view model as they are.
        if (receiver is null)
            return;

        ComPort = new RS232SettingsBaseViewModel(receiver.ComPort);
        // The previous test view model is disposed here before it is replaced, because the
        // ReceiverTest setter only swaps the reference.
        _receiverTest?.Dispose();
        ReceiverTest = new ReceiverSettingTestViewModel(this);
        // These values go through the setters, so any that differ from the current ones raise
        // notifications and set SettingsChanged, even while loading.
        Protocol = receiver.Protocol;
        IsEnabled = receiver.IsEnabled;
        InvertClipStates = receiver.InvertClipStates;
        IsReceiving = receiver.IsReceiving;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopReceiver()
    {
        // The null-conditional call covers the case where Update has not yet created ReceiverTest.
        ReceiverTest?.StopReceiverTest();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
        // A repeated Dispose call returns here. The test view model is disposed only when
        // disposing is true, not on the finalizer path.
        if (_disposed)
            return;

        if (disposing)
        {
            _receiverTest?.Dispose();
        }

        _disposed = true;
    }
}
