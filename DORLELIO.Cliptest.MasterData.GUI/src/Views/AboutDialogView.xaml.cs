/*
 * Builds the about dialog from its XAML, then passes the view and the shared translation source to
 * the translation manager for FrameworkElement elements.
 */
using System.Windows;

using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class AboutDialogView
{
    public AboutDialogView()
    {
        this.InitializeComponent();
        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
    }
}
