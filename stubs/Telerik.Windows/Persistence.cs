// Stand-in for Telerik UI for WPF (compile-only): the persistence framework types the parts use to save and load layouts.
using System.IO;

namespace Telerik.Windows.Persistence
{
    public class PersistenceManager
    {
        public Stream Save(object obj) => new MemoryStream();

        public void Load(object obj, Stream stream) { }
    }
}

namespace Telerik.Windows.Persistence.Services
{
    public static class ServiceProvider
    {
        public static void UnregisterPersistenceProvider(Type type) { }
    }
}

// Namespaces that the parts import but use nothing from.
namespace Telerik.Windows.Persistence.Core { internal static class NamespaceAnchor { } }

namespace Telerik.Windows.Persistence.Storage { internal static class NamespaceAnchor { } }

namespace Telerik.Windows.PersistenceFramework { internal static class NamespaceAnchor { } }
