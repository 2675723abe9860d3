// Stand-in for Telerik UI for Blazor: the SVG and font icons the pages name. Each icon draws as a text glyph.
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace Telerik.SvgIcons
{
    public interface ISvgIcon
    {
        string Name { get; }
    }

    /// <summary>
    /// This SvgIcon holds only a name, while Telerik's SvgIcon also carries the SVG content and
    /// view box that draw the icon.
    /// </summary>
    public class SvgIcon : ISvgIcon
    {
        public string Name { get; }

        private SvgIcon(string name) => Name = name;

        public static ISvgIcon ArrowRotateCw { get; } = new SvgIcon("arrow-rotate-cw");
        public static ISvgIcon Cancel { get; } = new SvgIcon("cancel");
        public static ISvgIcon CaretAltDown { get; } = new SvgIcon("caret-alt-down");
        public static ISvgIcon Copy { get; } = new SvgIcon("copy");
        public static ISvgIcon Data { get; } = new SvgIcon("data");
        public static ISvgIcon Download { get; } = new SvgIcon("download");
        public static ISvgIcon EditTools { get; } = new SvgIcon("edit-tools");
        public static ISvgIcon FileAdd { get; } = new SvgIcon("file-add");
        public static ISvgIcon FileProgramming { get; } = new SvgIcon("file-programming");
        public static ISvgIcon Login { get; } = new SvgIcon("login");
        public static ISvgIcon Logout { get; } = new SvgIcon("logout");
        public static ISvgIcon Menu { get; } = new SvgIcon("menu");
        public static ISvgIcon Pencil { get; } = new SvgIcon("pencil");
        public static ISvgIcon Plus { get; } = new SvgIcon("plus");
        public static ISvgIcon QuestionCircle { get; } = new SvgIcon("question-circle");
        public static ISvgIcon Redo { get; } = new SvgIcon("redo");
        public static ISvgIcon Rewind { get; } = new SvgIcon("rewind");
        public static ISvgIcon Save { get; } = new SvgIcon("save");
        public static ISvgIcon Search { get; } = new SvgIcon("search");
        public static ISvgIcon Trash { get; } = new SvgIcon("trash");
        public static ISvgIcon Upload { get; } = new SvgIcon("upload");
        public static ISvgIcon User { get; } = new SvgIcon("user");
        public static ISvgIcon WarningTriangle { get; } = new SvgIcon("warning-triangle");
    }
}

namespace Telerik.FontIcons
{
    /// <summary>
    /// Only Envelope is defined here, whereas Telerik's FontIcon enum lists the whole font icon
    /// set.
    /// </summary>
    public enum FontIcon { Envelope }
}

namespace Telerik.Blazor.Components
{
    /// <summary>Icon name and glyph of an icon given as ISvgIcon, FontIcon or name string.</summary>
    internal static class IconGlyph
    {
        private static readonly Dictionary<string, string> Glyphs = new()
        {
            ["arrow-rotate-cw"] = "↻", ["cancel"] = "✕", ["caret-alt-down"] = "▾", ["copy"] = "⧉", ["data"] = "⛁",
            ["download"] = "⤓", ["edit-tools"] = "✎", ["file-add"] = "⊕", ["file-programming"] = "⌨", ["login"] = "⇥",
            ["logout"] = "⇤", ["menu"] = "☰", ["pencil"] = "✎", ["plus"] = "+", ["question-circle"] = "?", ["redo"] = "↷",
            ["rewind"] = "«", ["save"] = "✔", ["search"] = "⌕", ["trash"] = "✖", ["upload"] = "⤒", ["user"] = "☺",
            ["warning-triangle"] = "⚠", ["envelope"] = "✉", ["home"] = "⌂", ["align-left"] = "≡", ["eye"] = "◉",
            ["print"] = "⎙", ["rss"] = "◎", ["decimal-increase"] = "⁺", ["window-restore"] = "❐", ["graph"] = "▥",
            ["connector"] = "⇄", ["grid-layout"] = "▦", ["image"] = "▣", ["info-circle"] = "ⓘ", ["fullscreen"] = "⛶",
            ["fullscreen-exit"] = "⤡", ["globe"] = "◍", ["aggregate-fields"] = "Σ", ["arrows-left-right"] = "↔",
        };

        public static string Name(object icon) => icon switch
        {
            ISvgIcon svg => svg.Name,
            FontIcon font => string.Concat(font.ToString().Select((c, i) => i > 0 && char.IsUpper(c) ? "-" + char.ToLowerInvariant(c) : char.ToLowerInvariant(c).ToString())),
            _ => icon?.ToString()
        };

        public static string For(object icon)
        {
            string name = Name(icon);
            if (string.IsNullOrEmpty(name)) return null;
            return Glyphs.TryGetValue(name.Replace(" ", ""), out var glyph) ? glyph : name.Substring(0, 1).ToUpperInvariant();
        }
    }
}
