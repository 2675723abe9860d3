/*
 * Adds runtime members to the base model: test state changes, counter sums, aliases, constructors
 * that chain to existing ones, message and settings types, service configuration defaults, and the
 * decoding of serial scanner text. Test.Cancel, Skip and ConfirmFinishTest move a test to Finished
 * and stamp its finish time. AppConfigService.InitCollectionsWithDefaultValues fills whatever a
 * loaded settings file left null. RS232Scanner.DecodeMessages splits raw scanner text into lines
 * and hands each line to the scanner protocol decoder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

// Members the service runtime (043) uses of the base model, written from its callers.
namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class Test
    {
        public bool IsReported { get; set; }
        public DateTime? PrintedTime { get; set; }
        /// <summary>
        /// Second name for StartTime, so it carries the same UTC value.
        /// </summary>
        public DateTime Timestamp => StartTime;

        /// <summary>
        /// Sets Canceled and finishes the test with a UTC finish time. Skip does the same with
        /// Skipped, and ConfirmFinishTest finishes without either flag. None of the three checks
        /// the current status, so a finished test can be finished again and gets a new FinishTime.
        /// </summary>
        public void Cancel()
        {
            Canceled = true;
            Status = TestStatus.Finished;
            FinishTime = DateTime.UtcNow;
        }

        public void Skip()
        {
            Skipped = true;
            Status = TestStatus.Finished;
            FinishTime = DateTime.UtcNow;
        }

        public void ConfirmFinishTest()
        {
            Status = TestStatus.Finished;
            FinishTime = DateTime.UtcNow;
        }
    }

    public partial class Counter
    {
        /// <summary>
        /// Sums of the four stored counts, computed on each read. With clip IO 3, clip NIO 1, empty
        /// IO 2 and empty NIO 0, ClipTests is 4, EmptyTests 2, TestsIO 5, TestsNIO 1 and Tests 6.
        /// </summary>
        public int ClipTests => ClipTestsIO + ClipTestsNIO;
        public int EmptyTests => EmptyTestsIO + EmptyTestsNIO;
        public int TestsIO => ClipTestsIO + EmptyTestsIO;
        public int TestsNIO => ClipTestsNIO + EmptyTestsNIO;
        public int Tests => TestsIO + TestsNIO;
    }

    public partial class Board
    {
        public string Name => Title;
    }

    public partial class CriticalEvent
    {
        /// <summary>
        /// A fresh Guid for each event instance, independent of its clip and timestamp.
        /// </summary>
        public Guid CriticalEventId { get; set; } = Guid.NewGuid();
    }

    public partial class ScannerMessage
    {
        public string Extension { get; set; }
    }

    public partial class UserInteractionMessage
    {
        /// <summary>
        /// Second name for RequestAction, sharing the same value.
        /// </summary>
        public RequestActions Action { get => RequestAction; set => RequestAction = value; }

        /// <summary>
        /// Taken from local time (DateTime.Now) when the message is built, while the model's
        /// CreateTime defaults use UTC.
        /// </summary>
        public DateTime RequestedAt { get; set; } = DateTime.Now;
    }

    public partial class DataContainer
    {
        /// <summary>
        /// Runs the two-argument constructor first and then sets Result.
        /// </summary>
        public DataContainer(ProcessActions processAction, XElement data, ResultMessage result) : this(processAction, data)
        {
            Result = result;
        }
    }

    public partial class ResultMessage
    {
        /// <summary>
        /// Runs the (code, message) constructor first and then sets ErrorCode.
        /// </summary>
        public ResultMessage(ResultCode code, string message, ErrorCode errorCode) : this(code, message)
        {
            ErrorCode = errorCode;
        }
    }

    public partial class StatusDetail
    {
        /// <summary>
        /// Runs the (key, value) constructor first and then sets TimeStamp, which is kept as text
        /// and not parsed.
        /// </summary>
        public StatusDetail(StatusDetailKeys key, string? value, string? timeStamp) : this(key, value)
        {
            TimeStamp = timeStamp;
        }
    }

    [Serializable]
    public partial class VariantList
    {
        public List<Variant> Variants { get; set; } = new List<Variant>();
    }

    [Serializable]
    public partial class CriticalEventsMessage
    {
        public List<CriticalEvent> CriticalEvents { get; set; } = new List<CriticalEvent>();
        public bool IsConfirmed { get; set; }
    }

    [Serializable]
    public partial class LineStopMessage
    {
        public string Board { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Messages
{
    public partial class StatusMessage
    {
        public StatusMessage()
        {
        }

        public StatusMessage(bool status, string name, StatusMessageDescriptions description)
        {
            Status = status;
            Name = name;
            Description = description;
        }
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class ClientSettings
    {
        /// <summary>
        /// Both start as empty objects, so the settings can be walked without null checks until
        /// something replaces them.
        /// </summary>
        public List<ScannerSetting> Scanners { get; set; } = new List<ScannerSetting>();
        public MonitorSettings Monitor { get; set; } = new MonitorSettings();
    }

    public partial class ProcessingSettings
    {
        /// <summary>
        /// Second name for TestSetting.
        /// </summary>
        public TestSettings TestParameter { get => TestSetting; set => TestSetting = value; }
    }

    public partial class TestSettings
    {
        public string TestMode { get; set; }
        public ExportDestinations TestdataDestination { get; set; }
        /// <summary>
        /// Clip logs go to the backend unless a setting says otherwise; TestdataDestination has no
        /// initializer and starts at the enum's default value.
        /// </summary>
        public ExportDestinations ClipLogDestination { get; set; } = ExportDestinations.Backend;
        public bool EnableExportToXMLFile { get; set; }
        public bool EnableExportToCSVFile { get; set; }
    }

    [Serializable]
    public partial class ScannerSetting
    {
        [Setting]
        public string Name { get; set; }
        [Setting]
        public RS232SettingsBase ComPort { get; set; }
        [Setting]
        public int AddressStampingLength { get; set; }
    }

    [Serializable]
    public partial class MonitorSettings
    {
        public List<WindowLayout> SelectedWindowLayouts { get; set; } = new List<WindowLayout>();
    }

    [Serializable]
    public partial class WindowLayout
    {
        public string Name { get; set; }
        public bool IsDashboard { get; set; }
    }

    public partial class ScannerMessageSetting
    {
        public string Extension { get; set; }
        public bool Enabled { get; set; } = true;
        public bool EnforceSequence { get; set; }
        public bool IsScanned { get; set; }
        /// <summary>
        /// Second name for Sequence, sharing the same value.
        /// </summary>
        public int SequenceNumber { get => Sequence; set => Sequence = value; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    public partial class AppConfigService
    {
        /// <summary>
        /// The argument of each Setting attribute is the default it declares. For example, the
        /// client interface port is 50183 and the backend name is "DemoBackend".
        /// ForceClientUnsubscribeDelay declares its default as the text "1800000", not as a number.
        /// </summary>
        [Setting(50183)]
        public int ClientInterfacePort { get; set; }

        [Setting(false)]
        public bool DisableClientInterface { get; set; }

        [Setting("NONE")]
        public string ProductionServerInterface { get; set; }

        [Setting("DemoBackend")]
        public string BackendName { get; set; }

        [Setting("")]
        public string License { get; set; }

        [Setting("")]
        public string BackupDirectory { get; set; }

        [Setting("1800000")]
        public string ForceClientUnsubscribeDelay { get; set; }

        [Setting(30)]
        public int ClipStatusLogPurgeDuration { get; set; }

        /// <summary>
        /// These object and list settings declare no default in the attribute;
        /// InitCollectionsWithDefaultValues fills them when they are left null.
        /// </summary>
        [Setting]
        public PurgeConfiguration PurgeSettings { get; set; }

        [Setting]
        public BoardFilterConfiguration BoardFilterConfiguration { get; set; }

        [Setting]
        public List<ReceiverSetting> Receivers { get; set; }

        [Setting]
        public List<ScannerSetting> Scanners { get; set; }

        [Setting]
        public ScannerMessageConfiguration ScannerMessageConfiguration { get; set; }

        [Setting]
        public List<ScannerAddressStampMapping> ScannerAddressStampMappings { get; set; }

        [Setting]
        public List<PrintProcessorMapping> PrintProcessorMappings { get; set; }

        /// <summary>
        /// Lists and parts that a settings file leaves out get their defaults.
        /// </summary>
        public void InitCollectionsWithDefaultValues()
        {
            // Each ??= replaces only a null, so lists read from the file are kept, even when they
            // are empty. LogDebug and PurgeSettings take their defaults from GetDefaults, and the
            // other members get new empty objects. Call this after loading and before reading
            // these members, or they may still be null.
            LogDebug ??= GetDefaults<LogDebugSettings>(out _);
            PurgeSettings ??= GetDefaults<PurgeConfiguration>(out _);
            BoardFilterConfiguration ??= new BoardFilterConfiguration();
            Receivers ??= new List<ReceiverSetting>();
            Scanners ??= new List<ScannerSetting>();
            ScannerMessageConfiguration ??= new ScannerMessageConfiguration();
            ScannerAddressStampMappings ??= new List<ScannerAddressStampMapping>();
            PrintProcessorMappings ??= new List<PrintProcessorMapping>();
            FeatureProviderConfigurations ??= new List<FeatureProviderConfiguration>();
            EventActionLinkConfigurations ??= new List<EventActionLinkConfiguration>();
        }
    }

    public partial class ScannerAddressStampMapping
    {
        /// <summary>
        /// Second name for ToClient.
        /// </summary>
        public string ClientId => ToClient;
    }

    [Serializable]
    public partial class BoardFilterConfiguration
    {
        public bool StartWithEmptyList { get; set; }
        public string BoardTitlePattern { get; set; }
        public int BlackListMinutes { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver
{
    /// <summary>
    /// The serial scanner; DecodeMessages turns received text (one scan a line) into scanner messages.
    /// </summary>
    public partial class RS232Scanner
    {
        /// <summary>
        /// Splits on CR and LF and drops empty entries, so "A\r\nB\r\n" yields the lines "A" and
        /// "B", and null text yields an empty list. Each line goes to the scanner decoder with the
        /// same configuration and stamping length. ToList decodes every line during this call
        /// rather than later.
        /// </summary>
        public static IEnumerable<ScannerMessage> DecodeMessages(string data, ScannerMessageConfiguration configuration, int addressStampingLength)
        {
            return (data ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => ProtocolDecoder.ScannerDecoder.DecodeMessage(line, configuration, addressStampingLength)).ToList();
        }
    }
}
