namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicitly numbered from Service = 0, so order defines the values.
/// </summary>
public enum StatusMessageDescriptions
{
    Service,

    Clients,

    Client,

    Backend,

    ProductionInterface,

    Errors,

    Receivers,

    Tests,
    // names used by the backends (042)
    NETSEC_NECO_Monitor_Enabled,
    INERROR,
    // names used by the production interfaces II (031-036)
    Running,
    // names used by the web pages (047)
    Eventing = 200, Reporting, System, Api, Application,
    // names used by the ViewClient (002)
    FrontendMessage = 1000, USBDFrontendMessage,
}
