/*
 * Adds an attachable TextDocument property; whenever its value changes, the new document is
 * assigned to the RadSyntaxEditor the property is set on, so an editor's document can be supplied
 * by binding.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.SyntaxEditor.Core.Text;

namespace DORLELIO.Cliptest.Interface.Nortavel.SettingsControl
{
    public class SyntaxEditorAttachedProperties
    {
        /// <summary>
        /// The metadata gives only a change callback, so the default value is null and
        /// OnDocumentChanged runs on each value change.
        /// </summary>
        public static readonly DependencyProperty TextDocumentProperty = DependencyProperty.RegisterAttached(
            "TextDocument", typeof(TextDocument), typeof(SyntaxEditorAttachedProperties), new PropertyMetadata(OnDocumentChanged));

        public static TextDocument GetTextDocument(DependencyObject obj)
        {
            return (TextDocument)obj.GetValue(TextDocumentProperty);
        }

        public static void SetTextDocument(DependencyObject obj, TextDocument value)
        {
            obj.SetValue(TextDocumentProperty, value);
        }

        /// <summary>
        /// Works only on a RadSyntaxEditor: on any other element the as-cast yields null and the
        /// assignment throws; a null document is passed straight to Document.
        /// </summary>
        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadSyntaxEditor editor = d as RadSyntaxEditor;
            TextDocument doc = e.NewValue as TextDocument;

            editor.Document = doc;
        }
    }
}
