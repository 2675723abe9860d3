/*
 * Loads IClientConnection implementations through MEF from every DLL next to the executing
 * assembly whose name contains "Clients". DoImport must run first: it builds a catalog from those
 * files, composes this instance, and caches the created clients. The two lookup methods then read
 * only that cache. Load failures for single files or single exports are logged as warnings, while
 * a failure of the whole import returns false with the exception text in error.
 */
namespace DORLELIO.Cliptest.Base.Misc
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Interfaces;

    public class ClientInterfaceLoader
    {
        private IEnumerable<IClientConnection> components;

        [ImportMany(typeof(IClientConnection))]
        private Lazy<IClientConnection>[] Clients { get; set; }

        [SuppressMessage("Usage", "CA2200:Rethrow to preserve stack details", Justification = "Data is written to log")]

        public bool DoImport(out string error)
        {
            try
            {
                var catalog = new AggregateCatalog();

                // The search is not recursive. For example, a file named "Acme.Clients.Tcp.dll"
                // beside the executing assembly matches, but one in a subfolder does not.
                foreach (var assembly in Directory.EnumerateFiles(Path.Combine(new string[] { Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) }), "*Clients*.dll"))
                {
                    try
                    {
                        var assemblycatalog = new AssemblyCatalog(assembly);
                        // A catalog with no parts would add nothing, so it is skipped.
                        if (assemblycatalog.Parts.ToList().Count > 0)
                        {
                            catalog.Catalogs.Add(assemblycatalog);
                        }
                    }
                    catch (Exception ex1)
                    {
                        // The typeloadexception is thrown, for example when one of the other dll's has an incompatible backend;
                        // then we can just ignore this exception and continue.
                        Logger.Log(LogLevels.Warn, ex1, LogDestination.Default);
                    }
                }

                // Populates Clients through the ImportMany attribute. It must finish before
                // GetComponentsList reads the property.
                new CompositionContainer(catalog).ComposeParts(this);
                this.components = this.GetComponentsList();
                error = string.Empty;
                return true;
            }
            catch (Exception ex2)
            {
                error = $"Could not load any of the backends {ex2}";
                Logger.Log(LogLevels.Error, ex2, LogDestination.Default);
            }

            return false;
        }

        /// <summary>
        /// Returns null if DoImport has not yet succeeded.
        /// </summary>
        public IEnumerable<IClientConnection> GetAllComponents() => this.components;

        public IClientConnection GetComponentByName(string name)
        {
            if (this.components == null)
            {
                return null;
            }

            // Uses an exact, case-sensitive name match and returns the first hit, or null.
            return this.components.FirstOrDefault(ps => ps.Name.Equals(name));
        }

        private IEnumerable<IClientConnection> GetComponentsList()
        {
            var components = new List<IClientConnection>();

            if (this.Clients == null)
            {
                // If the property was never set, the cache becomes an empty list rather than null.
                return components;
            }

            foreach (var component in this.Clients)
            {
                try
                {
                    // Value creates the client now. A constructor that throws removes only that
                    // entry.
                    components.Add(component.Value);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Warn, ex, LogDestination.Default);
                }
            }

            return components;
        }
    }
}
