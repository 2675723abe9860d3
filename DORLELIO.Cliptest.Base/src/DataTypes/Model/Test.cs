using System;
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Entities;
using DORLELIO.Cliptest.Base.DataTypes.Enums;


namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Order of a test: its name (order number), variant and the line data of the order.
    /// </summary>
    [Serializable]
    public partial class KSK
    {
        public string Name { get; set; }
        public Variant Variant { get; set; }
        public string Steering { get; set; }
        public string ANLIE { get; set; }
    }

    /// <summary>
    /// One test of a board at a workplace: the clips, their states and the result.
    /// </summary>
    [Serializable]
    public partial class Test : ICloneable
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string ClientId { get; set; }
        public string Workplace { get; set; }
        public string Operator { get; set; }
        public string Username { get; set; }
        public TestType Type { get; set; }
        public TestStatus Status { get; set; }
        public TestResult Result { get; set; }
        public BoardStatus BoardStatus { get; set; }
        public Board Board { get; set; }
        [System.Xml.Serialization.XmlIgnore] // Board's other name, serialized as Board
        public Board CurrentBoard { get => Board; set => Board = value; }
        public KSK KSK { get; set; }
        public string OrderNumber { get; set; }
        public string OrderType { get; set; }
        public string SequenceId { get; set; }
        public DateTime StartTime { get; set; } = DateTime.UtcNow;
        public DateTime FinishTime { get; set; }
        public int Timeout { get; set; }
        public bool TimedOut { get; set; }
        public bool Canceled { get; set; }
        public bool Skipped { get; set; }
        public bool LiveMode { get; set; }
        public bool IsSeriesTest { get; set; }
        public bool IsLastOfSeries { get; set; }
        public List<string> CustomScans { get; set; } = new List<string>();
        public List<TestNote> Notes { get; set; } = new List<TestNote>();
        public List<CriticalEvent> CriticalEvents { get; set; } = new List<CriticalEvent>();
        public CriticalEventTrigger CriticalEventTrigger { get; set; }
        public List<TestSerieInformation> TestSerieInformations { get; set; } = new List<TestSerieInformation>();
        public List<DataContainer> TestMessages { get; set; } = new List<DataContainer>();
        [System.Xml.Serialization.XmlIgnore] // the board's clips, serialized with the board
        public List<Clip> Clips => Board?.Clips ?? new List<Clip>();

        public static Test CreateEmpty() => new Test { Board = new Board(string.Empty), KSK = new KSK() };

        public void AddTestMessage(DataContainer container) => TestMessages.Add(container);

        /// <summary>
        /// Clips whose test state is not good at the end of the test.
        /// </summary>
        public List<Clip> GetNioClips() => Clips.Where(c => c.TestState is not (ClipTestState.Ok or ClipTestState.GroupOk or ClipTestState.NeedlessNotPressed)).ToList();

        public object Clone() => MemberwiseClone();
    }

    [Serializable]
    public partial class CriticalEvent
    {
        public Clip Clip { get; set; }
        public DateTime Timestamp { get; set; }
        public CriticalEventTrigger Trigger { get; set; }
        public string Operator { get; set; }
        public string Comment { get; set; }
        public bool IsAcknowledged { get; set; }
        public DateTime AckTimestamp { get; set; }

        public CriticalEvent()
        {
        }

        public CriticalEvent(Clip clip, DateTime timestamp)
        {
            Clip = clip;
            Timestamp = timestamp;
        }
    }

    /// <summary>
    /// One scanned value: its data after the scanner message configuration and the raw data.
    /// </summary>
    [Serializable]
    public partial class Scan
    {
        public string Data { get; set; }
        public string RawData { get; set; }

        public Scan()
        {
        }

        public Scan(string data, string rawData)
        {
            Data = data;
            RawData = rawData;
        }

        public static implicit operator string(Scan scan) => scan?.Data;
        public static explicit operator Scan(string data) => new Scan(data, data);
        public static Scan Empty => new Scan(string.Empty, string.Empty);
        public override string ToString() => Data;
    }

    /// <summary>
    /// The scans a client collected for the next test. When every required scan of the scanner message
    /// configuration is in, ReadyStartTest is raised.
    /// </summary>
    [Serializable]
    public partial class ClientScanContainer
    {
        private Base.ClientSettings.ScannerMessageConfiguration _configuration;
        private readonly List<ScannerMessage> _received = new List<ScannerMessage>();

        public Scan OrderNumber { get; set; }
        public Scan Board { get; set; }
        public Scan Login { get; set; }
        public TestType TestType { get; set; }
        public string SequenceId { get; set; }
        public List<Scan> Modules { get; set; } = new List<Scan>();
        public List<Scan> CustomScans { get; set; } = new List<Scan>();

        public event EventHandler<Events.ReadyStartTestEventArgs> ReadyStartTest;

        public ClientScanContainer()
        {
        }

        public ClientScanContainer(Base.ClientSettings.ScannerMessageConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void UpdateConfiguration(Base.ClientSettings.ScannerMessageConfiguration configuration) => _configuration = configuration;

        /// <summary>
        /// The required scan of the message's sequence that has not been received yet, first by Sequence; once all are in
        /// (a test was requested), the sequence starts over with its first scan.
        /// </summary>
        public Base.ClientSettings.ScannerMessageSetting GetNextScanInSequence(ScannerMessage scanMessage) => GetNextScan(scanMessage, true);

        private Base.ClientSettings.ScannerMessageSetting GetNextScan(ScannerMessage scanMessage, bool startOver)
        {
            var required = _configuration?.Required ?? new List<Base.ClientSettings.ScannerMessageSetting>();
            var sequenceId = required.FirstOrDefault(s => s.Id == scanMessage?.MessageSettingId)?.SequenceId ?? SequenceId;
            var sequence = required.Where(s => sequenceId == null || s.SequenceId == sequenceId).OrderBy(s => s.Sequence).ToList();
            return sequence.FirstOrDefault(s => !_received.Any(r => r.MessageSettingId == s.Id)) ?? (startOver ? sequence.FirstOrDefault() : null);
        }

        public void HandleScannerMessage(ScannerMessage scanMessage)
        {
            // a complete sequence whose test did not reset it (a refused start) starts over with this scan
            if (_configuration?.Required.Count > 0 && GetNextScan(scanMessage, false) == null)
                Reset();
            var scan = new Scan(scanMessage.Data, scanMessage.RawData);
            switch (scanMessage.MessageType)
            {
                case ScannerMessageType.Order: OrderNumber = scan; break;
                case ScannerMessageType.Board: Board = scan; break;
                case ScannerMessageType.Login: Login = scan; break;
                case ScannerMessageType.Modules:
                case ScannerMessageType.ModuleList: Modules.Add(scan); break;
                case ScannerMessageType.Custom: CustomScans.Add(scan); break;
                case ScannerMessageType.ClipTest: TestType = TestType.ClipTest; break;
                case ScannerMessageType.EmptyTest: TestType = TestType.EmptyTest; break;
                case ScannerMessageType.Abort: Reset(); return;
            }

            _received.Add(scanMessage);
            SequenceId = _configuration?.Required.FirstOrDefault(s => s.Id == scanMessage.MessageSettingId)?.SequenceId ?? SequenceId;
            if (_configuration?.Required.Count > 0 && GetNextScan(scanMessage, false) == null)
            {
                ReadyStartTest?.Invoke(this, new Events.ReadyStartTestEventArgs { SequenceId = SequenceId, CustomScans = CustomScans.ToList() });
            }
        }

        /// <summary>
        /// Clears the scans of the next test; complete also clears the login and the sequence.
        /// </summary>
        public void Reset(bool complete = false)
        {
            _received.Clear();
            OrderNumber = null;
            Board = null;
            Modules.Clear();
            CustomScans.Clear();
            TestType = default;
            if (complete)
            {
                Login = null;
                SequenceId = null;
            }
        }

        public void Reset(string sequenceId, bool complete = false)
        {
            Reset(complete);
            SequenceId = sequenceId;
        }
    }

    /// <summary>
    /// A message from a scanner after the scanner message configuration was applied.
    /// </summary>
    [Serializable]
    public partial class ScannerMessage
    {
        public ScannerMessageType MessageType { get; set; }
        public string Workplace { get; set; }
        public string Prefix { get; set; }
        public string Data { get; set; }
        public string RawData { get; set; }
        public string Comment { get; set; }
        public Guid MessageSettingId { get; set; }
    }

    /// <summary>
    /// Request of a production interface to test a board.
    /// </summary>
    [Serializable]
    public partial class ProductionInterfaceRequest
    {
        public string WorkPlace { get; set; }
        public string ClientID { get; set; }
        public string OrderNumber { get; set; }
        public string Board { get; set; }
        public string OrderType { get; set; }
        public TestType ProcessStatus { get; set; }
        public List<string> SubBoards { get; set; }
        public string Anlie { get; set; }
        public string Steering { get; set; }
        public string Operator { get; set; }

        public ProductionInterfaceRequest()
        {
        }

        public ProductionInterfaceRequest(string workPlace, string orderNumber, string board, string orderType, TestType processStatus, List<string> subBoards = null, string anlie = "", string steering = "")
        {
            WorkPlace = workPlace;
            OrderNumber = orderNumber;
            Board = board;
            OrderType = orderType;
            ProcessStatus = processStatus;
            SubBoards = subBoards;
            Anlie = anlie;
            Steering = steering;
        }
    }
}
