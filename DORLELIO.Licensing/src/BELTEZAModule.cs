using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Describes one licensed module: its name, the range of versions from MinVersion to
    /// MaxVersion, and whether it runs as a demo. The properties are set only by the constructors.
    /// The order of min and max is never compared here.
    /// </summary>
    public class BELTEZAModule
    {
        /// <summary>
        /// Gets the product name.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName { get; private set; }

        /// <summary>
        /// Gets the BELTEZA minimum version of the module.
        /// </summary>
        /// <value>The min version.</value>
        public Version MinVersion { get; private set; }

        /// <summary>
        /// Gets the BELTEZA maximum version of the module.
        /// </summary>
        /// <value>The max version.</value>
        public Version MaxVersion { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this module is in demo mode.
        /// </summary>
        /// <value><c>true</c> if this instance is demo; otherwise, <c>false</c>.</value>
        public bool IsDemo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="minVersionInput">The min version's input string.</param>
        /// <param name="maxVersionInput">The max version's input string.</param>
        /// <param name="isDemo">if set to <c>true</c> [is demo].</param>
        /// <exception cref="ArgumentException">
        /// minVersion
        /// or
        /// maxVersion
        /// </exception>
        private BELTEZAModule(string minVersionInput, string maxVersionInput, bool isDemo)
        {
            // Null or empty input throws. The default "*" is not empty, so it expands to the
            // widest bound.
            if (string.IsNullOrEmpty(minVersionInput))
                throw new ArgumentException("minVersion");
            Version minVersion;
            Version.TryParseToMinVersion(minVersionInput, out minVersion);
            MinVersion = minVersion;

            if (string.IsNullOrEmpty(maxVersionInput))
                throw new ArgumentException("maxVersion");
            Version maxVersion;
            // Input that cannot be parsed leaves 9999.9999.9999.9999, the same value "*" gives.
            Version.TryParseToMaxVersion(maxVersionInput, out maxVersion);
            MaxVersion = maxVersion;

            IsDemo = isDemo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="minVersion">The minimum version.</param>
        /// <param name="maxVersion">The maximum version.</param>
        /// <param name="isDemo">if set to <c>true</c> [is Demo].</param>
        private BELTEZAModule(Version minVersion, Version maxVersion, bool isDemo)
        {
            MinVersion = minVersion;
            MaxVersion = maxVersion;
            IsDemo = isDemo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        private BELTEZAModule()
        {
            ModuleName = string.Empty;
            IsDemo = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="moduleName">The product's name based on the assmebly']s namespace.</param>
        /// <param name="minVersionInput">The min version's input string.</param>
        /// <param name="maxVersionInput">The max version's input string.</param>
        /// <param name="isDemo">if set to <c>true</c> [is Demo].</param>
        /// <exception cref="ArgumentException">
        /// module
        /// or
        /// minVersion
        /// or
        /// maxVersion
        /// </exception>
        public BELTEZAModule(string moduleName, bool isDemo, string minVersionInput = "*", string maxVersionInput = "*") : this(minVersionInput, maxVersionInput, isDemo)
        {
            // The chained constructor runs first, so a bad version string throws before the module
            // name is checked.
            if (string.IsNullOrEmpty(moduleName))
                throw new ArgumentException("module");
            ModuleName = moduleName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="type">The License product's type. Namespace is taken</param>
        /// <param name="minVersionInput">The min version's input string.</param>
        /// <param name="maxVersionInput">The max version's input string.</param>
        /// <param name="isDemo">if set to <c>true</c> [is Demo].</param>
        /// <exception cref="ArgumentException">type</exception>
        public BELTEZAModule(Type type, bool isDemo, string minVersionInput = "*", string maxVersionInput = "*") : this(minVersionInput, maxVersionInput, isDemo)
        {
            if (type == null)
                throw new ArgumentException("type");
            // Type.Namespace is null for a type in the global namespace, so ModuleName can be null
            // on this path.
            ModuleName = type.Namespace;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="moduleName">The product's name based on the assmebly']s namespace.</param>
        /// <param name="minVersion">The min version.</param>
        /// <param name="maxVersion">The max version.</param>
        /// <param name="isDemo">if set to <c>true</c> [is Demo].</param>
        /// <exception cref="ArgumentException">
        /// module
        /// </exception>
        public BELTEZAModule(string moduleName, bool isDemo, Version minVersion, Version maxVersion) : this(minVersion, maxVersion, isDemo)
        {
            if (string.IsNullOrEmpty(moduleName))
                throw new ArgumentException("module");
            ModuleName = moduleName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BELTEZAModule"/> class.
        /// </summary>
        /// <param name="type">The License product's type. Namespace is taken</param>
        /// <param name="minVersion">The minimum version.</param>
        /// <param name="maxVersion">The maximum version.</param>
        /// <param name="isDemo">if set to <c>true</c> [is Demo].</param>
        /// <exception cref="ArgumentException">type</exception>
        public BELTEZAModule(Type type, bool isDemo, Version minVersion, Version maxVersion) : this(minVersion, maxVersion, isDemo)
        {
            if (type == null)
                throw new ArgumentException("type");
            ModuleName = type.Namespace;
        }

        /// <summary>
        /// Gets an empty BELTEZA module.
        /// </summary>
        /// <returns></returns>
        public static BELTEZAModule GetEmptyModule()
        {
            return new BELTEZAModule();
        }
    }
}
