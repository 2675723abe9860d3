/*
 * Adds constructors and helpers that the backends use to master data types: convenience
 * constructors assigning names, addresses and LEDs, copying of clips and boards, and conversions
 * between SortableString and string. Board.Clone depends on Clip.Clone. It copies the board
 * shallowly, then replaces its clip list with a new list of clip copies, so changing a clip on the
 * copy leaves the original's clips alone. ClientSettings.CreateOrUpdate reads stored settings and
 * falls back to importing the older format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.FontAwesome.WPF;

// Members of the master data types that the backends (042) use.
namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class OrderType
    {
        public OrderType(string name)
        {
            Name = name;
        }
    }

    public partial class VariantParameter
    {
        public VariantParameter()
        {
        }

        public VariantParameter(string value)
        {
            Value = value;
        }
    }

    public partial class Variant
    {
        public Variant(string name, string comment, OrderType kskType)
        {
            Name = name;
            Comment = comment;
            KSKType = kskType;
            // The type name is stored alongside the type itself; a null type leaves both KSKType
            // and KskTypeName null.
            KskTypeName = kskType?.Name;
        }
    }

    public partial class Clip : ICloneable
    {
        public ClipStatusLogInfo ClipStatusLogInfo { get; set; }
        public int? IconNumber { get; set; }
        public FontAwesomeStyle? IconStyle { get; set; }

        public Clip(string address, int led)
        {
            Address = address;
            LED = led;
        }

        /// <summary>
        /// Forgets the presses counted in the last test.
        /// </summary>
        public void ResetStatistics()
        {
            // Clears only the press data and both status log infos; address, LED and the clip's
            // other data stay.
            PressCount = 0;
            PressTime = default;
            ReleaseTime = default;
            ClipStatusLogInfo = null;
            ClipStatusLogInfoPre = null;
        }

        /// <summary>
        /// A shallow copy: reference members such as ClipStatusLogInfo are shared with the
        /// original.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }

    public partial class Board : ICloneable
    {
        /// <summary>
        /// A copy with copies of the clips.
        /// </summary>
        public object Clone()
        {
            var board = (Board)MemberwiseClone();
            // A null clip list stays null. Each clip in the new list is itself only a shallow
            // copy.
            board.Clips = Clips?.Select(c => (Clip)c.Clone()).ToList();
            return board;
        }
    }

    public partial class Module
    {
        public Module(string number, int led)
        {
            Number = number;
            LED = led;
        }
    }

    public partial class Counter
    {
        public Counter()
        {
        }

        public Counter(string clientId, string operatorName = null)
        {
            ClientId = clientId;
            OperatorName = operatorName;
        }
    }

    public partial class ClientSetting
    {
        /// <summary>
        /// Each new instance gets a fresh id at construction.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public DateTime? CreateTime { get; set; }
    }

    public partial class ClipLog
    {
        public TestType TestType { get; set; }
    }

    public partial class ADAT_TestData
    {
        public TestType TestType { get; set; }
    }

    public partial class ModulesMessage
    {
        public ModulesMessage()
        {
        }

        public ModulesMessage(IEnumerable<Module> modules)
        {
            // A null sequence gives an empty list instead of null. ToList copies the items into a
            // new list, so later changes to the source sequence are not seen.
            Modules = modules?.ToList() ?? new List<Module>();
        }
    }

    public partial class SortableString
    {
        public static implicit operator SortableString(string value) => new SortableString(value);

        /// <summary>
        /// Converting a null SortableString gives a null string instead of throwing.
        /// </summary>
        public static implicit operator string(SortableString value) => value?.Value;
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class ClientSettings
    {
        /// <summary>
        /// Client settings from their stored XML; <paramref name="updated"/> tells that they were stored in the
        /// older settings format and have been taken over into the current one.
        /// </summary>
        public static ClientSettings CreateOrUpdate(string settings, out bool updated)
        {
            // Malformed XML throws here, before any format check.
            var element = XElement.Parse(settings);
            // A failed TryDeserialize is taken to mean the older format, so updated is true
            // exactly when the current format could not be read.
            updated = !Helper.TryDeserialize(element, out ClientSettings result);
            // If the import yields no CurrentSettings, the defaults are returned, still with
            // updated set to true.
            return updated ? Import<ClientSettings>(element).CurrentSettings ?? GetDefaults() : result;
        }
    }
}
