using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.XMLExport
{
    [Serializable]
    [XmlRoot("Test")]
    public partial class ExportTest
    {
        [XmlElement("Information")]
        public ExportInformation Information { get; set; }

        [XmlElement("ClipsToTest")]
        public ExportClipsToTest ClipsToTest { get; set; }

        /// <summary>
        /// Exports as a .csv-file-ready string.
        /// </summary>
        /// <returns>String for csv-file</returns>
        public string ToCsv()
        {
            // Create string builder to build the entire export string:
            StringBuilder sb = new StringBuilder();

            // Create the header:
            string header = "Id,Workplace,BoardName,KSKName,Address,CurrentStatus,ForceTest,LED,Description,X,Y,Configured,Requested,PreProcessPressed,PreProcessPressTime,PreProcessDuration,PreProcessStatus,CliptestPressed,CliptestPressTime,CliptestDuration,CliptestStatus,StateForTest,TestStartTime,TestFinishTime,PreProcessTriggerCount,CliptestTriggerCount,Type,Result,Aborted,Name";

            // Add header-string to string builder:
            sb.AppendLine(header);

            // Take only the first clip of each address:
            var unsortedClips = from c in ClipsToTest.Clips
                                group c by c.Address into g
                                select g.First();

            // GroupBy keeps the order in which each address first appears, so rows follow the
            // input order. Any later clip with the same address is dropped.
            foreach (ExportClip c in unsortedClips)
            {
                // Create string builder to build the current string:
                StringBuilder csb = new StringBuilder();

                // Write all information into a string and add it to the string builder:
                csb
                    // Information about the device:
                    .Append($"{Information.Id},")
                    .Append($"{Information.Workplace},")
                    .Append($"{Information.BoardName},")
                    .Append($"{Information.KSKName},")

                    // Information about the clip:
                    .Append($"{c.Address},")
                    .Append($"{c.CurrentStatus},")
                    .Append($"{c.ForceTest},")
                    .Append($"{c.LED},")

                    // Describtion of the clip (including position):
                    .Append($"{c.Description},")
                    .Append($"{c.X},")
                    .Append($"{c.Y},")

                    // Information about the clip:
                    .Append($"{c.Configured},")
                    .Append($"{c.Requested},")
                    .Append($"{c.PreProcessPressed},")
                    .Append($"{c.PreProcessPressTime},")
                    .Append($"{c.PreProcessDuration},")
                    .Append($"{c.PreProcessStatus},")
                    .Append($"{c.CliptestPressed},")
                    .Append($"{c.CliptestPressTime},")
                    .Append($"{c.CliptestDuration},")
                    .Append($"{c.CliptestStatus},")
                    .Append($"{c.StateForTest},")

                    // Information about the test:
                    .Append($"{Information.TestStartTime},")
                    .Append($"{Information.TestFinishTime},")

                    // Information about the clip:
                    .Append($"{c.PreProcessTriggerCount},")
                    .Append($"{c.CliptestTriggerCount},")

                    // Information about the test:
                    .Append($"{Information.Type},")
                    .Append($"{Information.Result},")
                    .Append($"{Information.Aborted},")

                    // Name of the clip:
                    .Append($"{c.Name}")
                ;

                // Get the current string for one line from the string builder:
                string current = csb.ToString();

                // Add line from string builder to the entire export string builder:
                sb.AppendLine(current);
            }

            // Export entire string:
            return sb.ToString();
        }

        /// <summary>
        /// Sets all datetimes to local time.
        /// </summary>
        /// <returns>Test</returns>
        public ExportTest ToLocalTimes()
        {
            // DateTime.ToLocalTime treats an Unspecified kind as UTC and leaves a Local kind
            // unchanged. A second call does not shift the times again, because the result is
            // already Local.
            Information.TestStartTime = Information.TestStartTime.ToLocalTime();
            Information.TestFinishTime = Information.TestFinishTime.ToLocalTime();

            foreach (ExportClip c in ClipsToTest.Clips)
            {
                // A press time that is null stays null instead of being converted.
                c.CliptestPressTime = c.CliptestPressTime?.ToLocalTime();
                c.PreProcessPressTime = c.PreProcessPressTime?.ToLocalTime();
            }

            // The instance is changed in place. It is returned only so calls can be chained.
            return this;
        }
    }

    /// <summary>
    /// XmlRoot only names the element when this class is serialized by itself, as in
    /// GetExchangeMessage. Inside ExportTest the element is named "ClipsToTest".
    /// </summary>
    [Serializable]
    [XmlRoot("DocumentElement")]
    public class ExportClipsToTest
    {
        /// <summary>
        /// Each clip becomes a repeated "Clip" element directly under the root, with no wrapping
        /// list element.
        /// </summary>
        [XmlElement("Clip")]
        public List<ExportClip> Clips { get; set; }

        /// <summary>
        /// Creates the raw exchange message:
        /// => Compresses all the information of ExportClipsToTest and converts the binary to base64 (string)
        /// </summary>
        /// <returns>Exchange test clip message (based on ExportClipsToTest information) as string</returns>
        public string GetExchangeMessage()
        {
            // Any failure in serializing or zipping returns an empty string instead of throwing,
            // so callers must check for it.
            try
            {
                // Compress the serialized class and return the string:
                return Helper.Zip(Helper.Serialize(this, false).ToString());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Converts the exchange message back into XML-object
        /// </summary>
        /// <param name="compressedExportTestData">Compressed export test data string created with ExportClipsToTest.GetExchangeMessage</param>
        /// <returns>XML document with the export test data</returns>
        public static System.Xml.Linq.XDocument GetExportTestDataFromString(string compressedExportTestData)
        {
            // This empty document, which has no root, is returned whenever unzipping or parsing
            // fails.
            System.Xml.Linq.XDocument result = new System.Xml.Linq.XDocument();
            string xmlData;

            try
            {
                // Try decompress the zipped base64
                xmlData = Helper.Unzip(compressedExportTestData);
            }
            catch (Exception)
            {
                // A message that cannot be decompressed is handled the same way as an empty one.
                xmlData = string.Empty;
            }

            if (!string.IsNullOrEmpty(xmlData))
            {
                try
                {
                    var xLegacy = System.Xml.Linq.XElement.Parse(xmlData);
                    // The declaration is only set on the document. It does not re-encode the
                    // parsed content.
                    result = new System.Xml.Linq.XDocument(xLegacy)
                    {
                        Declaration = new System.Xml.Linq.XDeclaration("1.0", "UTF-16", "yes")
                    };
                }
                catch (Exception)
                {
                }
            }

            // Callers should check Root for null to detect a failed conversion.
            return result;
        }
    }
}
