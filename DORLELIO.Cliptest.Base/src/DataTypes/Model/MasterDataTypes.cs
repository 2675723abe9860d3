/*
 * Serializable model classes for the clip test's master data (order types, variants, clip groups,
 * clips, boards, clips to test and modules) and for the records around it: clip status, counters,
 * images, layouts, view and matrix configurations, client settings, clip logs and test data.
 * MasterData gathers one list per master data kind. Board holds its Clips, and ClipToTest links a
 * Clip to a Variant both by object reference and by Id. Variant and Clip hold a KSK type both as a
 * name and as an OrderType object. The text constructors take the fields of one master data line,
 * trimming or parsing them, and most entity types give each new instance its own Guid and a UTC
 * creation time.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Order type (KSK type) of variants and clips.
    /// </summary>
    [Serializable]
    public partial class OrderType
    {
        /// <summary>
        /// Each new instance draws a fresh Guid; a mapper or deserializer that sets Id afterwards
        /// replaces it through the setter.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Taken in UTC once, when the object is built; nothing in this class updates it later.
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public OrderType()
        {
        }

        public OrderType(string name, string comment)
        {
            Name = name;
            Comment = comment;
        }
    }

    [Serializable]
    public partial class VariantParameter
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Value { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;
    }

    /// <summary>
    /// Product variant; a master data line is "VariantName; KSKType; Comment; Parameters".
    /// </summary>
    [Serializable]
    public partial class Variant
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// Second name for Name, so reading or writing either one changes the same value.
        /// </summary>
        public string VariantName { get => Name; set => Name = value; }
        public string Comment { get; set; }
        /// <summary>
        /// The KSK type as the master data line names it; KSKType holds the resolved object, and
        /// this class never fills one from the other.
        /// </summary>
        public string KskTypeName { get; set; }
        public OrderType KSKType { get; set; }
        public List<VariantParameter> Parameters { get; set; } = new List<VariantParameter>();
        public DateTime? CreateTime { get; set; } = DateTime.UtcNow;

        public Variant()
        {
        }

        /// <summary>
        /// Takes the fields of one variant line. Parameters is a comma list whose pieces are
        /// trimmed, and empty pieces are kept: "P1, P2 ,P3" gives the three values "P1", "P2" and
        /// "P3". A null or empty string adds no parameters.
        /// </summary>
        public Variant(string name, string kskTypeName = null, string comment = null, string parameters = null)
        {
            Name = name;
            KskTypeName = kskTypeName;
            Comment = comment;
            if (!string.IsNullOrEmpty(parameters))
            {
                foreach (var value in parameters.Split(','))
                {
                    Parameters.Add(new VariantParameter { Value = value.Trim() });
                }
            }
        }
    }

    [Serializable]
    public partial class ClipGroup
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>
        /// Read-only second name for Name.
        /// </summary>
        public string Index => Name;
        public string Description { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public ClipGroup()
        {
        }

        public ClipGroup(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Clip of a board; a master data line is
    /// "LED; Address; Board; ForceTest; KSKType(optional); Description(optional); ClipGroup(optional)".
    /// </summary>
    [Serializable]
    public partial class Clip
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Read-only second name for Id.
        /// </summary>
        public Guid GUID => Id;
        public string Address { get; set; }
        public int LED { get; set; }
        /// <summary>
        /// Second name for LED, sharing the same value.
        /// </summary>
        public int Led { get => LED; set => LED = value; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Board { get; set; }
        /// <summary>
        /// X and Y are kept as text, and Coordinates reads and writes both of them as one "X;Y"
        /// string.
        /// </summary>
        public string X { get; set; }
        public string Y { get; set; }
        /// <summary>
        /// Left and Top are separate numbers that this class does not derive from X or Y.
        /// </summary>
        public double Left { get; set; }
        public double Top { get; set; }
        public bool ForceTest { get; set; }
        public bool IsReferenceClip { get; set; }
        public string KSKTypeName { get; set; }
        public OrderType KSKType { get; set; }
        public string ClipGroupName { get; set; }
        public ClipGroup ClipGroup { get; set; }
        public ClipTestState TestState { get; set; }
        public ClipTestState InitialTestState { get; set; }
        public ClipState State { get; set; }
        public ClipStatusLogInfo ClipStatusLogInfoPre { get; set; }
        /// <summary>
        /// "X;Y" of the clip on the board image.
        /// </summary>
        public string Coordinates
        {
            // When X and Y are both null, this returns just ";".
            get => $"{X};{Y}";
            // Splits the text on ';'. "12;34" gives X "12" and Y "34", "12" gives X "12" and Y
            // null, and null clears both. Pieces after a second ';' are dropped, and nothing is
            // trimmed.
            set
            {
                var xy = value?.Split(';');
                X = xy?[0];
                Y = xy?.Length > 1 ? xy[1] : null;
            }
        }
        public DateTime PressTime { get; set; }
        public DateTime ReleaseTime { get; set; }
        public int PressCount { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public Clip()
        {
        }

        /// <summary>
        /// Takes the text fields of one clip line and trims each one. An LED that is not a whole
        /// number becomes 0 instead of throwing.
        /// </summary>
        public Clip(string led, string address, string board, string forceTest, string kskTypeName = null, string description = null, string clipGroupName = null)
        {
            LED = int.TryParse(led?.Trim(), out var l) ? l : 0;
            Address = address?.Trim();
            Board = board?.Trim();
            // bool.TryParse accepts "true" or "False" in any letter case. Otherwise only "1" means
            // true, so "0", "yes" or null give false.
            ForceTest = bool.TryParse(forceTest?.Trim(), out var f) ? f : forceTest?.Trim() == "1";
            KSKTypeName = kskTypeName?.Trim();
            Description = description?.Trim();
            ClipGroupName = clipGroupName?.Trim();
        }
    }

    [Serializable]
    public partial class Board
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Title { get; set; }
        public string Index => Title;
        /// <summary>
        /// Index and IPAddress both return Title, because the board has no separate address field
        /// here.
        /// </summary>
        public string IPAddress => Title;
        public Guid GUID => Id;
        public string Description { get; set; }
        /// <summary>
        /// Both values are nullable, so a board may carry no size at all.
        /// </summary>
        public int? Height { get; set; }
        public int? Width { get; set; }
        public BoardStatus Status { get; set; }
        public Guid ImageId { get; set; }
        public Guid MatrixConfigurationId { get; set; }
        /// <summary>
        /// The board's clips; Test exposes the same list through its Clips property.
        /// </summary>
        public List<Clip> Clips { get; set; } = new List<Clip>();
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public Board()
        {
        }

        public Board(string title)
        {
            Title = title;
        }
    }

    /// <summary>
    /// A clip to test for a variant; a master data line is "VariantName; Board; LED; Comment; Workplaces(optional)".
    /// </summary>
    [Serializable]
    public partial class ClipToTest
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid ClipId { get; set; }
        public Guid VariantId { get; set; }
        public Clip Clip { get; set; }
        public Variant Variant { get; set; }
        public Board Board { get; set; }
        public string Comment { get; set; }
        public List<string> Workplaces { get; set; } = new List<string>();
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public ClipToTest()
        {
        }

        /// <summary>
        /// Needs a non-null clip and variant, because their Ids are copied into ClipId and
        /// VariantId at this point; a later change to either Id is not followed. Board is not set
        /// here. A null workplaces gives an empty list; otherwise the sequence is copied into a new
        /// list.
        /// </summary>
        public ClipToTest(Clip clip, Variant variant, string comment, IEnumerable<string> workplaces)
        {
            Clip = clip;
            ClipId = clip.Id;
            Variant = variant;
            VariantId = variant.Id;
            Comment = comment;
            Workplaces = workplaces?.ToList() ?? new List<string>();
        }
    }

    /// <summary>
    /// Module of a board; a master data line is "Modulename; LED".
    /// </summary>
    [Serializable]
    public partial class Module
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Number { get; set; }
        public int LED { get; set; }
        public string Comment { get; set; }
        public DateTime CreateTime { get; set; } = DateTime.UtcNow;

        public Module()
        {
        }

        /// <summary>
        /// Takes the split fields of one module line: segments[0] is the module number and
        /// segments[1] the LED. Fewer than two segments throw IndexOutOfRangeException, and a
        /// non-numeric LED makes int.Parse throw, unlike Clip's lenient parse.
        /// </summary>
        public Module(string[] segments)
        {
            Number = segments[0].Trim();
            LED = int.Parse(segments[1].Trim());
        }
    }

    [Serializable]
    public partial class MasterData
    {
        /// <summary>
        /// Each list starts empty, so a loader can add entries without null checks.
        /// </summary>
        public List<OrderType> KSKTypes { get; set; } = new List<OrderType>();
        public List<Variant> Variants { get; set; } = new List<Variant>();
        public List<Board> Boards { get; set; } = new List<Board>();
        public List<ClipGroup> ClipGroups { get; set; } = new List<ClipGroup>();
        public List<ClipToTest> ClipsToTest { get; set; } = new List<ClipToTest>();
        public List<Module> Modules { get; set; } = new List<Module>();
    }

    [Serializable]
    public partial class ClipStatus
    {
        public string Address { get; set; }
        public ClipState State { get; set; }
        /// <summary>
        /// Stamped in UTC when the status is built, whichever constructor is used.
        /// </summary>
        public DateTime TimeStamp { get; set; } = DateTime.UtcNow;

        public ClipStatus()
        {
        }

        public ClipStatus(string address, ClipState state)
        {
            Address = address;
            State = state;
        }
    }

    [Serializable]
    public partial class Counter
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string ClientId { get; set; }
        public string OperatorName { get; set; }
        /// <summary>
        /// Good (IO) and not good (NIO) counts are kept apart for clip tests and empty tests; the
        /// runtime sums such as Tests are computed from these four.
        /// </summary>
        public int ClipTestsIO { get; set; }
        public int ClipTestsNIO { get; set; }
        public int EmptyTestsIO { get; set; }
        public int EmptyTestsNIO { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    }

    [Serializable]
    public partial class Image
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Data { get; set; }
        public string Comment { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    [Serializable]
    public partial class MatrixLayout
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Layout { get; set; }
        public string Comment { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    [Serializable]
    public partial class ViewConfiguration
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Links a board by Id and by name; the image and matrix layout links are nullable, so
        /// either may be absent.
        /// </summary>
        public Guid Board_Id { get; set; }
        public string BoardName { get; set; }
        public Guid? Image_Id { get; set; }
        public Guid? MatrixLayout_Id { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    /// <summary>
    /// Client settings as the backend stores them (serialized).
    /// </summary>
    [Serializable]
    public partial class ClientSetting
    {
        public string ClientId { get; set; }
        /// <summary>
        /// The client's settings held as one serialized string.
        /// </summary>
        public string Settings { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    [Serializable]
    public partial class MatrixConfiguration
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Layout { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// The bounds compare through SortableString, so "C9" sorts below "C10".
        /// </summary>
        public SortableString MinColumnKey { get; set; }
        public SortableString MaxColumnKey { get; set; }
        public SortableString MinRowKey { get; set; }
        public SortableString MaxRowKey { get; set; }
    }

    [Serializable]
    public partial class ClipLog
    {
        /// <summary>
        /// The log and test data records set no Id or time of their own and use nullable fields,
        /// unlike the entity classes above.
        /// </summary>
        public Guid ID { get; set; }
        public string Workplace { get; set; }
        public string Board { get; set; }
        public string KSK { get; set; }
        public string KSKType { get; set; }
        public int? LED { get; set; }
        public int? TriggerCount { get; set; }
        public string X_Axis { get; set; }
        public string Y_Axis { get; set; }
        public string SwitchKey_Number { get; set; }
        public string ProcessStatus { get; set; }
        public int? TestDuration { get; set; }
        public DateTime? CreateTime { get; set; }
    }

    [Serializable]
    public partial class ADAT_TestData
    {
        public Guid ID { get; set; }
        public string Workplace { get; set; }
        public string Board { get; set; }
        public string KSK { get; set; }
        public string SwitchKey_Number { get; set; }
        public bool? SwitchKey_Status { get; set; }
        public bool? ForceTest { get; set; }
        public int? LED { get; set; }
        public string X_Axis { get; set; }
        public string Y_Axis { get; set; }
        public bool? Configured { get; set; }
        public bool? Requested { get; set; }
        /// <summary>
        /// Two parallel groups of press flag, press time, duration and status: one for the
        /// pre-process and one for the clip test.
        /// </summary>
        public bool? PreProcess_Pressed { get; set; }
        public DateTime? PreProcess_PressTime { get; set; }
        public int? PreProcess_Duration { get; set; }
        public string PreProcess_Status { get; set; }
        public bool? ClipTest_Pressed { get; set; }
        public DateTime? ClipTest_PressTime { get; set; }
        public int? ClipTest_Duration { get; set; }
        public string ClipTest_Status { get; set; }
        public string Status { get; set; }
        public DateTime? CreateTime { get; set; }
    }
}
