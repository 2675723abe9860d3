/*
 * Code-behind for the remote settings user control; the constructor only loads the XAML layout and
 * sets no DataContext.
 */
using System.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace RemotePath
{
    /// <summary>
    /// Interaktionslogik für RemoteSettings.xaml
    /// </summary>
    public partial class RemoteSettings : UserControl
    {
        public RemoteSettings()
        {
            InitializeComponent();
  
        }
    }
}
