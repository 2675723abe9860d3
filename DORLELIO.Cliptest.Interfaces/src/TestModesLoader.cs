using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition;
using System.Reflection;
using System;
using System.Linq;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// Discovers ITestMode plugins from the program folder via MEF and keeps one instance of each that
/// could be created.
/// </summary>
public class TestModesLoader {
  private IEnumerable<ITestMode> TestModeInstances;

  [ImportMany(typeof(ITestMode))]
  private Lazy<ITestMode>[] TestModes {
    get; set;
  }

  public bool DoImport(out string error) {
    try {
      AggregateCatalog catalog = new AggregateCatalog();
      // find all matching files in the execution folder
      foreach (string file in Directory.EnumerateFiles(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!),
        @"DORLELIO.Cliptest.TestLogic*.dll")) {
        try {
          var assemblyCatalog = new AssemblyCatalog(file);

          // Assemblies exporting no parts are left out of the catalog, so unrelated DLLs matching
          // the pattern add nothing.
          if (assemblyCatalog.Parts.ToList().Count > 0) {
            catalog.Catalogs.Add(assemblyCatalog);
          }
        } catch (Exception ex) {
          // this should not happen but adding it for safety reasons.
          // It might happen that another AssemblyLoadContext was previously created
          // with an assembly of the same name, but located in a different folder.
          // I.e. an assembly with the same is being loaded from 2 different paths.
          Logger.Log(LogLevels.Warn, ex, LogDestination.Service);
        }
      }

      //Create Catalog, add it to the Container and add this to the other components.
      var container = new CompositionContainer(catalog);

      //Fill the imports of this object
      container.ComposeParts(this);
      // Instances are created here, once, so later lookups reuse the same objects instead of
      // forcing each Lazy again.
      TestModeInstances = LoadInstances();
      error = string.Empty;
      return true;
    } catch (Exception ex) {
      // The full exception text, including stack trace, is handed back so the caller can report
      // why composition failed.
      error = $"{ex}";
      Logger.Log(LogLevels.Fatal, ex, LogDestination.Service);
      return false;
    }
  }

  public IEnumerable<ITestMode> GetAllComponents() => TestModeInstances;

  public ITestMode? GetComponentByName(string name) {
    // Null until DoImport has succeeded; lookup then returns null. Names compare case-sensitively
    // and the first match wins on duplicates.
    return TestModeInstances?.FirstOrDefault(ps => ps.Name.Equals(name));
  }

  private IEnumerable<ITestMode> LoadInstances() {
    var instances = new List<ITestMode>();

    if (TestModes == null) {
      return instances;
    }

    foreach (var instance in TestModes) {
      try {
        // Reading Value runs the plugin constructor; a failing plugin is logged and skipped so the
        // others still load.
        instances.Add(instance.Value);
      } catch (Exception ex) {
        Logger.Log(LogLevels.Warn, ex, LogDestination.Service);
      }
    }

    return instances;
  }
}
