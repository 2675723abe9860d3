/*
 * Base class for view models whose properties return localized text; a subclass property calls
 * GetText, which uses the calling member's name as the key by default. On construction the manager
 * takes the subclass type from the call stack and loads the first backend found. It asks that
 * backend for the Application, seeds defaults from every property carrying
 * DefaultTranslationAttribute, and initializes the Application. SetLanguage switches the
 * Application's current language and raises PropertyChanged for each attributed property, so WPF
 * bindings read them again. Failures go to the static ErrorAction instead of being thrown, and the
 * manager then falls back to attribute defaults or the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using DORLELIO.Library.WPF.Localization.Attributes;
using DORLELIO.Library.WPF.Localization.EventArgs;
using DORLELIO.Library.WPF.Localization.Model;

namespace DORLELIO.Library.WPF.Localization
{
    public abstract class LocalizationManager : INotifyPropertyChanged
    {
        private Application _application;
        private Type _callerType;

        /// <summary>
        /// Null until a backend has supplied an Application; after that, whatever the Application
        /// currently holds.
        /// </summary>
        public Language CurrentLanguage => _application?.CurrentLanguage;

        public static string AppConfigDirectory = "Localization";

        public static string ProgramDataProductDirectory = "DORLELIO.Library.WPF.Localization";

        /// <summary>
        /// These callbacks are static and shared by every instance: each construction overwrites
        /// them, and Application.Initialize reports duplicate keys through ErrorAction.
        /// </summary>
        public static Action<string, Exception> TraceAction { get; private set; }

        public static Action<string, Exception> InfoAction { get; private set; }

        public static Action<string, Exception> ErrorAction { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <param name="applicationName">Default application name</param>
        /// <param name="traceAction">Trace action</param>
        /// <param name="infoAction">Info action</param>
        /// <param name="errorAction">Error action</param>
        protected LocalizationManager(string applicationName, Action<string, Exception> traceAction, Action<string, Exception> infoAction, Action<string, Exception> errorAction)
        {
            TraceAction = traceAction;
            InfoAction = infoAction;
            ErrorAction = errorAction;

            // Initialize must be called directly from this constructor, because it locates the
            // subclass by a fixed stack depth.
            Initialize(applicationName);
        }

        private void Initialize(string applicationName)
        {
            try
            {
                var stack = new StackTrace();

                // Frame 0 is Initialize, frame 1 this constructor, and frame 2 the derived
                // constructor that called base, so its ReflectedType is the concrete subclass
                // whose properties are localized.
                _callerType = stack.GetFrame(2).GetMethod().ReflectedType;
                if (_callerType == null)
                {
                    var ex = new ArgumentNullException(nameof(_callerType));
                    ErrorAction?.Invoke(ex.Message, ex);
                    return;
                }

                var backendLoader = new BackendLoader();
                // Any import error stops initialization, even if some backends loaded, and leaves
                // _application null.
                if (!backendLoader.DoImport(out var exceptions))
                {
                    foreach (var ex in exceptions)
                    {
                        ErrorAction?.Invoke(ex.Message, ex);
                    }
                    return;
                }

                // Only the first backend discovered is used.
                var backend = backendLoader.GetAllComponents().ToList().FirstOrDefault();
                if (backend == null)
                {
                    var ex = new ArgumentNullException(nameof(backend));
                    ErrorAction?.Invoke(ex.Message, ex);
                    return;
                }

                _application = backend.GetApplication(applicationName, _callerType);

                if (_application == null)
                {
                    var ex = new ArgumentNullException(nameof(_application));
                    ErrorAction?.Invoke(ex.Message, ex);
                    return;
                }

                // Only public properties are examined, so an attributed property must be public to
                // get a default value or change notifications.
                var properties = _callerType.GetProperties().ToList().Where(prop => prop.CustomAttributes.Any(attr => attr.AttributeType == typeof(DefaultTranslationAttribute)));

                foreach (var property in properties)
                {
                    try
                    {
                        // If AddDefaultValue throws for one property, the error is reported and
                        // the loop goes on with the next property.
                        var attribute = Attribute.GetCustomAttribute(property, typeof(DefaultTranslationAttribute)) as DefaultTranslationAttribute;
                        var defaultValue = attribute.DefaultValue;
                        _application.AddDefaultValue(property.Name, defaultValue);
                    }
                    catch (Exception ex)
                    {
                        ErrorAction?.Invoke(ex.Message, ex);
                    }
                }

                // Defaults must be added before Initialize, because Initialize attaches
                // translations only to keys already in TranslationData.
                _application.Initialize();
            }
            catch (Exception ex)
            {
                ErrorAction?.Invoke(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the default translation from the <see cref="DefaultTranslationAttribute"/> attribute of the specified property.
        /// </summary>
        /// <param name="key">The translation key</param>
        /// <returns>The default translation, or the translation key if the property has no attribute</returns>
        private string GetDefaultTranslation(string key)
        {
            try
            {
                // Example: key "Title" on a property marked [DefaultTranslation("Main window")]
                // yields "Main window"; a key with no matching property, or any reflection error,
                // yields "Title".
                var prop = _callerType.GetProperty(key);
                if (prop == null)
                {
                    return key;
                }
                var attr = Attribute.GetCustomAttribute(prop, typeof(DefaultTranslationAttribute)) as DefaultTranslationAttribute;

                return attr?.DefaultValue ?? key;
            }
            catch (Exception)
            {
                return key;
            }
        }

        public void SetLanguage(Language language)
        {
            // Refuses to change language when initialization failed; the exception is only
            // reported, not thrown.
            if (_callerType == null || _application == null)
            {
                var ex = new ArgumentOutOfRangeException(nameof(_callerType));
                ErrorAction?.Invoke(ex.Message, ex);
                return;
            }

            // Skips the change when the requested language has the same Key as the current one.
            // CompareTo returns -1 for a null argument, so passing null goes ahead and clears
            // CurrentLanguage, after which GetText returns default values.
            if (CurrentLanguage?.CompareTo(language) == 0)
            {
                return;
            }

            _application.CurrentLanguage = language;

            var properties = _callerType.GetProperties().ToList().Where(prop => prop.CustomAttributes.Any(attr => attr.AttributeType == typeof(DefaultTranslationAttribute)));

            foreach (var property in properties)
            {
                // Each attributed property is announced by name, so bindings call its getter again
                // and GetText resolves it in the new language.
                RaisePropertyChanged(property.Name);
            }
        }

        public IEnumerable<Language> GetLanguages()
        {
            // Returns a new list, or an empty list when no Application was loaded.
            return _application?.Languages.ToList() ?? new List<Language>();
        }

        /// <summary>
        /// Called from a property getter with no argument, the key becomes that property's name,
        /// which is also the key seeded from its attribute. The attribute lookup is used when there
        /// is no Application or when the Application yields null.
        /// </summary>
        protected string GetText([CallerMemberName] string key = null)
        {
            return _application?.GetText(key) ?? GetDefaultTranslation(key);
        }
    }
}
