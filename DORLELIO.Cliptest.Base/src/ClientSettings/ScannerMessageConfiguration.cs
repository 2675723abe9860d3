/*
 * Holds the list of required scanner message settings, serialized under a
 * ScannerMessageConfigurations root, plus a factory that fills the list with
 * ScannerMessageSetting's defaults.
 */
using DORLELIO.Library.Settings;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ClientSettings;


[Serializable]
[XmlRoot(ElementName = "ScannerMessageConfigurations")]
public partial class ScannerMessageConfiguration : SettingsBase
{
	[XmlArray("Required")]
	[XmlArrayItem("MessageSetting")]
	[Setting]
	public List<ScannerMessageSetting> Required { get; set; }

	public static ScannerMessageConfiguration GetDefaults()
	{
		ScannerMessageConfiguration config = new();
		// This relies on Required being non-null once new() returns; a null list would throw here.
		config.Required.AddRange(ScannerMessageSetting.GetDefaults());
		return config;
	}
}
