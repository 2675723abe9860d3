/*
 * Passes the control's GridView to a ListLayoutDockViewModel taken from DataContext when the view
 * loads, then has it load settings; on unload it clears the grid's DataContext and the model's
 * reference.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ListLayoutDockView.xaml
/// </summary>
public partial class ListLayoutDockView : UserControl
{
    private ListLayoutDockViewModel _viewModel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        Unloaded -= OnUnloaded;
        if (_viewModel == null || _viewModel.GridView == null)
        {
            return;
        }

        _viewModel.GridView.DataContext = null;
        _viewModel.GridView = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Loaded -= OnLoaded;
        // Caches the model so OnUnloaded can detach the grid later; if DataContext is any other
        // type, nothing is wired.
        if ((_viewModel = DataContext as ListLayoutDockViewModel) != null)
        {
            _viewModel.GridView = GridView;
            _viewModel.LoadSettings(false);
        }
    }
}
