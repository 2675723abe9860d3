using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Defines which hardware charactistics are used to identify a system
    /// </summary>
    [Flags]
    public enum HardwareCharacteristics
    {
        /// <summary>
        /// Der Computername wird abgefragt
        /// </summary>
        Hostname = 0x02,
        /// <summary>
        /// Die Seriennummer des BIOS wird abgefragt
        /// </summary>
        BIOSSerialNumber = 0x04,
        /// <summary>
        /// Die Merkmale des BIOS werden abgefragt
        /// </summary>
        BIOSCharacteristics = 0x08,
        /// <summary>
        /// Die Seriennummer der Festplatte wird abgefragt
        /// </summary>
        HDDSerialNumber = 0x10,

        /// <summary>
        /// Default Signatur in BELTEZA v1.0
        /// </summary>
        MARv1Default = Hostname | BIOSSerialNumber | BIOSCharacteristics | HDDSerialNumber
    }
}
