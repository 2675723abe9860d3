/*
 * Carries authentication details to event handlers: a Username, an OperatorGroups value, a
 * LoginDialogSources value and the IsScanned flag. All four have public setters and stay null, the
 * enum's zero value and false until assigned.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.ViewClient.GUI.Events
{
  public partial class AuthenticationEventArgs : EventArgs
  {
    public string Username
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public OperatorGroups Group
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public LoginDialogSources Source
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }

    public bool IsScanned
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get;
      [MethodImpl(MethodImplOptions.NoInlining)] set;
    }
  }
}
