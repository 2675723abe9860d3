using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System.Windows.Controls;
using System.Windows;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for the extended operator header.
/// </summary>
public partial class ExtendedOperatorHeaderView : UserControl
{
    #region - Constructors -

    /// <summary>
    /// Initialize the control.
    /// </summary>
    public ExtendedOperatorHeaderView()
    {
        // Builds the header from the XAML, including the connection error text line; no further
        // setup is done here.
        this.InitializeComponent();
    }

    #endregion
}
