/*
 * Passes the control's named scroll viewer to its view model when the control first loads, so the
 * view model can work with the viewer directly.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ImageLayoutView.xaml.
/// </summary>
public partial class ImageLayoutView : UserControl
{
    #region Fields

    private ImageLayoutViewModel _viewModel;

    #endregion Fields

    #region Constructors

    public ImageLayoutView()
    {
        InitializeComponent();

        Loaded += ImageLayoutView_Loaded;
    }

    #endregion Constructors

    #region Methods

    private void ImageLayoutView_Loaded(object sender, RoutedEventArgs e)
    {
        // Detaching first makes the hand-off run once, even if the control is later put back into
        // the visual tree and Loaded fires again.
        Loaded -= ImageLayoutView_Loaded;

        _viewModel = DataContext as ImageLayoutViewModel;
        if (_viewModel != null)
        {
            _viewModel.ImageScrollViewer = ImageScrollViewer;
        }
    }
    #endregion Methods
}
