/*
 * Adapts the operator-window hooks to a docking dashboard. Open either restores a stored layout
 * and then initializes panes, or only recomputes whether the placeholder text for an empty dock is
 * shown. Counter, next-scan and custom-scan containers are passed straight to matching On...
 * methods, while the license, variant, server, reset and update hooks do nothing. A background
 * loop checks every five seconds and makes the logo visible once the current test is idle or
 * finished and _lastChange is more than five seconds old.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors.Layout;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using Telerik.Windows.Controls;

#pragma warning disable 1998

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
  public partial class DashboardOperatorWindowViewModel : OperatorWindowViewModelBase
  {
    #region Overrides

    //********************************************************************************
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Open()
    {
      base.Open();

      // A null or empty stored layout means there is nothing to restore, so only the empty-text
      // flag is refreshed and InitializePanes is skipped.
      if (String.IsNullOrEmpty(_storedLayout))
        UpdateEmptyText();
      else
      {
        RestoreLayout(_storedLayout);
        InitializePanes();
      }
    }

    //********************************************************************************
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      // Only sets the flag, so a second call finds _disposed true and does nothing.
      if (!_disposed)
      {
        _disposed = true;
      }
    }

    //********************************************************************************
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void CurrentTest_TestTimeChanged(object sender, EventArgs e)
    {
      try
      {
        // Events raised by any sender that is not a CliptestViewModel are ignored.
        var test = sender as CliptestViewModel;
        if (test == null)
          return;

        OnTestTimeChanged(test);
      }
      catch (Exception ex)
      {
        // The exception is logged and not rethrown, so it never reaches the code that raised the
        // event.
        Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnsureFocus()
    {
      OnEnsureFocusRequested();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ShowLicenseError(string errorText)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HideLicenseError()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleVariantsList(Base.DataTypes.VariantList variantsList)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleProductionServerConnectionChanged(bool connected)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleServiceCounterChanged(Base.DataTypes.DataContainer container)
    {
      OnCounterChanged(container);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleProductionServerProjectNameChanged(Base.DataTypes.ServerMessage message)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetCountEmptyTestsOnly(bool enable)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Reset()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Update(CliptestViewModel currentTest)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateNextScan(Base.DataTypes.DataContainer container)
    {
      OnNextScanChanged(container);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CustomScanReceivedHandler(Base.DataTypes.DataContainer container)
    {
      OnCustomScanReceived(container);
    }

    #endregion

    #region Private methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateDashboardViewModel(DockConfigurationViewModelBase dashboardViewModel)
    {
      this._dashboardControl.Update(null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateEmptyText()
    {
      try
      {
        RadDocking radDocking = DashboardControl;
        // A null dock gives false, a dock with zero items gives true, and a dock with three items
        // gives false.
        this.ShowEmptyText = radDocking != null && radDocking.Items.Count <= 0;
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevels.Error, ex);
        // On failure the placeholder is shown rather than leaving the previous value in place.
        this.ShowEmptyText = true;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateBackgroundBrush()
    {
      // When UseStaticBackgroundColor is set, the current brush is left unchanged.
      if (!UseStaticBackgroundColor)
        BackgroundBrush = GetBrushStarted();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task StartPasswordLoginTimeout()
    {
      try
      {
        // If _ctsContinue is null, the comparison is null == false, which is false, so the loop
        // never runs.
        while (this._ctsContinue?.IsCancellationRequested == false)
        {
          // The delay takes no token, so a cancellation is noticed only at the next loop check, up
          // to five seconds later.
          await Task.Delay(TimeSpan.FromSeconds(5.0));
          // For example, if _lastChange is 10:00:00 and a poll runs at exactly 10:00:05, the
          // strict comparison fails, and the poll near 10:00:10 shows the logo. This loop only
          // ever sets LogoVisible to true.
          if ((this.CurrentTest.State.TestState == TestStatus.Finished || this.CurrentTest.State.TestState == TestStatus.Idle) && DateTime.Now > this._lastChange.AddSeconds(5.0))
            this.LogoVisible = true;
        }
      }
      catch (OperationCanceledException)
      {
      }
      catch (Exception ex)
      {
        Logger.Log(LogLevels.Error, ex);
      }
    }
    #endregion
  }
}
