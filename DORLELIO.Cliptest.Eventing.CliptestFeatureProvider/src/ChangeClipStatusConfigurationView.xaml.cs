using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
	public partial class ChangeClipStatusConfigurationView : UserControl
	{
		#region New
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeClipStatusConfigurationView"/> class.
		/// </summary>
		public ChangeClipStatusConfigurationView()
		{
			// Loads the XAML-declared content; the parameterless form leaves the DataContext to be
			// set later.
			InitializeComponent();
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeClipStatusConfigurationView"/> class.
		/// </summary>
		/// <param name="viewModel">View model to inject into the view/dialog.</param>
		public ChangeClipStatusConfigurationView( ChangeClipStatusConfigurationViewModel viewModel ) : this()
		{
			// The XAML is already loaded by the chained constructor, so every binding in it reads
			// from this model, including bindings in child controls that inherit the DataContext.
			this.DataContext = viewModel;
		}
		#endregion
	}
}
