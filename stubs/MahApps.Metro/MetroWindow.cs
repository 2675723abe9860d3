// Stand-in for MahApps.Metro (compile-only): MetroWindow on WPF's Window, and the ThemeManager calls the parts make.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window { }
}

namespace MahApps.Metro
{
    public class AppTheme { }

    public class Accent
    {
        public string Name { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
    }

    /// <summary>No app theme or accent is registered here: detection finds none and accents are looked up by name.</summary>
    public static class ThemeManager
    {
        private static readonly List<Accent> Accents = new List<Accent>();

        public static Accent GetAccent(string accentName) => Accents.FirstOrDefault(a => a.Name == accentName);

        public static Tuple<AppTheme, Accent> DetectAppStyle() => null;
    }
}
