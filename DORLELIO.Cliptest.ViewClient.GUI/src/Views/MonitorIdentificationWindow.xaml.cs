/*
 * When the window closes, its page view model, if it has one, is disposed and unhooked; when the
 * same handler runs from any event other than Closing, it closes the window.
 */
using System;
using System.Windows;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// MonitorIdentificationWindow.xaml 的交互逻辑
/// </summary>
public partial class MonitorIdentificationWindow : Window
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public MonitorIdentificationWindow()
    {
        this.InitializeComponent();
        this.Closing += this.OnCloseRequested;
    }

    private void OnCloseRequested(object sender, EventArgs e)
    {
        if (this.DataContext is PageViewModelBase pageViewModelBase)
        {
            pageViewModelBase.RequestClose -= this.OnCloseRequested;
            pageViewModelBase.Dispose();
        }

        // Closing passes CancelEventArgs, so only other callers reach Close, which avoids calling
        // Close from inside Closing.
        if (e is not System.ComponentModel.CancelEventArgs)
        {
            base.Close();
        }
    }
}
