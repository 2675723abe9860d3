/*
 * Describes one stored-procedure parameter in a database-neutral way and translates its type into
 * either the Oracle managed provider's OracleDbType or ADO.NET's SqlDbType. SPParameter holds the
 * name, type, value, direction, size and array-bind settings. ODbType and SDbType each map the
 * shared ParameterType enum through an explicit switch, and otherwise parse the member's name into
 * the target enum. SPParametersEnumerator walks an SPParameters collection by index, reading its
 * Count and indexer at each step. ParameterCollectionType becomes OracleCollectionType for
 * associative-array binds, and ConvertToStringArray turns an OracleString[] into plain strings.
 */
namespace LORLEDOR.Db.Collections
{
    using System;
    using Oracle.ManagedDataAccess.Client;
    using System.Data;
    using System.Xml;
    using Oracle.ManagedDataAccess.Types;

    /// <summary>
    /// 
    /// </summary>
    public class SPParametersEnumerator : System.Collections.IEnumerator
    {
        /// <summary>
        /// 
        /// </summary>
        private int nIndex;
        /// <summary>
        /// 
        /// </summary>
        private SPParameters collection;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="coll"></param>
        public SPParametersEnumerator(SPParameters coll)
        {
            collection = coll;
            // Starts one before the first item, so the first MoveNext lands on index 0; Reset
            // restores this same state.
            nIndex = -1;
        }


        /// <summary>
        /// 
        /// </summary>
        public SPParameter Current
        {

            // Reads through the collection's indexer at the current position without caching the
            // item, so it is meaningful only after MoveNext has returned true.
            get { return (collection[nIndex]); }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            // The index advances even past the end, and Count is read again on every call, so
            // items added during the walk are still reached. Example: with Count 2, the calls
            // return true at 0, true at 1 and false at 2.
            nIndex++;
            return (nIndex < collection.Count);
        }
        /// <summary>
        /// 
        /// </summary>
        public void Reset()
        {
            nIndex = -1;
        }

