/*
 * Page view model for operator window configuration that adds no state or behavior of its own;
 * everything it offers comes from PageViewModelBase.
 */
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

using DORLELIO.Cliptest.ViewClient.GUI.Views;

using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class OperatorWindowConfigurationViewModel:PageViewModelBase
    {
        public OperatorWindowConfigurationViewModel()
        {
        }
    }
}
