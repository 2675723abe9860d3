using System.ComponentModel;

namespace DORLELIO.Library.Settings
{
    /// <summary>
    /// Attribute for static settings classes and properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class SettingAttribute : Attribute
    {
        /// <summary>
        /// Set from the constructor's salt argument. It stays null when none is given, and the
        /// enum/object constructor never sets it.
        /// </summary>
        internal string? Salt;

        #region properties

        /// <summary>
        /// Gets the encryption option.
        /// </summary>
        public bool Encrypted { get; private set; }

        /// <summary>
        /// Gets the xml xml name.
        /// </summary>
        public string? XmlName { get; private set; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public string? DefaultValue { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public Type Type { get; private set; }

        /// <summary>
        /// Gets a value indicating whether <see cref="System.Xml.Serialization.XmlAttributeAttribute"/> should be used.
        /// </summary>
        public bool AsXmlAttribute { get; private set; }

        /// <summary>
        /// Gets or specifies the comment to store with a setting.
        /// </summary>
        public string? Comment { get; private set; }

        #endregion properties

        #region Ctor

        /// <summary>
        /// Every public constructor funnels through here. DefaultValue is assigned afterwards by
        /// the caller, so it stays null for the two class-level constructors.
        /// </summary>
        private SettingAttribute(Type type, bool encrypted, string? xmlName, string? salt = null, bool asXmlAttribute = false)
        {
            Type = type;
            Encrypted = encrypted;
            XmlName = xmlName;
            Salt = salt;
            AsXmlAttribute = asXmlAttribute;
        }

        /// <summary>
        /// Attribute for containing settings class
        /// </summary>
        public SettingAttribute() : this(typeof(SettingsBase), false, null, null)
        {
        }

        /// <summary>
        /// Attribute for containing settings class with type of base class
        /// </summary>
        /// <param name="xmlName">The xml <see cref="XmlName"/>.</param>
        /// <param name="type">The <see cref="Type"/>.</param>
        public SettingAttribute(string xmlName, Type type) : this(type, false, xmlName, null)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="char"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(char defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(char), encrypted, xmlName, salt, asXmlAttribute)
        {
            // The default is stored as an invariant-culture string so it reads the same on every
            // machine. A char becomes a one-character string.
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="byte"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(byte defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(byte), encrypted, xmlName, salt, asXmlAttribute)
        {
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="short"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(short defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(short), encrypted, xmlName, salt, asXmlAttribute)
        {
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="int"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(int defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(int), encrypted, xmlName, salt, asXmlAttribute)
        {
            // An int such as -5 becomes "-5". The invariant culture fixes the sign and the digits,
            // whatever the local settings are.
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="long"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(long defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(long), encrypted, xmlName, salt, asXmlAttribute)
        {
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="float"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(float defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(float), encrypted, xmlName, salt, asXmlAttribute)
        {
            // The invariant culture keeps the decimal point, so 1.5f gives "1.5" even where the
            // local separator is a comma. Anything reading DefaultValue back should parse with the
            // invariant culture.
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="double"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(double defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(double), encrypted, xmlName, salt, asXmlAttribute)
        {
            // Same invariant rule as float, so 0.25 is stored as "0.25".
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="bool"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(bool defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(bool), encrypted, xmlName, salt, asXmlAttribute)
        {
            // Booleans become "True" or "False".
            DefaultValue = TypeDescriptor.GetConverter(defaultValue.GetType()).ConvertToInvariantString(defaultValue);
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="defaultValue">The default value of <see cref="string"/> type</param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(string? defaultValue, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(string), encrypted, xmlName, salt, asXmlAttribute)
        {
            // Strings are kept exactly as given, including null, with no conversion.
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/>.
        /// </summary>
        /// <param name="year">Year of <see cref="DateTime"/></param>
        /// <param name="month">Month of <see cref="DateTime"/></param>
        /// <param name="day">Day of <see cref="DateTime"/></param>
        /// <param name="hour">Hour of <see cref="DateTime"/></param>
        /// <param name="minute">Minute of <see cref="DateTime"/></param>
        /// <param name="second">Second of <see cref="DateTime"/></param>
        /// <param name="encrypted">Specifies if value needs to be encrypted.</param>
        /// <param name="xmlName">Specifies the XML name.</param>
        /// <param name="salt">Specifies the salt to be used on encryption (Must be same as on writing!).</param>
        /// <param name="asXmlAttribute">A value indicating whether to store settings as XML attribute instead of XML element, these settings can only be stored on the root attribute.</param>
        public SettingAttribute(int year, int month, int day, int hour, int minute, int second, bool encrypted = false, string? xmlName = null, string? salt = null, bool asXmlAttribute = false) : this(typeof(DateTime), encrypted, xmlName, salt, asXmlAttribute)
        {
            // The DateTime is built when the attribute is read through reflection. An invalid
            // value such as month 13 therefore throws at that point, not at compile time.
            // Milliseconds are always zero.
            DefaultValue = TypeDescriptor.GetConverter(typeof(DateTime)).ConvertToInvariantString(new DateTime(year, month, day, hour, minute, second));
        }

        /// <summary>
        /// Initializes an instance of <see cref="SettingAttribute"/> with an enum default, or with the argument names
        /// other callers use (value/defaultValue/DefaultValue, isEncrypted, isPassword: stored encrypted).
        /// </summary>
        public SettingAttribute(object? value = null, bool isEncrypted = false, bool isPassword = false, bool mandatory = false, bool markForConfiguration = false, object? defaultValue = null, object? DefaultValue = null)
            : this(typeof(object), isEncrypted || isPassword, null)
        {
            // The first non-null of the three names wins: value, then defaultValue, then
            // DefaultValue. isPassword has the same effect as isEncrypted. A bare [Setting] binds
            // to the parameterless constructor because it needs no optional defaults. Literals of
            // the typed overloads above bind to those overloads. So this one is reached with
            // enums, other objects or these argument names.
            object? v = value ?? defaultValue ?? DefaultValue;
            // Type comes from the runtime type of the chosen value, so an enum default records the
            // enum type. With no value at all it stays object.
            Type = v?.GetType() ?? typeof(object);
            // The this. prefix is needed because the DefaultValue parameter hides the property.
            // Null stays null. An enum is stored by member name, so a member Red gives "Red".
            this.DefaultValue = v == null ? null : TypeDescriptor.GetConverter(v.GetType()).ConvertToInvariantString(v);
        }
        #endregion Ctor
    }
}
