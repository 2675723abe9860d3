using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
	public partial class AddNoteConfigurationView : UserControl
	{
		#region New
		/// <summary>
		/// Initializes a new instance of the <see cref="AddNoteConfigurationView"/> class.
		/// </summary>
		public AddNoteConfigurationView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AddNoteConfigurationView"/> class.
		/// </summary>
		/// <param name="viewModel">View model to inject into the view/dialog.</param>
		public AddNoteConfigurationView(AddNoteConfigurationViewModel viewModel) : this()
		{
			// Chaining to this() loads the XAML first, so its bindings then resolve against this
			// view model; a null model leaves them empty.
			DataContext = viewModel;
		}
		#endregion
	}
}
