/*
 * Code-behind for a user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.MasterData.GUI.Views {
    public partial class BackupConfigurationView : UserControl {
        public BackupConfigurationView() {
            InitializeComponent();
        }
    }
}
