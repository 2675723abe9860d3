/*
 * Names the reason a login dialog is shown. Many of its aliases share values, so ToString on a
 * shared value may return any of the names that hold it.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum LoginDialogSources
{
	[Description("ApplicationExit")] ApplicationExit,
	[Description("ShowSettings")] ShowSettings,
	[Description("ShowDebugMode")] ShowDebugMode,
	[Description("OperatorLogin")] OperatorLogin,
	[Description("AbortTest")] AbortTest,
	[Description("OperatorLogout")] OperatorLogout,
	[Description("Other")] Other,
    // names used by the GUIs (010)
    LoginDialogSource_RemoteManager = Other + 1,
    // names used by the ViewClient (002)
    Startup = ApplicationExit, Shutdown = AbortTest, Settings = ShowSettings, Setting = ShowSettings, OpenSettings = ShowSettings,
    /// <summary>
    /// Configuration, DebugMode and StartTest equal ShowSettings (1), ShowDebugMode (2) and
    /// AbortTest (4).
    /// </summary>
    Configuration = ShowSettings, DebugMode = ShowDebugMode, Debug = ShowDebugMode, ShowDebug = ShowDebugMode, StartTest = AbortTest,
    /// <summary>
    /// Each name on this line equals OperatorLogin (3).
    /// </summary>
    Login = OperatorLogin, Operator = OperatorLogin, Standard = OperatorLogin, MainWindow = OperatorLogin, Application = OperatorLogin,
    /// <summary>
    /// Scan is Other + 2 (8) because LoginDialogSource_RemoteManager holds 7; the names after Scan
    /// count on from 9 up to SettingsChangesUnsaved (13).
    /// </summary>
    ApplicationMenu = OperatorLogin, Scan = Other + 2, ScanLogout, NoAuthentication, UNSUBSCRIBE, RequestOperator, SettingsChangesUnsaved,
}
