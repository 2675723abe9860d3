/*
 * Builds the view from its XAML, then hands it and the shared translation source to the
 * translation manager, first for FrameworkElement and then for Button elements.
 */
using System.Windows;
using System.Windows.Controls;

using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class ImportInformationView
{
    public ImportInformationView()
    {
        this.InitializeComponent();
        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
        TranslationManager.UpdateLanguages<Button>(TranslationSource.Instance, this);
    }
}
