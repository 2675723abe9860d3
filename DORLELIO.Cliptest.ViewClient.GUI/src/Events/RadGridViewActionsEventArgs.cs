/*
 * Passes a Telerik RadGridView and a DoForAllViews flag to event handlers; both are publicly
 * settable, with GridView null and the flag false until assigned.
 */
using System;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public partial class RadGridViewActionsEventArgs : EventArgs
  {
    public RadGridView GridView
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public bool DoForAllViews
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }
  }
}
