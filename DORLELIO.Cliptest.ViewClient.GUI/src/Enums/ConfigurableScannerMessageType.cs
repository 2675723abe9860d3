/*
 * Lists the scanner message kinds, and gives each member a Description attribute whose text is
 * exactly the member name.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.ViewClient.GUI.Enums;

public enum ConfigurableScannerMessageType
{
    [Description("Board")]
    Board,

    [Description("Order")]
    Order,

    [Description("Abort")]
    Abort,

    [Description("Modules")]
    Modules,

    [Description("Custom")]
    Custom,

    [Description("Login")]
    Login,

    [Description("Logout")]
    Logout,

    [Description("Skip")]
    Skip
}
