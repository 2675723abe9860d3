using System;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.DrarivexLogging
{
    /// <summary>
    /// A ColumnMapping is responsible for 3 things:
    ///	1)	It tells the KsLogger which LogginParameter is supposed to be declared to which column
    ///	2)	It tells the KsLogger how to translate this LogginParameter to the type of the column
    ///	3)	It controls whether or not this column will actually be used
    ///	IMPORTANT:
    ///	MaxLength controls whether ColumnMapping will be used by KsLogger, therefore a value of
    ///	-1 indicates that this column will NOT be used for logging.
    ///	A value >= 0 indicates that the string representation of the LoggingParameter should be cut
    ///	off at MaxLength <b>if and only if the destination type is string</b>.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "ColumnMapping")]
    public class ColumnMapping
    {
        /// <summary>
        /// Default constructor - if this is used, logging into this column will be disabled
        /// </summary>
        public ColumnMapping()
        {
            // -1 marks the mapping as unused, so an XML element without MaxStringLength also
            // disables the column.
            MaxLength = -1;
        }

        /// <summary>
        /// Constructor without maximimum string length. For internal use only
        /// </summary>
        /// <param name="destinationColumn">the destination column in the datebase</param>
        /// <param name="destinationType">the type of the destination column</param>
        /// <param name="loggingParameter">the source of the data to write into this column</param>
        public ColumnMapping(String destinationColumn, Type destinationType, DRARIVEXLoggingParameters loggingParameter) : this()
        {
            // The chained default constructor runs first, so this overload leaves MaxLength at -1
            // and the column disabled unless the maxLength overload is used.
            DestinationColumn = destinationColumn;
            // Stored as the full type name, for example "System.String", so it can round-trip
            // through XML; a null type throws here.
            DestinationType = destinationType.FullName;
            LoggingParameter = loggingParameter;
        }

        /// <summary>
        /// Constructor with maximimum string length for string fields. For internal use only.
        /// </summary>
        /// <param name="destinationColumn">the destination column in the datebase</param>
        /// <param name="destinationType">the type of the destination column</param>
        /// <param name="loggingParameter">the source of the data to write into this column</param>
        /// <param name="maxLength">maximum length of stirng-type data to insert</param>
        public ColumnMapping(String destinationColumn, Type destinationType, DRARIVEXLoggingParameters loggingParameter, int maxLength) : this(destinationColumn, destinationType, loggingParameter)
        {
            // Any value of 0 or more enables the column; 0 with a string destination cuts the
            // value to an empty string.
            MaxLength = maxLength;
        }

        /// <summary>
        /// XML element names differ from the property names, so existing configuration files must
        /// use DestColumn, DestType and MaxStringLength.
        /// </summary>
        [XmlElement(ElementName = "DestColumn")]
        public string DestinationColumn { get; set; }

        [XmlElement(ElementName = "DestType")]
        public string DestinationType { get; set; }

        /// <summary>
        /// Serialized by the enum member name, so renaming a DRARIVEXLoggingParameters member breaks
        /// existing XML files.
        /// </summary>
        [XmlElement(ElementName = "LoggingParameter")]
        public DRARIVEXLoggingParameters LoggingParameter { get; set; }

        [XmlElement(ElementName = "MaxStringLength")]
        public int MaxLength { get; set; }
    }
}
