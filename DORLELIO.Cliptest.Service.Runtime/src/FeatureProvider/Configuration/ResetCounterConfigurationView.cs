using Microsoft.Win32;
using DORLELIO.Cliptest.Base.DataTypes.Configuration;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.TCPResponses;
using DORLELIO.Cliptest.Base.GUI.Miscellaneous;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Configuration;
using DORLELIO.Cliptest.Eventing.ConfigurationEditor;
using DORLELIO.Cliptest.Service.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Interaction logic for ResetCounterConfigurationView.xaml
    /// </summary>
    public partial class ResetCounterConfigurationView : UserControl
    {
    }
}
