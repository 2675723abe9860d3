/*
 * Encrypts and decrypts strings with AES under a fixed password and salt. Connection entries pass
 * between a list of encrypted strings and a seven-column DataTable: each string is decrypted and
 * split on '|', and each row is joined with '|' and then encrypted. For values without '|', the
 * two directions undo each other. Settings are saved to and read from one relative file path, with
 * fallbacks when reading fails.
 */
using Microsoft.VisualBasic;
using DORLELIO.Library.Encryption.AES;
using DORLELIO.Library.Settings;
using AESEncryption = DORLELIO.Library.Encryption.AES.AESEncryption;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DORLELIO.Cliptest.ClipReporting
{
    public class Helper
    {
        /// <summary>
        /// Every Encrypt and Decrypt call uses this pair, so values encrypted under an earlier pair
        /// will not decrypt to the same text after either one changes.
        /// </summary>
        private static string cryptoPW = "CRYPTO_PASSWORD_PLACEHOLDER";
        private static string salt = "CRYPTO_SALT_PLACEHOLDER";

        public static string Encrypt(string plainText)
        {
            string result;

            // Any exception is logged and turned into string.Empty, so callers must treat an empty
            // result as a possible failure.
            try
            {
                result = AESEncryption.Encrypt(plainText, cryptoPW, salt);
            }
            catch (Exception)
            {
                LogMessageWriter.WriteLogmessage("Error: Encrypt value", "Helper", "Encrypt", 0, "EncryptError");
                result = string.Empty;
            }

            return result;
        }

        public static string Decrypt(string cipherText)
        {
            string result;

            try
            {
                // Failed decryption likewise yields string.Empty instead of throwing.
                result = AESEncryption.Decrypt(cipherText, cryptoPW, salt);
            }
            catch (Exception)
            {
                LogMessageWriter.WriteLogmessage("Error: Decrypt value", "Helper", "Decrypt", 0, "DecryptError");
                result = string.Empty;
            }

            return result;
        }

        public static void SaveSettings(Settings config)
        {
            try
            {
                string settingsFileName = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.ClipReporting", "DORLELIO.Cliptest.ClipReporting.settings");

                SettingsBase.Write(config, settingsFileName);
            }
            catch (Exception)
            {
                LogMessageWriter.WriteLogmessage("Error: Save settings", "Helper", "Save", 0, "SaveError");
            }
        }

        public static Settings LoadSettings()
        {
            Settings res;
            Settings settings = Settings.GetDefaults();

            try
            {
                string settingsFileName = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.ClipReporting", "DORLELIO.Cliptest.ClipReporting.settings");

                try
                {
                    // If reading the named file throws, the parameterless overload is tried. If
                    // that also throws, the outer catch returns fresh defaults.
                    SettingsBase.Read(out settings, settingsFileName);

                    res = settings;
                }
                catch (Exception)
                {
                    SettingsBase.Read(out settings);

                    res = settings;
                }
            }
            catch (Exception)
            {
                res = Settings.GetDefaults();
            }

            return res;
        }
        
        public static DataTable ListToDataTable(List<string> list)
        {
            DataTable result = new DataTable();

            result.Columns.Add("ID");
            result.Columns.Add("Name");
            result.Columns.Add("Server");
            result.Columns.Add("Database");
            result.Columns.Add("User");
            result.Columns.Add("Passwort");
            result.Columns.Add("ConnectionString");

            // A null list still yields the seven empty columns, just with no rows.
            if (!Information.IsNothing(list))
            {
                foreach (string item in list)
                {
                    // A split limited to the column count keeps extra separators in the last
                    // column, so "1|A|srv|db|u|pw|x|y" stores "x|y" as ConnectionString. Columns
                    // beyond the parts present are left at their default.
                    result.Rows.Add(Helper.Decrypt(item).Split(new[] { '|' }, result.Columns.Count));
                }
            }

            return result;
        }

        public static List<string> DataTableToList(DataTable table)
        {
            List<string> result = new List<string>();

            // A null table gives an empty list.
            if (!Information.IsNothing(table))
            {
                foreach (DataRow row in table.Rows)
                {
                    // Fields are joined with '|' in column order, so a value containing '|' will
                    // shift the later fields when read back (the rest lands in the last column).
                    result.Add(Helper.Encrypt(string.Join("|", row.ItemArray)));
                }
            }

            return result;
        }
    }
}
