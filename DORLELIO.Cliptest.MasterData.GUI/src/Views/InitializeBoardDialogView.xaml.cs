/*
 * InitializeComponent runs before both translation calls, because the elements those calls work on
 * exist only after the XAML has been loaded.
 */
using DORLELIO.Library.WPF.Localization;

using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class InitializeBoardDialogView
{
    public InitializeBoardDialogView()
    {
        this.InitializeComponent();
        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
        TranslationManager.UpdateLanguages<Button>(TranslationSource.Instance, this);
    }
}
