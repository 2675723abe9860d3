/*
 * Extra members for partial classes of the base: constants that forward the master data headers
 * and strings, constructors for backup, purge, interface group and RS232 settings types, the
 * SortableString comparer, and two helpers. Most members are thin: the constructors copy their
 * arguments into properties, and the constants only forward other constants.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Sql;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

// Members of the Base's partial classes that their callers use and no version holds.
namespace DORLELIO.Cliptest.Base.DataTypes
{
    static public partial class Constants
    {
        public static class Wcf
        {
            public static class Uris
            {
                public const string CLIPTEST_ACCESS = "Cliptest";
            }
        }

        /// <summary>
        /// Second names: each constant equals the one it forwards, so changing the target changes
        /// both.
        /// </summary>
        public const string VariantFileHeader = MasterDataVariantsHeader;
        public const string EXTENSIONS_OF_CLIP_AND_BOARD_MASTER_DATA = MasterDataPinStatusHeader;
        public const string EXTENSIONS_FOR_MASTER_DATA = MasterDataClipListHeader;
        public static class Strings
        {
            public const string CommentToken = MasterDataCommentToken;
            public const string FilesIEnumerableEmpty = Misc.Strings.FilesIEnumerableEmpty;
        }
    }

    public partial class BackupBase
    {
        public BackupBase(string version)
        {
            Version = version;
        }
    }

    /// <summary>
    /// Text that sorts numbers in it by their value ("A2" before "A10").
    /// </summary>
    public partial class SortableString : IComparable<SortableString>
    {
        public string Value { get; set; }

        public SortableString(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Compares in the invariant culture with numeric ordering, so digit runs count by their
        /// value and "A2" sorts before "A10". A null other compares as a null string, which sorts
        /// before any non-null Value.
        /// </summary>
        public int CompareTo(SortableString other) => string.Compare(Value, other?.Value, CultureInfo.InvariantCulture, CompareOptions.NumericOrdering);

        public override string ToString() => Value;
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    public partial class PurgeElement
    {
        public PurgeElement(PurgeElementTypes type, bool isActive)
        {
            Type = type;
            IsActive = isActive;
        }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Sql
{
    public partial class InterfaceParameterGroup
    {
        public InterfaceParameterGroup()
        {
        }

        public InterfaceParameterGroup(string name)
        {
            Name = name;
        }
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class RS232SettingsBase
    {
        public RS232SettingsBase()
        {
        }

        public RS232SettingsBase(RS232DeviceType type)
        {
            // Copies the name, port, baud rate, parity, stop bits and data bits from the
            // RS232SettingsBase defaults.
            var defaults = GetDefaults<RS232SettingsBase>(out _);
            Name = defaults.Name;
            PortName = defaults.PortName;
            BaudRate = defaults.BaudRate;
            Parity = defaults.Parity;
            StopBits = defaults.StopBits;
            DataBits = defaults.DataBits;
        }
    }

}

namespace DORLELIO.Cliptest.Base.Misc
{
    public static partial class Helper
    {
        /// <summary>
        /// The cast to object makes C# overload resolution prefer a non-generic Serialize over this
        /// generic method; includeNamespaces is passed on unchanged.
        /// </summary>
        public static System.Xml.Linq.XElement Serialize<T>(this T obj, bool includeNamespaces = true) => Serialize((object)obj, includeNamespaces);

        public static string GetWcfUri(string name, int port) => $"net.tcp://localhost:{port}/{name}";
    }
}
