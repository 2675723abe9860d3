using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Base.Misc {
    /// <summary>
    /// Imports available Test Modes from <see cref="ITestMode"/> 
    /// </summary>
    public class TestModesLoader {
        /// <summary>
        /// Available test modes
        /// </summary>
        [ImportMany(typeof(ITestMode))]
        Lazy<ITestMode>[] TestModes { get; set; }

        /// <summary>
        /// Imports available Test Modes from <see cref="ITestMode"/> 
        /// </summary>
        /// <param name="error">Error object</param>
        public bool DoImport(out string error)
        {
            try {
                var catalog = new AggregateCatalog();
                // Only libraries whose names end in "TestMode.dll" are scanned, and only in the
                // folder holding this assembly, not the current working directory.
                foreach (var dllFile in Directory.EnumerateFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*TestMode.dll")) {
                    // Each file gets its own try, so a library that can't be loaded or reflected
                    // is logged and skipped without aborting the rest.
                    try {
                        var asmCat = new AssemblyCatalog(dllFile);
                        // Reading Parts forces type loading here, inside the per-file catch.
                        // Libraries exporting nothing are left out of the catalog.
                        if (asmCat.Parts.ToList().Count > 0) {
                            catalog.Catalogs.Add(asmCat);
                        }
                    }
                    catch (Exception ex) {
                        Logger.Log(LogLevels.Warn, ex);
                    }
                }

                CompositionContainer container = new CompositionContainer(catalog);
                // This fills TestModes through ImportMany. A composition failure goes to the outer
                // catch and leaves AvailableTestModes unchanged.
                container.ComposeParts(this);
                AvailableTestModes = GetAvailablePlugins();
                error = string.Empty;
                return true;
            }
            catch (Exception ex) {
                error = $"{Strings.CantLoadExtensions}:\n{ex}";
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Get all available components (Test modes) 
        /// </summary>
        /// <returns>list of components</returns>
        public IEnumerable<ITestMode> GetAllComponents()
        {
            return AvailableTestModes;
        }

        /// <summary>
        /// Get a component (Test mode) by name
        /// </summary>
        /// <param name="name">component name</param>
        /// <returns>found component or null</returns>
        public ITestMode GetComponentByName(string name)
        {
            // This returns null before a successful DoImport. The name match is case-sensitive,
            // and the first of any duplicates wins.
            return AvailableTestModes?.FirstOrDefault(ps => ps.Name.Equals(name));
        }
        /// <summary>
        /// Available TestModes
        /// </summary>
        IEnumerable<ITestMode> AvailableTestModes;
        /// <summary>
        /// Get plugins that can be imported
        /// </summary>
        IEnumerable<ITestMode> GetAvailablePlugins()
        {
            List<ITestMode> list = new List<ITestMode>();
            if (TestModes == null) {
                return list;
            }
            foreach (Lazy<ITestMode> component in TestModes) {
                try {
                    // Value creates the test mode here. A mode whose creation throws is logged and
                    // left out of the list.
                    list.Add(component.Value);
                }
                catch (Exception ex) {
                    Logger.Log(LogLevels.Warn, ex);
                }
            }
            return list;
        }
    }
}
