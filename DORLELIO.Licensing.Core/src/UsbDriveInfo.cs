/*
 * Describes a USB drive by the base identity fields plus the paths and volume names passed at
 * construction, exposes both lists as read-only views, and derives its identifier from a slice of
 * the hardware ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.Core;

public class UsbDriveInfo : DriveInfoBase
{
    private List<string> _paths;

    private List<string> _volumeNames;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UsbDriveInfo(string deviceId, string model, string serialNumber, List<string> paths, List<string> volumeNames)
        : base(deviceId, model, serialNumber)
    {
        // Both lists are kept as passed, not copied, so later changes by the caller show through
        // Paths and VolumeNames.
        _paths = paths;
        _volumeNames = volumeNames;
    }

    public ReadOnlyCollection<string> Paths
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _paths.AsReadOnly();
        }
    }

    public ReadOnlyCollection<string> VolumeNames
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _volumeNames.AsReadOnly();
        }
    }

    public override string Identifier
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // The count is capped by Math.Min, so Length 20 on a 12-character hardware ID requests
            // 12 characters from StartIndex.
            return HardwareId.Substring(StartIndex, Math.Min(Length, HardwareId.Length));
        }
    }

    internal static Boolean AlwaysTrue()
    {
        return true;
    }

    internal static Boolean AlwaysFalse()
    {
        return false;
    }
}
