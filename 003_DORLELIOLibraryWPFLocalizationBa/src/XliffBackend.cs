using DORLELIO.Library.WPF.Localization.Model;
using System.ComponentModel.Composition;
using DORLELIO.Library.WPF.Localization.Interfaces;
using DORLELIO.Library.WPF.Localization.Attributes;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using Localization.Xliff.OM.Serialization;
using Localization.Xliff.OM.Core;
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
        private XliffDocument ReadDocument(string filePath)
        {
            // Reading needs an existing file; a missing file throws, and the caller's catch
            // handles it.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                var reader = new XliffReader();
                return reader.Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the <see cref="XliffDocument"/> to the specified <paramref name="filePath"/>
        /// </summary>
        /// <param name="filePath">Path of the Xliff file that is to be written.</param>
        /// <param name="document">Content of the Xliff file that is to be written.</param>
        private void WriteDocument(string filePath, XliffDocument document)
        {
            // FileMode.Create truncates an existing file, so the whole document is rewritten each
            // time.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                var writer = new XliffWriter();
                writer.Serialize(stream, document);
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
        private XliffDocument CreateDocument(string applicationName, CultureInfo targetLanguage, Type callerType)
        {
            try
            {
                // The source language is always the default culture, and the target is the
                // requested language.
                XliffDocument xliffDocument = new(Language.DefaultCultureInfo.IetfLanguageTag)
                {
                    TargetLanguage = targetLanguage.IetfLanguageTag,
                };

                // The file id is the application name, which GetApplication matches when reading.
                global::Localization.Xliff.OM.Core.File file = new(applicationName);

                var missingProperties = callerType.GetProperties()
                                                     .ToList()
                                                     .Where(prop => prop.CustomAttributes
                                                                        .Any(attr => attr.AttributeType == typeof(DefaultTranslationAttribute)))
                                                     .OrderBy(prop => prop.Name);
                UpdateDocument(file, missingProperties);
                xliffDocument.Files.Add(file);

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
        private void UpdateDocument(global::Localization.Xliff.OM.Core.File file, IEnumerable<PropertyInfo> missingProperties)
        {
            foreach (PropertyInfo property in missingProperties)
            {
                Debug.WriteLine($"No default for {property.Name}");
                DefaultTranslationAttribute? defaultValueAttribute = Attribute.GetCustomAttribute(property, typeof(DefaultTranslationAttribute)) as DefaultTranslationAttribute;
                // A group is reused when its id matches the key, so properties that share a key
                // end up in one group.
                Group? tGroup = file.Containers
                                    .OfType<Group>()
                                    .FirstOrDefault(grp => grp.Id == defaultValueAttribute!.TranslationGroupKey);

                if (tGroup is null)
                {
                    // A null key gets the "TRANSLATIONS" group, but the lookup above compares
                    // against null, so each such property creates a new group.
                    tGroup = new Group(defaultValueAttribute!.TranslationGroupKey ?? "TRANSLATIONS");
                    file.Containers.Add(tGroup);
                }

                Unit tUnit = new(property.Name);
                Segment segment = new(property.Name)
                {
                    Source = new(defaultValueAttribute!.DefaultValue),
                    Target = new(defaultValueAttribute.DefaultValue),
                };
                tUnit.Resources.Add(segment);

                // A note is added only for a description that is not just whitespace.
                if (!string.IsNullOrEmpty(defaultValueAttribute.Description) && !string.IsNullOrEmpty(defaultValueAttribute.Description.Trim()))
                {
                    Note note = new(defaultValueAttribute.Description);
                    tUnit.Notes.Add(note);
                }

                tGroup.Containers.Add(tUnit);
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
                        XliffDocument document = ReadDocument(localizationFile);

                        global::Localization.Xliff.OM.Core.File? file = document?
                                                                            .Files
                                                                            .FirstOrDefault(f => f.Id == applicationName);

                        // Files with no entry for this application are skipped.
                        if (file is null)
                        {
                            continue;
                        }

                        // The first file found for a target language wins, and later files with
                        // the same language are ignored.
                        if (application.Languages.Any(lang => lang.Key == document!.TargetLanguage))
                        {
                            continue;
                        }

                        CultureInfo? langCulture = null;

                        // Only known IETF tags get a culture; otherwise the raw tag is used as the
                        // display name.
                        if (CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.IetfLanguageTag == document!.TargetLanguage))
                        {
                            langCulture = CultureInfo.GetCultureInfo(document!.TargetLanguage);
                        }

                        Language language = new(document!.TargetLanguage)
                        {
                            DisplayName = langCulture?.EnglishName ?? document.TargetLanguage,
                        };

                        var unitGroups = file.Containers.OfType<Group>();

                        foreach (var group in unitGroups)
                        {
                            TranslationGroup translationGroup = new(group.Id);
                            var units = group.Containers.OfType<Unit>();

                            foreach (var unit in units)
                            {
                                var note = unit.Notes.FirstOrDefault();
                                // Only the first segment's first plain-text part is read; a unit
                                // without one gives a null translation.
                                var trans = unit.Resources
                                                .OfType<Segment>()
                                                .FirstOrDefault()?
                                                .Target
                                                .Text
                                                .OfType<PlainText>()
                                                .FirstOrDefault()?
                                                .Text;
                                Model.Translation translation = new(unit.Id, note?.Text, trans);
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
                XliffDocument xliffDocument = CreateDocument(applicationName, Language.DefaultCultureInfo, callerType);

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
