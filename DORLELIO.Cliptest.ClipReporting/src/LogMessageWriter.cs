/*
 * Appends timestamped entries to a per-day text log in the configured error log folder, so every
 * writer here shares one file per calendar day. Each public method gets the path from
 * getErrorFile, opens the file in append mode, writes one line or block, and closes it in finally.
 * Exceptions from building the path, opening or writing are caught and dropped, so logging never
 * throws into the caller and a failed write is simply lost.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace DORLELIO.Cliptest.ClipReporting
{
    [StandardModule]
    sealed class LogMessageWriter
    {

        /// <summary>
        /// Builds the name from a zero-padded year, month and day, so month 3 and day 7 become "03"
        /// and "07" and the names sort in date order; the folder comes from
        /// Frm_Main.Config.generalErrorlogPath with a backslash between.
        /// </summary>
        private static string getErrorFile()
        {
            string asmname = DateAndTime.Now.Year.ToString("0000", null)
                + DateAndTime.Now.Month.ToString("00")
                + DateAndTime.Now.Day.ToString("00")
                + "_ErrorLogFile.txt";
            return Frm_Main.Config.generalErrorlogPath + @"\" + asmname;
        }
        private static string getScanFile()
        {
            string asmname = DateAndTime.Now.Year.ToString("0000", null)
                + DateAndTime.Now.Month.ToString("00")
                + DateAndTime.Now.Day.ToString("00")
                + "_ScanFile.txt";
            return Frm_Main.Config.generalErrorlogPath + @"\" + asmname;
        }

        public static void WriteScanMessage(ref string str_event)
        {
            StreamWriter sw = null;
            try
            {
                // Passing true appends to the existing daily file, or creates it on the first
                // write of the day.
                sw = new StreamWriter(getErrorFile(), true);

                sw.WriteLine("EVENT : " + DateAndTime.Now.ToString() + " " + str_event + " ");
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Close is only attempted when the constructor succeeded; if opening failed, sw is
                // still null here.
                if (!(sw == null))
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }


        }
        public static void WriteLogmessage(string Message, string Classname, string Scriptname, int scriptposition = 0, string ErrorTextsystem = "")
        {
            StreamWriter sw = null;
            try
            {

                sw = new StreamWriter(getErrorFile(), true);
                // scriptposition defaults to 0 and ErrorTextsystem to an empty string, so a call
                // that omits both still ends the line with "(0):".
                sw.WriteLine("ERROR: " + DateAndTime.Now.ToString() + " " + Message + " " + Classname + "." + Scriptname + "(" + scriptposition.ToString() + "):" + ErrorTextsystem);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (!(sw == null))
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }
        public static void WriteUserLogmessage(string user, ref int type)
        {
            // CompareString with false compares ordinally and treats a null user like an empty
            // one, so both get the placeholder text.
            if (Operators.CompareString(user, "", false) == 0)
            {
                user = "no user logged in";
            }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(getErrorFile(), true);
                string NewLogin = "not given";
                // The entry spans four lines framed by rows of hashes, so a login stands out among
                // the single-line entries.
                sw.WriteLine("#############################################################\r\n" + "#             new user " + user + "\r\n" +
                    "#           login type " + NewLogin + "\r\n" + "#############################################################");
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (!(sw == null))
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }
        public static void WriteEventLogmessage(ref string str_event, ref string str_user)
        {
            StreamWriter sw = null;
            try
            {

                sw = new StreamWriter(getErrorFile(), true);
                sw.WriteLine("EVENT : " + DateAndTime.Now.ToString() + " " + str_event + " " + "USER: " + str_user);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                    sw = null;
                }
            }
        }
        public static void WriteDatachangeLogmessage(ref string dataDescription, ref string str_olddata, ref string str_newdata, ref string str_user, [Optional, DefaultParameterValue(false)] ref bool security)
        {
            // Nothing is written when the old and new values are equal under a case-sensitive
            // ordinal comparison, so a change from "abc" to "ABC" is logged but "abc" to "abc" is
            // not.
            if (Operators.CompareString(str_olddata, str_newdata, false) != 0)
            {
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(getErrorFile(), true);
                    // When security is true, the old and new values are left out of the line and
                    // only the description and the user are recorded.
                    if (security)
                    {
                        sw.WriteLine("EVENT : Change data '" + dataDescription + "USER: " + str_user);
                    }
                    else
                    {
                        sw.WriteLine("EVENT : Change data '" + dataDescription + "' From: " + str_olddata + " To: " + str_newdata + "USER: " + str_user);
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                        sw.Dispose();
                        sw = null;
                    }
                }
            }
        }

    }
}
