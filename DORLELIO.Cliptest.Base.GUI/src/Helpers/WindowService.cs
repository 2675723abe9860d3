using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Helpers
{
	/// <summary>
	/// Opens non-modal RadWindow dialogs sized relative to their owner.
	/// </summary>
	public class WindowService
	{
		/// <summary>
		/// Shows a non-modal dialog with various parameters.
		/// </summary>
		/// <typeparam name="T">
		/// Type of the radwindow that will be used as the dialog
		/// </typeparam>
		/// <param name="viewModel">
		/// The viewModel. This will become part of the DataContext for the dialog
		/// </param>
		/// <param name="owner">
		/// The owner of the window instance
		/// </param>
		/// <param name="size">
		/// Size used for the viewed windows, calculated by the owner
		/// </param>
		/// <returns>
		/// Always true
		/// </returns>
		private bool? ShowDialog<T>(DialogViewModelBase viewModel, ContentControl owner, DialogSize size) where T : RadWindow, new()
		{
			// default window size
			double minWidth = 0.0;
			// Zero is kept if the owner size cannot be read, giving no minimum size.
			double minHeight = 0.0;

			try
			{
				// calculate the sizes
				minWidth = owner.ActualWidth / 100 * (int)size;
				// DialogSize is a percentage of the owner: an owner 1000 px wide with size 50
				// gives MinWidth 500.
				minHeight = owner.ActualHeight / 100 * (int)size;
			}
			catch
			{ }

			// instantiate a new view
			T view = new();
			view.DataContext = viewModel;

			// set the view options
			view.Owner = owner;
			view.MinWidth = minWidth;
			// The maximum is always 70% of the owner, so a size above 70 makes the minimum larger
			// than the maximum.
			view.MaxWidth = owner.ActualWidth * 0.7;
			view.MinHeight = minHeight;
			view.MaxHeight = owner.ActualHeight * 0.7;

			// show the view
			view.Show();

			// return true
			return true;
		}

		/// <summary>
		/// Shows popup based on DialogViewModelBase. The main window of the
		/// application is used as owner.
		/// </summary>
		/// <param name="viewModel">
		/// A passed in DialogViewModelBase that will become the DataContext of the
		/// window and used for the close action upon completion.
		/// </param>
		/// <param name="size">
		/// Size used for the viewed windows, calculated by the owner
		/// </param>
		/// <returns>
		/// Always true
		/// </returns>
		public bool? ShowPopupWindow(DialogViewModelBase viewModel, DialogSize size = DialogSize.Small)
		{
			// use the main window as owner
			return ShowDialog<PopupWindow>(viewModel, Application.Current.MainWindow, size);
		}

		/// <summary>
		/// Shows popup based on DialogViewModelBase.
		/// </summary>
		/// <param name="viewModel">
		/// A passed in DialogViewModelBase that will become the DataContext of the
		/// window and used for the close action upon completion.
		/// </param>
		/// <param name="owner">
		/// The owner of the window instance
		/// </param>
		/// <param name="size">
		/// Size used for the viewed windows, calculated by the owner
		/// </param>
		/// <returns>
		/// Always true
		/// </returns>
		public bool? ShowPopupWindow(DialogViewModelBase viewModel, ContentControl owner, DialogSize size = DialogSize.Small)
		{
			// show dialog with the defined owner
			return ShowDialog<PopupWindow>(viewModel, owner, size);
		}

	}
}
