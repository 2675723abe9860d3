using DORLELIO.Licensing.Helper;
using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Provides informations about the local system
    /// </summary>
    public static class SystemInformation
    {
        #region Public Methods

        /// <summary>
        /// Gets the hostname.
        /// </summary>
        /// <returns>
        /// Returns the hostname. If an error occurred an "empty" string will be returned.
        /// </returns>
        public static string GetHostname()
        {
            // Returns the first non-empty Name from WMI. Any exception becomes "empty" instead of
            // propagating, so building a fingerprint never throws here.
            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
                using (System.Management.ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (System.Management.ManagementObject obj in collection)
                    {
                        object objProperty = obj["Name"];
                        if (objProperty != null && !string.IsNullOrEmpty(objProperty.ToString()))
                            return objProperty.ToString();
                    }
                }

                // "Nothing found" and "error" return the same string. Machines lacking the value
                // all share it.
                return "empty";
            }
            catch (Exception)
            {
                return "empty";
            }
        }

        /// <summary>
        /// Gets the serialnumber of the BIOS.
        /// </summary>
        /// <returns>
        /// Returns the BIOS serial number. If an error occurred an "empty" string will be returned.
        /// </returns>
        public static string GetBIOSSerialNumber()
        {
            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BIOS"))
                using (System.Management.ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (System.Management.ManagementObject obj in collection)
                    {
                        object objProperty = obj["SerialNumber"];
                        if (objProperty != null && !string.IsNullOrEmpty(objProperty.ToString()))
                            return objProperty.ToString();
                    }
                }

                return "empty";
            }
            catch (Exception)
            {
                return "empty";
            }
        }

        /// <summary>
        /// Gets the characteristics of the BIOS.
        /// </summary>
        /// <returns>
        /// Returns the BIOS Characteristics. If an error occurred zero characteristics will be returned.
        /// </returns>
        public static string GetBIOSCharacteristics()
        {
            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BIOS"))
                using (System.Management.ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (System.Management.ManagementObject obj in collection)
                    {
                        object objProperty = obj["BiosCharacteristics"];
                        if (objProperty != null)
                        {
                            // If the property is not a ushort array, the cast throws and the
                            // result becomes "0x00".
                            ushort[] words = (ushort[])objProperty;
                            // The last word is dropped. Example: [7, 9, 11] gives bytes 07 09 and
                            // the string "0709". A one-word array gives an empty string. An empty
                            // array or a word above 255 throws, and the result becomes "0x00".
                            byte[] bytes = new byte[words.Length - 1];
                            for (int i = 0; i < bytes.Length; i++)
                                bytes[i] = Convert.ToByte(words[i]);

                            // Two uppercase hex digits per byte with no prefix, so a success never
                            // reads "0x00".
                            return ByteArrayExtensions.ToHexString(bytes);
                        }
                    }
                }

                return "0x00";
            }
            catch (Exception)
            {
                return "0x00";
            }
        }

        /// <summary>
        /// Gets the serial number of the HDD.
        /// </summary>
        /// <returns>
        /// Returns the HDD serial number. If an error occurred an "empty" string will be returned.
        /// </returns>
        public static string GetHDDSerialNumber()
        {
            try
            {
                // Takes the first logical disk WMI lists that has a volume serial number. WMI
                // decides the order.
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk"))
                using (System.Management.ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (System.Management.ManagementObject obj in collection)
                    {
                        object objProperty = obj["VolumeSerialNumber"];
                        if (objProperty != null && !string.IsNullOrEmpty(objProperty.ToString()))
                            return objProperty.ToString();
                    }
                }

                return "empty";
            }
            catch (Exception)
            {
                return "empty";
            }
        }

        #endregion
    }
}
