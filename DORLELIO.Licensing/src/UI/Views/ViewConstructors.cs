// The views' constructors: each loads its XAML and hooks the Loaded handler its code-behind holds.
namespace DORLELIO.Licensing.UI.Views;

public partial class WelcomeView
{
    /// <summary>
    /// InitializeComponent builds the XAML tree before the Loaded handler is attached; WPF raises
    /// Loaded once the view enters the visual tree, and raises it again if the view is removed and
    /// added back.
    /// </summary>
    public WelcomeView() { InitializeComponent(); Loaded += OnLoaded; }
}

public partial class EULAView
{
    public EULAView() { InitializeComponent(); Loaded += OnViewLoaded; }
}

public partial class LicenseDataView
{
    public LicenseDataView() { InitializeComponent(); Loaded += LicenseDataView_Loaded; }
}

public partial class ProductActivationView
{
    public ProductActivationView() { InitializeComponent(); Loaded += ProductActivationView_Loaded; }
}

public partial class LicenseFileSelectionView
{
    public LicenseFileSelectionView() { InitializeComponent(); Loaded += LicenseFileSelectionView_Loaded; }
}

public partial class LicenseFileImportView
{
    public LicenseFileImportView() { InitializeComponent(); Loaded += LicenseFileImportView_Loaded; }
}

public partial class FinishView
{
    public FinishView() { InitializeComponent(); Loaded += FinishView_Loaded; }
}

public partial class ProgressView
{
    /// <summary>
    /// The progress view is the only view here that hooks no Loaded handler.
    /// </summary>
    public ProgressView() { InitializeComponent(); }
}
