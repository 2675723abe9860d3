/*
 * Code-behind for the network settings view; the constructor only loads the XAML layout and sets
 * no DataContext, even though it imports the network view model namespace.
 */
using DORLELIO.PrintProcessor.Configurator.ViewModels.Network;
using DORLELIO.PrintProcessor.Configurator.Windows;
using System.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace DORLELIO.PrintProcessor.Configurator.Views
{
    /// <summary>
    /// Interaktionslogik für NetworkView.xaml
    /// </summary>
    public partial class NetworkView : UserControl
    {
        public NetworkView()
        {
            InitializeComponent();

        }
    }
}
