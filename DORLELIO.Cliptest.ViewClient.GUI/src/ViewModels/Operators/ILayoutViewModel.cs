/*
 * Defines the contract for an operator layout view model. Create, Update and Finish each receive
 * the current test, and Update also gets the clip statuses. SaveSettings returns a
 * LayoutSettingsBase.
 */
using System;
using System.Collections.Generic;

using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.ViewClient.GUI.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

public interface ILayoutViewModel
{
    event EventHandler<LayoutSettingsEventArgs> RequestSettingsSave;

    Guid LayoutId { get; set; }

#region Functions

    void Create(CliptestViewModel currentTest);

    void Update(IEnumerable<ClipStatusViewModel> clips, CliptestViewModel currentTest);

    LayoutSettingsBase SaveSettings();

    void Finish(CliptestViewModel currentTest);

    void InitializeDefaultSettings();

    /// <summary>
    /// This interface does not extend IDisposable, so a using statement cannot call this Dispose.
    /// </summary>
    void Dispose();

#endregion
}
