namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// A drive that can carry licence files: a USB drive or a dongle. Its hardware id binds the files to it.
    /// </summary>
    public abstract class DriveInfoBase
    {
        protected DriveInfoBase(string deviceId, string model, string hardwareId)
        {
            DeviceId = deviceId;
            Model = model;
            HardwareId = hardwareId;
        }

        public string DeviceId { get; }

        public string Model { get; }

        public string HardwareId { get; }

        /// <summary>
        /// The part of the hardware id that <see cref="Identifier"/> shows.
        /// </summary>
        protected int StartIndex { get; } = 0;

        protected int Length { get; } = 32;

        public virtual string Identifier => HardwareId;
    }
}
