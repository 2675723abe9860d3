/*
 * Code-behind for a user control whose constructor only builds its XAML-declared content via
 * InitializeComponent.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Data;

namespace DORLELIO.Cliptest.MasterData.GUI.Views {
    public partial class BackupView : UserControl {
        public BackupView() {
            InitializeComponent();
        }
    }
}
