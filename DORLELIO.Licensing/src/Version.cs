using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// A mutable four-part version. Parts compare from major down to revision. A wildcard expands
    /// to MINVERSION or MAXVERSION depending on which bound is being parsed.
    /// </summary>
    public struct Version : ICloneable, IComparable, IComparable<Version>, IEquatable<Version>, IConvertible
    {
        public const Int32 MINVERSION = 0;
        /// <summary>
        /// An explicit part can exceed this value. "10000" parses as greater than a wildcard
        /// maximum.
        /// </summary>
        public const Int32 MAXVERSION = 9999;
        public const String WILDCARD = "*";

        private int _major;
        private int _minor;
        private int _build;
        private int _revision;

        /// <summary>
        /// Initializes a new instance of the <see cref="Version"/> struct.
        /// </summary>
        /// <param name="major">The major.</param>
        /// <param name="minor">The minor.</param>
        /// <param name="build">The build.</param>
        /// <param name="revision">The revision.</param>
        public Version(int major, int minor, int build, int revision)
        {
            _major = major;
            _minor = minor;
            _build = build;
            _revision = revision;
        }

        /// <summary>
        /// Gets or sets the major.
        /// </summary>
        /// <value>
        /// The major.
        /// </value>
        public int Major { get => _major; set => _major = value; }

        /// <summary>
        /// Gets or sets the minor.
        /// </summary>
        /// <value>
        /// The minor.
        /// </value>
        public int Minor { get => _minor; set => _minor = value; }

        /// <summary>
        /// Gets or sets the build.
        /// </summary>
        /// <value>
        /// The build.
        /// </value>
        public int Build { get => _build; set => _build = value; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        /// <value>
        /// The revision.
        /// </value>
        public int Revision { get => _revision; set => _revision = value; }

        /// <summary>
        /// Parses to minimum version.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">
        /// minVersion: cannot parse major
        /// or
        /// minVersion: cannot parse minor
        /// or
        /// minVersion: cannot parse build
        /// or
        /// minVersion: cannot parse revision
        /// </exception>
        public static Version ParseToMinVersion(string value)
        {
            int major;
            int minor;
            int build;
            int revision;

            // Empty segments are removed. "1..2.*" reads as "1.2.*". Null input throws
            // NullReferenceException, which is not an ArgumentException.
            var versions = value.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // Missing parts become null, and null fails to parse. "2.5" therefore throws at build,
            // while "2.5.*" gives 2.5.0.0. Parts beyond the fourth are ignored.
            if (versions.Length < 4)
                Array.Resize(ref versions, 4);

            // A "*" sets this part and every later one to 0 and ends parsing. "1.*.7" gives
            // 1.0.0.0.
            if (versions[0] == "*")
            {
                major = MINVERSION;
                minor = MINVERSION;
                build = MINVERSION;
                revision = MINVERSION;
            }
            else
            {
                // int.TryParse accepts a sign and surrounding whitespace, so "-1" parses.
                if (!int.TryParse(versions[0], out major))
                    throw new ArgumentException("minVersion: cannot parse major");

                if (versions[1] == "*")
                {
                    minor = MINVERSION;
                    build = MINVERSION;
                    revision = MINVERSION;
                }
                else
                {
                    if (!int.TryParse(versions[1], out minor))
                        throw new ArgumentException("minVersion: cannot parse minor");

                    if (versions[2] == "*")
                    {
                        build = MINVERSION;
                        revision = MINVERSION;
                    }
                    else
                    {
                        if (!int.TryParse(versions[2], out build))
                            throw new ArgumentException("minVersion: cannot parse build");

                        if (versions[3] == "*")
                        {
                            revision = MINVERSION;
                        }
                        else
                        {
                            if (!int.TryParse(versions[3], out revision))
                                throw new ArgumentException("minVersion: cannot parse revision");
                        }
                    }
                }
            }
            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// Tries the parse to minimum version.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public static bool TryParseToMinVersion(string value, out Version version)
        {
            try
            {
                version = Version.ParseToMinVersion(value);
                return true;
            }
            catch
            {
                // On failure the result equals what "*" gives. Only the return value tells the two
                // apart.
                version = new Version(MINVERSION, MINVERSION, MINVERSION, MINVERSION);
                return false;
            }
        }

        /// <summary>
        /// Parses to maximum version.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">
        /// maxVersion: cannot parse major
        /// or
        /// maxVersion: cannot parse minor
        /// or
        /// maxVersion: cannot parse build
        /// or
        /// maxVersion: cannot parse revision
        /// </exception>
        public static Version ParseToMaxVersion(string value)
        {
            int major;
            int minor;
            int build;
            int revision;

            // Same rules as ParseToMinVersion, except wildcards fill with 9999. "2.*" gives
            // 2.9999.9999.9999, and "2.5" throws.
            var versions = value.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            if (versions.Length < 4)
                Array.Resize(ref versions, 4);

            if (versions[0] == "*")
            {
                major = MAXVERSION;
                minor = MAXVERSION;
                build = MAXVERSION;
                revision = MAXVERSION;
            }
            else
            {
                if (!int.TryParse(versions[0], out major))
                    throw new ArgumentException("maxVersion: cannot parse major");

                if (versions[1] == "*")
                {
                    minor = MAXVERSION;
                    build = MAXVERSION;
                    revision = MAXVERSION;
                }
                else
                {
                    if (!int.TryParse(versions[1], out minor))
                        throw new ArgumentException("maxVersion: cannot parse minor");

                    if (versions[2] == "*")
                    {
                        build = MAXVERSION;
                        revision = MAXVERSION;
                    }
                    else
                    {
                        if (!int.TryParse(versions[2], out build))
                            throw new ArgumentException("maxVersion: cannot parse build");

                        if (versions[3] == "*")
                        {
                            revision = MAXVERSION;
                        }
                        else
                        {
                            if (!int.TryParse(versions[3], out revision))
                                throw new ArgumentException("maxVersion: cannot parse revision");
                        }
                    }
                }
            }
            return new Version(major, minor, build, revision);
        }

        /// <summary>
        /// Tries the parse to maximum version.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public static bool TryParseToMaxVersion(string value, out Version version)
        {
            try
            {
                version = Version.ParseToMaxVersion(value);
                return true;
            }
            catch
            {
                // On failure the result equals what "*" gives.
                version = new Version(MAXVERSION, MAXVERSION, MAXVERSION, MAXVERSION);
                return false;
            }
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public object Clone()
        {
            // Returns a boxed copy. Plain assignment of this struct already copies it.
            return new Version(Major, Minor, Build, Revision);
        }

        /// <summary>
        /// Compares to instance of <see cref="Version"/>.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <para>-1 if the value is smaller</para>
        ///   <para>0 if both values are equal</para>
        ///   <para>+1 is value is bigger</para>
        /// </returns>
        /// <exception cref="System.ArgumentException">value must be type of Version</exception>
        public int CompareTo(object value)
        {
            // Null sorts before every version. A non-Version argument throws instead of returning
            // a value.
            if (value == null) return 1;
            if (!(value is Version)) throw new ArgumentException("value must be type of Version");
            var compareVersion = (Version)value;

            if (Major != compareVersion.Major)
            {
                if (Major > compareVersion.Major)
                    return 1;
                return -1;
            }

            if (Minor != compareVersion.Minor)
            {
                if (Minor > compareVersion.Minor)
                    return 1;
                return -1;
            }

            if (Build != compareVersion.Build)
            {
                if (Build > compareVersion.Build)
                    return 1;
                return -1;
            }

            if (Revision == compareVersion.Revision)
                return 0;

            if (Revision > compareVersion.Revision)
                return 1;

            return -1;
        }

        /// <summary>
        /// Same ordering as the object overload.
        /// </summary>
        public int CompareTo(Version otherVersion)
        {
            if (Major != otherVersion.Major)
            {
                if (Major > otherVersion.Major)
                    return 1;
                return -1;
            }

            if (Minor != otherVersion.Minor)
            {
                if (Minor > otherVersion.Minor)
                    return 1;
                return -1;
            }

            if (Build != otherVersion.Build)
            {
                if (Build > otherVersion.Build)
                    return 1;
                return -1;
            }

            if (Revision == otherVersion.Revision)
                return 0;

            if (Revision > otherVersion.Revision)
                return 1;

            return -1;
        }

        /// <summary>
        /// Returns a value indicating whether the given value is equals to the instance.
        /// </summary>
        /// <param name="value">The value to compare.</param>
        /// <returns>
        ///   <c>true</c> if the parameter is of type <see cref="Version"/> and if the given values are equal; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(Object value)
        {
            // Only an exact boxed Version can be equal. Other types give false.
            if (value == null || value.GetType() != typeof(Version))
                return false;

            Version v = (Version)value;

            return Major == v.Major && Minor == v.Minor && Build == v.Build && Revision == v.Revision;
        }

        /// <summary>
        /// Returns a value indicating whether the given version is equals to the instance.
        /// </summary>
        /// <param name="otherVersion">The other version.</param>
        /// <returns>
        ///   <c>true</c> if the parameter is equals; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(Version otherVersion)
        {
            return Major == otherVersion.Major && Minor == otherVersion.Minor && Build == otherVersion.Build && Revision == otherVersion.Revision;
        }

        /// <summary>
        /// Converts the instance to it's string representation using the invariant culture.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a value based on the instance.
        /// </summary>
        /// <returns></returns>
        public override Int32 GetHashCode()
        {
            return (_major ^ _minor ^ _build ^ _revision);
        }

        #region IConvertible

        /// <summary>
        /// Returns the <see cref="TypeCode"/> for this instance.
        /// </summary>
        /// <returns></returns>
        public TypeCode GetTypeCode()
        {
            // Reporting Object keeps Convert from treating this type as a primitive.
            return System.TypeCode.Object;
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public bool ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public char ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public sbyte ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public byte ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public short ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public ushort ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public int ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public uint ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public long ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public ulong ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public float ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public double ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public decimal ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Not implemented. This conversion value is not supported.
        /// </summary>
        /// <exception cref="System.InvalidCastException"></exception>
        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        /// <summary>
        /// Converts the instance of <see cref="Version"/> to its equvialent string representation using provided culture-specific formatting information.
        /// </summary>
        /// <param name="provider">An object that supplies culture-specific formatting information.</param>
        /// <returns></returns>
        public string ToString(IFormatProvider provider)
        {
            // Always four dot-separated parts. For non-negative parts, the text parses back to the
            // same value with either parser.
            return string.Format("{0}.{1}.{2}.{3}", _major, _minor, _build, _revision);
        }

        /// <summary>
        /// Converts the instance of <see cref="Version"/> to type <see cref="System.String"/> if conversionType is <see cref="System.String"/>.
        /// </summary>
        /// <param name="conversionType">The conversion type.</param>
        /// <param name="provider">An object that supplies culture-specific formatting information.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidCastException"></exception>
        public object ToType(Type conversionType, IFormatProvider provider)
        {
            // String is the only supported target type. Every other type throws.
            if (conversionType == typeof(string))
                return ToString(provider);

            throw new InvalidCastException();
        }
        #endregion

        #region Operators
        /// <summary>
        /// Determines wether a is greater than b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator >(Version a, Version b)
        {
            // Same ordering as CompareTo. The >= and <= operators are built from == and these
            // operators.
            if (a.Major != b.Major)
                return a.Major > b.Major;

            if (a.Minor != b.Minor)
                return a.Minor > b.Minor;

            if (a.Build != b.Build)
                return a.Build > b.Build;

            return a.Revision > b.Revision;
        }

        /// <summary>
        /// Determines wether a is less than b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator <(Version a, Version b)
        {
            if (a.Major != b.Major)
                return a.Major < b.Major;

            if (a.Minor != b.Minor)
                return a.Minor < b.Minor;

            if (a.Build != b.Build)
                return a.Build < b.Build;

            return a.Revision < b.Revision;
        }

        /// <summary>
        /// Determines wether a is equal to b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator ==(Version a, Version b)
        {
            return (a.Major == b.Major && a.Minor == b.Minor && a.Build == b.Build && a.Revision == b.Revision);
        }

        /// <summary>
        /// Determines wether a is not equal to b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator !=(Version a, Version b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Determines wether a is greater than or equal to b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator >=(Version a, Version b)
        {
            return (a == b || a > b);
        }

        /// <summary>
        /// Determines wether a is less than or equal to b.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns> The result of the operator. </returns>
        public static bool operator <=(Version a, Version b)
        {
            return (a == b || a < b);
        }
        #endregion
    }
}
