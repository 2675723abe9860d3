/*
 * Finds IBackend implementations with MEF by scanning the executing assembly's directory for DLLs
 * that match the backend file pattern. It composes them into the Backends import and then creates
 * each lazy export. DoImport must run first; until then GetAllComponents returns null and
 * GetComponentByName returns null. Errors are collected rather than thrown, so callers learn of
 * partial failures from the returned list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using DORLELIO.Library.WPF.Localization.Interfaces;

namespace DORLELIO.Library.WPF.Localization
{
    internal class BackendLoader
    {
        /// <summary>
        /// Assigned only by DoImport, after composition succeeds; null before that.
        /// </summary>
        private IEnumerable<IBackend> _backendInstances;

        [ImportMany(typeof(IBackend))]
        private Lazy<IBackend>[] Backends { get; set; }

        /// <summary>
        /// Returns true only when no exception was recorded at any stage. A false result can still
        /// leave some backends in _backendInstances, because failures of single assemblies and
        /// single instances are recorded and the loops continue.
        /// </summary>
        internal bool DoImport(out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();
            try
            {
                var catalog = new AggregateCatalog();

                foreach (var assemblyPath in Directory.EnumerateFiles(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)),
                    "DORLELIO.Library.WPF.Localization.Backend.*.dll"))
                {
                    try
                    {
                        var cat = new AssemblyCatalog(assemblyPath);
                        // Assemblies with no MEF parts are skipped, so only catalogs that
                        // contribute exports are added.
                        if (cat.Parts.ToList().Count > 0)
                        {
                            catalog.Catalogs.Add(cat);
                        }
                    }
                    catch (Exception ex)
                    {
                        exceptions.Add(ex);
                    }
                }

                var _container = new CompositionContainer(catalog);
                // Fills the ImportMany property on this instance; when no parts match, Backends
                // becomes an empty collection.
                _container.ComposeParts(this);
                _backendInstances = LoadInstances(out var instanceExceptions);
                exceptions.AddRange(instanceExceptions);
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }
            return !exceptions.Any();
        }

        internal IEnumerable<IBackend> GetAllComponents()
        {
            return _backendInstances;
        }

        internal IBackend GetComponentByName(string name)
        {
            return _backendInstances?.FirstOrDefault(ps => ps.Name.Equals(name));
        }

        internal IEnumerable<IBackend> LoadInstances(out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();
            var backends = new List<IBackend>();
            if (Backends == null) return backends;
            foreach (var backend in Backends)
            {
                try
                {
                    // Reading Value creates the backend instance, so a constructor failure
                    // surfaces here and is recorded without stopping the remaining backends.
                    backends.Add(backend.Value);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
            return backends;
        }
    }
}
