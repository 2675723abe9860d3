/*
 * Builds the view from its XAML, then runs the translation manager on it twice with the shared
 * translation source: first for FrameworkElement, then for Button.
 */
using System.Windows;
using System.Windows.Controls;

using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class ChangePasswordDialogView
{
    public ChangePasswordDialogView()
    {
        this.InitializeComponent();
        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
        TranslationManager.UpdateLanguages<Button>(TranslationSource.Instance, this);
    }
}
