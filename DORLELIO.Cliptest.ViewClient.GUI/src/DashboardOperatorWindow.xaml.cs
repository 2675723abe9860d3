/*
 * Runs a dashboard window with docking panes. It maximizes on first load and stays topmost while
 * active or hovered. It closes when its view model asks, detaches its handlers and data context as
 * the view model closes, and reloads settings for list-layout panes when their state changes.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.Windows;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

#endregion

namespace DORLELIO.Cliptest.ViewClient.GUI
{
	public partial class DashboardOperatorWindow : Window, IDialogWindow
	{
		private readonly OperatorWindowViewModelBase _ViewModel;

		/// <summary>
		/// Write-only; each set is passed straight to the view model.
		/// </summary>
		public bool PopupIsShown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _ViewModel.PopupIsShown = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Dashboard_PreviewShowCompass(object sender, PreviewShowCompassEventArgs e)
        {
            // Hides the compass's center drop target while a pane is being dragged.
            e.Compass.IsCenterIndicatorVisible = false;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void WorkflowOverviewWindow_Loaded(object sender, RoutedEventArgs e)
        {
	        // Unsubscribes first, so the window is maximized only on its first load.
	        Loaded -= WorkflowOverviewWindow_Loaded;
	        WindowState = WindowState.Maximized;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void On_IProcessLineViewModel_IsClosing(object sender, CancelEventArgs e)
		{
			Dashboard.PreviewShowCompass -= Dashboard_PreviewShowCompass;

			// Only a DashboardOperatorWindowViewModel has RequestClose detached; any other data
			// context is only cleared.
			if (DataContext is DashboardOperatorWindowViewModel viewModel)
			{
				viewModel.RequestClose -= ViewModel_RequestClose_Event;
			}
			
			// Clearing the data context drops all bindings to the view model.
			DataContext = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ViewModel_RequestClose_Event(object sender, EventArgs e)
        {
            try
            {
				// Marshals Close onto the UI thread in case RequestClose is raised elsewhere; a
				// missing dispatcher or any failure leaves the window open.
				Application.Current.Dispatcher?.Invoke(Close);
			}
            catch (Exception)
            {
	            // ignored
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DashboardOperatorWindow_OnActivated(object sender, EventArgs e)
        {
            // Topmost is held only while the window is active.
            Topmost = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DashboardOperatorWindow_OnDeactivated(object sender, EventArgs e)
        {
            Topmost = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DashboardOperatorWindow_OnMouseEnter(object sender, EventArgs e)
        {
            // Hovering restores topmost even when the window has not been activated.
            Topmost = true;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Dashboard_OnPaneStateChange(object sender, RadRoutedEventArgs e)
		{
			// Settings reload only for panes whose content control hosts a
			// ListLayoutDockViewModel.
			if (e.OriginalSource is RadPane dockPane && dockPane.Content is ContentControl contentControl && contentControl.Content is ListLayoutDockViewModel viewModel)
			{
				viewModel.LoadSettings(false);
			}
		}
	}
}
