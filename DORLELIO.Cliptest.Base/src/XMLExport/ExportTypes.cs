using System;
using System.Linq;
using System.Xml.Serialization;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.XMLExport
{
    public partial class ExportTest
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public ExportTest()
        {
        }

        /// <summary>
        /// The export of a test: its information and one entry per clip of its board.
        /// </summary>
        public ExportTest(Test test)
        {
            // A missing Board, KSK or Variant gives a null name instead of throwing.
            Information = new ExportInformation
            {
                Id = test.Id,
                Workplace = test.Workplace,
                BoardName = test.Board?.Title,
                KSKName = test.KSK?.Name,
                VariantName = test.KSK?.Variant?.Name,
                Type = test.Type,
                Status = test.Status,
                Result = test.Result,
                Aborted = test.Canceled,
                TestStartTime = test.StartTime,
                TestFinishTime = test.FinishTime
            };
            // test.Clips must not be null.
            ClipsToTest = new ExportClipsToTest { Clips = test.Clips.Select(c => new ExportClip(c)).ToList() };
        }
    }

    [Serializable]
    public partial class ExportInformation
    {
        public Guid Id { get; set; }
        public string Workplace { get; set; }
        public string BoardName { get; set; }
        public string KSKName { get; set; }
        public string VariantName { get; set; }
        public TestType Type { get; set; }
        public TestStatus Status { get; set; }
        public TestResult Result { get; set; }
        public bool Aborted { get; set; }
        public DateTime TestStartTime { get; set; }
        public DateTime TestFinishTime { get; set; }
    }

    [Serializable]
    public class ExportClip
    {
        public string Address { get; set; }
        public int LED { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string KSKType { get; set; }
        public string X { get; set; }
        public string Y { get; set; }
        public bool ForceTest { get; set; }
        public bool? CurrentStatus { get; set; }
        public ClipTestState StateForTest { get; set; }
        public bool Configured { get; set; }
        public bool Requested { get; set; }
        public bool PreProcessPressed { get; set; }
        public DateTime? PreProcessPressTime { get; set; }
        public int? PreProcessDuration { get; set; }
        public ClipTestState PreProcessStatus { get; set; }
        public int PreProcessTriggerCount { get; set; }
        public bool CliptestPressed { get; set; }
        public DateTime? CliptestPressTime { get; set; }
        public int? CliptestDuration { get; set; }
        public ClipTestState CliptestStatus { get; set; }
        public int CliptestTriggerCount { get; set; }

        /// <summary>
        /// Needed by XmlSerializer.
        /// </summary>
        public ExportClip()
        {
        }

        /// <summary>
        /// Press summaries: no log or zero presses gives (false, null, null, 0), and a negative
        /// MaxPressTime keeps the count but no time. For example, 3 presses with the longest at 1.5
        /// s give (true, its timestamp, 1500, 3).
        /// </summary>
        public ExportClip(Clip clip)
        {
            Address = clip.Address;
            LED = clip.LED;
            Name = clip.Name;
            Description = clip.Description;
            KSKType = clip.KSKTypeName;
            X = clip.X;
            Y = clip.Y;
            ForceTest = clip.ForceTest;
            // True only for ClipState.Pressed; this constructor never leaves it null.
            CurrentStatus = clip.State == ClipState.Pressed;
            StateForTest = clip.TestState;
            // Always true for clips exported from a test.
            Configured = true;
            Requested = clip.ForceTest;
            (PreProcessPressed, PreProcessPressTime, PreProcessDuration, PreProcessTriggerCount) = Presses(clip.ClipStatusLogInfoPre);
            (CliptestPressed, CliptestPressTime, CliptestDuration, CliptestTriggerCount) = Presses(clip.ClipStatusLogInfo);
            // StateForTest and CliptestStatus both come from TestState.
            CliptestStatus = clip.TestState;
        }

        // The backend's status log summary (before the test, during it): pressed, the longest press's time and duration (ms), the presses.
        private static (bool, DateTime?, int?, int) Presses(ClipStatusLogInfo log) =>
            log == null || log.PressCount == 0 ? (false, null, null, 0)
            : log.MaxPressTime < TimeSpan.Zero ? (true, null, null, log.PressCount)
            : (true, log.MaxPressTimestamp, (int)log.MaxPressTime.TotalMilliseconds, log.PressCount);
    }
}
