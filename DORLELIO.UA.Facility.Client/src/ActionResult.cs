/*
 * Holds the outcome of a client operation as either an enum error or a raw integer code, plus
 * optional text, and derives a numeric code and a readable message from whichever was set. The
 * parameterless constructor means success, because it sets Errors.None, which reads as code 0.
 */
using System;

namespace DORLELIO.UA.Facility.Client
{
    public class ActionResult
    {
        public const int ErrorCode_Offset = -11100;

        /// <summary>
        /// Local failure codes; each nonzero value is ErrorCode_Offset minus one through seven.
        /// </summary>
        public enum Errors
        {
            None = 0,
            UnknownFacilityClientError = -11101,
            ServerUrlNotFound = -11102,
            OpcFacilityNodeNotFound = -11103,
            OpcFacilityGetMethodNotFound = -11104,
            RequestNotDefined = -11105,
            CouldNotParseOutputXmlDocument = -11106,
            FileNotNotFound = -11107,
        }

        public Enum Error { get; protected set; }
        public int? _ErrorCode;
        private string _ErrorText;

        /// <summary>
        /// Prefers the enum converted to its underlying value, then the raw code, then -1; a
        /// conversion that throws also gives -1, and an Enum constructor given null reads as -1.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                try
                {
                    return Error != null ? Convert.ToInt32(Error) : _ErrorCode ?? -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Code 0 reads null even when text was passed; otherwise explicit text wins, else a name
        /// is built, e.g. ConnectResult with ServerUrlNotFound gives
        /// ConnectResult_ServerUrlNotFound and GetResult with code 5 gives GetResult_5.
        /// </summary>
        public string ErrorText
        {
            get
            {
                if (ErrorCode == 0)
                {
                    return null;
                }
                else if (_ErrorText != null)
                {
                    return _ErrorText;
                }
                else
                {
                    return string.Format("{0}_{1}", GetType().Name, (Error != null ? Error.ToString() : (_ErrorCode.HasValue ? _ErrorCode.ToString() : "?")));
                }
            }
        }

        public ActionResult()
        {
            Error = ActionResult.Errors.None;
        }

        public ActionResult(Enum error, string errorText = null)
        {
            Error = error;
            _ErrorText = errorText;
        }

        public ActionResult(int errorCode, string errorText = null)
        {
            _ErrorCode = errorCode;
            _ErrorText = errorText;
        }
    }
}
