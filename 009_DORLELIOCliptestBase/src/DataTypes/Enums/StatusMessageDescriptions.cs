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
    ServiceDetails = Service, AllInitiatedClients = Clients, ClientDetails = Client, LogDetails = Errors,
    ProductionServerInterface = ProductionInterface, ProductionServerInterfaceStatus = ProductionInterface,
    // names used by the backends (042)
    PmsserviceBackendStatus = Backend,
    Cliptest = ProductionInterface,
    NETSEC_NECO_Monitor_Enabled,
    INERROR,
    StandaloneProductionInterface = ProductionInterface,
    // names used by the production interfaces II (031-036)
    Running = StandaloneProductionInterface + 1, Testinterface = ProductionInterface, ProductionInterfaceStatus = ProductionInterface,
    // names used by the web pages (047)
    Receiver = Receivers, Masterdata = Backend, Eventing = 200, Reporting, System, Api, Application,
    // names used by the ViewClient (002)
    FrontendMessage = 1000, USBDFrontendMessage,
}
