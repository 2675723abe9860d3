/*
 * Extends the dialog event data with the message text and two callbacks, OkAction and
 * CancelAction. Either callback may be left null, so code invoking them must check first.
 */
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public class ShowMessageDialogEventArgs : ShowDialogEventArgs
  {
    public string Message
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public Action OkAction
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public Action CancelAction
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }
  }
}
