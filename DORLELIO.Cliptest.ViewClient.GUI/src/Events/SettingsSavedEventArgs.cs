/*
 * Passes a SettingsViewModel to event handlers; the setter is private, so handlers receive the
 * reference but cannot swap it for another.
 */
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public partial class SettingsSavedEventArgs : EventArgs
  {
    public SettingsViewModel Settings
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
      [MethodImpl(MethodImplOptions.NoInlining)] private set;
    }
  }
}
