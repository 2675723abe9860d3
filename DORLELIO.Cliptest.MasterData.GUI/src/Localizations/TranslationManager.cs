using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI
{
    /// <summary>The editor's texts by resource name (Properties.Resources).</summary>
    public class TranslationSource
    {
        public static TranslationSource Instance { get; } = new TranslationSource();

        public string this[string key] => Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture);
    }

    /// <summary>Gives each named element of type T under a view the text of the resource with its name.</summary>
    public static class TranslationManager
    {
        public static void UpdateLanguages<T>(TranslationSource source, DependencyObject root) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                if (child is T && child is FrameworkElement { Name: { Length: > 0 } name } element && source[name] is string text)
                {
                    if (element is ContentControl control) control.Content = text;
                    else if (element is TextBlock block) block.Text = text;
                }
                UpdateLanguages<T>(source, child);
            }
        }
    }
}
