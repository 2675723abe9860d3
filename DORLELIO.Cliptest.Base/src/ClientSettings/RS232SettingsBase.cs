/*
 * Holds one serial port's configuration (display name, port name, baud rate, parity, stop bits and
 * data bits) as XML elements under an RS232SettingsBase root, each property tagged with a Setting
 * attribute value. GetDefaults builds a new instance for a given device type.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ClientSettings;

/// <summary>
/// RS232 Settings used in DORLELIO
/// </summary>
[Serializable]
[XmlRoot(ElementName = "RS232SettingsBase")]
public partial class RS232SettingsBase : SettingsBase
{
	[Setting("Device COM1")]
	[XmlElement(ElementName = "Name")]
	public string Name { get; set; }

	[Setting("COM1")]
	[XmlElement(ElementName = "PortName")]
	public string PortName { get; set; }

	[Setting(57600)]
	[XmlElement(ElementName = "BaudRate")]
	public BaudRates BaudRate { get; set; }

	[Setting(0)]
	[XmlElement(ElementName = "Parity")]
	public Parity Parity { get; set; }

	[Setting(1)]
	[XmlElement(ElementName = "StopBits")]
	public StopBits StopBits { get; set; }

	[Setting(8)]
	[XmlElement(ElementName = "DataBits")]
	public DataBits DataBits { get; set; }

	/// <summary>
	/// Every arm, the discard included, calls the same constructor with the device type, so any
	/// difference between device defaults can come only from that constructor, and an undefined
	/// enum value does not throw.
	/// </summary>
	public static RS232SettingsBase GetDefaults(RS232DeviceType rs232Type) => rs232Type switch
	{
		RS232DeviceType.None => new RS232SettingsBase(rs232Type),
		RS232DeviceType.SerialScanner => new RS232SettingsBase(rs232Type),
		RS232DeviceType.Weightbridge => new RS232SettingsBase(rs232Type),
		_ => new RS232SettingsBase(rs232Type),
	};
}
