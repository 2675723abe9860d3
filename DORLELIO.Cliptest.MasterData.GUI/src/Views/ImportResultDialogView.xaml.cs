/*
 * Builds the view from XAML first, so the translation manager call below finds the elements
 * already created.
 */
using System.Windows;

using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class ImportResultDialogView
{
    public ImportResultDialogView()
    {
        this.InitializeComponent();

        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
    }

}
