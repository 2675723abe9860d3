/*
 * Holds one mapping entry whose three strings are read from same-named XML child elements.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ServiceSettings;

[Serializable]
[XmlRoot(ElementName = "AddressStampingMapping")]
public class AddressStampingMapping
{
	[XmlElement("Prefix")]
	public string Prefix { get; set; }

	[XmlElement("Workplace")]
	public string Workplace { get; set; }

	[XmlElement("SourceWorkplace")]
	public string SourceWorkplace { get; set; }

	/// <summary>
	/// XmlSerializer needs this parameterless constructor.
	/// </summary>
	public AddressStampingMapping()
	{
	}
}
