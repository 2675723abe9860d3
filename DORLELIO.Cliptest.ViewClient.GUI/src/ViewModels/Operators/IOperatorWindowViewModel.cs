/*
 * Contract for an operator window view model. It holds the selected and configured layouts, screen
 * number, popup and open state, display settings and current test. It shows information and error
 * messages and takes the next scanner setting. It also exposes events for opening, closing,
 * received scans, close requests and focus requests.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DockingControls;
using System;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators
{
    public interface IOperatorWindowViewModel
    {
        ILayoutViewModel SelectedLayout { get; set; }
        MonitorLayoutBase ConfiguredLayout { get; set; }

        string Name { get; set; }
        bool PopupIsShown { get; set; }
        int ScreenNumber { get; set; }
        bool IsOpened { get; set; }

        /// <summary>
        /// Left and Top have only getters here, so code using the interface can read the window
        /// position but not set it.
        /// </summary>
        double Left { get; }
        double Top { get; }

        DisplaySettingsViewModel Display { get; set; }
        CliptestViewModel CurrentTest { get; set; }

        void ShowInformation(string header, string content);
        void ShowError(string header, string content);

        void UpdateNextScan(ScannerMessageSetting scan);
        void EnsureFocus();

        void RaiseRequestClose();

        event EventHandler Closing;
        event EventHandler Opening;
        event EventHandler<ScannerReceivedEventArgs> ScanReceived;
        event EventHandler RequestClose;
        event EventHandler EnsureFocusRequested;

        /// <summary>
        /// Dispose is declared directly instead of through IDisposable, so a variable typed as this
        /// interface cannot go in a using statement.
        /// </summary>
        void Dispose();
    }
}
