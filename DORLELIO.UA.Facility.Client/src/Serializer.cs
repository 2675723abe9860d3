/*
 * Converts whole files to and from Base64 text and reports the outcome as a SerializeResult.
 * FileToBase64String also returns the text through an out parameter that is set to null on every
 * failure.
 */
using System;
using System.IO;

namespace DORLELIO.UA.Facility.Client
{
    public class Serializer
    {
        /// <summary>
        /// File To Base64
        /// </summary>
        public SerializeResult FileToBase64String(string path, out string value)
        {
            try
            {
                // A missing path, or a null or invalid one, which File.Exists treats as absent,
                // gives FileNotNotFound.
                if (!File.Exists(path))
                {
                    value = null;
                    return new SerializeResult(ActionResult.Errors.FileNotNotFound);
                }

                FileStream stream = new FileStream(path, FileMode.Open);
                // The buffer is sized from the stream length and passed to a single Read call
                // before Base64 encoding.
                byte[] buffer = new byte[stream.Length];

                stream.Read(buffer, 0, buffer.Length);
                stream.Close();
                stream.Dispose();

                value = Convert.ToBase64String(buffer);
                return new SerializeResult();
            }
            catch (Exception e)
            {
                value = null;
                return new SerializeResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }

        /// <summary>
        /// File From Base64
        /// </summary>
        public SerializeResult FileFromBase64String(string path, string value)
        {
            try
            {
                // Invalid Base64 throws a FormatException here, caught below, before any file is
                // created.
                byte[] buffer = Convert.FromBase64String(value);
                // CreateNew fails when the file already exists, so an existing file is never
                // overwritten; that failure is reported as UnknownFacilityClientError.
                FileStream stream = new FileStream(path, FileMode.CreateNew);

                stream.Write(buffer, 0, buffer.Length);
                stream.Close();
                stream.Dispose();
                
                return new SerializeResult();
            }
            catch (Exception e)
            {
                return new SerializeResult(ActionResult.Errors.UnknownFacilityClientError, e.Message);
            }
        }
    }

    /// <summary>
    /// Result of the Serializer methods: success, or an error enum with optional text.
    /// </summary>
    public class SerializeResult : ActionResult
    {
        public SerializeResult() : base()
        {
        }

        public SerializeResult(Enum error, string errorText = null) : base(error, errorText)
        {
        }
    }
}
