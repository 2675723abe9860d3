using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.DataTypes.ClientSettings;

/// <summary>
/// ClientSetting: OperatorHeaderSettings
/// <para>
/// Provides configurable header content for the operator page.
/// </para>
/// </summary>
[Serializable]
[XmlRoot(ElementName = "OperatorHeaderSettings")]
public class OperatorHeaderSettings
{
    /// <summary>
    /// Gets or sets the selected operator header.
    /// </summary>
    /// <value>The selected operator header.</value>
    [XmlElement("SelectedOperatorHeader")]
    public Enums.OperatorHeaderType SelectedOperatorHeader { get; set; }

    /// <summary>
    /// Gets or sets the left header information column count.
    /// </summary>
    /// <value>The left header information column count.</value>
    [XmlElement]
    public int LeftHeaderInformationColumnCount { get; set; }

    /// <summary>
    /// Gets or sets the left header information.
    /// </summary>
    /// <value>The left header information.</value>
    [XmlArray]
    [XmlArrayItem]
    public List<Enums.HeaderInformationType> LeftHeaderInformation { get; set; }

    /// <summary>
    /// Gets or sets the right header information column count.
    /// </summary>
    /// <value>The right header information column count.</value>
    [XmlElement]
    public int RightHeaderInformationColumnCount { get; set; }

    /// <summary>
    /// Gets or sets the right header information.
    /// </summary>
    /// <value>The right header information.</value>
    [XmlArray]
    [XmlArrayItem]
    public List<Enums.HeaderInformationType> RightHeaderInformation { get; set; }

    /// <summary>
    /// Gets the defaults.
    /// </summary>
    /// <returns>OperatorHeaderSettings.</returns>
    public static OperatorHeaderSettings GetDefaults()
    {
        // A plain new instance leaves both lists null and both column counts at 0, because the
        // properties have no initializers; this method supplies filled-in values instead. Every
        // call builds new lists, so a caller can edit the returned settings without changing the
        // defaults handed out later. Each side gets four entries against a column count of 2, and
        // the entries keep the order written here.
        return new OperatorHeaderSettings
        {
            SelectedOperatorHeader = Enums.OperatorHeaderType.DefaultHeader,
            LeftHeaderInformationColumnCount = 2,
            RightHeaderInformationColumnCount = 2,
            LeftHeaderInformation =
            [
                Enums.HeaderInformationType.OrderNumber,
                Enums.HeaderInformationType.Board,
                Enums.HeaderInformationType.ClipCount,
                Enums.HeaderInformationType.ClientCountClipTests
            ],
            RightHeaderInformation =
            [
                Enums.HeaderInformationType.ProjectName,
                Enums.HeaderInformationType.DateTime,
                Enums.HeaderInformationType.UserName,
                Enums.HeaderInformationType.SessionCount
            ]
        };
    }
}
