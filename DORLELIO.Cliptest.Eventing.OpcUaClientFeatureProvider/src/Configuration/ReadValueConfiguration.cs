using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Linq;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// Configuration for reading the value of an item.
    /// The Setting attribute on the properties allows an instance of this class to be serialized/deserialized when written/loaded to/from a file.
    /// </summary>
    public class ReadValueConfiguration : SettingsBase, ICapabilityConfiguration
    {
        #region Public Properties

        #region "main"

        [SettingAttribute]
        public Guid Id { get; set; }

        [SettingAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Holds the node Id picked in the browser. The view model's Save copies only this
        /// property, so Id and Name stay at their defaults.
        /// </summary>
        [SettingAttribute]
        public string Item { get; set; }

        #endregion "main"

        #endregion Public Properties

    }

    /// <summary>
    /// Derives from UserControl and serves as the view for your configuration, and it is where the user interface (UI) components 
    /// are defined, such as buttons, checkboxes, etc. Typically data binding will be used so the view model exposes public properties which are bound to the 
    /// components defined in the view. The button actions are performed through the view model ICommand members.
    /// </summary>
    public partial class ReadValueConfigurationView : UserControl
    {
        #region Public Constructors

        public ReadValueConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML controls exist before the view model
        /// becomes the DataContext.
        /// </summary>
        public ReadValueConfigurationView(ReadValueConfigurationViewModel viewModel) : this()
        {
            this.DataContext = viewModel;
        }
        #endregion Public Constructors
    }
}
