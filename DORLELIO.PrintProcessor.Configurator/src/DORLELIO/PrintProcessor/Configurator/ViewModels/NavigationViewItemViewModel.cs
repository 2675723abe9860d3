using DORLELIO.Library.FontAwesome.WPF;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{
    /// <summary>A navigation entry's icon: a resource key in Glyph, or else a FontAwesome icon.</summary>
    public class NavigationViewItemViewModel : ViewModelBase
    {
        public string Glyph { get; set; }
        public FontAwesomeIcon FontAwesomeIcon { get; set; }
    }
}
