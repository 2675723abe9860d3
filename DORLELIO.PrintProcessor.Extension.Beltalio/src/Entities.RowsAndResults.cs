/*
 * Plain property-bag types that hold table rows, stored-procedure result rows and a serializable
 * print record, with no behaviour beyond constructor defaults. Every row class carries a long ID
 * and a non-nullable CreateTime, while the result classes have no ID and declare their value-type
 * columns nullable. Record and RecordItem are the only types with XML serialization attributes: a
 * Record becomes a Record element with a Copies attribute and one V child per item. The Bookmarks
 * enum lists names that match properties of Step and Parameter, plus TableName.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.PrintProcessor.Extension.Beltalio
{
    /// <summary>
    /// Holds two parallel groups of fields, user side and system side, each with script name,
    /// position, code and text; only the user side has an error class.
    /// </summary>
    public class ErrorLog
    {
        public long ID { get; set; }
        public string NodeName { get; set; }
        public string ApplicationName { get; set; }
        public string UserName { get; set; }
        public string OrderNumber { get; set; }
        public string ScriptNameUser { get; set; }
        public int ScriptPosUser { get; set; }
        public int ErrorClassUser { get; set; }
        public int ErrorCodeUser { get; set; }
        public string ErrorTextUser { get; set; }
        public string ScriptNameSystem { get; set; }
        public int ScriptPosSystem { get; set; }
        public int ErrorCodeSystem { get; set; }
        public string ErrorTextSystem { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class GraphConfig
    {
        public long ID { get; set; }
        public string Artikelbezeichnung { get; set; }
        public string IOName1 { get; set; }
        public string IOName2 { get; set; }
        public string ChartName { get; set; }
        /// <summary>
        /// Step bounds are held as strings here, while step numbers in Parameter, Step and
        /// StepsConfig are int, so any comparison needs a conversion.
        /// </summary>
        public string Schrittnummer_Von { get; set; }
        public string Schrittnummer_Bis { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class GraphVisu
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Bookmark { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public bool Legend { get; set; }
        public string Legend_Name { get; set; }
        public string Legend_Docking { get; set; }
        /// <summary>
        /// Axis bounds, intervals and offsets are all strings rather than numbers, so any numeric
        /// use requires parsing first.
        /// </summary>
        public string AxisX_IntervalType { get; set; }
        public string AxisX_LabelStyle_Format { get; set; }
        public string AxisX_Minimum { get; set; }
        public string AxisX_Maximum { get; set; }
        public string AxisX_Interval { get; set; }
        public string AxisX_IntervalOffset { get; set; }
        public string AxisX_Title { get; set; }
        public string AxisY_IntervalType { get; set; }
        public string AxisY_LabelStyle_Format { get; set; }
        public string AxisY_Minimum { get; set; }
        public string AxisY_Maximum { get; set; }
        public string AxisY_Interval { get; set; }
        public string AxisY_IntervalOffset { get; set; }
        public string AxisY_Title { get; set; }
        public string AxisY2_Title { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class Log
    {
        public long ID { get; set; }
        public string NodeName { get; set; }
        public string ApplicationName { get; set; }
        public string UserName { get; set; }
        public string OrderNumber { get; set; }
        public string Equipment { get; set; }
        public string Message1 { get; set; }
        public string Message2 { get; set; }
        public string Message3 { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class Parameter
    {
        public long ID { get; set; }
        public string Auftragsnummer { get; set; }
        public string Behaeltername { get; set; }
        public int Schrittnummer { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public string Text { get; set; }
        public string Param1Name { get; set; }
        public string Param1Wert { get; set; }
        public string Param1Einheit { get; set; }
        public string Param2Name { get; set; }
        public string Param2Wert { get; set; }
        public string Param2Einheit { get; set; }
        /// <summary>
        /// Nullable unlike CreateTime, so a parameter row can exist without a timestamp.
        /// </summary>
        public System.Nullable<System.DateTime> Zeitstempel { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// Name and value pair where the value is always text, whatever it represents.
    /// </summary>
    public class PrintData_SelectAdditionalProtHeadData_Result
    {
        public string Name { get; set; }
        public string Wert { get; set; }
    }

    /// <summary>
    /// Has the same five members as the events and step-value results but is a separate type, so
    /// rows of one cannot be assigned to another without copying.
    /// </summary>
    public class PrintData_SelectAlarms_Result
    {
        public Nullable<int> TableNumber { get; set; }
        public string GroupName { get; set; }
        public string DataFieldName { get; set; }
        public string DataValue { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
    }

    public class PrintData_SelectEvents_Result
    {
        public Nullable<int> TableNumber { get; set; }
        public string GroupName { get; set; }
        public string DataFieldName { get; set; }
        public string DataValue { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
    }

    public class PrintData_SelectStepsToDismiss_Result
    {
        public Nullable<int> Schrittnummer { get; set; }
        public string Behaeltername { get; set; }
    }

    public class PrintData_SelectStepValues_Result
    {
        public Nullable<int> TableNumber { get; set; }
        public string GroupName { get; set; }
        public string DataFieldName { get; set; }
        public string DataValue { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
    }

    public class Procedures
    {
        public long ID { get; set; }
        public int Nummer { get; set; }
        public string Behaeltername { get; set; }
        public string Name { get; set; }
        public string Beschreibung { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class Protocol
    {
        public long ID { get; set; }
        public string Auftragsnummer { get; set; }
        public string Behaeltername { get; set; }
        public string Chargennummer { get; set; }
        public string Artikelbezeichnung { get; set; }
        /// <summary>
        /// Start and Ende are nullable here, while Step declares them non-nullable.
        /// </summary>
        public System.Nullable<System.DateTime> Start { get; set; }
        public System.Nullable<System.DateTime> Ende { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    [XmlRoot(ElementName="Record")]
    [System.Serializable]
    public class Record
    {
	    /// <summary>
	    /// XmlSerializer runs this constructor before reading the XML, so a Record element without
	    /// a Copies attribute still yields 1 copy, and Items is not null even when there are no V
	    /// children.
	    /// </summary>
	    public Record()
	    {
		    Copies = 1;
		    Items = new System.Collections.Generic.List<RecordItem>();
	    }

	    [XmlAttribute("Copies")]
        public int Copies { get; set; }

        /// <summary>
        /// XmlElement on a list drops the wrapper element, so items appear as repeated V elements
        /// directly under Record, for example a Record with Copies="2" containing a V element with
        /// Name="Bediener" and text content.
        /// </summary>
        [XmlElement("V")]
        public System.Collections.Generic.List<RecordItem> Items { get; set; }
        
    }

	/// <summary>
	/// This root name only applies when a RecordItem is serialized on its own; inside a Record the
	/// element name comes from the XmlElement attribute on Items.
	/// </summary>
	[XmlRoot(ElementName="V")]
	[System.Serializable]
	public class RecordItem
	{
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// deserializing.
		/// </summary>
		public RecordItem()
		{

		}

		public RecordItem(string bookmark, string value)
		{
			Bookmark = bookmark;
			Value = value;
		}
		
		/// <summary>
		/// The C# property is Bookmark but the XML attribute is Name, so renaming either side
		/// changes which one the serializer reads or writes.
		/// </summary>
		[XmlAttribute("Name")]
		public string Bookmark { get; set; }

		/// <summary>
		/// Written as the element's text content rather than as an attribute or child element.
		/// </summary>
		[XmlText]
		public string Value { get; set; }
	}

    public class Step
    {
        public long ID { get; set; }
        public string Auftragsnummer { get; set; }
        public string Behaeltername { get; set; }
        public int Schrittnummer { get; set; }
        public string Schrittname { get; set; }
        public string Bediener { get; set; }
        /// <summary>
        /// Being non-nullable, an unset Start or Ende holds DateTime.MinValue rather than null.
        /// </summary>
        public System.DateTime Start { get; set; }
        public System.DateTime Ende { get; set; }
        public System.DateTime CreateTime { get; set; }
    }

    public class StepsConfig
    {
        public long ID { get; set; }
        public int Prozedurnummer { get; set; }
        public string Behaeltername { get; set; }
        public int Schrittnummer { get; set; }
        public System.DateTime CreateTime { get; set; }
        public bool IsPhase { get; set; }
    }

	/// <summary>
	/// The member names match Step's Bediener, Schrittname, Schrittnummer, Start and Ende and
	/// Parameter's Name through Zeitstempel; TableName matches no property here. Members take
	/// implicit values 0 to 15 in declaration order, so inserting or reordering members changes the
	/// number behind every later name.
	/// </summary>
	public enum Bookmarks
	{
		TableName,
		Bediener,
		Schrittname,
		Schrittnummer,
		Start,
		Ende,
		Name,
		Beschreibung,
		Param1Name,
		Param1Wert,
		Param1Einheit,
		Param2Name,
		Param2Wert,
		Param2Einheit,
		Text,
		Zeitstempel
	}
}
