/*
 * Stores settings objects as XML files by reflection and reads them back. Read resolves the path
 * under DefaultFolder, and inside a version directory when UseVersionDirectories is set. If the
 * current version lacks the file, Read copies it from the newest older version directory; with
 * still no file it falls back to defaults, and otherwise it hands the root element to Import.
 * Export and Import walk only public read-write properties marked with SettingAttribute, recursing
 * through WriteValue and ReadValue into nested objects, lists and dictionaries. Each public entry
 * point catches failures, logs them, raises ErrorOccurred and returns a failed SettingsResult
 * instead of throwing.
 */
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORLELIO.Library.Settings.Enums;
using DORLELIO.Library.Settings.Events;

namespace DORLELIO.Library.Settings
{
    /// <summary>
    /// Base of all settings classes: reads and writes the <see cref="SettingAttribute"/> properties as XML
    /// (a ConfigurationHeader, then one element per property), values marked as encrypted through <see cref="AESEncryption"/>.
    /// </summary>
    [Serializable]
    public abstract class SettingsBase
    {
        /// <summary>
        /// Gets or sets the folder that relative settings paths are resolved against.
        /// </summary>
        public static string DefaultFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Gets or sets a value indicating whether settings files lie in a directory per <see cref="ApplicationVersion"/>.
        /// </summary>
        public static bool UseVersionDirectories { get; set; }

        /// <summary>
        /// Gets or sets how many version directories are kept (0 keeps all).
        /// </summary>
        public static int VersionDirectoriesCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether reading a missing file writes the defaults to it.
        /// </summary>
        public static bool CreateFileIfNotExits { get; set; } = true;

        /// <summary>
        /// Gets the version of the running application, the name of its version directory.
        /// </summary>
        public static Version ApplicationVersion { get; } = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);

        /// <summary>
        /// Static events shared by every settings type: DefaultValueApplied fires per property that
        /// fell back, ErrorOccurred from Failed, and FileNotFound before Read builds the defaults.
        /// </summary>
        public static event EventHandler<DefaultValueAppliedEventArgs>? DefaultValueApplied;

        public static event EventHandler<ErrorOccurredEventArgs>? ErrorOccurred;

        public static event EventHandler<FileNotFoundEventArgs>? FileNotFound;

        /// <summary>
        /// Reads settings; a missing file gives the defaults (<see cref="ResultCode.DefaultValueApplied"/>), an unreadable one <see cref="ResultCode.Error"/>.
        /// </summary>
        public static SettingsResult<T> Read<T>(string path) where T : SettingsBase
        {
            return Read<T>(path, null);
        }

        /// <summary>
        /// Reads settings, handing the settings element to <paramref name="xmlPreprocessing"/> before its values are taken.
        /// </summary>
        public static SettingsResult<T> Read<T>(string path, Func<XElement, XElement>? xmlPreprocessing) where T : SettingsBase
        {
            try
            {
                string file = GetFullPath(path);
                // Migration is tried only when version directories are on and the current
                // version's file is missing, so File.Copy never overwrites an existing file here.
                if (UseVersionDirectories && !File.Exists(file))
                {
                    var migration = CheckMigration(file);
                    if (migration.Result == ResultCode.MigrationRequired)
                    {
                        // The current version directory may not exist yet and File.Copy needs it;
                        // once the copy is made, the code below loads it like any existing file.
                        Directory.CreateDirectory(migration.CurrentPath!);
                        File.Copy(Path.Combine(migration.MigrationSourcePath!, Path.GetFileName(file)), file);
                        Logging.LogInfo($"Settings {file} taken over from version {migration.MigrationSourceVersion}");
                    }
                }

                if (!File.Exists(file))
                {
                    Logging.LogWarn($"Settings file {file} not found, defaults are used");
                    FileNotFound?.Invoke(null, new FileNotFoundEventArgs(file));
                    T defaults = GetDefaults<T>(out Exception? exception);
                    // The defaults are written immediately so the next Read finds a file; the
                    // unresolved path is passed because Write resolves it itself.
                    if (CreateFileIfNotExits && defaults != null)
                    {
                        Write(defaults, path);
                    }
                    // DefaultValueApplied is returned even when GetDefaults failed; defaults is
                    // then null and exception holds the reason.
                    return new SettingsResult<T>(defaults, exception, ResultCode.DefaultValueApplied);
                }

                XElement element = XDocument.Load(file).Root!;
                // The hook receives the root element and may return a different one, e.g. with old
                // elements renamed before Import maps them.
                return Import<T>(xmlPreprocessing == null ? element : xmlPreprocessing(element));
            }
            catch (Exception ex)
            {
                return Failed<T>(ex);
            }
        }

