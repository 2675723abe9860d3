/*
 * Writes and checks a time-limited reset marker file. CreateResetFile stores a user name and an
 * expiry time, passed through the Encrypt extension. ResetButtonEnabled later reads the file back
 * through Decrypt, reports the user and the expiry, and answers whether the reset is still open.
 * An expired or unparsable file is deleted during that check, so a marker works only until its
 * expiry passes.
 */
using System.Text;
using DORLELIO.Library.BlazorComponents.Misc;

namespace DORLELIO.Library.BlazorComponents.Identity
{
    public static class AccountResetHelper
    {

        public static bool CreateResetFile(string pathIncludingFile, string userName, int validUntilHours)
        {
            StringBuilder sbFile = new();
            sbFile.AppendLine("User=" + userName);
            // The expiry is written in the current culture's default format, and the TryParse
            // below reads it with the current culture, so both sides must run under the same
            // culture for the value to round-trip.
            sbFile.AppendLine("Expires=" + DateTime.Now.AddHours(validUntilHours).ToString());

            try
            {
                File.WriteAllText(pathIncludingFile, sbFile.ToString().Encrypt());
                return true;
            }
            catch (Exception e)
            {
                // Any exception from the write is reported only as false, so the caller gets no
                // detail about why it failed.
                return false;
            }
        }

        public static bool ResetButtonEnabled(string pathIncludingFile, out string userToBeResetted, out DateTime expiryDate)
        {
            expiryDate = DateTime.MinValue;
            userToBeResetted = string.Empty;
            if (File.Exists(pathIncludingFile))
            {
                string fileContents = File.ReadAllText(pathIncludingFile).Decrypt();
                // AppendLine wrote Environment.NewLine, so this split matches it; the trailing
                // empty entry matches neither prefix.
                foreach (string line in fileContents.Split(Environment.NewLine))
                {
                    if (line.StartsWith("User"))
                    {
                        var elements = line.Split("=");
                        if (elements.Length < 2)
                            continue;
                        userToBeResetted = elements[1];
                    }

                    if (line.StartsWith("Expires"))
                    {
                        var elements = line.Split("=");
                        if (elements.Length < 2)
                            continue;
                        if (!DateTime.TryParse(elements[1], out DateTime expDate))
                            continue;

                        expiryDate = expDate;
                    }
                }
                // If no Expires line parsed, expiryDate is still MinValue, so this branch is taken
                // and the file is deleted. A file created with 2 hours passes this check until
                // those 2 hours elapse.
                if (DateTime.Now >= expiryDate)
                {
                    try
                    {
                        // A failed delete is ignored, and the method still returns false.
                        File.Delete(pathIncludingFile);
                    }
                    catch (Exception e)
                    {

                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

    }
}
