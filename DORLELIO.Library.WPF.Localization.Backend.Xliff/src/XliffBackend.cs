using DORLELIO.Library.WPF.Localization.Model;
using System.ComponentModel.Composition;
using DORLELIO.Library.WPF.Localization.Interfaces;
using DORLELIO.Library.WPF.Localization.Attributes;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Linq;
using DORLELIO.Library.Settings;

namespace DORLELIO.Library.WPF.Localization.Backend.Xliff
{
    /// <summary>
    /// Backend that provides a Xliff file as localization source.
    /// </summary>
    [Export(typeof(IBackend))]
    public class XliffBackend : IBackend
    {
        /// <summary>
        /// Name of the settings file that is to be used.
        /// </summary>
        const string SettingsFileName = "Localization.Backend.Xliff.settings";

        /// <summary>
        /// Name of the Xliff backend.
        /// </summary>
        public string Name => "Xliff Backend";

        static readonly XNamespace Xlf = "urn:oasis:names:tc:xliff:document:2.0";

        /// <summary>
        /// Description for the Xliff backend.
        /// </summary>
        public string? Description => "A Xliff file is used for this backend to acquire the localization information.";

        /// <summary>
        /// Settings instance for the current backend instance.
        /// </summary>
        public Settings Settings { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="XliffBackend"/> class.
        /// </summary>
        public XliffBackend()
        {
            // Settings are loaded once at construction; any failure is reported through
            // ErrorAction and may leave Settings null.
            InitializeSettings();
        }

        /// <summary>
        /// Initializes the <see cref="Settings"/> for the Xliff file backend.
        /// </summary>
        private void InitializeSettings()
        {
            try
            {
                // This must be set before reading, because the default DocumentDirectory depends
                // on ApplicationFolder.
                Settings.ApplicationFolder = LocalizationManager.ProgramDataProductDirectory;
                string settingsFilePath = Path.Combine(LocalizationManager.ProgramDataProductDirectory, LocalizationManager.AppConfigDirectory, SettingsFileName);

                // When reading fails, the returned instance is still used, and it is written back
                // so that a settings file exists on the next start.
                bool settingsRead = SettingsBase.Read(out Settings? settings, settingsFilePath);
                this.Settings = settings!;

                if (!settingsRead)
                {
                    // No settings existing yet or not valid, create fresh ones.
                    SettingsBase.Write(this.Settings, settingsFilePath);
                }
            }
            catch (Exception ex)
            {
                LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads the <see cref="XliffDocument"/> found under the specified <paramref name="filePath"/>.
        /// </summary>
        /// <param name="filePath">Path of the Xliff file that is read.</param>
        /// <returns>The Xliff document found under the given <paramref name="filePath"/> or <b>null</b> if none could be read.</returns>
        private XDocument ReadDocument(string filePath)
        {
            // Reading needs an existing file; a missing file throws, and the caller's catch
            // handles it.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Writes the <see cref="XliffDocument"/> to the specified <paramref name="filePath"/>
        /// </summary>
        /// <param name="filePath">Path of the Xliff file that is to be written.</param>
        /// <param name="document">Content of the Xliff file that is to be written.</param>
        private void WriteDocument(string filePath, XDocument document)
        {
            // FileMode.Create truncates an existing file, so the whole document is rewritten each
            // time.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                document.Save(stream);
            }
        }

        /// <summary>
        /// Creates a new translation document <see cref="XliffDocument"/> for the current <paramref name="applicationName"/>
        /// which has the default language as a source that is based on the localization attributes from the current <paramref name="callerType"/>.
        /// </summary>
        /// <param name="applicationName">Name of the application for which the translation document is to be created.</param>
        /// <param name="targetLanguage">Target language of the Xliff document that is created.</param>
        /// <param name="callerType">Type which contains the localization properties using the <see cref="DefaultTranslationAttribute"/>.</param>
        /// <returns>The created Xliff document or <b>null</b> if it could not be created.</returns>
        private XDocument CreateDocument(string applicationName, CultureInfo targetLanguage, Type callerType)
        {
            try
            {
                // The source language is always the default culture, and the target is the
                // requested language.
                XDocument xliffDocument = new(new XElement(Xlf + "xliff", new XAttribute("version", "2.0"), new XAttribute("srcLang", Language.DefaultCultureInfo.IetfLanguageTag), new XAttribute("trgLang", targetLanguage.IetfLanguageTag)));

                // The file id is the application name, which GetApplication matches when reading.
                XElement file = new(Xlf + "file", new XAttribute("id", applicationName));

                var missingProperties = callerType.GetProperties()
                                                     .ToList()
                                                     .Where(prop => prop.CustomAttributes
                                                                        .Any(attr => attr.AttributeType == typeof(DefaultTranslationAttribute)))
                                                     .OrderBy(prop => prop.Name);
                UpdateDocument(file, missingProperties);
                xliffDocument.Root!.Add(file);

                return xliffDocument;
            }
            catch (Exception ex)
            {
                LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
                // On failure this returns null despite the non-nullable return type; the caller's
                // write then fails inside its own try.
                return null!;
            }
        }

        /// <summary>
        /// Appends one unit per property, using its default wording as both source and target, to
        /// the group named by the attribute's group key.
        /// </summary>
        private void UpdateDocument(XElement file, IEnumerable<PropertyInfo> missingProperties)
        {
            foreach (PropertyInfo property in missingProperties)
            {
                Debug.WriteLine($"No default for {property.Name}");
                DefaultTranslationAttribute? defaultValueAttribute = Attribute.GetCustomAttribute(property, typeof(DefaultTranslationAttribute)) as DefaultTranslationAttribute;
                // A group is reused when its id matches the key, so properties that share a key
                // end up in one group.
                XElement? tGroup = file.Elements(Xlf + "group")
                                    .FirstOrDefault(grp => (string?)grp.Attribute("id") == (defaultValueAttribute!.TranslationGroupKey ?? "TRANSLATIONS"));

                if (tGroup is null)
                {
                    // A null key gets the "TRANSLATIONS" group.
                    tGroup = new XElement(Xlf + "group", new XAttribute("id", defaultValueAttribute!.TranslationGroupKey ?? "TRANSLATIONS"));
                    file.Add(tGroup);
                }

                XElement tUnit = new(Xlf + "unit", new XAttribute("id", property.Name));
                XElement segment = new(Xlf + "segment", new XAttribute("id", property.Name),
                    new XElement(Xlf + "source", defaultValueAttribute!.DefaultValue),
                    new XElement(Xlf + "target", defaultValueAttribute.DefaultValue));
                tUnit.Add(segment);

                // A note is added only for a description that is not just whitespace.
                if (!string.IsNullOrEmpty(defaultValueAttribute.Description) && !string.IsNullOrEmpty(defaultValueAttribute.Description.Trim()))
                {
                    XElement note = new(Xlf + "notes", new XElement(Xlf + "note", defaultValueAttribute.Description));
                    tUnit.AddFirst(note);
                }

                tGroup.Add(tUnit);
            }
        }

        /// <summary>
        /// Get all translations in the form of an <see cref="Model.Application"/> instance for the current <paramref name="callerType"/> from Xliff files.
        /// </summary>
        /// <param name="applicationName">Name of the application for which all available languages and translations are to be returned.</param>
        /// <param name="callerType">Type which contains the localization properties using the <see cref="DefaultTranslationAttribute"/>.</param>
        /// <returns>The <see cref="Model.Application"/> instance populated with all available <see cref="Model.Language"/>s.</returns>
        public Model.Application GetApplication(string applicationName, Type callerType)
        {
            Model.Application application = new(applicationName);

            // Sorted by name, so missing entries are appended in a stable order.
            List<PropertyInfo> localizablePropertyNames = callerType.GetProperties()
                                                                     .Where(prop => prop.CustomAttributes
                                                                                        .Any(attr => attr.AttributeType == typeof(DefaultTranslationAttribute)))
                                                                     .OrderBy(prop => prop.Name)
                                                                     .ToList();

            DirectoryInfo? localizationDirectory = null;

            try
            {
                // Creates the folder when it is absent; on failure no file is read and only the
                // default language is added.
                localizationDirectory = Directory.CreateDirectory(this.Settings.DocumentDirectory);
            }
            catch (Exception ex)
            {
                LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
            }

            if (localizationDirectory is not null && localizationDirectory.Exists)
            {
                // A null SearchPattern makes EnumerateFiles throw here, outside the per-file try.
                foreach (var localizationFile in Directory.EnumerateFiles(this.Settings.DocumentDirectory, this.Settings.SearchPattern))
                {
                    try
                    {
                        XDocument document = ReadDocument(localizationFile);
                        string? targetLanguage = (string?)document.Root?.Attribute("trgLang");

                        XElement? file = document?.Root?
                                                                            .Elements(Xlf + "file")
                                                                            .FirstOrDefault(f => (string?)f.Attribute("id") == applicationName);

                        // Files with no entry for this application are skipped.
                        if (file is null)
                        {
                            continue;
                        }

                        // The first file found for a target language wins, and later files with
                        // the same language are ignored.
                        if (application.Languages.Any(lang => lang.Key == targetLanguage))
                        {
                            continue;
                        }

                        CultureInfo? langCulture = null;

                        // Only known IETF tags get a culture; otherwise the raw tag is used as the
                        // display name.
                        if (CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.IetfLanguageTag == targetLanguage))
                        {
                            langCulture = CultureInfo.GetCultureInfo(targetLanguage);
                        }

                        Language language = new(targetLanguage)
                        {
                            DisplayName = langCulture?.EnglishName ?? targetLanguage,
                        };

                        var unitGroups = file.Elements(Xlf + "group");

                        foreach (var group in unitGroups)
                        {
                            TranslationGroup translationGroup = new((string?)group.Attribute("id"));
                            var units = group.Elements(Xlf + "unit");

                            foreach (var unit in units)
                            {
                                var note = unit.Element(Xlf + "notes")?.Elements(Xlf + "note").FirstOrDefault();
                                // Only the first segment's first plain-text part is read; a unit
                                // without one gives a null translation.
                                var trans = unit.Elements(Xlf + "segment")
                                                .FirstOrDefault()?
                                                .Element(Xlf + "target")?
                                                .Nodes()
                                                .OfType<XText>()
                                                .FirstOrDefault()?
                                                .Value;
                                Model.Translation translation = new((string?)unit.Attribute("id"), note?.Value, trans);
                                translationGroup.Translations.Add(translation);
                            }

                            language.TranslationGroups.Add(translationGroup);
                        }

                        application.Languages.Add(language);

                        // Keys are matched across all groups, so a property already present in any
                        // group counts as existing.
                        var keys = language.TranslationGroups.SelectMany(tg => tg.Translations.Select(t => t.Key));

                        var missingProperties = localizablePropertyNames
                                                    .Where(prop => !keys.Contains(prop.Name))
                                                    .ToList();

                        if (!missingProperties.Any())
                        {
                            continue;
                        }

                        // Missing properties are added to the file and the file is saved, but the
                        // language model built above does not get them.
                        UpdateDocument(file, missingProperties);
                        WriteDocument(localizationFile, document!);
                    }
                    catch (Exception ex)
                    {
                        LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
                    }
                }
            }

            // check if default language is available
            if (application.Languages.Any(lang => lang.IsDefault))
            {
                // default language is available, fine, return the model
                return application;
            }

            // default language is not available, create it
            try
            {
                // Runs only when no file produced the default language; an existing file with a
                // different name but the same default language prevents it.
                XDocument xliffDocument = CreateDocument(applicationName, Language.DefaultCultureInfo, callerType);

                // Example: application "App", tag "en-US" and extension "xlf" give
                // "App.en-US.xlf".
                var documentFilePath = Path.Combine(this.Settings.DocumentDirectory, $"{applicationName}.{Language.DefaultCultureInfo.IetfLanguageTag}.{this.Settings.DefaultExtension}");

                WriteDocument(documentFilePath, xliffDocument);
            }
            catch (Exception ex)
            {
                LocalizationManager.ErrorAction?.Invoke(ex.Message, ex);
            }
            // The default language is added even when creating or writing the document failed.
            application.Languages.Add(Language.GetDefault());

            return application;
        }
    }
}