        /// <summary>
        /// Reads settings into <paramref name="settings"/> (the defaults if none could be read).
        /// </summary>
        /// <returns>true if the file was read without falling back to defaults.</returns>
        public static bool Read<T>(out T settings, string? path = null) where T : SettingsBase
        {
            // Without a path, the file is named after the type's full name plus ".settings",
            // relative to DefaultFolder.
            var result = Read<T>(path ?? typeof(T).FullName + ".settings");
            // Returns false as well when some properties fell back to defaults, because the flag
            // that ReadObject adds makes the result differ from Success.
            settings = result.CurrentSettings ?? result.DefaultSettings;
            return result.Result == ResultCode.Success;
        }

        /// <summary>
        /// Writes <paramref name="settings"/> to <paramref name="path"/> (relative paths below <see cref="DefaultFolder"/>).
        /// </summary>
        public static SettingsResult<T> Write<T>(T settings, string path) where T : SettingsBase
        {
            try
            {
                string file = GetFullPath(path);
                string directory = Path.GetDirectoryName(file)!;
                // Checked before the directory is created: only the first write into a new
                // directory prunes old version directories.
                bool newDirectory = !Directory.Exists(directory);
                Directory.CreateDirectory(directory);
                new XDocument(Export(settings)).Save(file);
                if (newDirectory && UseVersionDirectories && VersionDirectoriesCount > 0)
                {
                    // Keeps VersionDirectoriesCount directories including the current one; e.g.
                    // count 3 with 1.2, 1.1 and 1.0 beside current 2.0 skips 1.2 and 1.1 and
                    // deletes 1.0.
                    foreach (var old in VersionDirectories(Path.GetDirectoryName(directory)!).Where(d => d.Version != ApplicationVersion).Skip(VersionDirectoriesCount - 1))
                    {
                        Directory.Delete(old.Path, true);
                    }
                }
                return new SettingsResult<T>(settings);
            }
            catch (Exception ex)
            {
                return Failed<T>(ex);
            }
        }

        /// <summary>
        /// Takes settings from an element made by <see cref="Export"/>.
        /// </summary>
        public static SettingsResult<T> Import<T>(XElement settings) where T : SettingsBase
        {
            try
            {
                // A missing header is accepted; a different ObjectType only logs a warning, and
                // the values are still read into T.
                string? objectType = settings.Element("ConfigurationHeader")?.Element("ObjectType")?.Value;
                if (objectType != null && objectType != typeof(T).FullName)
                {
                    Logging.LogWarn($"Settings of type {objectType} are read as {typeof(T).FullName}");
                }
                // ReadObject adds DefaultValueApplied to this code for properties it could not
                // take from the XML.
                var result = ResultCode.Success;
                var instance = (T)ReadObject(settings, typeof(T), ref result);
                return new SettingsResult<T>(instance, null, result);
            }
            catch (Exception ex)
            {
                return Failed<T>(ex);
            }
        }

