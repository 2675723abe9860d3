/*
 * Defines the core serializable parts of a client's settings. ClientSettings derives from the
 * settings library's SettingsBase and obtains its defaults through the generic GetDefaults.
 * Scanner message rules, receivers, row styles and alert styles each come with static factory
 * methods. Every factory returns a new instance on each call, so callers can change the result
 * without affecting other settings.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    /// <summary>
    /// Settings of one client (workplace), stored by the backend per client id.
    /// </summary>
    [Serializable]
    public partial class ClientSettings : SettingsBase
    {
        /// <summary>
        /// Uses the library's generic defaults and discards the out value.
        /// </summary>
        public static ClientSettings GetDefaults() => GetDefaults<ClientSettings>(out _);
    }

    /// <summary>
    /// Rule that recognizes a scanned text (MatchPattern) and turns it into a scanner message of MessageType.
    /// </summary>
    [Serializable]
    public partial class ScannerMessageSetting
    {
        [Setting]
        public Guid Id { get; set; } = Guid.NewGuid();
        [Setting]
        public ScannerMessageType MessageType { get; set; }
        [Setting]
        public string MatchPattern { get; set; }
        [Setting]
        public string ReplacePattern { get; set; }
        [Setting]
        public string TransformPattern { get; set; }
        [Setting]
        public string Comment { get; set; }
        /// <summary>
        /// Unlike Sequence, SequenceId has no Setting attribute.
        /// </summary>
        public string SequenceId { get; set; }
        [Setting]
        public int Sequence { get; set; }
        // index of the custom scan this setting fills (036)
        public int Index { get; set; }

        /// <summary>
        /// An empty list, so a client starts with no scanner message rules.
        /// </summary>
        public static List<ScannerMessageSetting> GetDefaults() => new List<ScannerMessageSetting>();
    }

    public partial class ScannerMessageConfiguration
    {
        /// <summary>
        /// Creates Required as an empty list, so a new configuration starts with no required
        /// messages and a list that is not null.
        /// </summary>
        public ScannerMessageConfiguration()
        {
            Required = new List<ScannerMessageSetting>();
        }
    }

    /// <summary>
    /// Serial clip receiver: its port, protocol and whether clip states are inverted.
    /// </summary>
    [Serializable]
    public partial class ReceiverSetting
    {
        [Setting]
        public string Name { get; set; }
        [Setting]
        public RS232SettingsBase ComPort { get; set; }
        [Setting]
        public ReceiverProtocols Protocol { get; set; }
        [Setting]
        public bool InvertClipStates { get; set; }

        /// <summary>
        /// Default receiver: named "Receiver", using serial defaults for the receiver device type
        /// and the TRB10L protocol.
        /// </summary>
        public static ReceiverSetting GetDefaults() => new ReceiverSetting { Name = "Receiver", ComPort = RS232SettingsBase.GetDefaults(RS232DeviceType.Receiver), Protocol = ReceiverProtocols.TRB10L };
    }

    [Serializable]
    public partial class RowStyle
    {
        public string Background { get; set; }
        public string Foreground { get; set; }

        /// <summary>
        /// One factory per row state, each setting only its two colors; font, size and opacity keep
        /// their initializers, such as FontSize 14 and Opacity 1.
        /// </summary>
        public static RowStyle GetDefaults() => new RowStyle { Background = "White", Foreground = "Black" };
        public static RowStyle GetOkDefaults() => new RowStyle { Background = "LightGreen", Foreground = "Black" };
        public static RowStyle GetGroupOkDefaults() => new RowStyle { Background = "PaleGreen", Foreground = "Black" };
        public static RowStyle GetMissingDefaults() => new RowStyle { Background = "Red", Foreground = "White" };
        public static RowStyle GetNeedlessDefaults() => new RowStyle { Background = "Orange", Foreground = "Black" };
        public static RowStyle GetUnconfiguredDefaults() => new RowStyle { Background = "Yellow", Foreground = "Black" };
    }

    [Serializable]
    public partial class AlertStyle
    {
        public int Duration { get; set; }
        public double Opacity { get; set; } = 1;
        public bool NoAnimation { get; set; }

        /// <summary>
        /// Error alerts get Duration 0 and info alerts 5000; the other members keep their
        /// initializers, for example a size of 400 by 150 and Opacity 1.
        /// </summary>
        public static AlertStyle GetErrorDefaults() => new AlertStyle { Duration = 0 };
        public static AlertStyle GetInfoDefaults() => new AlertStyle { Duration = 5000 };
    }
}
