/*
 * Discovers print-processor extensions at run time using MEF. DoImport scans the executing
 * assembly's directory for matching DLLs and builds a catalog from those that export parts. It
 * composes this object so the Extensions import gets filled, then creates each extension once and
 * keeps the instances. GetAllComponents and GetComponentByName only read that cached list, so
 * DoImport must run first.
 */
using DORLELIO.PrintProcessor.Base.DataTypes;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DORLELIO.PrintProcessor.Base.Misc
{

    /// <summary>
    /// Loads extension of type IPrintProcessorExtension into program.
    /// 
    /// Need assembly names with mask: DORLELIO.PrintProcessor.Extension.*.dll
    /// </summary>
    public class ExtensionLoader
    {
        private IEnumerable<IPrintProcessorExtension> _extensionInstances;

        /// <summary>
        /// Filled by ComposeParts in DoImport even though the property is private. Lazy defers
        /// constructing each extension until LoadInstances reads its Value.
        /// </summary>
        [ImportMany(typeof(IPrintProcessorExtension))]
        Lazy<IPrintProcessorExtension>[] Extensions { get; set; }

        /// <summary>
        /// Do fill all cosumer of the komposition
        /// </summary>
        /// <param name="error">Error</param>
        /// <returns>True if no problem, otherwise false</returns>
        public bool DoImport(out string error)
        {
            try
            {
                AggregateCatalog catalog = new AggregateCatalog();

                // Find dll with mask and take all of it
                IEnumerable<string> extensionAssemblies = Directory.EnumerateFiles(Path.Combine(new[] { Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) }), "DORLELIO.PrintProcessor.Extension.*.dll");

                foreach (string extension in extensionAssemblies)
                {
                    try
                    {
                        AssemblyCatalog assemblyCatalog = new AssemblyCatalog(extension);

                        // Assemblies that export no parts are left out of the catalog. An assembly
                        // that cannot be loaded is logged as a warning and skipped, so the other
                        // extensions still load.
                        if (assemblyCatalog.Parts.ToList().Count > 0)
                            catalog.Catalogs.Add(assemblyCatalog);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Warn, ex);
                    }
                }

                CompositionContainer container = new CompositionContainer(catalog);

                container.ComposeParts(this);

                // A repeated DoImport builds a new container and replaces the cached list. A
                // failed call leaves the previous list, or null on the first call.
                _extensionInstances = LoadInstances();

                error = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error = $"{ex}";
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Gives you all extensions loaded
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPrintProcessorExtension> GetAllComponents()
        {
            // Returns null until DoImport has completed successfully once.
            return _extensionInstances;
        }

        /// <summary>
        /// gives you a extension for special name
        /// </summary>
        /// <param name="name">name of extension</param>
        /// <returns></returns>
        public IPrintProcessorExtension GetComponentByName(string name)
        {
            // The match is exact and case-sensitive. The result is null when no extension has that
            // name or when nothing has been imported yet.
            return _extensionInstances?.FirstOrDefault(ps => ps.Name.Equals(name));
        }

        private IEnumerable<IPrintProcessorExtension> LoadInstances()
        {
            List<IPrintProcessorExtension> extensions = new List<IPrintProcessorExtension>();

            if (Extensions == null)
                return extensions;

            foreach (Lazy<IPrintProcessorExtension> extension in Extensions)
            {
                try
                {
                    // Reading Value constructs the extension. A constructor that throws is logged
                    // and that extension is left out, instead of failing the whole import.
                    extensions.Add(extension.Value);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, ex);
                }
            }
            return extensions;
        }
    }
}