        /// <summary>
        /// Explicit non-generic member that returns the typed Current as object, so a foreach over
        /// the plain IEnumerator interface still yields SPParameter items.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get { return (Current); }
        }


    }
    /// <summary>
    /// 
    /// </summary>
    public class SPParameter
    {
        /// <summary>
        /// 
        /// </summary>
        private ParameterCollectionType _CollectionType;
        /// <summary>
        /// 
        /// </summary>
        private int _Size;
        /// <summary>
        /// 
        /// </summary>
        private int[] _ArrayBindSize;
        /// <summary>
        /// 
        /// </summary>
        private string _Name = string.Empty;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private ParameterType _Type = ParameterType.Varchar2;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public ParameterType Type
        {
            get
            {
                // Defaults to Varchar2 when no type is assigned, so ODbType resolves it by name to
                // OracleDbType.Varchar2.
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public int[] ArrayBindSize
        {
            get
            {
                // Null until assigned, since neither constructor sets it.
                return _ArrayBindSize;
            }
            set
            {
                _ArrayBindSize = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public ParameterCollectionType CollectionType
        {
            get
            {
                return _CollectionType;
            }
            set
            {
                _CollectionType = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        internal OracleCollectionType OraCollectionType
        {
            get
            {
                // Any value other than the two named members, such as an integer cast to the enum,
                // also yields None, so only PLSQLAssociativeArray turns on an array bind.
                switch (_CollectionType)
                {
                    case ParameterCollectionType.None:
                        return OracleCollectionType.None;

                    case ParameterCollectionType.PLSQLAssociativeArray:
                        return OracleCollectionType.PLSQLAssociativeArray;

                    default:
                        return OracleCollectionType.None;
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private object _Value = string.Empty;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public object Value
        {
            get
            {
                // Starts as string.Empty rather than null, so a parameter whose value was never
                // set carries an empty string.
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private ParameterDirection _Direction = ParameterDirection.Input;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public ParameterDirection Direction
        {
            get
            {
                return _Direction;
            }
            set
            {
                _Direction = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public OracleDbType ODbType
        {
            get
            {
                // Explicit cases catch the SQL-Server-style names and the ot names, and several
                // collapse onto one Oracle type: Money, SmallMoney and otNumber all become
                // Decimal, and every date and time variant except Time becomes Date.
                switch (_Type)
                {
                    case ParameterType.BigInt:
                        return OracleDbType.Int64;
                    case ParameterType.Binary:
                    case ParameterType.VarBinary:
                    case ParameterType.UniqueIdentifier:
                        return OracleDbType.Raw;
                    case ParameterType.Image:
                        return OracleDbType.Blob;
                    case ParameterType.Money:
                    case ParameterType.SmallMoney:
                        return OracleDbType.Decimal;
                    case ParameterType.Bit:
                        return OracleDbType.Byte;
                    case ParameterType.Int:
                        return OracleDbType.Int32;
                    case ParameterType.Float:
                    case ParameterType.Real:
                        return OracleDbType.Double;
                    case ParameterType.DateTime:
                    case ParameterType.DateTime2:
                    case ParameterType.DateTimeOffset:
                    case ParameterType.SmallDateTime:
                        return OracleDbType.Date;
                    case ParameterType.Time:
                        return OracleDbType.TimeStamp;

                    case ParameterType.SmallInt:
                    case ParameterType.TinyInt:
                        return OracleDbType.Int16;

                    case ParameterType.otString:
                    case ParameterType.NText:
                    case ParameterType.NVarChar:
                    case ParameterType.Text:
                    case ParameterType.VarChar:
                        return OracleDbType.Varchar2;
                    case ParameterType.Xml:
                        return OracleDbType.XmlType;
                    case ParameterType.otNumber:
                        return OracleDbType.Decimal;
                    case ParameterType.otCursorRet:
                        return OracleDbType.RefCursor;
                    default:
                        // Oracle-style members reach this branch and are found by name, ignoring
                        // case; for example, ParameterType.XMLType gives "XMLType", which parses
                        // to OracleDbType.XmlType. A name with no matching OracleDbType member
                        // makes Enum.Parse throw ArgumentException, and renaming a ParameterType
                        // member changes what this lookup finds.
                        return (OracleDbType)Enum.Parse(typeof(OracleDbType), _Type.ToString(), true);
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public SqlDbType SDbType
        {
            get
            {
                // Mirrors ODbType in the other direction: the explicit cases translate
                // Oracle-style and ot names into SqlDbType. For example, Int64 and Long both
                // become BigInt, and Clob becomes VarChar.
                switch (_Type)
                {
                    case ParameterType.BFile:
                        return SqlDbType.Binary;
                    case ParameterType.Blob:
                    case ParameterType.LongRaw:
                    case ParameterType.Raw:
                        return SqlDbType.VarBinary;
                    case ParameterType.Byte:
                        return SqlDbType.TinyInt;

                    case ParameterType.Double:
                    case ParameterType.Single:
                        return SqlDbType.Float;

                    case ParameterType.Int16:
                        return SqlDbType.SmallInt;
                    case ParameterType.Int32:
                        return SqlDbType.Int;

                    case ParameterType.Int64:
                    case ParameterType.Long:
                        return SqlDbType.BigInt;

                    case ParameterType.NClob:
                    case ParameterType.NVarchar2:
                        return SqlDbType.NVarChar;

                    case ParameterType.TimeStampLTZ:
                    case ParameterType.TimeStampTZ:
                        return SqlDbType.Timestamp;

                    case ParameterType.Clob:
                    case ParameterType.otString:
                    case ParameterType.Varchar2:
                        return SqlDbType.VarChar;
                    case ParameterType.otNumber:
                        return SqlDbType.Decimal;
                    case ParameterType.XMLType:
                        return SqlDbType.Xml;
                    default:
                        // SQL-Server-style members are resolved here by name, ignoring case:
                        // ParameterType.DateTime parses to SqlDbType.DateTime, and Xml parses to
                        // SqlDbType.Xml. A name that SqlDbType lacks makes Enum.Parse throw
                        // ArgumentException.
                        return (SqlDbType)Enum.Parse(typeof(SqlDbType), _Type.ToString(), true);
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public int Size { get { return _Size; } set { _Size = value; } }


        /// <summary>
        /// 
        /// </summary>
        public SPParameter() { }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="Value"></param>
        /// <param name="Direction"></param>
        public SPParameter(string Name, ParameterType Type, object Value, ParameterDirection Direction)
        {
            // This overload leaves Size at 0, ArrayBindSize at null and CollectionType at None.
            this.Name = Name;
            this.Type = Type;
            this.Value = Value;
            this.Direction = Direction;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="Value"></param>
        /// <param name="Direction"></param>
        /// <param name="Size"></param>
        public SPParameter(string Name, ParameterType Type, object Value, ParameterDirection Direction, int Size)
        {
            this.Name = Name;
            this.Type = Type;
            this.Value = Value;
            this.Direction = Direction;
            // Does the same as the four-argument overload plus Size; ArrayBindSize and
            // CollectionType still keep their defaults.
            this.Size = Size;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool isNull()
        {
            // Returns false whatever Value holds, including null.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string[] ConvertToStringArray(object param)
        {
            // param is expected to be an OracleString[]. With any other type, the as-cast yields
            // null and the Length read below throws NullReferenceException.
            OracleString[] os = param as OracleString[];
            // The result keeps the input's order and length, so result[i] is the text of os[i]; an
            // empty input gives an empty array.
            string[] result = new string[os.Length];
            for (int i = 0; i < os.Length; i++)
                result[i] = os[i].Value.ToString();
            return result;
        }

    }

    /// <summary>
    /// 
    /// </summary>
    public enum DataBaseType
    {
        Oracle = 0,
        SQL = 1

    }
    /// <summary>
    /// 
    /// </summary>
    public enum ParameterCollectionType
    {
        /// <summary>
        /// None is 0, the default value of the backing field, so a new SPParameter binds as a
        /// scalar until CollectionType is set.
        /// </summary>
        None = 0,

        /// <summary>
    /// 
    /// </summary>
        PLSQLAssociativeArray = 1
    }
    /// <summary>
    /// 
    /// </summary>
    public enum ParameterType
    {
        /// <summary>
        /// Members 0 to 25 carry Oracle-style names, 26 to 51 SQL-Server-style names, and 52 to 54
        /// the older names. Besides the fixed integer values, the member names matter, because the
        /// fallback branches of ODbType and SDbType parse each member's ToString text.
        /// </summary>
        BFile = 0,
        Blob = 1,
        Byte = 2,
        Char = 3,
        Clob = 4,
        Date = 5,
        Decimal = 6,
        Double = 7,
        Int16 = 8,
        Int32 = 9,
        Int64 = 10,
        IntervalDS = 11,
        IntervalYM = 12,
        Long = 13,
        LongRaw = 14,
        NChar = 15,
        NClob = 16,
        NVarchar2 = 17,
        Raw = 18,
        RefCursor = 19,
        Single = 20,
        TimeStamp = 21,
        TimeStampLTZ = 22,
        TimeStampTZ = 23,
        Varchar2 = 24,
        XMLType = 25,
        BigInt = 26,
        Binary = 27,
        Bit = 28,
        DateTime = 29,
        DateTime2 = 30,
        DateTimeOffset = 31,
        Float = 32,
        Image = 33,
        Int = 34,
        Money = 35,
        NText = 36,
        NVarChar = 37,
        Real = 38,
        SmallDateTime = 39,
        SmallInt = 40,
        SmallMoney = 41,
        Structured = 42,
        Text = 43,
        Time = 44,
        TinyInt = 45,
        Udt = 46,
        UniqueIdentifier = 47,
        VarBinary = 48,
        VarChar = 49,
        Variant = 50,
        Xml = 51,
        // Names of the older version that 007 R2D2 uses, mapped in ODbType/SDbType.
        otNumber = 52,
        /// <summary>
        /// Maps to Varchar2 for Oracle and to VarChar for SQL Server.
        /// </summary>
        otString = 53,
        /// <summary>
        /// Handled only in ODbType, where it becomes RefCursor; SDbType has no case for it, so
        /// there it falls through to the name lookup.
        /// </summary>
        otCursorRet = 54
    }
}
