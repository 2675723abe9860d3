/*
 * Passes a LayoutSettingsBase object to event handlers; its setter is private, so handlers can
 * read the settings reference but not replace it.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public partial class LayoutSettingsEventArgs : EventArgs
  {
    public LayoutSettingsBase Settings
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
      [MethodImpl(MethodImplOptions.NoInlining)] private set;
    }
  }
}
