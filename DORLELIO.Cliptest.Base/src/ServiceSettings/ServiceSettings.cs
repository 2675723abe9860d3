/*
 * Root of the settings XML, carrying the list of address stamping mappings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ServiceSettings;

[Serializable]
[XmlRoot(ElementName = "SeviceSettings")]
public class ServiceSettings
{
	/// <summary>
	/// Items are read from AddressStampingMapping elements inside a Mappings element.
	/// </summary>
	[XmlArray("Mappings")]
	[XmlArrayItem("AddressStampingMapping")]
	public List<AddressStampingMapping> Mappings { get; set; }

	public ServiceSettings()
	{
	}
}
