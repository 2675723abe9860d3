/*
 * Declares the service's request and notice messages as plain serializable data classes: clip
 * teaching with press limits, board positioning, matrix configuration, backup requests and test
 * counters. Classes with convenience constructors also declare a parameterless one, which
 * serializers such as XmlSerializer require. The convenience constructors only assign properties.
 * TeachingMessageBase chains its constructors so that the address overload sets Type first, and
 * ClipTeachingMessage adds the old and new clip of an exchange on top of it.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Clip teaching (exchange) request or notice; the press limits apply while teaching runs.
    /// </summary>
    [Serializable]
    public partial class TeachingMessageBase
    {
        public MessageType Type { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// None of these constructors sets the press limits, so they stay zero unless assigned or
        /// set by the ClipTeachingMessage overload that takes them.
        /// </summary>
        public double PressCountTimeout { get; set; }
        public double MinPressDuration { get; set; }
        public double MaxPressDuration { get; set; }
        public int MinPressCount { get; set; }

        public TeachingMessageBase()
        {
        }

        public TeachingMessageBase(MessageType type)
        {
            Type = type;
        }

        /// <summary>
        /// Chains to the type-only constructor, so Type is assigned before Address.
        /// </summary>
        public TeachingMessageBase(MessageType type, string address) : this(type)
        {
            Address = address;
        }
    }

    [Serializable]
    public partial class ClipTeachingMessage : TeachingMessageBase
    {
        /// <summary>
        /// The clip being replaced and its replacement. No constructor sets them, so both start as
        /// null.
        /// </summary>
        public Clip OldClip { get; set; }
        public Clip NewClip { get; set; }
    }

    [Serializable]
    public partial class BoardPositioningMessage
    {
        public Board Board { get; set; }
        public string BackgroundImage { get; set; }

        public BoardPositioningMessage()
        {
        }

        /// <summary>
        /// The board-only constructor of this partial class leaves BackgroundImage null; this one
        /// fills both.
        /// </summary>
        public BoardPositioningMessage(Board board, string backgroundImage)
        {
            Board = board;
            BackgroundImage = backgroundImage;
        }
    }

    [Serializable]
    public partial class MatrixConfigurationMessage
    {
        public Board Board { get; set; }
        public MatrixConfiguration Configuration { get; set; }

        public MatrixConfigurationMessage()
        {
        }

        public MatrixConfigurationMessage(Board board, MatrixConfiguration configuration)
        {
            Board = board;
            Configuration = configuration;
        }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Request of a backup: which parts, and the folder it goes to.
    /// </summary>
    [Serializable]
    public partial class BackupMessage
    {
        public bool MasterData { get; set; }
        public bool Configuration { get; set; }
        public bool Traceability { get; set; }
        public string Directory { get; set; }

        public BackupMessage()
        {
        }

        /// <summary>
        /// Each flag selects one part of the backup independently; with all three false, no part is
        /// selected.
        /// </summary>
        public BackupMessage(bool masterData, bool configuration, bool traceability, string directory)
        {
            MasterData = masterData;
            Configuration = configuration;
            Traceability = traceability;
            Directory = directory;
        }
    }

    /// <summary>
    /// Counters sent to a client after a test: the operator's, the client's and the session's.
    /// </summary>
    [Serializable]
    public partial class CounterMessage
    {
        public Counter UserCounter { get; set; }
        public Counter ClientCounter { get; set; }
        public Counter SessionCounter { get; set; }
    }
}
