/*
 * Hosts the configurator. On load, the window creates a ConfiguratorVM as its data context and
 * closes itself when that view model raises RequestClose. While closing, it unsubscribes from
 * Communication and then disposes, which unhooks and disposes the view model. The disposed flag
 * turns later Dispose calls into no-ops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.Base.GUI.Windows;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using Telerik.Windows.Data;
using TD = DORLELIO.Cliptest.Base.DataTypes;
using System.ComponentModel;
using Telerik.Windows;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Service.GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IDisposable, IDialogWindow
    {
        /// <summary>
        /// Guards Dispose(bool) so that teardown runs at most once.
        /// </summary>
        bool disposed = false;
        ConfiguratorVM VM;
        bool didinit = false;

        /// <summary>
        /// Write-only: the value is dropped when no view model exists, that is, before Loaded or
        /// after disposal.
        /// </summary>
        public bool PopupIsShown { set { if (VM != null) VM.PopupIsShown = value; } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void MainWindow_Loaded(object? sender, RoutedEventArgs e)
        {
            // The settings' save and discard confirmations are shown over this window.
            PageViewModelBase.MainWindow = this;
            VM = new ConfiguratorVM();
            DataContext = VM;
            VM.RequestClose += VM_RequestClose;
        }

        void VM_RequestClose(object? sender, EventArgs e)
        {
            Close();
        }

        private void MainWindow_OnClosing(object? sender, CancelEventArgs e)
        {
            Communication.Unsubscribe();
            // Disposing while closing releases the view model together with the window.
            Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (VM != null)
                    {
                        // Unhooking before disposing stops the view model from holding a reference
                        // back to this window.
                        VM.RequestClose -= VM_RequestClose;
                        VM.Dispose();
                        VM = null;
                    }
                }
                disposed = true;
            }
        }
    } 
}
