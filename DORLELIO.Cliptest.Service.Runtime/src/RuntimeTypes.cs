using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Service.Runtime;

/// <summary>
/// Press counting of one clip address while clips are taught.
/// </summary>
public class ClipTeachingInfo
{
    public DateTime FirstPressTimeStamp { get; set; }
    public DateTime LastPressTimeStamp { get; set; }
    public int PressReleaseCount { get; set; }

    public void Reset()
    {
        FirstPressTimeStamp = default;
        LastPressTimeStamp = default;
        PressReleaseCount = 0;
    }
}

/// <summary>
/// A clip status the receiver processor hands on to be written.
/// </summary>
public class ClipStatusEventArgs : EventArgs
{
    public ClipStatus ClipStatus { get; }

    public ClipStatusEventArgs(ClipStatus clipStatus)
    {
        ClipStatus = clipStatus;
    }
}

/// <summary>
/// Raised by the LicenseManager when the licences were read again.
/// </summary>
public class LicenseChangedEventArgs : EventArgs
{
    public bool IsServiceLicensed { get; }

    public LicenseChangedEventArgs(bool isServiceLicensed)
    {
        IsServiceLicensed = isServiceLicensed;
    }
}
