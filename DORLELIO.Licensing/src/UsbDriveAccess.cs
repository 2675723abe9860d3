/*
 * Uses WMI queries to list USB disk drives with their drive letters, and to format a USB disk's
 * volume as NTFS. GetDrives walks each USB disk to its partitions and then to their logical disks,
 * and yields a UsbDriveInfo only for disks with at least one drive letter. It is an iterator, so
 * the queries run only as the caller enumerates. FormatDrivePartitionNTFS follows the same chain
 * for one disk, formats the volume it reaches, and then calls RefreshDriveLayout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DORLELIO.Licensing
{
    public static class UsbDriveAccess
    {
        public static IEnumerable<UsbDriveInfo> GetDrives()
        {
            using (var searcher = new System.Management.ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType = 'USB'"))
            using (var collection = searcher.Get())
                foreach (var device in collection)
                {
                    var id = (device.GetPropertyValue("DeviceID")).ToString();
                    var model = (device.GetPropertyValue("Model")).ToString();
                    // The serial part is cut out of the Plug and Play ID by ExtractSerialNumber.
                    var serialNumber = ExtractSerialNumber((device.Properties["PNPDeviceID"].Value).ToString());

                    var paths = new List<string>(2);
                    var volumeNames = new List<string>(2);

                    // The disk's DeviceID is put into the association query, and each partition's
                    // DeviceID is then used the same way to reach its logical disks.
                    using (var partitionSearcher = new System.Management.ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + id + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                    using (var partitionCollection = partitionSearcher.Get())
                        foreach(var partition in partitionCollection)
                        using (var logicalSearcher = new System.Management.ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition"))
                        using (var logicalCollection = logicalSearcher.Get())
                        {
                            foreach (var drive in logicalCollection)
                            {
                                // Name is the drive letter with a colon, e.g. "E:".
                                paths.Add(drive["Name"].ToString()); // C:
                                volumeNames.Add(drive["VolumeName"].ToString());
                            }
                        }

                    // Disks with no logical disk are skipped.
                    if (paths.Count > 0) yield return new UsbDriveInfo(id, model, serialNumber, paths, volumeNames);
                }
        }

        /// <summary>
        /// Volume label given to the drive by FormatDrivePartitionNTFS.
        /// </summary>
        public const string BELTEZAPartitionName = "MARHRO";

        /// <summary>
        /// Opens the device path with exclusive read-write access and sends
        /// IOCTL_DISK_UPDATE_PROPERTIES with no buffers, so the driver rereads the disk's
        /// properties.
        /// </summary>
        public static void RefreshDriveLayout(string pathToDrive)
        {
            using (var handle = WinApi.CreateFile(pathToDrive, FileAccess.ReadWrite, FileShare.None, IntPtr.Zero, FileMode.Open, FileAttributes.Normal, IntPtr.Zero))
            {
                uint bytesWritten = 0;
                WinApi.DeviceIoControl(handle, WinApi.IOControlCode.IOCTL_DISK_UPDATE_PROPERTIES, null, 0, null, 0, ref bytesWritten, IntPtr.Zero);
                handle.Close();
            }
        }

        /// <summary>
        /// Example: "USBSTOR\DISK&amp;VEN_X\ABC123&amp;0" gives "ABC123&amp;0" after the last
        /// backslash, then "ABC123" before the last "&amp;". A final part with no "&amp;" makes
        /// Substring throw.
        /// </summary>
        private static string ExtractSerialNumber(string pnpDeviceId)
        {
            var p = pnpDeviceId.LastIndexOf("\\"); // get the last part of the address
            var desiredPart = pnpDeviceId.Substring(p + 1); // this is the part we desired
            return desiredPart.Substring(0, desiredPart.LastIndexOf("&"));
        }

        public static int FormatDrivePartitionNTFS(string pathToDrive)
        {
            string deviceId = string.Empty;
            string partitionID = string.Empty;
            string driveLetter = string.Empty;
            string headerRecord = string.Empty;
            // Backslashes are doubled and quotes escaped for WQL. For example,
            // "\\.\PHYSICALDRIVE2" becomes "\\\\.\\PHYSICALDRIVE2".
            using (var searcher = new System.Management.ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType = 'USB' and Name = '" + pathToDrive.Replace("\\", "\\\\").Replace("'", "\\'") + "'"))
            using (var collection = searcher.Get())
            using (var logicalDiskEnumerator = collection.GetEnumerator())
            {
                logicalDiskEnumerator.Reset();
                if (logicalDiskEnumerator.MoveNext())
                {
                    // ToString gives the object's path, which the next query matches against
                    // Antecedent.
                    deviceId = logicalDiskEnumerator.Current.ToString();                    
                }
            }

            // -1 means no USB disk has this name.
            if (string.IsNullOrEmpty(deviceId))
                return -1;

            // Only the first partition is used. Dependent holds that partition's path.
            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_DiskDriveToDiskPartition WHERE Antecedent='" + deviceId.Replace("\\", "\\\\") + "'"))
            using (var collection = searcher.Get())
            using (var partitionEnumerator = collection.GetEnumerator())
            {
                partitionEnumerator.Reset();
                if (partitionEnumerator.MoveNext())
                {
                    partitionID = partitionEnumerator.Current.Properties["Dependent"].Value.ToString();
                }
            }

            // If no partition was found, partitionID is empty, this query matches nothing, and
            // driveLetter stays empty.
            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition WHERE Antecedent='" + partitionID.Replace("\\", "\\\\") + "'"))
            using (var collection = searcher.Get())
            using (var diskPartitionEnumerator = collection.GetEnumerator())
            {
                diskPartitionEnumerator.Reset();
                if (diskPartitionEnumerator.MoveNext())
                {
                    driveLetter = diskPartitionEnumerator.Current.Properties["Dependent"].Value.ToString();                    
                }
            }

            if(!string.IsNullOrEmpty(driveLetter))
            using (var logicaldDisk = new System.Management.ManagementObject(driveLetter))
            {
                // DeviceID is the drive letter, such as "E:", which the Win32_Volume query
                // matches.
                headerRecord = logicaldDisk.Properties["DeviceID"].Value.ToString();                
            }

            // Stays 18 unless FORMAT is invoked and returns a uint.
            int result = 18;


            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Volume WHERE DriveLetter='" + headerRecord + "'"))
            using (var collection = searcher.Get())
            using (var volumeEnumerator = collection.GetEnumerator())
            {
                volumeEnumerator.Reset();
                if (volumeEnumerator.MoveNext())
                {
                    // Arguments in order are NTFS, quick format, 4096-byte clusters, the partition
                    // name as label, no compression, and null.
                    var returnValue = ((System.Management.ManagementObject)volumeEnumerator.Current).InvokeMethod("FORMAT", new object[] { "NTFS", true, 4096, BELTEZAPartitionName, false, null });
                    if (returnValue is uint)
                    {
                        uint returnValueUInt = (uint)returnValue;
                        result = (int)returnValueUInt;
                    }
                }
            }


            // Runs whether or not a format took place.
            RefreshDriveLayout(pathToDrive);
            return result;
        }
    }

    /// <summary>
    /// Holds what GetDrives collected. Paths and VolumeNames wrap the given lists without copying
    /// them.
    /// </summary>
    public class UsbDriveInfo
    {
        string _deviceId, _model, _serialNumber;
        List<string> _paths;
        List<string> _volumeNames;

        public UsbDriveInfo(string deviceId, string model, string serialNumber, List<string> paths, List<string> volumeNames)
        {
            _deviceId = deviceId;
            _model = model;
            _serialNumber = serialNumber;
            _paths = paths;
            _volumeNames = volumeNames;
        }

        public string DeviceId { get { return _deviceId; } }
        public string Model { get { return _model; } }
        public string HardwareId { get { return _serialNumber; } }
        public System.Collections.ObjectModel.ReadOnlyCollection<string> Paths { get { return _paths.AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<string> VolumeNames { get { return _volumeNames.AsReadOnly(); } }

        public override string ToString()
        {
            // Example: a model of "Model X" and a serial of "ABC123" give "Model X (ABC123)".
            return string.Format("{0} ({1})", _model, _serialNumber);
        }
    }
}
