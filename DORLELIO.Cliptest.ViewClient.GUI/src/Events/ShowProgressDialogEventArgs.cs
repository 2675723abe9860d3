/*
 * Extends the dialog event data for a progress dialog with message text, an IsCancelable flag, an
 * int Timeout and a TimeoutAction callback.
 */
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public class ShowProgressDialogEventArgs : ShowDialogEventArgs
  {
    public string Message
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public bool IsCancelable
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public int Timeout
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    /// <summary>
    /// Defaults to null, so invoking it without a check throws when no callback was supplied.
    /// </summary>
    public Action TimeoutAction
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }
  }
}
