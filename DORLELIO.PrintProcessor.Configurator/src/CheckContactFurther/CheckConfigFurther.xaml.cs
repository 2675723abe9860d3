/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout and sets
 * no DataContext.
 */
using System.Windows.Controls;
using DORLELIO.PrintProcessor.Configurator.ViewModels;

namespace CheckContactFurther
{
    /// <summary>
    /// Interaktionslogik für CheckConfigFurther.xaml
    /// </summary>
    public partial class CheckConfigFurther : UserControl
    {
        public CheckConfigFurther()
        {
            InitializeComponent();
  
        }
    }
}
