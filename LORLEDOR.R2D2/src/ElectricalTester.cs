/*
 * Wraps a set of stored procedures for an electrical-test station. Each public method strips an
 * optional leading "L" from a label id, reads the test type number from a local config file, and
 * calls one procedure through a shared static Command. It then turns the first cell of the result,
 * or an exception, into a plain return value. Lookups read a result set named RESULT, while the
 * registerLabelET family writes a pass/fail result. Errors are logged to a daily file under
 * C:\R2D2 and reported as false, -1 or "Not Found" rather than thrown.
 */
using LORLEDOR.Db;
using LORLEDOR.Db.Collections;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace LORLEDOR.R2D2
{
    /// <summary>
    /// ComVisible(true) makes the class usable from COM clients, which create it through the
    /// implicit public parameterless constructor.
    /// </summary>
    [ComVisible(true)]
    public class ElectricalTester
    {
        /// <summary>
        /// Static, so one Command is shared by every instance and every call, and all stored
        /// procedure calls go through it.
        /// </summary>
        private static Command OraConnection = new Command();
        
        /// <summary>
        /// The register methods cast the value to int before sending it, so OK goes to the database
        /// as 1 and a failure as 2.
        /// </summary>
        public enum TestResult
        {
            OK = 1,
            NOTOK = 2,
            /// <summary>
            /// Alias of NOTOK with the same value 2, so either name registers the same failure.
            /// </summary>
            NOT_OK = NOTOK,
        }


        [ComVisible(true)]
        public bool canLabelBeTested(string LabelId)
        {
            // The test type is read from the config file on every call, so edits take effect
            // without restarting the host.
            int _ETTYPE = getETType();

            // A null LabelId throws NullReferenceException here, outside the try, so it reaches
            // the caller instead of returning false.
            LabelId = LabelId.ToUpper();

            // Upper-casing first lets a lowercase prefix be stripped too: "l1234" becomes "L1234",
            // then "1234".
            if (LabelId.StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }            

            try
            {
                SPParameters _parameters = new SPParameters();

                // A non-numeric remainder such as "12A" throws FormatException, and a value beyond
                // Int32 throws OverflowException; both land in the catch and return false.
                _parameters.Add("LABELID", ParameterType.otNumber, Convert.ToInt32(LabelId), ParameterDirection.Input);
                _parameters.Add("TESTNUMBER", ParameterType.otNumber, _ETTYPE, ParameterDirection.Input);
                _parameters.Add("DATA_RS", ParameterType.otCursorRet, Environment.MachineName, System.Data.ParameterDirection.Output);

                DataSet _ds = OraConnection.Execute("SYSADM.lorledor_r2d2_val_lbl_proc", "RESULT", _parameters);

                if (_ds.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToBoolean on a string accepts only "True" or "False" in any case, so
                    // a cell such as "1" or "Y" throws and the catch returns false.
                    return Convert.ToBoolean(_ds.Tables[0].Rows[0][0].ToString());
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error validating label: " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns 0 when the procedure gives no row and -1 when conversion or the call fails, so
        /// callers can tell "none yet" from an error.
        /// </summary>
        public int getLabelTestCounter(string LabelId)
        {
            int _ETTYPE = getETType();

            LabelId = LabelId.ToUpper();

            if (LabelId.StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }

            try
            {
                SPParameters _parameters = new SPParameters();

                _parameters.Add("LABELID", ParameterType.otNumber, Convert.ToInt32(LabelId), ParameterDirection.Input);
                _parameters.Add("TESTNUMBER", ParameterType.otNumber, _ETTYPE, ParameterDirection.Input);
                _parameters.Add("DATA_RS", ParameterType.otCursorRet, Environment.MachineName, System.Data.ParameterDirection.Output);


                DataSet _ds = OraConnection.Execute("sysadm.lorledor_r2d2_test_lbl_counter", "RESULT", _parameters);
                if (_ds.Tables[0].Rows.Count > 0)
                {
                    return Convert.ToInt32(_ds.Tables[0].Rows[0][0].ToString());
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error validating label: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns the first cell as text, or the sentinel "Not Found" when no row comes back or
        /// anything throws.
        /// </summary>
        public string getLabelPartId(string LabelId)
        {
            string _partId = "Not Found";
            int _ETTYPE = getETType();

            LabelId = LabelId.ToUpper();

            // Here the prefix strip sits inside the try, so only a null LabelId escapes, at
            // ToUpper above.
            try
            {
                if (LabelId.StartsWith("L"))
                {
                    LabelId = LabelId.Substring(1);
                }                

                SPParameters _parameters = new SPParameters();

                _parameters.Add("LABELID", ParameterType.otNumber, Convert.ToInt32(LabelId), ParameterDirection.Input);
                _parameters.Add("TESTNUMBER", ParameterType.otNumber, _ETTYPE, ParameterDirection.Input);
                _parameters.Add("DATA_RS", ParameterType.otCursorRet, Environment.MachineName, System.Data.ParameterDirection.Output);

                DataSet _ds = OraConnection.Execute("sysadm.LORLEDOR_R2D2_GET_PART_ID", "RESULT", _parameters);
                if (_ds.Tables[0].Rows.Count == 0)
                {
                    // Returns early, so the final "sent with part number" line is not logged when
                    // no row is found.
                    WriteLogFile("Test Label " + LabelId + " error reading: " + _partId);
                    return _partId;
                }
                else
                {
                    _partId = _ds.Tables[0].Rows[0][0].ToString();
                }
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error reading part info: " + e.Message + " ");
                // After a failure, control falls through to the log line below, which records "Not
                // Found" as the part number sent.
                _partId = "Not Found";
            }

            WriteLogFile("Information for Label " + LabelId + " sent with part number " + _partId);
            return _partId;
        }

        /// <summary>
        /// Sends EXTRAINFO1 and EXTRAINFO2 as empty strings. Returns true once the procedure call
        /// returns without throwing, false otherwise.
        /// </summary>
        public bool registerLabelET(string LabelId, string EmployeeId, TestResult tResult)
        {
            int _ETTYPE = getETType();

            // The prefix check ignores case, but the remaining id keeps its case and is sent as a
            // string with no numeric conversion.
            if (LabelId.ToUpper().StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }

            // Logged before the call, so the log shows the attempt even when the database write
            // then fails.
            WriteLogFile("Test Label " + LabelId + " registered. Params: " + LabelId + ", " + EmployeeId + ", " + ((int)tResult).ToString() + ", " + _ETTYPE.ToString());

            try
            {
                SPParameters _parameters = new SPParameters();
                _parameters.Add("LABEL_ID", ParameterType.otString, LabelId, ParameterDirection.Input);
                // The enum is cast to int, so TestResult.OK is sent as 1 although the parameter is
                // declared as a string type.
                _parameters.Add("RESULT", ParameterType.otString, (int)tResult, ParameterDirection.Input);
                _parameters.Add("ETNUMBER", ParameterType.otString, _ETTYPE.ToString(), ParameterDirection.Input);
                _parameters.Add("EMPLOYEEID", ParameterType.otString, EmployeeId, ParameterDirection.Input);
                _parameters.Add("EXTRAINFO1", ParameterType.otString, "", ParameterDirection.Input);
                _parameters.Add("EXTRAINFO2", ParameterType.otString, "", ParameterDirection.Input);
                _parameters.Add("MACHINENAME", ParameterType.otString, Environment.MachineName, ParameterDirection.Input);

                OraConnection.ExecuteNQ("SYSADM.DYNA_SP_SET_ET_RESULT", _parameters);

                return true;
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error registering: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Same as the three-argument overload except BoardId is sent in EXTRAINFO1.
        /// </summary>
        public bool registerLabelET(string LabelId, string EmployeeId, TestResult tResult, string BoardId)
        {
            int _ETTYPE = getETType();

            if (LabelId.ToUpper().StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }

            WriteLogFile("Test Label " + LabelId + " registered. Params: " + LabelId + ", " + EmployeeId + ", " + ((int)tResult).ToString() + ", " + _ETTYPE.ToString());

            try
            {
                SPParameters _parameters = new SPParameters();
                _parameters.Add("LABEL_ID", ParameterType.otString, LabelId, ParameterDirection.Input);
                _parameters.Add("RESULT", ParameterType.otString, (int)tResult, ParameterDirection.Input);
                _parameters.Add("ETNUMBER", ParameterType.otString, _ETTYPE.ToString(), ParameterDirection.Input);
                _parameters.Add("EMPLOYEEID", ParameterType.otString, EmployeeId, ParameterDirection.Input);
                _parameters.Add("EXTRAINFO1", ParameterType.otString, BoardId, ParameterDirection.Input);
                _parameters.Add("EXTRAINFO2", ParameterType.otString, "", ParameterDirection.Input);
                _parameters.Add("MACHINENAME", ParameterType.otString, Environment.MachineName, ParameterDirection.Input);

                OraConnection.ExecuteNQ("SYSADM.DYNA_SP_SET_ET_RESULT", _parameters);

                return true;
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error registering: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends BoardId in EXTRAINFO1 and Relay in EXTRAINFO2; all three register methods call the
        /// same procedure.
        /// </summary>
        public bool registerLabelETTSK(string LabelId, string EmployeeId, TestResult tResult, string BoardId, string Relay)
        {
            int _ETTYPE = getETType();

            if (LabelId.ToUpper().StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }

            WriteLogFile("Test Label " + LabelId + " registered. Params: " + LabelId + ", " + EmployeeId + ", " + ((int)tResult).ToString() + ", " + _ETTYPE.ToString());

            try
            {
                SPParameters _parameters = new SPParameters();
                _parameters.Add("LABEL_ID", ParameterType.otString, LabelId, ParameterDirection.Input);
                _parameters.Add("RESULT", ParameterType.otString, (int)tResult, ParameterDirection.Input);
                _parameters.Add("ETNUMBER", ParameterType.otString, _ETTYPE.ToString(), ParameterDirection.Input);
                _parameters.Add("EMPLOYEEID", ParameterType.otString, EmployeeId, ParameterDirection.Input);
                _parameters.Add("EXTRAINFO1", ParameterType.otString, BoardId, ParameterDirection.Input);
                _parameters.Add("EXTRAINFO2", ParameterType.otString, Relay, ParameterDirection.Input);
                _parameters.Add("MACHINENAME", ParameterType.otString, Environment.MachineName, ParameterDirection.Input);

                OraConnection.ExecuteNQ("SYSADM.DYNA_SP_SET_ET_RESULT", _parameters);

                return true;
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error registering: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls the same counter procedure with the same parameters as getLabelTestCounter and
        /// maps results the same way: 0 for no row, -1 on error.
        /// </summary>
        public int getLabelETCounter(string LabelId)
        {
            int _ETTYPE = getETType();

            LabelId = LabelId.ToUpper();

            if (LabelId.StartsWith("L"))
            {
                LabelId = LabelId.Substring(1);
            }
            
            try
            {
                SPParameters _parameters = new SPParameters();

                _parameters.Add("LABELID", ParameterType.otNumber, Convert.ToInt32(LabelId), ParameterDirection.Input);
                _parameters.Add("TESTNUMBER", ParameterType.otNumber, _ETTYPE, ParameterDirection.Input);
                _parameters.Add("DATA_RS", ParameterType.otCursorRet, Environment.MachineName, System.Data.ParameterDirection.Output);

                DataSet _ds = OraConnection.Execute("sysadm.lorledor_r2d2_test_lbl_counter", "RESULT", _parameters);
                if (_ds.Tables[0].Rows.Count > 0)
                {
                    return Convert.ToInt32(_ds.Tables[0].Rows[0][0].ToString());
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                WriteLogFile("Test Label " + LabelId + " error validating label: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Scans every config line for key=value pairs; keys are trimmed and compared
        /// case-insensitively, and a later ETTYPE line overrides an earlier one. A missing file or
        /// key leaves the default 1. For example, "ettype = 3" yields 3, while "ETTYPE=3=4" splits
        /// into three parts and is skipped.
        /// </summary>
        private int getETType()
        {
            int _eType = 1;

            if (File.Exists(@"C:\R2D2\Config.txt"))
            {
                string[] lines;
                lines = File.ReadAllLines(@"C:\R2D2\Config.txt");
                foreach (var line in lines)
                {
                    var parts = line.Split('=');
                    if (parts.Length == 2)
                    {
                        if (parts[0].Trim().ToUpper() == "ETTYPE")
                        {
                            // TryParse writes 0 on failure, so "ETTYPE=abc" yields 0, not the
                            // default 1.
                            int.TryParse(parts[1].Trim(), out _eType);
                        }
                    }
                }
            }

            return _eType;
        }

        /// <summary>
        /// Reads the DATABASE key with the same parsing rules as getETType, keeping the fixed
        /// default when the file or key is absent.
        /// </summary>
        private string getDataBase()
        {
            string _dataBase = "VPRD:LWSDEV";

            if (File.Exists(@"C:\R2D2\Config.txt"))
            {
                string[] lines;
                lines = File.ReadAllLines(@"C:\R2D2\Config.txt");
                foreach (var line in lines)
                {
                    var parts = line.Split('=');
                    if (parts.Length == 2)
                    {
                        if (parts[0].Trim().ToUpper() == "DATABASE")
                        {
                            _dataBase = parts[1].Trim();
                        }
                    }
                }
            }

            return _dataBase;
        }

        /// <summary>
        /// Appends a timestamped line to one log file per local date, named with month, day and
        /// four-digit year. Any exception is swallowed, so logging never makes a caller fail.
        /// </summary>
        private void WriteLogFile(string logMessage)
        {
            try
            {
                var fullPath = @"C:\R2D2\" + DateTime.Now.ToString("MMddyyyy") + "_R2D2.log.txt";
                if (!File.Exists(fullPath))
                {
                    File.Create(fullPath).Dispose();
                }
                // FileShare.Read lets other processes read the log meanwhile; if another writer
                // holds it, Open throws and the message is dropped in the catch.
                using (FileStream fs = File.Open(fullPath, FileMode.Append, FileAccess.Write, FileShare.Read))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // The timestamp uses the current culture's default date-time format.
                    var eventMessage = DateTime.Now.ToString();
                    eventMessage += " - " + logMessage;

                    sw.WriteLine(eventMessage);
                    sw.Flush();
                }
            }
            catch { }
        }
    }
}
