// Stand-in for Telerik UI for WPF (compile-only): RadSyntaxEditor, its document, the XML taggers and XML highlighting the parts use.
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.SyntaxEditor.UI;
using Telerik.Windows.SyntaxEditor.Core.Editor;
using Telerik.Windows.SyntaxEditor.Core.Tagging;
using Telerik.Windows.SyntaxEditor.Core.Text;

namespace Telerik.Windows.SyntaxEditor.Core.Text
{
    public class TextDocument
    {
        /// <summary>
        /// This snapshot is fixed at construction, while Telerik's CurrentSnapshot follows each
        /// edit of the document.
        /// </summary>
        public TextDocument(string text) => CurrentSnapshot = new TextSnapshot(text);

        public TextSnapshot CurrentSnapshot { get; }
    }

    public class TextSnapshot
    {
        private readonly string _text;

        public TextSnapshot(string text) => _text = text;

        public string GetText() => _text;
    }
}

namespace Telerik.Windows.SyntaxEditor.Core.Editor
{
    public interface ITextDocumentEditor { }
}

namespace Telerik.Windows.SyntaxEditor.Core.Tagging
{
    public interface ITagger { }

    public class TaggersRegistry
    {
        private readonly List<ITagger> _taggers = new List<ITagger>();

        public void RegisterTagger(ITagger tagger) => _taggers.Add(tagger);
    }

    public class ClassificationType
    {
        public ClassificationType(string name) => Name = name;

        public string Name { get; }
    }
}

namespace Telerik.Windows.Controls.SyntaxEditor.UI
{
    public class TextFormatDefinition
    {
        public TextFormatDefinition(Brush foreground) => Foreground = foreground;

        public Brush Foreground { get; }
    }

    public class TextFormatDefinitionCollection
    {
        private readonly List<KeyValuePair<ClassificationType, TextFormatDefinition>> _definitions = new();

        public void AddLast(ClassificationType key, TextFormatDefinition definition) => _definitions.Add(new(key, definition));
    }
}

namespace Telerik.Windows.Controls.SyntaxEditor.Taggers
{
    public class XmlTagger : ITagger
    {
        /// <summary>
        /// The editor argument is ignored, so this tagger tags nothing, while Telerik's XmlTagger
        /// classifies the editor's XML.
        /// </summary>
        public XmlTagger(ITextDocumentEditor editor) { }
    }

    public class XmlFoldingTagger : ITagger
    {
        public XmlFoldingTagger(ITextDocumentEditor editor) { }
    }

    public static class XmlSyntaxHighlightingHelper
    {
        public static ClassificationType XmlAttribute { get; } = new ClassificationType(nameof(XmlAttribute));
        public static ClassificationType XmlElement { get; } = new ClassificationType(nameof(XmlElement));
        public static ClassificationType XmlContent { get; } = new ClassificationType(nameof(XmlContent));
        public static ClassificationType XmlString { get; } = new ClassificationType(nameof(XmlString));
        public static ClassificationType XmlTag { get; } = new ClassificationType(nameof(XmlTag));
        public static ClassificationType XmlComment { get; } = new ClassificationType(nameof(XmlComment));

        public static TextFormatDefinition XmlAttributeFormatDefinition { get; } = new TextFormatDefinition(Brushes.Red);
        public static TextFormatDefinition XmlElementFormatDefinition { get; } = new TextFormatDefinition(Brushes.Brown);
        public static TextFormatDefinition XmlContentFormatDefinition { get; } = new TextFormatDefinition(Brushes.Black);
        public static TextFormatDefinition XmlStringFormatDefinition { get; } = new TextFormatDefinition(Brushes.Blue);
        public static TextFormatDefinition XmlTagFormatDefinition { get; } = new TextFormatDefinition(Brushes.Blue);
        public static TextFormatDefinition XmlCommentFormatDefinition { get; } = new TextFormatDefinition(Brushes.Green);
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Taggers and format definitions registered here are only stored and never applied, so the
    /// stub shows no highlighting or folding, unlike Telerik.
    /// </summary>
    public class RadSyntaxEditor : Control, ITextDocumentEditor
    {
        public TextDocument Document { get; set; }

        public TaggersRegistry TaggersRegistry { get; } = new TaggersRegistry();

        public TextFormatDefinitionCollection TextFormatDefinitions { get; } = new TextFormatDefinitionCollection();
    }
}
