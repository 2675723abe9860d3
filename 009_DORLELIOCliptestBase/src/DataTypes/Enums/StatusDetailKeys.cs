using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Members have no explicit values, so inserting one shifts the numbers of every later member;
/// append instead if the numbers are stored or sent.
/// </summary>
public enum StatusDetailKeys
{
    // service
    [Description("Created")]
    ClientsCreated,

    [Description("Connected")]
    ClientsConnected,

    [Description("Version")]
    ServiceVersion,

    [Description("Uptime")]
    ServiceUptime,

    ServiceLicenseViewClients,

    ServiceLicenseDemo,

    ServiceLicenseDemoValidUntil,

    ServiceLicenseReporting,

    ServiceLicenseEventing,

    ServiceLicenseDashboards,

    ServiceClipLicenseCount,

    ServiceLicenseService,

    ServiceLicenseDongleSerial,

    ServiceLicenseMasterdataManagerExtensions,

    ServiceLatestErrors,

    ServiceLicenseTolerated,

    ServiceLicenseToleratedUntil,

    // client
    ClientTestsFinishedIo,

    ClientTestsFinishedNio,

    ClientTestsFinished,

    ClientEmptyTestsFinished,

    ClientEmptyTestsFinishedIo,

    ClientEmptyTestsFinishedNio,

    ClientClipTestsFinished,

    ClientClipTestsFinishedIo,

    ClientClipTestsFinishedNio,

    ClientUserTestsFinishedIo,

    ClientUserTestsFinishedNio,

    ClientUserTestsFinished,

    ClientUserEmptyTestsFinished,

    ClientUserEmptyTestsFinishedIo,

    ClientUserEmptyTestsFinishedNio,

    ClientUserClipTestsFinished,

    ClientUserClipTestsFinishedIo,

    ClientUserClipTestsFinishedNio,

    ClientSessionTestsFinishedIo,

    ClientSessionTestsFinishedNio,

    ClientSessionTestsFinished,

    ClientSessionEmptyTestsFinished,

    ClientSessionEmptyTestsFinishedIo,

    ClientSessionEmptyTestsFinishedNio,

    ClientSessionClipTestsFinished,

    ClientSessionClipTestsFinishedIo,

    ClientSessionClipTestsFinishedNio,

    ClientLastFinishedTestTime,

    ClientSessionCount,

    ClientOperator,

    // backend
    [Description("Masterdata")]
    BackendMasterdata,

    [Description("ConnectionString")]
    BackendConnectionString,

    [Description("Error")]
    BackendError,

    // exceptions
    Exception,

    // receivers
    [Description("Receiving COM Ports")]
    ReceiverReceivingPorts,

    [Description("Faulted COM Ports")]
    ReceiverFaultedPorts,

    //  production interface
    [Description("Clients")]
    ProductionInterfaceClients,

    [Description("Workplaces")]
    ProductionInterfaceWorkplaces,

    [Description("Info1")]
    ProductionInterfaceInfo1,

    [Description("ConnectionString")]
    ProductionInterfaceConnectionString,

