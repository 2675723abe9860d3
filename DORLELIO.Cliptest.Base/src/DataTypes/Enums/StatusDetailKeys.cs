/*
 * Names the keys of status details for the service, its clients, backends, receivers and
 * production interfaces. Some members carry a Description attribute from System.ComponentModel
 * with display text, and the rest carry none. Values count up from zero except in two groups,
 * which restart at 1000 and 2000.
 */
using System.ComponentModel;


namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicit values count up from ClientsCreated = 0, so ServiceLicenseViewClients is 4,
/// ClientOperator 46 and CheckLog 64. Adding or moving a member before CheckLog changes the number
/// of every later member below 1000, while WorkplaceStates stays fixed at 1000.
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

    /// <summary>
    /// Shares the description text "ConnectionString" with BackendConnectionString, so the
    /// description alone does not tell these two keys apart.
    /// </summary>
    [Description("ConnectionString")]
    ProductionInterfaceConnectionString,

    // names used by the production interfaces
    Workplaces, WorkplacesSet, KrosyWorkplaces, CommunicationServer, EnablePftWorkflow, GeneralError, ErrorMessage,
    // names used by the backends (042)
    CheckLog,
    // names used by the production interfaces II (030-036)
    WorkplaceStates = 1000, SignalingServerConnectionString, ErrorState, Description, CurrentState, ClientID, Workplace, Output,
    // names used by the web pages (047)
    FaultedLicenseKeys = 2000, FaultedLicense, MasterdataInfo1, MasterdataDestination,
}
