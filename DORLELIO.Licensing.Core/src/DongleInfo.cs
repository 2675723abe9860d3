/*
 * Holds one dongle's drive details, which are passed to DriveInfoBase, plus a key handle, an
 * application id and an internal serial number. All of these are set once in the constructor and
 * are read-only afterwards.
 */
namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// An Enky AL dongle found by <see cref="UsbDriveAccess.GetUsbDongles"/>.
    /// </summary>
    public class DongleInfo : DriveInfoBase
    {
        public DongleInfo(string deviceId, string model, string hardwareId, int keyHandle, string applicationId, string internalSerialNumber)
            : base(deviceId, model, hardwareId)
        {
            KeyHandle = keyHandle;
            ApplicationId = applicationId;
            InternalSerialNumber = internalSerialNumber;
        }

        public int KeyHandle { get; }

        public string ApplicationId { get; }

        public string InternalSerialNumber { get; }
    }
}