        /// <summary>
        /// Gives the settings as XML: the ConfigurationHeader, then the setting values.
        /// </summary>
        public static XElement Export(SettingsBase settings)
        {
            Type type = settings.GetType();
            // The root element is named by XmlRootAttribute.ElementName when that is set and
            // non-empty, otherwise by the type name.
            var element = new XElement(Name(type.GetCustomAttribute<XmlRootAttribute>()?.ElementName) ?? type.Name,
                new XElement("ConfigurationHeader",
                    new XElement("SettingsVersion", typeof(SettingsBase).Assembly.GetName().Version),
                    new XElement("ObjectType", type.FullName),
                    new XElement("ObjectTypeVersion", type.Assembly.GetName().Version)));
            WriteProperties(element, settings);
            return element;
        }

        /// <summary>
        /// Creates settings with the default values of their <see cref="SettingAttribute"/>s.
        /// </summary>
        /// <returns>The defaults, or null with <paramref name="exception"/> set.</returns>
        public static T GetDefaults<T>(out Exception? exception) where T : SettingsBase
        {
            exception = null;
            try
            {
                return (T)CreateDefaults(typeof(T));
            }
            catch (Exception ex)
            {
                exception = ex;
                // A null return means failure; callers must check the returned value or the
                // exception.
                return null!;
            }
        }

        private static SettingsResult<T> Failed<T>(Exception exception) where T : SettingsBase
        {
            Logging.LogError(exception.Message, exception);
            ErrorOccurred?.Invoke(null, new ErrorOccurredEventArgs(exception));
            return new SettingsResult<T>(exception);
        }

        private static string GetFullPath(string path)
        {
            // Path.Combine keeps a rooted path as it is, so absolute paths bypass DefaultFolder
            // but still get the version directory inserted.
            string file = Path.Combine(DefaultFolder, path);
            return UseVersionDirectories
                ? Path.Combine(Path.GetDirectoryName(file)!, ApplicationVersion.ToString(), Path.GetFileName(file))
                : file;
        }

        private static IEnumerable<(Version Version, string Path)> VersionDirectories(string root)
        {
            // Only subfolders whose names parse as a Version count; others, such as "Backup", are
            // dropped, and the list comes newest first.
            return Directory.GetDirectories(root)
                .Select(d => (Version: Version.TryParse(Path.GetFileName(d), out var v) ? v : null, Path: d))
                .Where(d => d.Version != null)
                .OrderByDescending(d => d.Version)!;
        }

        /// <summary>
        /// Finds the newest older version directory holding the settings file missing in the current one.
        /// </summary>
        private static MigrationCheckResult CheckMigration(string file)
        {
            string currentPath = Path.GetDirectoryName(file)!;
            string root = Path.GetDirectoryName(currentPath)!;
            if (Directory.Exists(root))
            {
                foreach (var directory in VersionDirectories(root))
                {
                    // Because the list is newest first, the first older directory holding the file
                    // wins; directories newer than the current version are passed over.
                    if (directory.Version < ApplicationVersion && File.Exists(Path.Combine(directory.Path, Path.GetFileName(file))))
                    {
                        return new MigrationCheckResult(currentPath, ResultCode.MigrationRequired)
                        {
                            MigrationSourceVersion = directory.Version,
                            MigrationSourcePath = directory.Path,
                        };
                    }
                }
            }
            // With no source found, only the current path is returned, which Read treats as
            // nothing to migrate.
            return new MigrationCheckResult(currentPath);
        }

        private static IEnumerable<(PropertyInfo Property, SettingAttribute Attribute)> SettingProperties(Type type)
        {
            // Indexers and get-only or set-only properties are skipped even when marked;
            // attributes inherited from base declarations count.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Select(p => (Property: p, Attribute: p.GetCustomAttribute<SettingAttribute>(true)))
                .Where(p => p.Attribute != null);
        }

        private static string? Name(string? name) => string.IsNullOrEmpty(name) ? null : name;

