/*
 * Holds the client's display preferences: row styles for each status, with an optional second
 * style and a switch for each; alert styles; header font and animation sizes; and several timing
 * and behaviour switches. The class is read from and written to XML, and each property maps to an
 * element of the same name under a DisplaySettings root. GetDefaults fills in a usable set of
 * starting values. A bare instance from the constructor has every style null and every number and
 * flag at zero or false.
 */
using System;
using System.Xml.Serialization;

namespace DORLELIO.Cliptest.Base.ClientSettings;

[XmlRoot("DisplaySettings")]
[Serializable]
public class DisplaySettings
{

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create the instance before it
    /// fills in the elements it finds. Elements missing from the XML keep these null, zero or false
    /// values rather than the values from GetDefaults.
    /// </summary>
    public DisplaySettings()
    {
    }

    [XmlElement("OkStyle")]
    public RowStyle OkStyle {get;set;}

    [XmlElement("OkStyleUseDifferentStyles")]
    public bool OkStyleUseDifferentStyles {get;set;}

    [XmlElement("OkStyleEmptytest")]
    public RowStyle OkStyleEmptytest {get;set;}

    [XmlElement("MissingStyle")]
    public RowStyle MissingStyle {get;set;}

    [XmlElement("MissingStyleUseDifferentStyles")]
    public bool MissingStyleUseDifferentStyles {get;set;}

    [XmlElement("MissingStyleEmptytest")]
    public RowStyle MissingStyleEmptytest {get;set;}

    [XmlElement("NeedlessStyle")]
    public RowStyle NeedlessStyle {get;set;}

    [XmlElement("NeedlessStyleUseDifferentStyles")]
    public bool NeedlessStyleUseDifferentStyles {get;set;}

    [XmlElement("NeedlessStyleEmptytest")]
    public RowStyle NeedlessStyleEmptytest {get;set;}

    [XmlElement("UnconfiguredStyle")]
    public RowStyle UnconfiguredStyle {get;set;}

    [XmlElement("UnconfiguredStyleUseDifferentStyles")]
    public bool UnconfiguredStyleUseDifferentStyles {get;set;}

    [XmlElement("UnconfiguredStyleEmptytest")]
    public RowStyle UnconfiguredStyleEmptytest {get;set;}

    [XmlElement("GroupOkStyle")]
    public RowStyle GroupOkStyle {get;set;}

    [XmlElement("GroupOkStyleUseDifferentStyles")]
    public bool GroupOkStyleUseDifferentStyles {get;set;}

    [XmlElement("GroupOkStyleEmptytest")]
    public RowStyle GroupOkStyleEmptytest {get;set;}

    [XmlElement("HeaderFontSize")]
    public double HeaderFontSize  {get;set;}

    [XmlElement("IsFilteringAllowed")]
    public bool IsFilteringAllowed {get;set;}

    [XmlElement("ClipAnimationSize")]
    public double ClipAnimationSize { get; set; }

    [XmlElement("DesktopAlertDuration")]
    public int DesktopAlertDuration {get;set;}

   [XmlElement("VisuRefreshInterval")]
    public int VisuRefreshInterval {get;set;}

    [XmlElement("DisableClipUpdatesInLiveMode")]
    public bool DisableClipUpdatesInLiveMode { get; set; }

    [XmlElement("ShowScanReceivedInformation")]
    public bool ShowScanReceivedInformation { get; set; }

    [XmlElement("AlertErrorStyle")]
    public AlertStyle AlertErrorStyle { get; set; }

    [XmlElement("AlertInfoStyle")]
    public AlertStyle AlertInfoStyle { get; set; }

    [XmlElement("DisableTestSyncCheck")]
    public bool DisableTestSyncCheck { get; set; }
    /// <summary>
    /// Each call creates and returns a new DisplaySettings instance, filled with the starting
    /// values below.
    /// </summary>
    public static DisplaySettings GetDefaults()
    {
        DisplaySettings result = new DisplaySettings();

        // None of the five Emptytest styles or UseDifferentStyles flags is assigned here, so in a
        // default instance those styles stay null and those flags stay false.
        result.OkStyle = RowStyle.GetOkDefaults();
        result.GroupOkStyle = RowStyle.GetGroupOkDefaults();
        result.MissingStyle = RowStyle.GetMissingDefaults();
        result.NeedlessStyle = RowStyle.GetNeedlessDefaults();
        result.UnconfiguredStyle = RowStyle.GetUnconfiguredDefaults();
        result.HeaderFontSize = 30;
        result.ClipAnimationSize = 120;
        result.IsFilteringAllowed = true;
        result.DesktopAlertDuration = 10;
        result.VisuRefreshInterval = 0;
        result.DisableClipUpdatesInLiveMode = false;
        result.ShowScanReceivedInformation = false;
        result.AlertErrorStyle = AlertStyle.GetErrorDefaults();
        result.AlertInfoStyle = AlertStyle.GetInfoDefaults();
        result.DisableTestSyncCheck = false;

        return result;
    }

}
