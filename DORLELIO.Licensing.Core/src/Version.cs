using System;
using System.Globalization;
using AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// Represents a four-part version number (Major.Minor.Build.Revision) and provides parsing, comparison, and conversion functionality for version values.
    /// </summary>
    /// <remarks>Version objects can be used to compare software versions, determine
    /// compatibility, or manage version resources. Comparison operators and methods are provided to facilitate version
    /// checks. Parsing methods support input strings in the format 'Major.Minor.Build.Revision', with optional support
    /// for wildcards to specify minimum or maximum boundaries. A wildcard or a missing part sets that part and all
    /// following parts to the boundary. For example, '1.2.*' can be interpreted as a range from
    /// '1.2.0.0' to '1.2.9999.9999'. This type is suitable for scenarios such as software update checks, dependency
    /// resolution, and licensing.</remarks>
    public struct Version : ICloneable, IComparable, IComparable<Version>, IEquatable<Version>, IConvertible
    {
        /// <summary>
        /// No range check is made: any int, including negatives or values above MAXVERSION, is
        /// stored as given.
        /// </summary>
        public Version(int major, int minor, int build, int revision)
        {
            this.major = major;
            this.minor = minor;
            this.build = build;
            this.revision = revision;
        }


        /// <summary>
        /// 主版本號
        /// </summary>
        public int Major
        {
            get
            {
                return this.major;
            }
            // Version is a mutable struct. Setting a property on a copy, such as an element read
            // out of a collection or a value returned by a property, leaves the original
            // unchanged.
            set
            {
                this.major = value;
            }
        }

        /// <summary>
        /// 次版本號
        /// </summary>
        public int Minor
        {
            get
            {
                return this.minor;
            }
            set
            {
                this.minor = value;
            }
        }

        /// <summary>
        /// 內部版本號
        /// </summary>
        public int Build
        {
            get
            {
                return this.build;
            }
            set
            {
                this.build = value;
            }
        }

        /// <summary>
        /// 修訂版本號
        /// </summary>
        public int Revision
        {
            get
            {
                return this.revision;
            }
            set
            {
                this.revision = value;
            }
        }

        /// <summary>
        /// 解析版本號字串為 Version 物件（主版本號.次版本號.內部版本號.修訂版本號）- 表示最小版本號
        /// </summary>
        /// <param name="value">要解析的版本字串，格式為「主版本號.次版本號.內部版本號.修訂版本號」</param>
        /// <returns>解析後的 Version 物件</returns>
        /// <exception cref="ArgumentException">當版本號格式不正確時拋出</exception>
        /// <example>
        /// 範例用法：
        /// <code>
        /// Version version1 = Version.ParseToMinVersion("1.2.3.4");  // 正確 - 得到 Version(1, 2, 3, 4)
        /// Version version2 = Version.ParseToMinVersion("5.6.*.7");  // 正確 - 通配符及其後各部分取最小值，得到 5.6.0.0
        /// Version version3 = Version.ParseToMinVersion("8.9");      // 正確 - 省略的部分取最小值，得到 8.9.0.0
        /// Version version4 = Version.ParseToMinVersion("12.*");     // 正確 - 表示最小值為 12.0.0.0
        /// </code>
        /// </example>
        public static Version ParseToMinVersion(string value)
        {
            int major = MINVERSION;
            int minor = MINVERSION;
            int build = MINVERSION;
            int revision = MINVERSION;
            // The wildcard text comes from the string table, not from the WILDCARD constant. A
            // part counts as a wildcard only if it equals this text exactly; a part that merely
            // contains it goes to int.TryParse and fails.
            string wildcard = StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(308);
            // RemoveEmptyEntries drops empty segments, so doubled, leading or trailing separators
            // do not shift the parts. An empty string yields no parts and becomes the all-minimum
            // version. A null value makes Split throw a NullReferenceException, not an
            // ArgumentException.
            string[] parts = value.Split(new string[]
            {
                StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(1706)
            }, StringSplitOptions.RemoveEmptyEntries);
            // Padding the missing trailing parts with the wildcard lets one early-return path
            // handle both "8.9" and "8.9.*". Parts beyond the fourth are never read, so extra
            // parts are ignored rather than rejected.
            if (parts.Length < 4)
            {
                int count = parts.Length;
                Array.Resize<string>(ref parts, 4);
                for (int i = count; i < parts.Length; i++)
                {
                    parts[i] = wildcard;
                }
            }

            if (parts[0] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            // int.TryParse with the default style accepts surrounding whitespace and a leading
            // sign. It does not clamp to MINVERSION..MAXVERSION, so "-3" or "12345" is kept as
            // given. Text outside the int range fails and raises ArgumentException.
            if (!int.TryParse(parts[0], out major))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5336));
            }

            if (parts[1] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[1], out minor))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5400));
            }

            if (parts[2] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[2], out build))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5464));
            }

            if (parts[3] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[3], out revision))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5528));
            }

            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// 嘗試將字串解析為最小版本號（替換通配符為最小值）
        /// </summary>
        /// <param name="value">要解析的版本字串</param>
        /// <param name="version">解析成功時輸出的版本號物件（通配符替換為最小值）</param>
        /// <returns>解析成功返回 true，否則返回 false</returns>
        /// <example>
        /// 範例用法：
        /// <code>
        /// if (Version.TryParseToMinVersion("1.2.*.4", out Version version))
        /// {
        ///     Console.WriteLine(version); // 輸出 "1.2.0.0"（*及其後各部分替換為0）
        /// }
        /// </code>
        /// </example>
        public static bool TryParseToMinVersion(string value, out Version version)
        {
            bool result;
            try
            {
                version = Version.ParseToMinVersion(value);
                result = true;
            }
            catch
            {
                version = new Version(0, 0, 0, 0);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 解析版本號字串為 Version 物件，並將通配符替換為最大值（主版本號.次版本號.內部版本號.修訂版本號）- 表示最大版本號
        /// </summary>
        /// <param name="value">要解析的版本字串，格式為「主版本號.次版本號.內部版本號.修訂版本號」，其中數字部分可為*或省略</param>
        /// <returns>解析後的 Version 物件，其中通配符被替換為最大值（9999）</returns>
        /// <exception cref="ArgumentException">當版本號格式不正確時拋出</exception>
        /// <example>
        /// 範例用法：
        /// <code>
        /// Version v1 = Version.ParseToMaxVersion("1.2.3.4");  // 正確 - 結果為 1.2.3.4
        /// Version v2 = Version.ParseToMaxVersion("5.6.*.7");  // 正確 - 結果為 5.6.9999.9999
        /// Version v3 = Version.ParseToMaxVersion("8.9");      // 正確 - 結果為 8.9.9999.9999
        /// Version v4 = Version.ParseToMaxVersion("11.12.*");  // 正確 - 結果為 11.12.9999.9999
        /// </code>
        /// </example>
        public static Version ParseToMaxVersion(string value)
        {
            int major = MAXVERSION;
            int minor = MAXVERSION;
            int build = MAXVERSION;
            int revision = MAXVERSION;
            string wildcard = StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(308);
            string[] parts = value.Split(new string[]
            {
                StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(1706)
            }, StringSplitOptions.RemoveEmptyEntries);
            // Missing trailing parts become wildcards, so "8.9" reads as "8.9.*" and yields
            // 8.9.9999.9999. An empty string yields 9999.9999.9999.9999. Parts beyond the fourth
            // are ignored.
            if (parts.Length < 4)
            {
                int count = parts.Length;
                Array.Resize<string>(ref parts, 4);
                for (int i = count; i < parts.Length; i++)
                {
                    parts[i] = wildcard;
                }
            }

            // Each wildcard check must run before the TryParse of the same part. Returning here
            // leaves this part and every later part at MAXVERSION. So "5.6.*.7" gives
            // 5.6.9999.9999 and the trailing 7 is never read.
            if (parts[0] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            // Parsed parts are not clamped to MAXVERSION, so a part such as 12345 produces a
            // version above the wildcard bound.
            if (!int.TryParse(parts[0], out major))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5598));
            }

            if (parts[1] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[1], out minor))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5662));
            }

            if (parts[2] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[2], out build))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5464));
            }

            if (parts[3] == wildcard)
            {
                return new Version(major, minor, build, revision);
            }
            if (!int.TryParse(parts[3], out revision))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5726));
            }

            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// 嘗試將字串解析為最大版本號（替換通配符為最大值）
        /// </summary>
        /// <param name="value">要解析的版本字串</param>
        /// <param name="version">解析成功時輸出的版本號物件（通配符替換為最大值）</param>
        /// <returns>解析成功返回 true，否則返回 false</returns>
        /// <example>
        /// 範例用法：
        /// <code>
        /// if (Version.TryParseToMaxVersion("1.2.*.4", out Version version))
        /// {
        ///     Console.WriteLine(version); // 輸出 "1.2.9999.9999"（*及其後各部分替換為9999）
        /// }
        /// </code>
        /// </example>
        public static bool TryParseToMaxVersion(string value, out Version version)
        {
            // On failure the out value is 9999.9999.9999.9999, which equals the result of parsing
            // a lone wildcard. Only the return value tells success from failure.
            bool result;
            try
            {
                version = Version.ParseToMaxVersion(value);
                result = true;
            }
            catch
            {
                version = new Version(9999, 9999, 9999, 9999);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 建立版本號副本
        /// </summary>
        /// <returns>版本號副本</returns>
        /// <remarks>
        /// 此方法用於建立一個新的版本號物件，該物件包含與原始物件相同的值。
        /// 修改返回的副本不會影響原始物件。
        /// </remarks>
        public object Clone()
        {
            // Plain assignment already copies a struct. Clone only returns such a copy boxed as
            // object.
            return new Version(Major, Minor, Build, Revision);
        }

        /// <summary>
        /// 比較當前版本號與另一個版本號的大小
        /// </summary>
        /// <param name="value">要比較的對象</param>
        /// <returns>比較結果：小於0表示當前版本較小，0表示相等，大於0表示當前版本較大</returns>
        public int CompareTo(object value)
        {
            // Null sorts before every version, as IComparable requires. A boxed value of any other
            // type, including System.Version with the same numbers, throws ArgumentException
            // instead of comparing.
            if (value == null)
            {
                return 1;
            }
            if (!(value is Version))
            {
                throw new ArgumentException(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5796));
            }
            Version version = (Version)value;
            if (Major != version.Major)
            {
                if (Major > version.Major)
                {
                    return 1;
                }
                return -1;
            }
            if (Minor != version.Minor)
            {
                if (Minor > version.Minor)
                {
                    return 1;
                }
                return -1;
            }
            if (Build != version.Build)
            {
                if (Build > version.Build)
                {
                    return 1;
                }
                return -1;
            }
            if (Revision != version.Revision)
            {
                if (Revision > version.Revision)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 與另一個版本號比較大小
        /// </summary>
        /// <param name="otherVersion">要比較的版本號</param>
        /// <returns>比較結果：-1（小於）、0（等於）、1（大於）</returns>
        public int CompareTo(Version otherVersion)
        {
            // Same ordering and the same -1/0/1 results as CompareTo(object). A struct argument
            // cannot be null, so there is no null case.
            if (Major != otherVersion.Major)
            {
                if (Major > otherVersion.Major)
                {
                    return 1;
                }
                return -1;
            }
            if (Minor != otherVersion.Minor)
            {
                if (Minor > otherVersion.Minor)
                {
                    return 1;
                }
                return -1;
            }
            if (Build != otherVersion.Build)
            {
                if (Build > otherVersion.Build)
                {
                    return 1;
                }
                return -1;
            }
            if (Revision == otherVersion.Revision)
            {
                return 0;
            }
            if (Revision > otherVersion.Revision)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// 判斷當前版本號是否等於指定的對象
        /// </summary>
        /// <param name="value">要比較的對象</param>
        /// <returns>如果版本號相等返回 true，否則返回 false</returns>
        /// <remarks>
        /// 此方法用於比較兩個版本號是否相等。當給定的對象為 Version 類型且各個版本號對應的值相等時，返回 true。
        /// 通常用於版本號的比較操作，例如在版本控制系統中判斷兩個版本是否相同。
        /// </remarks>
        public override bool Equals(object value)
        {
            // The exact runtime type must match. Any other boxed object with the same four numbers
            // compares unequal.
            if (value == null || value.GetType() != typeof(Version))
            {
                return false;
            }
            Version version = (Version)value;
            if (Major != version.Major || Minor != version.Minor)
            {
                return false;
            }
            if (Build != version.Build)
            {
                return false;
            }
            return Revision == version.Revision;
        }

        /// <summary>
        /// 判斷當前版本號是否與另一個版本號相等
        /// </summary>
        /// <param name="otherVersion">要比較的版本號</param>
        /// <returns>如果版本號相等則返回true，否則返回false</returns>
        public bool Equals(Version otherVersion)
        {
            if (Major != otherVersion.Major)
            {
                return false;
            }
            if (Minor != otherVersion.Minor)
            {
                return false;
            }
            if (Build != otherVersion.Build)
            {
                return false;
            }
            return Revision == otherVersion.Revision;
        }

        /// <summary>
        /// 返回表示當前版本號的字符串，公認International默認格式（主版本號.次版本號.內部版本號.修訂版本號）
        /// </summary>
        /// <returns>版本號字符串</returns>
        public override string ToString()
        {
            return this.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 獲取版本號的哈希碼
        /// </summary>
        /// <returns>哈希碼整數</returns>
        public override int GetHashCode()
        {
            // Equal versions always produce equal hash codes, which Equals and dictionary lookups
            // rely on.
            return this.major ^ this.minor ^ this.build ^ this.revision;
        }

        /// <summary>
        /// 獲取當前實例的類型代碼
        /// </summary>
        /// <returns>返回 TypeCode.Object，表示該類型被 TypeCode 枚舉歸類為複合類型</returns>
        public TypeCode GetTypeCode()
        {
            // TypeCode.Object reports that this is not one of the primitive types that
            // IConvertible covers directly.
            return TypeCode.Object;
        }

        /// <summary>
        /// 轉換為布爾值 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為布爾值</exception>
        public bool ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為字符 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為字符</exception>
        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為有符號字節 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為有符號字節</exception>
        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為無符號字節 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為無符號字節</exception>
        public byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為短整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為短整型</exception>
        public short ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為無符號短整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為無符號短整型</exception>
        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為32位整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為32位整型</exception>
        public int ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為32位無符號整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為32位無符號整型</exception>
        public uint ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為64位整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為64位整型</exception>
        public long ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為64位無符號整型 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為64位無符號整型</exception>
        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為單精度浮點數 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為單精度浮點數</exception>
        public float ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為雙精度浮點數 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為雙精度浮點數</exception>
        public double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為十進制數 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為十進制數</exception>
        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 轉換為日期時間 - 不支持轉換
        /// </summary>
        /// <param name="provider">格式提供器</param>
        /// <exception cref="InvalidCastException">總是拋出，因為版本號不能轉換為日期時間</exception>
        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// 將當前Version對象轉換為字符串表示形式（主版本號.次版本號.內部版本號.修訂版本號）
        /// </summary>
        /// <param name="provider">格式提供程序（參見說明）</param>
        /// <returns>返回格式為「Major.Minor.Build.Revision」的版本號字符串</returns>
        /// <example>
        /// <code>
        /// var version = new Version(1, 2, 3, 4);
        /// string versionString = version.ToString(provider); // 返回 "1.2.3.4"
        /// </code>
        /// </example>
        public string ToString(IFormatProvider provider)
        {
            return string.Format(StringTable.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(5858), new object[]
            {
                this.major, this.minor, this.revision, this.build
            });
        }

        /// <summary>
        /// 將當前版本信息轉換為特性指定類型的等效對象
        /// </summary>
        /// <param name="conversionType">要轉換為的類型</param>
        /// <param name="provider">格式提供程序</param>
        /// <returns>指定類型類似於當前實現，它只支持字符串類型的轉換</returns>
        /// <exception cref="InvalidCastException">當指定的轉換類型不受支援時拋出。當前實現僅支持字串類型的轉換</exception>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // Only string is supported. Asking for Version itself or for object still throws
            // InvalidCastException.
            if (conversionType == typeof(string))
            {
                return this.ToString(provider);
            }
            throw new InvalidCastException();
        }

        /// <summary>
        /// 比較兩個Version對象，判斷左側版本號是否大於右側版本號
        /// </summary>
        /// <param name="left">左側的Version對象</param>
        /// <param name="right">右側的Version對象</param>
        /// <returns>如果左側版本號大於右側則返回true，否則返回false</returns>
        public static bool operator >(Version left, Version right)
        {
            // Same part order as CompareTo, so a > b holds exactly when a.CompareTo(b) returns 1.
            if (left.Major != right.Major)
            {
                return left.Major > right.Major;
            }
            if (left.Minor != right.Minor)
            {
                return left.Minor > right.Minor;
            }
            if (left.Build != right.Build)
            {
                return left.Build > right.Build;
            }
            return left.Revision > right.Revision;
        }

        /// <summary>
        /// 比較兩個版本號對象，判斷左側版本號是否小於右側版本號
        /// </summary>
        /// <param name="left">左側的版本號對象</param>
        /// <param name="right">右側的版本號對象</param>
        /// <returns>如果左側版本號小於右側则返回true，否則返回false</returns>
        public static bool operator <(Version left, Version right)
        {
            if (left.Major != right.Major)
            {
                return left.Major < right.Major;
            }
            if (left.Minor != right.Minor)
            {
                return left.Minor < right.Minor;
            }
            if (left.Build != right.Build)
            {
                return left.Build < right.Build;
            }
            return left.Revision < right.Revision;
        }

        /// <summary>
        /// 判斷兩個Version對象是否相等
        /// </summary>
        /// <param name="left">左側的Version對象</param>
        /// <param name="right">右側的Version對象</param>
        /// <returns>如果兩個版本號的Major和Minor、Build、Revision都相等返回true，否則返回false</returns>
        public static bool operator ==(Version left, Version right)
        {
            if (left.Major != right.Major)
            {
                return false;
            }
            if (left.Minor != right.Minor)
            {
                return false;
            }
            if (left.Build != right.Build)
            {
                return false;
            }
            return left.Revision == right.Revision;
        }

        /// <summary>
        /// 判斷兩個Version對象是否不相等
        /// </summary>
        /// <param name="left">左側的Version對象</param>
        /// <param name="right">右側的Version對象</param>
        /// <returns>如果左側和右側的版本號不相等時返回true，否則返回false</returns>
        public static bool operator !=(Version left, Version right)
        {
            if (left.Major != right.Major)
            {
                return true;
            }
            if (left.Minor != right.Minor)
            {
                return true;
            }
            if (left.Build != right.Build)
            {
                return true;
            }
            return left.Revision != right.Revision;
        }

        /// <summary>
        /// 判断左侧版本号是否大于或等于右侧版本号
        /// </summary>
        /// <param name="left">左侧的版本号对象</param>
        /// <param name="right">右侧的版本号对象</param>
        /// <returns>如果左侧版本号大于或等于右侧版本号则返回true，否则返回false</returns>
        public static bool operator >=(Version left, Version right)
        {
            // Built from == and >, so it agrees with CompareTo returning 0 or 1. Changing either
            // operator changes this one too.
            return left == right || left > right;
        }

        /// <summary>
        /// 判断左侧版本号是否小于或等于右侧版本号
        /// </summary>
        /// <param name="left">左侧的版本号对象</param>
        /// <param name="right">右侧的版本号对象</param>
        /// <returns>如果左侧版本号小于或等于右侧版本号则返回true，否则返回false</returns>
        public static bool operator <=(Version left, Version right)
        {
            return left == right || left < right;
        }

        private int major;
        private int minor;
        private int build;
        private int revision;

        /// <summary>
        /// MINVERSION and MAXVERSION are the values that wildcard and missing parts take in the
        /// parse methods. They do not restrict the values that are parsed, constructed or set.
        /// </summary>
        public const int MINVERSION = 0;

        public const int MAXVERSION = 9999;

        public const string WILDCARD = "*";
    }
}
