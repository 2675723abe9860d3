/*
 * Holds one drive's identifying strings and an optional key handle for WPF binding. Every setter
 * skips assignment when the new value equals the stored one; otherwise it stores the value and
 * raises change notification under the property's name.
 */
namespace DORLELIO.Licensing.UI.ViewModels;

using System.Runtime.CompilerServices;
using DORLELIO.Licensing.MVVM;

public partial class DriveInfoViewModel : ViewModelBase
{
    private string _deviceId;
    private string _model;
    private string _hardwareId;
    private string _internalSerialNumber;
    private string _applicationId;
    /// <summary>
    /// Null means no key handle is set, which counts as different from a handle of 0.
    /// </summary>
    private int? _keyHandle;

    public string DeviceId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _deviceId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            // String == compares contents, so assigning an equal but distinct string instance
            // raises nothing.
            if (value == _deviceId)
                return;
            _deviceId = value;
            // The name passed must match the property name exactly, or bound views will not
            // refresh.
            RaisePropertyChanged("DeviceId");
        }
    }

    public string Model
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _model;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _model)
                return;
            _model = value;
            RaisePropertyChanged("Model");
        }
    }

    public string HardwareId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _hardwareId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _hardwareId)
                return;
            _hardwareId = value;
            RaisePropertyChanged("HardwareId");
        }
    }

    public string InternalSerialNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _internalSerialNumber;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _internalSerialNumber)
                return;
            _internalSerialNumber = value;
            RaisePropertyChanged("InternalSerialNumber");
        }
    }

    public string ApplicationId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _applicationId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == _applicationId)
                return;
            _applicationId = value;
            RaisePropertyChanged("ApplicationId");
        }
    }

    public int? KeyHandle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _keyHandle;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            int? newValue = value;
            int? oldValue = _keyHandle;
            // Equal only when both the value and HasValue match. For example, null to 0 gives 0 ==
            // 0 but false != true, so the change is raised. The non-short-circuit & evaluates both
            // sides.
            if (newValue.GetValueOrDefault() == oldValue.GetValueOrDefault() & newValue.HasValue == oldValue.HasValue)
                return;
            _keyHandle = value;
            RaisePropertyChanged("KeyHandle");
        }
    }
}
