/*
 * Code-behind for a user control whose only work is building its XAML-defined content in the
 * constructor; it holds no state and handles no events.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for DataGridLayoutView.xaml
    /// </summary>
    public partial class DataGridLayoutView : UserControl
    {
        #region - Fields -

        #endregion

        #region - Constructors -

        /// <summary>
        /// Initialize the control.
        /// </summary>
        public DataGridLayoutView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region - Destructors -

        #endregion

        #region - Properties -


        #endregion

        #region - Methods -

        #endregion
    }
}