    // names used by the production interfaces
    Workplaces, WorkplacesSet, KrosyWorkplaces, CommunicationServer, EnablePftWorkflow, GeneralError, Error,
    VersionNumber = ServiceVersion, CreationTimestamp = ServiceUptime, Licensed = ServiceLicenseService, LicenseClientCount = ServiceLicenseViewClients,
    IsDemo = ServiceLicenseDemo, DemoValidUntil = ServiceLicenseDemoValidUntil, EventingLicensed = ServiceLicenseEventing, ReportingLicensed = ServiceLicenseReporting,
    MasterDataExtensionLicensed = ServiceLicenseMasterdataManagerExtensions, DashboardsLicensed = ServiceLicenseDashboards, LicensedClips = ServiceClipLicenseCount,
    LicenseTolerated = ServiceLicenseTolerated, LicenseToleratedUntil = ServiceLicenseToleratedUntil, DongleSerials = ServiceLicenseDongleSerial, LastMessages = ServiceLatestErrors,
    CurrentClients = ClientsCreated, TrackedClients = ClientsConnected, LastTest = ClientLastFinishedTestTime, SessionCount = ClientSessionCount, Operator = ClientOperator,
    Tests = ClientTestsFinished, TestsIO = ClientTestsFinishedIo, TestsNIO = ClientTestsFinishedNio, EmptyTests = ClientEmptyTestsFinished, EmptyTestsIO = ClientEmptyTestsFinishedIo,
    EmptyTestsNIO = ClientEmptyTestsFinishedNio, ClipTests = ClientClipTestsFinished, ClipTestsIO = ClientClipTestsFinishedIo, ClipTestsNIO = ClientClipTestsFinishedNio,
    UserTests = ClientUserTestsFinished, UserTestsIO = ClientUserTestsFinishedIo, UserTestsNIO = ClientUserTestsFinishedNio, UserEmptyTests = ClientUserEmptyTestsFinished,
    UserEmptyTestsIO = ClientUserEmptyTestsFinishedIo, UserEmptyTestsNIO = ClientUserEmptyTestsFinishedNio, UserClipTests = ClientUserClipTestsFinished,
    UserClipTestsIO = ClientUserClipTestsFinishedIo, UserClipTestsNIO = ClientUserClipTestsFinishedNio, SessionTests = ClientSessionTestsFinished,
    SessionTestsIO = ClientSessionTestsFinishedIo, SessionTestsNIO = ClientSessionTestsFinishedNio, SessionEmptyTests = ClientSessionEmptyTestsFinished,
    SessionEmptyTestsIO = ClientSessionEmptyTestsFinishedIo, SessionEmptyTestsNIO = ClientSessionEmptyTestsFinishedNio, SessionClipTests = ClientSessionClipTestsFinished,
    SessionClipTestsIO = ClientSessionClipTestsFinishedIo, SessionClipTestsNIO = ClientSessionClipTestsFinishedNio,
    // names used by the backends (042)
    BackendBoardsAndClips = BackendMasterdata, BackendSettings = BackendConnectionString,
    CheckLog,
    postqiInterfaceClientIDs = ProductionInterfaceClients, postqiInterfaceWorkplaces = ProductionInterfaceWorkplaces, ErrorMessage = Error,
    // names used by the production interfaces II (030-036)
    R2D2Workplaces = Workplaces, ConnectionString = ProductionInterfaceConnectionString,
    WorkplaceStates = 1000, SignalingServerConnectionString, ErrorState, Description, CurrentState, ClientID, Workplace, Output,
    // names used by the web pages (047)
    Uptime = ServiceUptime, ClientCount = ServiceLicenseViewClients, DashboardCount = ServiceLicenseDashboards, EventingCount = ServiceLicenseEventing,
    ExtMasterdataCount = ServiceLicenseMasterdataManagerExtensions, ReportingCount = ServiceLicenseReporting, ServiceCount = ServiceLicenseService,
    LicenseDevelopment = ServiceLicenseDemo, LicenseInfo = ServiceLicenseDemoValidUntil, LicenseDongle = ServiceLicenseDongleSerial, ClipCount = ServiceClipLicenseCount,
    RegisteredReceivingPorts = ReceiverReceivingPorts, RegisteredReceivingPort = ReceiverReceivingPorts, FaultedReceivingPorts = ReceiverFaultedPorts,
    FaultedReceivingPort = ReceiverFaultedPorts, IsClientAuthorized = ProductionInterfaceClients, IsWorkplaceAuthorized = ProductionInterfaceWorkplaces,
    MasterdataConnection = BackendConnectionString, MasterdataType = BackendMasterdata, CreationUtcTimestamp = ClientsCreated, ConnectionTestUtcTimestamp = ClientsConnected,
    FaultedLicenseKeys = 2000, FaultedLicense, MasterdataInfo1, MasterdataDestination,
}
