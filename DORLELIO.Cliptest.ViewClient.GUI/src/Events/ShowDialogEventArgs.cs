/*
 * Base dialog event data holding a settable Title, which the message and progress dialog variants
 * inherit.
 */
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
    public class ShowDialogEventArgs : EventArgs
  {
    public string Title
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }
  }
}
