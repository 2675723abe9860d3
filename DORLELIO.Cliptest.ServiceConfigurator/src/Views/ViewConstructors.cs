// Written for the build (missing from the first commit): the constructors that load the views' XAML; the password box of the gate
// hands its text to the gate (a PasswordBox cannot be bound).
using DORLELIO.Cliptest.Service.GUI.Views;

namespace DORLELIO.Cliptest.Service.GUI
{
    public partial class MainWindow { public MainWindow() => InitializeComponent(); }
}

namespace DORLELIO.Cliptest.Service.GUI.Views
{
    public partial class AboutDialogView { public AboutDialogView() => InitializeComponent(); }
    public partial class ChangePasswordDialogView { public ChangePasswordDialogView() => InitializeComponent(); }
    public partial class ConfiguratorSettingsView { public ConfiguratorSettingsView() => InitializeComponent(); }
    public partial class RegexHelpDialogView { public RegexHelpDialogView() => InitializeComponent(); }
    public partial class SettingsView { public SettingsView() => InitializeComponent(); }
    public partial class GeneralSettingsView { public GeneralSettingsView() => InitializeComponent(); }
    public partial class ProductionServerDatabaseView { public ProductionServerDatabaseView() => InitializeComponent(); }
    public partial class BackendConfigurationView { public BackendConfigurationView() => InitializeComponent(); }
    public partial class PurgeSettingsView { public PurgeSettingsView() => InitializeComponent(); }
    public partial class ReceiversListSettingsView { public ReceiversListSettingsView() => InitializeComponent(); }
    public partial class PrintProcessorMappingListView { public PrintProcessorMappingListView() => InitializeComponent(); }
    public partial class AdressStampMappingView { public AdressStampMappingView() => InitializeComponent(); }
    public partial class EventingConfigurationView { public EventingConfigurationView() => InitializeComponent(); }

    public partial class SelectConfigFileView
    {
        /// <summary>
        /// Loads the view's XAML first, then wires the password box to the view model, because the
        /// box's text reaches the view model only through this handler.
        /// </summary>
        public SelectConfigFileView()
        {
            // InitializeComponent creates pwbPassword, so the subscription below must come after
            // it or pwbPassword would still be null.
            InitializeComponent();
            // Each change copies the box's whole current text into Authorization.PasswordInput. If
            // the DataContext is not a ConfiguratorVM or its Authorization is null, that change is
            // dropped, and the text arrives only with the next change made after an Authorization
            // exists.
            pwbPassword.PasswordChanged += (s, e) => { if (DataContext is ConfiguratorVM vm && vm.Authorization != null) vm.Authorization.PasswordInput = pwbPassword.Password; };
        }
    }
}
