using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Xml.Linq;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace Cliptest.Tests;

/// <summary>
/// The clip positioning view cannot be created here (WPF controls need the native runtime), so its XAML is read: its
/// bindings must name the view model's members (the page's, and each clip's inside the clip items), and it must bind all
/// the page's commands.
/// </summary>
public class ClipPositioningViewTests
{
    [Fact]
    public void ClipPositioningView_BindsThePagesCommands_AndEachBindingNamesAViewModelMember()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "DORLELIO.Cliptest.MasterData.GUI"))) dir = dir.Parent;
        var view = XDocument.Load(Path.Combine(dir.FullName, "DORLELIO.Cliptest.MasterData.GUI", "src", "Views", "ClipPositioningView.xaml"));
        XNamespace wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        var bound = new List<string>();
        foreach (var element in view.Descendants())
        {
            var inClip = element.AncestorsAndSelf().Any(a => a.Name == wpf + "ItemsControl.ItemTemplate" || a.Name == wpf + "ItemsControl.ItemContainerStyle");
            var bindings = element.Attributes().Where(a => a.Value.StartsWith("{Binding "))
                .Select(a => (Path: Regex.Match(a.Value, @"^\{Binding (?:Path=)?([\w.]+)").Groups[1].Value, Element: Regex.Match(a.Value, @"ElementName=(\w+)").Groups[1].Value)).ToList();
            if (element.Name == wpf + "Binding")
                bindings.Add(((string)element.Attribute("Path"), (string)element.Attribute("ElementName") ?? ""));
            foreach (var (path, elementName) in bindings)
            {
                if (elementName != "" && !path.StartsWith("DataContext."))
                    continue; // a control's own size
                var (type, segments) = elementName != "" ? (typeof(ClipPositioningViewModel), path.Split('.').Skip(1)) : (inClip ? typeof(PositioningClipViewModel) : typeof(ClipPositioningViewModel), path.Split('.'));
                foreach (var segment in segments)
                {
                    var property = type.GetProperty(segment);
                    Assert.True(property != null, $"{path}: {type.Name} has no {segment}");
                    type = property.PropertyType;
                }
                if (!inClip) bound.Add(path);
            }
        }
        var commands = typeof(ClipPositioningViewModel).GetProperties().Where(p => p.PropertyType == typeof(ICommand)).Select(p => p.Name).ToList();
        Assert.Equal(11, commands.Count);
        Assert.Empty(commands.Except(bound));
    }
}
