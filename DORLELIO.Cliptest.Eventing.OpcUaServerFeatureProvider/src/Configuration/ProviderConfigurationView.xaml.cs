/*
 * Code-behind for a WPF control that hosts a Telerik syntax editor set up for XML. The constructor
 * registers an XML highlighting tagger, adds text formats for the XML token kinds, and then
 * registers a folding tagger. When the editor loses focus, its whole current text is handed to the
 * provider view model, so the view model sees edits only at that point rather than on each
 * keystroke. The view-model constructor runs the parameterless one first, so the editor is
 * configured before the DataContext is set.
 */
using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls.SyntaxEditor.Taggers;
using Telerik.Windows.SyntaxEditor.Core.Editor;
using Telerik.Windows.SyntaxEditor.Core.Tagging;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;

public partial class ProviderConfigurationView : UserControl
{
    public ProviderConfigurationView()
    {
        InitializeComponent();
        syntaxEditor.TaggersRegistry.RegisterTagger(new XmlTagger(syntaxEditor as ITextDocumentEditor));
        AddXmlFormatDefinitions();
        syntaxEditor.TaggersRegistry.RegisterTagger(new XmlFoldingTagger(syntaxEditor as ITextDocumentEditor));
    }

    public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
    {
        this.DataContext = viewModel;
    }

    /// <summary>
    /// Pairs each XML token kind from XmlSyntaxHighlightingHelper with its format definition, so
    /// that text the tagger classifies as that kind is drawn in that format.
    /// </summary>
    private void AddXmlFormatDefinitions()
    {
        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlAttribute,
            XmlSyntaxHighlightingHelper.XmlAttributeFormatDefinition);

        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlElement,
            XmlSyntaxHighlightingHelper.XmlElementFormatDefinition);

        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlContent,
            XmlSyntaxHighlightingHelper.XmlContentFormatDefinition);

        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlString,
            XmlSyntaxHighlightingHelper.XmlStringFormatDefinition);

        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlTag,
            XmlSyntaxHighlightingHelper.XmlTagFormatDefinition);

        syntaxEditor.TextFormatDefinitions.AddLast(XmlSyntaxHighlightingHelper.XmlComment,
            XmlSyntaxHighlightingHelper.XmlCommentFormatDefinition);
    }

    /// <summary>
    /// Does nothing if the sender is not a RadSyntaxEditor or the DataContext is not a
    /// ProviderConfigurationViewModel.
    /// </summary>
    private void text_LostFocus(object sender, RoutedEventArgs e)
    {
        var editor = sender as Telerik.Windows.Controls.RadSyntaxEditor;
        if (editor != null)
        {
            var context = this.DataContext as ProviderConfigurationViewModel;
            if (context != null)
            {
                context.TagConfigurationMightChanged(editor.Document.CurrentSnapshot.GetText());
            }
        }
    }
}
