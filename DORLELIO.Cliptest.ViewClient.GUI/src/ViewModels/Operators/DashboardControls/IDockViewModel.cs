/*
 * Defines a disposable dashboard control, identified by Id and Type. Its four Test methods match
 * the EventHandler<TestChangedEventArgs> signature, so they can be subscribed to test events
 * directly. Save returns the control's settings.
 */
using System;

using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

public interface IDockViewModel : IDisposable
{
    Guid Id { get; }

    DashboardControlType Type { get; }

#region Functions

    void TestStarted(Object sender, TestChangedEventArgs e);

    void TestChanged(Object sender, TestChangedEventArgs e);

    void TestFinished(Object sender, TestChangedEventArgs e);

    void TestTimeChanged(Object sender, TestChangedEventArgs e);

    DashboardControlSettingsBase Save();

#endregion
}