        private static string XmlName(PropertyInfo property, SettingAttribute attribute)
        {
            // Precedence: the SettingAttribute's XmlName, then XmlElement, then XmlArray names,
            // then the property name; empty names are skipped.
            return Name(attribute.XmlName)
                ?? Name(property.GetCustomAttribute<XmlElementAttribute>()?.ElementName)
                ?? Name(property.GetCustomAttribute<XmlArrayAttribute>()?.ElementName)
                ?? property.Name;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // A type is written as text when it is an enum or its TypeConverter reads strings,
            // e.g. int, Guid, DateTime or string; Nullable<T> is judged by T.
            return type.IsEnum || TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string));
        }

        private static Type[] TypeArguments(Type type)
        {
            // Arrays give their element type; generic types give their arguments, e.g.
            // Dictionary<string, int> gives [string, int].
            return type.IsArray ? new[] { type.GetElementType()! } : type.GetGenericArguments();
        }

        private static object CreateDefaults(Type type)
        {
            // nonPublic true lets settings classes use a private parameterless constructor.
            object instance = Activator.CreateInstance(type, true)!;
            foreach (var (property, attribute) in SettingProperties(type))
            {
                ApplyDefault(instance, property, attribute);
            }
            return instance;
        }

        /// <summary>
        /// Sets the attribute's default value; a nested settings object gets its defaults, a missing collection an empty one.
        /// </summary>
        private static void ApplyDefault(object instance, PropertyInfo property, SettingAttribute attribute)
        {
            Type type = property.PropertyType;
            if (attribute.DefaultValue != null)
            {
                // The default text is converted like a stored value, but never decrypted, since no
                // attribute is passed.
                property.SetValue(instance, FromText(attribute.DefaultValue, type, null));
            }
            else if (!IsSimple(type) && !type.IsAbstract)
            {
                object? value = property.GetValue(instance);
                // A collection already created by the constructor or an initializer is kept as it
                // is.
                if (value is IEnumerable)
                {
                    return;
                }
                // Otherwise a collection type gets an empty instance, and any other complex type
                // is filled with its own defaults, using the runtime type of an existing value.
                property.SetValue(instance, typeof(IEnumerable).IsAssignableFrom(type) ? Activator.CreateInstance(type) : CreateDefaults(value?.GetType() ?? type));
            }
        }

        private static object? FromText(string text, Type type, SettingAttribute? attribute)
        {
            // Empty text is not decrypted, so an unset encrypted value reads as an empty string.
            if (attribute?.Encrypted == true && text.Length > 0)
            {
                text = AESEncryption.Decrypt(text, attribute.Salt);
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Invariant culture keeps the text independent of the machine's locale, e.g. 1.5 stays
            // "1.5" where a German culture expects "1,5"; Enum.Parse takes member names or
            // numbers.
            return type.IsEnum ? Enum.Parse(type, text) : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static string ToText(object value, SettingAttribute? attribute)
        {
            // Strings pass unchanged; other values use the same invariant converter that FromText
            // reads with, so the two round-trip.
            string text = value as string ?? TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value)!;
            return attribute?.Encrypted == true ? AESEncryption.Encrypt(text, attribute.Salt) : text;
        }

        private static void WriteProperties(XElement element, object instance)
        {
            foreach (var (property, attribute) in SettingProperties(instance.GetType()))
            {
                object? value = property.GetValue(instance);
                // A null property writes nothing, so reading it later applies its default.
                if (value == null)
                {
                    continue;
                }
                string name = XmlName(property, attribute);
                // Properties marked AsXmlAttribute are written as text, even when their type is
                // complex.
                if (attribute.AsXmlAttribute)
                {
                    element.Add(new XAttribute(name, ToText(value, attribute)));
                }
                else
                {
                    element.Add(WriteValue(name, value, property.PropertyType, attribute, Name(property.GetCustomAttribute<XmlArrayItemAttribute>()?.ElementName)));
                }
            }
        }

        private static XElement WriteValue(string name, object value, Type type, SettingAttribute? attribute, string? itemName)
        {
            var element = new XElement(name);
            if (IsSimple(type))
            {
                element.Value = ToText(value, attribute);
                return element;
            }
            // When the runtime type differs from the declared one (a subclass, or a concrete list
            // behind an interface), its name is stored so ReadValue can recreate it.
            if (value.GetType() != type)
            {
                element.Add(new XAttribute("Type", $"{value.GetType().FullName}, {value.GetType().Assembly.GetName().Name}"));
            }
            Type[] arguments = TypeArguments(value.GetType());
            if (value is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Each entry becomes an Item with Key and Value children; a null value writes
                    // no Value element, which ReadValue turns back into null.
                    element.Add(new XElement("Item",
                        WriteValue("Key", entry.Key, arguments[0], null, null),
                        entry.Value == null ? null : WriteValue("Value", entry.Value, arguments[1], null, null)));
                }
            }
            else if (value is IList list)
            {
                foreach (object? item in list)
                {
                    if (item != null)
                    {
                        // Null items are dropped, so a list with nulls comes back shorter; without
                        // XmlArrayItem the item elements are named after the element type, e.g.
                        // String.
                        element.Add(WriteValue(itemName ?? arguments[0].Name, item, arguments[0], null, null));
                    }
                }
            }
            else
            {
                // Any other object is written like a settings object, so only its SettingAttribute
                // properties are kept.
                WriteProperties(element, value);
            }
            return element;
        }

        private static object? ReadValue(XElement element, Type type, SettingAttribute? attribute, ref ResultCode result)
        {
            if (IsSimple(type))
            {
                return FromText(element.Value, type, attribute);
            }
            // The stored type is used only if it resolves and is assignable to the declared type;
            // otherwise the declared type is created.
            if (element.Attribute("Type") is XAttribute typeName && Type.GetType(typeName.Value) is Type stored && type.IsAssignableFrom(stored))
            {
                type = stored;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type)!;
                Type[] arguments = TypeArguments(type);
                foreach (var item in element.Elements())
                {
                    XElement? value = item.Element("Value");
                    // A duplicate key makes Add throw; ReadObject catches that for the whole
                    // property, which then gets its default.
                    dictionary.Add(ReadValue(item.Element("Key")!, arguments[0], null, ref result)!, value == null ? null : ReadValue(value, arguments[1], null, ref result));
                }
                return dictionary;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type)!;
                // Item element names are ignored here; every child element becomes one item.
                foreach (var item in element.Elements())
                {
                    list.Add(ReadValue(item, TypeArguments(type)[0], null, ref result));
                }
                return list;
            }
            return ReadObject(element, type, ref result);
        }

        private static object ReadObject(XElement element, Type type, ref ResultCode result)
        {
            object instance = Activator.CreateInstance(type, true)!;
            foreach (var (property, attribute) in SettingProperties(type))
            {
                string name = XmlName(property, attribute);
                // A missing node falls through to ApplyDefault below, the same way a failed one
                // does.
                XObject? node = attribute.AsXmlAttribute ? element.Attribute(name) : element.Element(name);
                Exception? exception = null;
                try
                {
                    if (node is XAttribute xmlAttribute)
                    {
                        property.SetValue(instance, FromText(xmlAttribute.Value, property.PropertyType, attribute));
                        // A value that was read skips the default handling below.
                        continue;
                    }
                    if (node is XElement child)
                    {
                        property.SetValue(instance, ReadValue(child, property.PropertyType, attribute, ref result));
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    exception = ex;
                    Logging.LogWarn($"Setting {type.Name}.{property.Name} could not be read: {ex.Message}");
                }

                ApplyDefault(instance, property, attribute);
                // The flag and event are raised only when a default text exists or reading failed;
                // a missing nested object or collection gets its defaults without either.
                if (attribute.DefaultValue != null || exception != null)
                {
                    result |= ResultCode.DefaultValueApplied;
                    DefaultValueApplied?.Invoke(null, new DefaultValueAppliedEventArgs(property.Name, type.FullName!, attribute.DefaultValue!, exception!));
                }
            }
            return instance;
        }
    }
}
