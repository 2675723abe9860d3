using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Provides interop methodes for Windows api.
    /// </summary>
    public static class WinApi
    {
        #region Public Methods

        /// <summary>
        /// Sends a control code directly to a specified device driver, causing the corresponding device to perform the corresponding operation.
        /// </summary>
        /// <param name="hDevice">A handle to the device on which the operation is to be performed.</param>
        /// <param name="ioControlCode">The control code for the operation.</param>
        /// <param name="inBuffer">A pointer to the input buffer that contains the data required to perform the operation.</param>
        /// <param name="nInBufferSize">The size of the input buffer, in bytes.</param>
        /// <param name="outBuffer">A pointer to the output buffer that is to receive the data returned by the operation.</param>
        /// <param name="nOutBufferSize">The size of the output buffer, in bytes.</param>
        /// <param name="pBytesReturned">A pointer to a variable that receives the size, in bytes, of the data stored into the output buffer.</param>
        /// <param name="overlapped">
        ///     A pointer to an OVERLAPPED structure.
        ///     If hDevice was opened with <see cref="System.IO.FileOptions.Asynchronous"/> enabled, then it should have an
        ///     OVERLAPPED structure where the Offset/OffsetHigh members contain the starting byte location on the device to
        ///     begin operation, and the hEvent member contains a handle to an allocated manual-reset EventWaitHandle. If
        ///     the device has already been atatched to a ThreadPool binding, this argument may be a null pointer and the
        ///     operation will be queued to the ThreadPool. If not, then it must specify a valid non-null OVERLAPPED structure
        ///     and the hEvent member specify a valid EventWaitHandle. If this is a null pointer, the operation will be synchronous
        ///     and the thread will block until the operation finishes; otherwise, this method returns immediately after queueing
        ///     and GetOverlappedResult can be used to determine when the operation completes.
        /// </param>
        /// <returns></returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool DeviceIoControl(SafeFileHandle hDevice, IOControlCode ioControlCode, byte[] inBuffer, uint nInBufferSize, byte[] outBuffer, uint nOutBufferSize, ref uint pBytesReturned, IntPtr overlapped);

        /// <summary>
        /// Creates a file system object (file or directory) and returns a handle to the object.
        /// </summary>
        /// <param name="lpFileName">A pointer to a constant null-terminated string or an <see cref="System.String"/> that specifies the name of the object (file or directory) to create or open.</param>
        /// <param name="dwDesiredAccess">The access to the object (being either <see cref="FileAccess.Read"/>, <see cref="FileAccess.Write"/> or <see cref="FileAccess.ReadWrite"/>).</param>
        /// <param name="dwShareMode">The sharing mode of an object, which can be read, write, both, or none.</param>
        /// <param name="lpSecurityAttributes">A pointer to a SECURITY_ATTRIBUTES structure that determines whether the returned handle can be inherited by child processes. If lpSecurityAttributes is <see cref="IntPtr.Zero"/>, the handle cannot be inherited.</param>
        /// <param name="dwCreationDisposition">An action to take on files that exist and do not exist.</param>
        /// <param name="dwFlagsAndAttributes">The file or device attributes and flags, <see cref="FileAttributes.Normal"/> being the most common default value for files.</param>
        /// <param name="hTemplateFile">A valid handle to a template file with the GENERIC_READ access right. The template file supplies file attributes and extended attributes for the file that is being created. This parameter can be <see cref="IntPtr.Zero"/>.</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern SafeFileHandle CreateFile(String lpFileName, [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess, [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode, IntPtr lpSecurityAttributes, [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition, [MarshalAs(UnmanagedType.U4)] FileAttributes dwFlagsAndAttributes, IntPtr hTemplateFile);

        #endregion
        #region Public Enums

        /// <summary>
        /// Defines operations which are performed by a windows device driver.
        /// </summary>
        [Flags]
        public enum IOControlCode : uint
        {
            /// <summary>
            /// Each value is a complete control code passed to DeviceIoControl as is. Combining
            /// values with | yields no meaningful code.
            /// </summary>
            IOCTL_DISK_DELETE_DRIVE_LAYOUT = 0x0007C100,
            IOCTL_DISK_CREATE_DISK = 0x0007C058,
            /// <summary>
            /// Used by RefreshDriveLayout with no input or output buffer, so both buffers are null
            /// with size 0.
            /// </summary>
            IOCTL_DISK_UPDATE_PROPERTIES = 0x00070140,
            IOCTL_DISK_SET_DRIVE_LAYOUT_EX = 0x0007C054,
            IOCTL_DISK_GET_DRIVE_LAYOUT_EX = 0x00070050,
            IOCTL_DISK_GET_DRIVE_GEOMETRY_EX = 0x000700A0,
            IOCTL_DISK_SET_DISK_ATTRIBUTES = 0x0007C0F4
        }

        #endregion
    }
}
