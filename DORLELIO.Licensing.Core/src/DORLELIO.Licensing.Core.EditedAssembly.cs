/*
 * Declares a flags enum of machine traits and a metadata kind enum for licensing, plus Kernel32
 * bindings that open a device handle with CreateFile and send disk control codes through
 * DeviceIoControl. The handle from CreateFile is what DeviceIoControl takes, so it must be opened
 * first.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace DORLELIO.Licensing.Core
{
	/// <summary>
	/// Members are bit values that can be OR-ed to choose which machine traits are combined.
	/// </summary>
	[global::System.Flags]
	public enum HardwareCharacteristics
	{
		Hostname = 2,
		BIOSSerialNumber = 4,
		BIOSCharacteristics = 8,
		HDDSerialNumber = 16,
		/// <summary>
		/// 30 equals 2|4|8|16, so this value selects all four traits above.
		/// </summary>
		MARv1Default = 30
	}

	public enum MetadataTypes
	{
		ContentType = 0,
		LicenseCount = 1,
		Description = 2
	}

	public static class WinApi
	{
		/// <summary>
		/// SetLastError lets Marshal.GetLastWin32Error report the cause when this returns false;
		/// pBytesReturned receives the byte count written into outBuffer.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "DeviceIoControl", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool DeviceIoControl(SafeFileHandle hDevice, WinApi.IOControlCode ioControlCode, byte[] inBuffer, uint nInBufferSize, byte[] outBuffer, uint nOutBufferSize, ref uint pBytesReturned, nint overlapped);

		[DllImport("Kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern SafeFileHandle CreateFile(string lpFileName, [MarshalAs(UnmanagedType.U4)] FileAccess dwDesiredAccess, [MarshalAs(UnmanagedType.U4)] FileShare dwShareMode, nint lpSecurityAttributes, [MarshalAs(UnmanagedType.U4)] FileMode dwCreationDisposition, [MarshalAs(UnmanagedType.U4)] FileAttributes dwFlagsAndAttributes, nint hTemplateFile);

		/// <summary>
		/// Each value is passed unchanged to DeviceIoControl as the native control code.
		/// </summary>
		[global::System.Flags]
		public enum IOControlCode : uint
		{
			IOCTL_DISK_DELETE_DRIVE_LAYOUT = 508160u,
			IOCTL_DISK_CREATE_DISK = 507992u,
			IOCTL_DISK_UPDATE_PROPERTIES = 459072u,
			IOCTL_DISK_SET_DRIVE_LAYOUT_EX = 507988u,
			IOCTL_DISK_GET_DRIVE_LAYOUT_EX = 458832u,
			IOCTL_DISK_GET_DRIVE_GEOMETRY_EX = 458912u,
			IOCTL_DISK_SET_DISK_ATTRIBUTES = 508148u
		}
	}
}
