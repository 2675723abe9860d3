/*
 * Lists removable hardware for licensing and can format a USB disk's first volume as NTFS. It
 * finds USB disks through WMI and dongles through the EnkyAL library. GetDrives joins GetUsbDrives
 * and GetUsbDongles, and each of those logs its own exceptions and falls back to an empty list, so
 * a failure in one yields an empty part instead of an exception. Dongle reads are serialized
 * through a lock object created in the static constructor, and each read runs on a worker task
 * bounded by a timeout. FormatDrivePartitionNTFS walks WMI associations from disk to partition to
 * logical disk to volume, invokes Format, then reopens the disk so Windows rereads its layout.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Management;
using Microsoft.Win32.SafeHandles;
using DORLELIO.Licensing.Core.EnkyAL;
using System.Threading;
using System.Threading.Tasks;

namespace DORLELIO.Licensing.Core
{
    public static class UsbDriveAccess
    {
        public const string BELTEZAPartitionName = "MARHRO";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<DriveInfoBase> GetDrives()
        {
            // USB disks come first in the result and dongles after. Both calls finish before
            // Concat because each returns a finished list, so a slow dongle read (up to 5 s for
            // the lock plus 30 s for the task) delays the whole call.
            IEnumerable<DriveInfoBase> usbDrives = GetUsbDrives();
            IEnumerable<DriveInfoBase> usbDongles = GetUsbDongles();
            
            return usbDrives.Concat(usbDongles);
        }

        /// <summary>
        /// When true, which is the default, a USB disk with no mounted logical disk is still
        /// reported with empty device and partition lists; when false such disks are dropped.
        /// </summary>
        public static bool IncludeDrivesWithoutPartitions = true;

        /// <summary>
        /// Starts as DefaultApplicationId, set in the static constructor; callers may overwrite it.
        /// </summary>
        public static string ApplicationId;

        public const string DefaultApplicationId = "MyApplication";

        /// <summary>
        /// Lock for GetUsbDongles, created in the static constructor before any method can reach
        /// Monitor.TryEnter.
        /// </summary>
        private static object DongleHelper;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshDriveLayout(string pathToDrive)
        {
            // The disk is opened read-write with no sharing, and IOCTL_DISK_UPDATE_PROPERTIES asks
            // the disk driver to reread the partition table so the system picks up the new layout.
            using (SafeFileHandle fileHandle = WinApi.CreateFile(pathToDrive, FileAccess.ReadWrite, FileShare.None, IntPtr.Zero, FileMode.Open, FileAttributes.Normal, IntPtr.Zero))
            {
                uint bytesReturned = 0;

                WinApi.DeviceIoControl(fileHandle, WinApi.IOControlCode.IOCTL_DISK_UPDATE_PROPERTIES, null, 0, null, 0, ref bytesReturned, IntPtr.Zero);
                fileHandle.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<DriveInfoBase> GetUsbDrives()
        {
            try
            {
                List<UsbDriveInfo> driveInfos = new List<UsbDriveInfo>();
                // Selects physical disks on the USB bus; their DeviceID values have the form
                // \\.\PHYSICALDRIVE1.
                using (ManagementObjectSearcher ldisks = new ManagementObjectSearcher("select * from Win32_DiskDrive WHERE InterfaceType='USB'"))
                using (ManagementObjectCollection ldiskCollection = ldisks.Get())
                {
                    foreach (ManagementObject drive in ldiskCollection)
                    {
                        string uniqueId = drive.GetPropertyValue("DeviceID").ToString();
                        string serialNumber = drive.GetPropertyValue("SerialNumber").ToString();
                        string label = GetDriveLabelFromMgtObj(drive.Properties["Caption"].Value.ToString());
                        List<string> colctDevice = new List<string>(2);
                        List<string> colctPartition = new List<string>(2);

                        // The disk's DeviceID is placed into the association query as it stands.
                        // For each partition found, a second association query finds the logical
                        // disks mounted on it.
                        using (ManagementObjectSearcher partitions = new ManagementObjectSearcher("ASSOCIATE OF {Win32_DiskDrive.DeviceID='" + uniqueId + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                        using (ManagementObjectCollection partitionCollection = partitions.Get())
                        {
                            foreach (ManagementObject partition in partitionCollection)
                            {
                                using (ManagementObjectSearcher disks = new ManagementObjectSearcher("ASSOCIATE OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"].ToString() + "'} WHERE AssocClass = Win32_LogicalDiskToPartition"))
                                using (ManagementObjectCollection disksPerPartition = disks.Get())
                                {
                                    foreach (ManagementObject disk in disksPerPartition)
                                    {
                                        // Both lists get the same logical disk DeviceID, such as
                                        // "E:", one entry per mounted volume, so a disk with two
                                        // volumes yields two entries in each.
                                        colctDevice.Add(disk["DeviceID"].ToString());
                                        colctPartition.Add(disk["DeviceID"].ToString());
                                    }
                                }
                            }
                        }

                        if (colctDevice.Count > 0 || IncludeDrivesWithoutPartitions)
                        {
                            driveInfos.Add(new UsbDriveInfo(uniqueId, serialNumber, label, colctDevice, colctPartition));
                        }

                    }
                }
                return driveInfos;
            }
            catch (Exception ex)
            {
                // Any failure, including a null property reaching ToString, discards the drives
                // collected so far and returns an empty list.
                Logging.LogError(ex.Message, ex);
                return new List<UsbDriveInfo>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<DriveInfoBase> GetUsbDongles()
        {
            try
            {
                // Waits up to 5 s for another caller's dongle read to finish; if the lock is not
                // obtained, the else branch logs a timeout and returns an empty list.
                if (Monitor.TryEnter(DongleHelper, TimeSpan.FromSeconds(5)))
                {
                    try
                    {
                        // The EnkyAL calls run on a worker task so a call that hangs can be
                        // abandoned after the 30 s wait below.
                        Task<List<DongleInfo>> readDongles = Task.Factory.StartNew(() =>
                        {
                            Logging.LogDebug("GetUsbDongles");
                            List<DongleInfo> result = new List<DongleInfo>();
                            ErrorCode status = EnkyALAccess.EnkyALFind();
                            if (status != ErrorCode.EALNoError)
                            {
                                Logging.LogDebug($"GetUsbDongles error--> {status}");
                                return result;
                            }

                            // Handles are read only after EnkyALFind reports success, and entries
                            // equal to zero are skipped.
                            foreach (int key in EnkyALAccess.KeyHandles.Where(key => key != 0))
                            {
                                if (EnkyALAccess.EnkyALGetUid(key, out string serial) != ErrorCode.EALNoError)
                                {
                                    Logging.LogError($"GetUsbDongles get uid error--> {key}, status-->{status}", null);
                                    continue;
                                }

                                // A failed application id read is only logged; the dongle is still
                                // added with whatever the out parameter holds.
                                if (EnkyALAccess.EnkyALGetApplicationId(key, out string applicationId) != ErrorCode.EALNoError)
                                {
                                    Logging.LogInfo($"GetUsbDongles get application id error--> {key}, status-->{status}");
                                }

                                // The handle serves both as the id text and as the handle field,
                                // so handle 5 gives id "5".
                                result.Add(new DongleInfo($"{key}", "0000-0000", serial, key, applicationId, string.Empty));
                            }
                            Logging.LogDebug("GetUsbDongles end");
                            return result;
                        });

                        // On timeout the task is left running and an empty list is returned; the
                        // finally block releases the lock in every case.
                        if (!readDongles.Wait(TimeSpan.FromSeconds(30)))
                        {
                            Logging.LogWarn("GetUsbDongles timeout");
                            return new List<DongleInfo>();
                        }
                        // If the task faulted, Result throws an AggregateException, which the
                        // catch below turns into an empty list.
                        return readDongles.Result;
                    }
                    catch (Exception ex)
                    {
                        Logging.LogError(ex.Message, ex);
                        return new List<DongleInfo>();
                    }
                    finally
                    {
                        Monitor.Exit(DongleHelper);
                    }
                }
                else
                {
                    Logging.LogWarn("GetUsbDongles timeout");
                    return new List<DongleInfo>();
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown by Monitor.TryEnter itself, outside the inner try.
                Logging.LogError(ex.Message, ex);
                return new List<DongleInfo>();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDriveLabelFromMgtObj(string caption)
        {            
            // Get text following last backslash
            int pos = caption.LastIndexOf(@"\");
            // Keeps the text after the last backslash; when there is none, pos is -1 and the whole
            // caption is kept.
            string lastWord = caption.Substring(pos + 1);

            return lastWord.Substring(0, lastWord.LastIndexOf(""));
        }

        /// <summary>
        /// Runs before the first use of any member, so ApplicationId and the dongle lock are set
        /// before GetUsbDongles can run.
        /// </summary>
        static UsbDriveAccess()
        {
            ApplicationId = DefaultApplicationId;
            DongleHelper = new object();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FormatDrivePartitionNTFS(string pathToDrive)
        {
            string partitionId = String.Empty;
            string deviceId = String.Empty;
            string volumePath = String.Empty;
            string volumeId = String.Empty;
            int ldisks;

            // WQL needs backslashes doubled inside the quoted key, so \\.\PHYSICALDRIVE1 becomes
            // \\\\.\\PHYSICALDRIVE1. Only the first associated object is used, and its ToString
            // gives its WMI path; if nothing matches, the method returns -1.
            using (ManagementObjectSearcher partitions = new ManagementObjectSearcher(@"ASSOCIATE OF {Win32_DiskDrive.DeviceID=""" + pathToDrive.Replace(@"\", @"\\") + "\"} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
            using (ManagementObjectCollection partitionCollection = partitions.Get())
            using (var enumerator = partitionCollection.GetEnumerator())
            {
                enumerator.Reset();
                if (enumerator.MoveNext())
                    partitionId = enumerator.Current.ToString();
            }

            if (String.IsNullOrEmpty(partitionId))
                return -1;

            // Takes the DeviceID of the first Win32_DiskPartition associated with that object;
            // deviceId stays empty if nothing matches.
            using (ManagementObjectSearcher partitions = new ManagementObjectSearcher(@"ASSOCIATE OF {Win32_DiskDrive.DeviceID=""" + partitionId.Replace(@"\", @"\\") + "\"} WHERE ResultClass = Win32_DiskPartition"))
            using (ManagementObjectCollection partitionCollection = partitions.Get())
            using (var enumerator = partitionCollection.GetEnumerator())
            {
                enumerator.Reset();
                if (enumerator.MoveNext())
                    deviceId = enumerator.Current.Properties["DeviceID"].Value.ToString();
            }

            // The first logical disk on that partition gives its DeviceID, a drive letter such as
            // "E:".
            using (ManagementObjectSearcher logicalDisks = new ManagementObjectSearcher(@"ASSOCIATE OF {Win32_DiskPartition.DeviceID=""" + deviceId.Replace(@"\", @"\\") + "\"} WHERE AssocClass = Win32_LogicalDiskToPartition"))
            using (ManagementObjectCollection logicalDiskCollection = logicalDisks.Get())
            using (var enumerator = logicalDiskCollection.GetEnumerator())
            {
                enumerator.Reset();
                if (enumerator.MoveNext())
                    volumePath = enumerator.Current.Properties["DeviceID"].Value.ToString();
            }

            if (!String.IsNullOrEmpty(volumePath))
            {
                // volumeId is read back from that object's DeviceID and stays empty when no
                // logical disk was found.
                using (ManagementObject delPartition = new ManagementObject(volumePath))
                {
                    volumeId = delPartition.Properties["DeviceID"].Value.ToString();
                }    
            }

            // Returned unchanged when no removable volume matches volumeId or Format returns
            // something other than a uint.
            ldisks = 18;

            // A drivetype of 2 limits the search to removable volumes, and DriveLetter must equal
            // volumeId.
            using (ManagementObjectSearcher volumes = new ManagementObjectSearcher(@"select * from win32_volume where drivetype = '2' and DriveLetter = """ + volumeId + "\""))
            using (ManagementObjectCollection volumeCollection = volumes.Get())
            using (var enumerator = volumeCollection.GetEnumerator())
            {
                enumerator.Reset();

                if (enumerator.MoveNext())
                {
                    // Win32_Volume.Format takes these arguments in order: file system NTFS, quick
                    // format, 4096-byte clusters, the volume label, no compression, and a null
                    // version. Its uint return code becomes this method's result, with 0 meaning
                    // success.
                    object result = ((ManagementObject)enumerator.Current).InvokeMethod("Format", new object[] { "NTFS", true, 4096, "BELTEZA AP Drive", false, null });
                    if (result is uint)
                        ldisks = (int)(uint)result;
                }
            }

            // since the smart card reader is blinking after formatting the drive
            // trying to recycle it. In system tray it does appear as disconnected
            // and then connected.
            RefreshDriveLayout(pathToDrive);

            // Returns -1 when no partition was found, 18 when no volume was formatted, and
            // otherwise the code from Format.
            return ldisks;
        }
    }
}
