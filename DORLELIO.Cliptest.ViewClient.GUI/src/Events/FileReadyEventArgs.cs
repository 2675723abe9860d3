/*
 * Passes a Uri to event handlers; anyone can read it, but only this class can set it.
 */
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public class FileReadyEventArgs : EventArgs
  {
    public Uri Uri
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
      [MethodImpl(MethodImplOptions.NoInlining)] private set;
    }
  }
}
