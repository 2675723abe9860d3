using System.Reflection;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;
using DialogResult = DORLELIO.Cliptest.Base.GUI.Enums.DialogResult;
using Orientation = System.Windows.Controls.Orientation;

namespace Cliptest.Tests;

public class DashboardConfigurationTests
{
    /// <summary>
    /// A panel's settings dialog: OK gives the affirmative result and asks to close; the dashboard's continuation for it
    /// (UpdateDashboardViewModel: panel.Update(null)) applies the dialog's values, keeping the panel's id and type. DialogManager
    /// itself and the text/image/chart/animation dialogs (WPF colours) need WPF's native module, which is not here.
    /// </summary>
    [Fact]
    public void ConfirmedPanelDialogIsAppliedToThePanel()
    {
        var id = Guid.NewGuid();
        var panel = new ProgressViewModel(new ProgressControlSettings(DashboardControlType.NarrowProgress, nameof(Orientation.Horizontal)) { Id = id });
        var dialog = (ProgressConfigurationViewModel)panel.ConfigurationModel;
        var closeRequested = false;
        dialog.RequestClose += (_, _) => closeRequested = true;

        dialog.Orientation = Orientation.Vertical;
        Assert.True(dialog.PositiveButtonCommand.CanExecute(null));
        dialog.PositiveButtonCommand.Execute(null);
        Assert.True(closeRequested);
        Assert.Equal(DialogResult.Affirmative, dialog.Result);

        panel.Update(null);
        var applied = (ProgressControlSettings)typeof(ProgressViewModel).GetField("_configuration", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(panel)!;
        Assert.Equal((nameof(Orientation.Vertical), id, DashboardControlType.NarrowProgress), (applied.Orientation, applied.Id, applied.ControlType));
    }
}
