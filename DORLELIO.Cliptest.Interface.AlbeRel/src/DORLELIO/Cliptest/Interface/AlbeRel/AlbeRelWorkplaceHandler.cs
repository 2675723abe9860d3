/*
 * Connects a workplace to an MES server over WCF net.tcp and turns workplace events into MES
 * calls. The client is built lazily on the first production query. It must pass MESInitInterface
 * and then MESInitCapacity before it is stored in BecWcfClient. Failed queries, faulted factories,
 * report calls that hit a faulted channel and changed connection settings all go through
 * ReInitClient to rebuild it. Production queries cache the returned XML data per serial number.
 * Finished tests arrive through DoUpdate, which reports results, clip data and failures, changes
 * the machine state and prints labels. When results are combined, it holds back a clip test's
 * report until the following empty test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using BECWCFServiceDLL;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interface.AlbeRel.Enums;
using DORLELIO.Cliptest.Interface.AlbeRel.Models;
using DORLELIO.Library.Settings;
using Board = DORLELIO.Cliptest.Base.DataTypes.Board;

namespace DORLELIO.Cliptest.Interface.AlbeRel
{
    // 26.1.0.0     Support measured values in MES report.
    // 26.2.0.0     Support for report data item 8 and 9 (min- and max-value).
    public class AlbeRelWorkplaceHandler : WorkplaceHandler
    {
        #region Fields

        /// <summary>
        /// Factory that owns the current channel. Each new factory gets the five lifecycle
        /// handlers, and they are removed again before the factory is dropped in ReInitClient or
        /// Dispose. That way a replaced factory no longer calls back into this handler.
        /// </summary>
        private ChannelFactory<IBECWCFServiceHost_V5> _channelFactory;
        /// <summary>
        /// Interface settings: connection string, production line, print and combine options. They
        /// are set by the constructor's call to ApplyInterfaceSettings and replaced only by a
        /// Settings instance. The MES methods read this field on every call, so most changes apply
        /// to the next request without a reconnect.
        /// </summary>
        private Settings? _settings;

        #endregion
        
        #region Properties

        /// <summary>
        /// Holds a channel only after both MESInitInterface and MESInitCapacity have returned
        /// OK_Queried_Action_Is_Permitted. While it is null, every MES helper returns a "Client not
        /// available" result instead of throwing, and the next GetProductionInterfaceRequest tries
        /// the whole setup again.
        /// </summary>
        public IBECWCFServiceHost_V5? BecWcfClient { get; private set; }

        public CommunicationState ConnectionState
        {
            // Reports the factory's state, not the channel's. With no factory yet, or after
            // Dispose or a reconnect that failed before a new factory was made, it reads Closed.
            get { return _channelFactory?.State ?? CommunicationState.Closed; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores settings and prepares the cache. No connection is made here; the first
        /// GetProductionInterfaceRequest builds the client.
        /// </summary>
        public AlbeRelWorkplaceHandler(string clientId, ClientSettings settings, Settings interfaceSettings) : base(clientId, settings)
        {
            // The readonly cache must be created in the constructor. On this first call _settings
            // is still null, so ApplyInterfaceSettings just assigns the settings and does not
            // start a reconnect.
            _serialNumberToRequestDataMapping = new Dictionary<string, MESQueryProductionXMLDataResponse.XMLData>();
            ApplyInterfaceSettings(interfaceSettings);
        }

        #endregion

        #region Methods

        

        /// <summary>
        /// Fetches production data for the order number currently held in ScanContainer and wraps
        /// it in a ProductionInterfaceRequest for the machine. useProductNumber chooses whether the
        /// product number or the program name from the MES data is sent as the machine program. Any
        /// failure returns a NOK container whose Message explains the step that failed.
        /// </summary>
        public ReturnContainer GetProductionInterfaceRequest(bool useProductNumber)
        {
            // Starts as NOK, so each early exit and the catch block return a failure. It turns OK
            // only after valid data has been cached.
            ReturnContainer ergebnis = new ReturnContainer(ResultCode.NOK);
            try
            {
                // Lazy connection setup: it runs only while no initialised client exists. A setup
                // that failed leaves BecWcfClient null, so the next call repeats all of it.
                if (this.BecWcfClient == null)
                {
                    // The connection string must be an absolute URI. Only its host and port are
                    // used, and the service path is fixed inside GetWcfService.
                    if (!Uri.TryCreate(_settings.ConnectionString, UriKind.Absolute, out Uri fullUrl))
                    {
                        string message = $"Invalid connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }

                    var wcfClient = GetWcfService(fullUrl.Host, fullUrl.Port, out _channelFactory);
                    if (wcfClient == null)
                    {
                        string message = $"Failed to create WCF client for connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }
                    // The handlers are hooked up here, after the factory exists. A later fault
                    // therefore triggers Factory_Faulted and a reconnect.
                    this._channelFactory.Faulted += Factory_Faulted;
                    this._channelFactory.Opening += Factory_Opening;
                    this._channelFactory.Opened += Factory_Opened;
                    this._channelFactory.Closed += Factory_Closed;
                    this._channelFactory.Closing += Factory_Closing;


                    // The interface must be initialised for the production line before the
                    // capacity can be registered. If either step fails, the client is not stored.
                    if (MESInitInterface(wcfClient, _settings.IdProductionLine).Result != Returncodes.OK_Queried_Action_Is_Permitted)
                    {
                        string message = $"Failed to init MES interface for connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }

                    var initCapacity = MESInitCapacity(wcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine).Result;
                    if (initCapacity != Returncodes.OK_Queried_Action_Is_Permitted)
                    {
                        string message = $"Init MES Capacity failed with code {initCapacity}";
                        // An unknown capacity code usually points at the configured workplace
                        // value. The message adds that hint, because the workplace is what gets
                        // sent as the capacity id.
                        if (initCapacity == Returncodes.Error_ID_Production_Capacity_unknown)
                        {
                            message += $". Verify that configured workplace {this.Settings.Processing.Workplace} is correct.";
                        }
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }
                    this.BecWcfClient = wcfClient;
                }
                // The scanned order number is the serial number sent to MES and also the key for
                // the data cache. The scanned board is only passed along for logging.
                string serialnumber = this.ScanContainer.OrderNumber.Data;

                ReturnContainer retval = MESQueryProduction(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, serialnumber, this.ScanContainer.Board.Data).Result;
                // A single retry: any NOK result, including one caused by a broken channel,
                // rebuilds the client and repeats the query once. ReInitClient's result is not
                // checked, so a failed rebuild shows up as the "Client not available" result of
                // the second query.
                if (retval.Result != ResultCode.OK)
                {
                    Logger.Log(LogLevels.Info, $"Reconnect client for workplace {Workplace} because of failed MESQueryProduction request", LogDestination.File);
                    ReInitClient();
                    retval = MESQueryProduction(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, serialnumber, this.ScanContainer.Board.Data).Result;
                }

                if (retval.Result != ResultCode.OK)
                {
                    Logger.Log(LogLevels.Error, retval.Message, LogDestination.File);
                    return retval;
                }

                // If the query succeeded but its Object is not XML data, the query's own container
                // is returned as it is. The data is then not cached.
                if (retval.Object is not MESQueryProductionXMLDataResponse.XMLData data)
                {
                    return retval;
                }
                // Caches the MES data by serial number. GetDataFromRequest can return it later
                // while the product is being tested and reported.
                this.AddDataFromRequest(serialnumber, data);

                ergebnis.Result = ResultCode.OK;
                // For example, with useProductNumber true the machine program is
                // data.ProductNumber; with false it is data.ProgramName.
                string machineProgram = useProductNumber? data.ProductNumber : data.ProgramName;
                ergebnis.Object = new ProductionInterfaceRequest(this.Workplace, serialnumber, (string)this.ScanContainer.Board, machineProgram, this.ScanContainer.TestType, null, "", "");

                return ergebnis;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return ergebnis;
            }
        }

        /// <summary>
        /// Drops the current factory and client and builds new ones from the current _settings. It
        /// repeats the same interface and capacity initialisation as the lazy setup. It returns OK
        /// only if all steps succeed; otherwise BecWcfClient stays null and the message says which
        /// step failed.
        /// </summary>
        private ReturnContainer ReInitClient()
        {
            ReturnContainer ergebnis = new ReturnContainer(ResultCode.NOK);
            try
            {
                {
                    if (this._channelFactory != null)
                    {
                        // A faulted factory is not closed, because Close on a faulted
                        // communication object throws. It is simply released after its handlers
                        // are removed.
                        if (this._channelFactory.State != CommunicationState.Faulted)
                        {
                            this._channelFactory.Close();
                        }
                        // The handlers are removed before the reference is dropped, so the old
                        // factory can no longer raise Faulted and start another reconnect.
                        this._channelFactory.Faulted -= Factory_Faulted;
                        this._channelFactory.Opening -= Factory_Opening;
                        this._channelFactory.Opened -= Factory_Opened;
                        this._channelFactory.Closed -= Factory_Closed;
                        this._channelFactory.Closing -= Factory_Closing;
                        this._channelFactory = null;
                    }
                    // The client is cleared before any new one exists. If a step below fails, the
                    // handler is left without a client rather than with a stale one.
                    if (this.BecWcfClient != null)
                    {
                        this.BecWcfClient = null;
                    }

                    if (!Uri.TryCreate(_settings.ConnectionString, UriKind.Absolute, out Uri fullUrl))
                    {
                        string message = $"Invalid connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }

                    var wcfClient = GetWcfService(fullUrl.Host, fullUrl.Port, out _channelFactory);
                    if (wcfClient == null)
                    {
                        string message = $"Failed to create WCF client for connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }
                    this._channelFactory.Faulted += Factory_Faulted;
                    this._channelFactory.Opening += Factory_Opening;
                    this._channelFactory.Opened += Factory_Opened;
                    this._channelFactory.Closed += Factory_Closed;
                    this._channelFactory.Closing += Factory_Closing;


                    if (MESInitInterface(wcfClient, _settings.IdProductionLine).Result != Returncodes.OK_Queried_Action_Is_Permitted)
                    {
                        string message = $"Failed to init MES interface for connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }

                    var initCapacity = MESInitCapacity(wcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine).Result;
                    if (initCapacity != Returncodes.OK_Queried_Action_Is_Permitted)
                    {
                        string message = $"Init MES Capacity failed with code {initCapacity} for connection string: {_settings.ConnectionString}";
                        Logger.Log(LogLevels.Error, message, LogDestination.File);
                        ergebnis.Message = message;
                        return ergebnis;
                    }
                    this.BecWcfClient = wcfClient;
                }
                ergebnis.Result = ResultCode.OK;
                Logger.Log(LogLevels.Info, $"Reconnected client for workplace {Workplace} successfully", LogDestination.File);
                return ergebnis;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return ergebnis;
            }
        }

        /// <summary>
        /// Sends the pass or fail result of one test to MES. combined says whether a clip test and
        /// its following empty test are reported as one result. A reconnect is started only when
        /// the report hit a faulted channel. The failed report itself is not repeated, and the
        /// caller receives that failure.
        /// </summary>
        public AlbeRelReturnContainer ReportProduction(Test test, bool combined)
        {
            try
            {
                // The test's own result is used when combining is off, when no clip test has
                // finished yet, or when this is not an empty test. Only an empty test that follows
                // a stored clip test takes the combined path below.
                if (!combined || this.LatestClipTest == null || test.Type != TestType.EmptyTest)
                {
                    AlbeRelReturnContainer retval = MESReportProduction(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, test.KSK.Name, test.Result).Result;
                    if (retval.ReconnectRequired)
                    {
                        Logger.Log(LogLevels.Info, $"Reconnect client for workplace {Workplace} because of failed MESReportProduction request", LogDestination.File);
                        ReInitClient();
                    }
                    return retval;
                }

                // The combined result is IO only when both the latest clip test and this empty
                // test are IO. For example, clip test IO plus empty test NIO reports NIO, and so
                // does clip test NIO plus empty test IO.
                TestResult result = TestResult.NIO;
                if (this.LatestClipTest.Result == DORLELIO.Cliptest.Base.DataTypes.Enums.TestResult.IO && test.Result == DORLELIO.Cliptest.Base.DataTypes.Enums.TestResult.IO)
                {
                    result = TestResult.IO;
                }

                AlbeRelReturnContainer retval1 = MESReportProduction(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine,  test.KSK.Name, result).Result;
                if (retval1.ReconnectRequired)
                {
                    Logger.Log(LogLevels.Info, $"Reconnect client for workplace {Workplace} because of failed MESReportProduction request", LogDestination.File);
                    ReInitClient();
                }
                return retval1;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new AlbeRelReturnContainer { Result = ResultCode.NOK, Message = ex.Message, DrarivexReturncode = Returncodes.Error_Unknown };
            }
        }

        /// <summary>
        /// Sends the per-clip process data of a test through MESReportDataArray. It reconnects
        /// afterwards only if the channel was faulted.
        /// </summary>
        public AlbeRelReturnContainer ReportDatas(Test test)
        {
            try
            {
                AlbeRelReturnContainer retval = MESReportDataArray(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, test).Result;
                if (retval.ReconnectRequired)
                {
                    Logger.Log(LogLevels.Info, $"Reconnect client for workplace {Workplace} because of failed MESReportDataArray request", LogDestination.File);
                    ReInitClient();
                }
                return retval;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new AlbeRelReturnContainer { Result = ResultCode.NOK, Message = ex.Message, DrarivexReturncode = Returncodes.Error_Unknown };
            }
        }

        /// <summary>
        /// Sends the failed clips of a test through MESReportFailureArray. The reconnect rule is
        /// the same as in ReportDatas.
        /// </summary>
        public AlbeRelReturnContainer ReportFailures(Test test)
        {
            try
            {
                AlbeRelReturnContainer retval = MESReportFailureArray(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, test).Result;
                if (retval.ReconnectRequired)
                {
                    Logger.Log(LogLevels.Info, $"Reconnect client for workplace {Workplace} because of failed MESReportFailureArray request", LogDestination.File);
                    ReInitClient();
                }
                return retval;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new AlbeRelReturnContainer { Result = ResultCode.NOK, Message = ex.Message, DrarivexReturncode = Returncodes.Error_Unknown };
            }
        }

        /// <summary>
        /// Maps serial numbers to the XML data from their last production query. A repeated query
        /// for the same serial number overwrites the entry. Within this class, entries are removed
        /// only on the combined clip-test path of updateDrarivex.
        /// </summary>
        private readonly Dictionary<string, MESQueryProductionXMLDataResponse.XMLData> _serialNumberToRequestDataMapping;

        /// <summary>
        /// Returns the cached MES data for a serial number. It returns null for a null or empty
        /// serial number, which is also logged, and for a serial number that was never queried or
        /// was already removed.
        /// </summary>
        public MESQueryProductionXMLDataResponse.XMLData GetDataFromRequest(string serialnumber)
        {
            if (String.IsNullOrEmpty(serialnumber))
            {
                Logger.Log(LogLevels.Error, "Failed to get data from request because serial number is null or empty", LogDestination.File);
                return null;
            }

            if (_serialNumberToRequestDataMapping.ContainsKey(serialnumber))
            {
                return _serialNumberToRequestDataMapping[serialnumber];
            }
            return null;
        }

        /// <summary>
        /// Forgets the cached data for a serial number. Unknown serial numbers are ignored
        /// silently, and null or empty ones are only logged.
        /// </summary>
        public void RemoveDataFromRequest(string serialnumber)
        {
            if (String.IsNullOrEmpty(serialnumber))
            {
                Logger.Log(LogLevels.Error, "Failed to remove data from request because serial number is null or empty", LogDestination.File);
                return;
            }

            if (_serialNumberToRequestDataMapping.ContainsKey(serialnumber))
            {
                _serialNumberToRequestDataMapping.Remove(serialnumber);
            }
        }



        /// <summary>
        /// Inserts or replaces the entry for the serial number. Null data is logged and not stored,
        /// so an earlier entry for the same serial number stays in place.
        /// </summary>
        private void AddDataFromRequest(string serialnumber, MESQueryProductionXMLDataResponse.XMLData data)
        {
            if (data == null)
            {
                Logger.Log(LogLevels.Error, $"Failed to add data for serial number '{serialnumber}' because data is null", LogDestination.File);
                return;
            }
            if (_serialNumberToRequestDataMapping.ContainsKey(serialnumber))
            {
                _serialNumberToRequestDataMapping[serialnumber] = data;
            }
            else
            {
                _serialNumberToRequestDataMapping.Add(serialnumber, data);
            }
        }

        #region AlbeRel - MES (TcpIp)

        #region Get services

        /// <summary>
        /// Gets the MES WCF service
        /// </summary>
        /// <param name="host">Host</param>
        /// <param name="port">Port</param>
        /// <param name="factory">ChannelFactory</param>
        /// <returns></returns>
        public static IBECWCFServiceHost_V5? GetWcfService(string host, int port, out ChannelFactory<IBECWCFServiceHost_V5>? factory)
        {
            // Set before anything can throw, so the caller's out variable is null whenever this
            // method returns null.
            factory = null;
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(GetWcfService)}: {host}:{port}", LogDestination.File);
                // Reliable session with a 5-second inactivity timeout. It is enabled together with
                // the binding's second constructor argument.
                static OptionalReliableSession CreateSession()
                {
                    var session = new OptionalReliableSession();
                    session.InactivityTimeout = TimeSpan.FromSeconds(5);
                    session.Enabled = true;
                    return session;
                }

                // Unsecured net.tcp binding with every open, close, send and receive timeout set
                // to 5 seconds. MaxReceivedMessageSize is 100 * 1024 * 1024 = 104,857,600 bytes,
                // so large XML responses are accepted.
                var tcpBind = new NetTcpBinding(SecurityMode.None, true)
                {
                    ReliableSession = CreateSession(),
                    Name = "IBECWCFServiceHost_V5",
                    MaxReceivedMessageSize = 100 * 1024 * 1024,
                    OpenTimeout = TimeSpan.FromSeconds(5),
                    CloseTimeout = TimeSpan.FromSeconds(5),
                    ReceiveTimeout = TimeSpan.FromSeconds(5),
                    SendTimeout = TimeSpan.FromSeconds(5)
                };

                factory = new ChannelFactory<IBECWCFServiceHost_V5>( tcpBind, new EndpointAddress($"net.tcp://{host}:{port}/BECWCFService/"));
                IBECWCFServiceHost_V5 client = factory.CreateChannel(new EndpointAddress($"net.tcp://{host}:{port}/BECWCFService/"));

                Logger.Log(LogLevels.Debug, $"Finished {nameof(GetWcfService)}: {host}:{port}", LogDestination.File);
                return client;

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"GetWcfService failed", ex, LogDestination.File);
                return null;
            }
        }

        /// <summary>
        /// A faulted factory cannot be reused. The handler therefore rebuilds the connection at
        /// once, on the thread that raised the event.
        /// </summary>
        private void Factory_Faulted(object? sender, EventArgs e)
        {
            Logger.Log(LogLevels.Warn, $"Reconnect client for workplace {Workplace} because connection to MES is faulted", LogDestination.File);
            this.ReInitClient();
        }

        private void Factory_Opening(object? sender, EventArgs e)
        {
            Logger.Log(LogLevels.Info, $"Connection to MES is opening", LogDestination.File);
        }

        private void Factory_Opened(object? sender, EventArgs e)
        {
            Logger.Log(LogLevels.Info, $"Connection to MES is opened", LogDestination.File);
        }

        private void Factory_Closing(object? sender, EventArgs e)
        {
            Logger.Log(LogLevels.Info, $"Connection to MES is closing", LogDestination.File);
        }

        private void Factory_Closed(object? sender, EventArgs e)
        {
            Logger.Log(LogLevels.Info, $"Connection to MES is closed", LogDestination.File);
        }
        #endregion

        #region MESInitInterface

        /// <summary>
        /// MESInitInterface
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESInitInterface(IBECWCFServiceHost_V5 client, string idProductionLine)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESInitInterface)} with idProductionLine: '{idProductionLine}'", LogDestination.File);

                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESInitInterface - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }
                // The version of the executing assembly is sent as the last init argument, as
                // text.
                Assembly? myAssembly = Assembly.GetExecutingAssembly();
                AssemblyName myAssemblyName = myAssembly.GetName();

                // The service is given a fixed version string, the production line, the client
                // object's ToString text, the literal 5 and the assembly version.
                var response = await client.MESInitInterfaceAsync(new MESInitInterfaceRequest("1.6.7.6", idProductionLine, $"{client}", 5, myAssemblyName.Version.ToString()));
                var result = Returncodes.Error_Value_Out_Of_Range;
                // Parses the response text case-insensitively, so either a member name or numeric
                // text becomes a Returncodes value. The same pattern is used by the other MES
                // calls below.
                Enum.TryParse($"{response.MESInitInterfaceResult}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESInitInterface)} with idProductionLine: '{idProductionLine}' and result {result}", LogDestination.File);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESInitInterface - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }
        #endregion

        #region MESReportStateChange
        /// <summary>
        /// MESReportStateChange
        /// </summary>
        /// <param name="operationMode">Operation Mode</param>
        /// <returns></returns>
        public Returncodes MESReportStateChange(OperationMode operationMode)
        {
            // Maps the workplace operation mode to one of the three state-change calls. Any other
            // mode returns Error_Value_Out_Of_Range without contacting MES.
            switch (operationMode)
            {
                case OperationMode.AutomaticOperationMode: return MESReportStateChangeActive(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine).Result;
                case OperationMode.Paused: return MESReportStateChangePaused(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine).Result;
                case OperationMode.Deactivated: return MESReportStateChangeStopped(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine).Result;
                default: return Returncodes.Error_Value_Out_Of_Range;
            }
        }

        /// <summary>
        /// MESReportStateChangeActive
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESReportStateChangeActive(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportStateChangeActive)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);

                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESReportStateChangeActive - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                // The active, paused and stopped calls differ only in the two middle codes:
                // 801/804 here, 804/801 for paused and 801/802 for stopped. Note that the service
                // takes the production line before the capacity. The timestamp is local time as
                // "yyyy-MM-dd HH:mm:ss".
                var response = await client.MESReportStateChangeAsync(idProductionLine, idProductionCapacity, 0, 0, 801, 804, 701, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                var result = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportStateChangeActive)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}' and result '{result}'", LogDestination.File);
                // The raw response is cast straight to Returncodes. The parsed value above only
                // appears in the log.
                return (Returncodes)response;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESReportStateChangeActive - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }

        /// <summary>
        /// MESReportStateChangePaused
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESReportStateChangePaused(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportStateChangePaused)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);

                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESReportStateChangePaused - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                var response = await client.MESReportStateChangeAsync(idProductionLine, idProductionCapacity, 0, 0, 804, 801, 701, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                var result = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportStateChangePaused)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}' and result '{result}'", LogDestination.File);
                return (Returncodes)response;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESReportStateChangePaused - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }

        /// <summary>
        /// MESReportStateChangeStopped
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESReportStateChangeStopped(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportStateChangeStopped)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);
                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESReportStateChangeStopped - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                var response = await client.MESReportStateChangeAsync(idProductionLine, idProductionCapacity, 0, 0, 801, 802, 701, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                var result = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportStateChangeStopped)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}' and result '{result}'", LogDestination.File);
                return (Returncodes)response;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESReportStateChangeStopped - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }
        #endregion

        #region MESInitCapacity
        /// <summary>
        /// MESInitCapacity
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESInitCapacity(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESInitCapacity)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);
                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESInitCapacity - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                // The service receives the production line first and the capacity second, the
                // reverse of this method's parameter order.
                var response = await client.MESInitCapacityAsync(idProductionLine, idProductionCapacity);
                var result = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESInitCapacity)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}' and result '{result}'", LogDestination.File);
                return (Returncodes)response;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESInitCapacity - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }
        #endregion

        #region MESGetCustomerSerialNumber
        /// <summary>
        /// MESGetCustomerSerialNumberAsync
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESGetCustomerSerialNumberAsync(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, string serialNumber)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESGetCustomerSerialNumberAsync)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);
                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESGetCustomerSerialNumberAsync - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                // The customer serial number comes back in the response. Here it is only logged,
                // and only the return code is passed to the caller.
                var request = new MESGetCustomerSerialNumberRequest(idProductionLine, idProductionCapacity, 0, serialNumber, string.Empty);
                var response = await client.MESGetCustomerSerialNumberAsync(request);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESGetCustomerSerialNumberAsync)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', result '{response.MESGetCustomerSerialNumberResult}' and customer serial number '{response.CustomerSerialNumber}'", LogDestination.File);
                return (Returncodes)response.MESGetCustomerSerialNumberResult;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESGetCustomerSerialNumberAsync - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }
        #endregion

        #region MESPrintLabel

        /// <summary>
        /// MESPrintLabel
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">>Id Production Line</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <param name="printProcessor">Print Processor</param>
        /// <param name="printer">Printer</param>
        /// <param name="label">Label</param>
        /// <param name="printData">Print Data</param>
        /// <returns></returns>
        public static async Task<Returncodes> MESPrintLabelAsync(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, string serialNumber, string printProcessor, string printer, string label, string printData)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESPrintLabelAsync)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}'", LogDestination.File);
                // At trace level the full print data is logged, so the exact label content can be
                // checked.
                Logger.Log(LogLevels.Trace, $"Print parameters are Serialnumber: {serialNumber}, PrintProcessor: '{printProcessor}', Printer: '{printer}', Label: '{label}', PrintData: '{printData}'", LogDestination.File);
                if (client == null)
                {
                    Logger.Log(LogLevels.Error, $"MESPrintLabelAsync - Client not available", LogDestination.File);
                    return Returncodes.Error_in_network;
                }

                // Arguments go line, capacity, the literal 0, serial number, then the print
                // processor, printer, label name and print data.
                var response = await client.MESPrintLabelAsync(idProductionLine, idProductionCapacity, 0, serialNumber, printProcessor, printer, label, printData);
                var result = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out result);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESPrintLabelAsync)} with idProductionCapacity: '{idProductionCapacity}' and idProductionLine: '{idProductionLine}' and result '{result}'", LogDestination.File);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESPrintLabelAsync - failed", ex, LogDestination.File);
                return Returncodes.Error_General_Error;
            }
        }
        #endregion

        #region MESQueryProduction
        /// <summary>
        /// MESQueryProductionAsync
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <param name="board">Board</param>
        /// <returns></returns>
        public static async Task<ReturnContainer> MESQueryProduction(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, string serialNumber, string board)
        {
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESQueryProduction)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', serialNumber: '{serialNumber}' and board: '{board}'", LogDestination.File);
                if (client == null)
                {
                    string message = $"MESQueryProduction - Client not available";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    return new ReturnContainer(ResultCode.NOK, message, null);
                }

                // Requests the production data as XML for one serial number. The two zero
                // arguments are sent as literals.
                MESQueryProductionXMLResponse response = await client.MESQueryProductionXMLAsync(new MESQueryProductionXMLRequest(idProductionLine, idProductionCapacity, 0, 0, serialNumber, string.Empty));
                var responseResult = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response.MESQueryProductionXMLResult}", true, out responseResult);
                // Only OK_Queried_Action_Is_Permitted counts as success. The guide-through code is
                // also rejected, with a hint that the product may be at the wrong step.
                if (responseResult != Returncodes.OK_Queried_Action_Is_Permitted)
                {
                    string message = $"{nameof(MESQueryProduction)} - failed with code '{responseResult}'";
                    if (responseResult == Returncodes.OK_Queried_Action_Is_Permitted_Guide_Through)
                    {
                        message += $". Verify that product is at correct step";
                    }
                    
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    return new ReturnContainer(ResultCode.NOK, message, null);
                }

                // machine data
                var machineData = Helper.Deserialize<MESQueryProductionXMLDataResponse.XMLData>(XElement.Parse(response.XMLdata));
                if (!String.IsNullOrEmpty(response.XMLdata))
                {
                    Logger.Log(LogLevels.Trace, $"Received xml data from MES: " + response.XMLdata, LogDestination.File);
                }

                if (machineData == null)
                {
                    string message = $"MESQueryProduction - failed to deserialize response";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    return new ReturnContainer(ResultCode.NOK, message, null);
                }

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESQueryProduction)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', serialNumber: '{serialNumber}', result '{responseResult}' and machineProgram: '{machineData.ProgramName}'", LogDestination.File);

                return new ReturnContainer(ResultCode.OK, machineData);
            }
            catch (FaultException ex)
            {
                // Each catch returns NOK with the full exception text.
                // GetProductionInterfaceRequest treats any NOK from here as a reason to reconnect
                // and retry once.
                Logger.Log(LogLevels.Error, $"MESQueryProduction - failed", ex, LogDestination.File);
                return new ReturnContainer(ResultCode.NOK, $"{ex}", null);
            }
            catch (CommunicationObjectFaultedException ex)
            {
                Logger.Log(LogLevels.Error, $"MESQueryProduction - failed", ex, LogDestination.File);
                return new ReturnContainer(ResultCode.NOK, $"{ex}", null);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"MESQueryProduction - failed", ex, LogDestination.File);
                return new ReturnContainer(ResultCode.NOK, $"{ex}", null);
            }
        }
        #endregion

        #region MESReportProduction
        /// <summary>
        /// MESReportProduction
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <param name="serialNumber">Serial Number</param>
        /// <param name="testResult">Test Result</param>
        /// <returns></returns>
        public static async Task<AlbeRelReturnContainer> MESReportProduction(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, string serialNumber, DORLELIO.Cliptest.Base.DataTypes.Enums.TestResult testResult)
        {
            // Result is set to OK only when the call completes. The MES answer itself is carried
            // in DrarivexReturncode, which callers check separately.
            AlbeRelReturnContainer result = new AlbeRelReturnContainer();
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportProduction)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', serialNumber: '{serialNumber}' and testResult: '{testResult}'", LogDestination.File);

                // A missing client is not counted as a disconnect and does not ask for a
                // reconnect. Disconnected stays false and the code is Error_in_network.
                if (client == null)
                {
                    string message = $"MESReportProduction - Client not available";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    result.DrarivexReturncode = Returncodes.Error_in_network;
                    result.Message = message;
                    result.Disconnected = false;
                    return result;
                }

                // Any result other than IO, including values other than NIO, is reported with the
                // code -803, and IO is reported as 1.
                var response = await client.MESReportProductionAsync(idProductionLine, idProductionCapacity, 0, 0, serialNumber, testResult == DORLELIO.Cliptest.Base.DataTypes.Enums.TestResult.IO ? 1 : -803);
                var retval = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response}", true, out retval);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportProduction)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', serialNumber: '{serialNumber}', testResult: '{testResult}' and response: '{retval}'", LogDestination.File);

                result.DrarivexReturncode = retval;
                result.Result = ResultCode.OK;
                result.Disconnected = false;

                return result;
            }
            catch (CommunicationObjectFaultedException ex)
            {
                // Only a faulted channel sets ReconnectRequired, which makes the caller run
                // ReInitClient. Other exceptions below are marked Disconnected but cause no
                // reconnect.
                string message = "MESReportProduction - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_in_network;
                result.Message = message;
                result.Disconnected = true;
                result.ReconnectRequired = true;
                return result;
            }
            catch (Exception ex)
            {
                string message = "MESReportProduction - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_General_Error;
                result.Message = message;
                result.Disconnected = true;
                return result;
            }
        }
        #endregion

        #region MESReportDataArray
        /// <summary>
        /// MESReportDataArray
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">>Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <param name="test">The test</param>
        /// <returns></returns>
        public static async Task<AlbeRelReturnContainer> MESReportDataArray(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, Test test)
        {
            AlbeRelReturnContainer result = new AlbeRelReturnContainer();
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportDataArray)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}' and test: {test?.KSK?.Name}({test?.Board?.Title})", LogDestination.File);
                if (client == null)
                {
                    string message = $"MESReportDataArray - Client not available";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    result.DrarivexReturncode = Returncodes.Error_in_network;
                    result.Message = message;
                    result.Disconnected = false;
                    return result;
                }

                #region NEW
                // Builds one ReportData per clip on the board, in the order of test.Board.Clips.
                // Every entry carries the test's serial name and its finish time.
                var datas = new List<ReportData>();
                foreach (var clip in test.Board.Clips)
                {
                    // ResultProcessData is 1 for Ok, Forced and SkipClip, and -1 for any other
                    // state. The min and max fields carry the release and press times, left empty
                    // when they hold DateTime.MinValue or DateTime.MaxValue. The nominal field
                    // carries the press count, and the unit field carries the test type.
                    datas.Add(new BECWCFServiceDLL.ReportData
                    {
                        IdProcessData = clip.LED.ToString(),
                        LocationProcessData = clip.LED.ToString(),
                        TolProcessData = string.Empty,
                        ResultProcessData = (clip.TestState == ClipTestState.Ok || clip.TestState == ClipTestState.Forced || clip.TestState == ClipTestState.SkipClip ? 1 : -1),
                        ValueProcessData = clip.TestState.ToString(),
                        UnitProcessData = test.Type.ToString(),
                        MinProcessData = clip.ReleaseTime == DateTime.MinValue ? string.Empty : clip.ReleaseTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        MaxProcessData = clip.PressTime == DateTime.MaxValue ? string.Empty : clip.PressTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        NomProcessData = clip.PressCount.ToString(),
                        SerialNumber = test.KSK?.Name,
                        TimeStamp = test.FinishTime.ToString("yyyy-MM-dd HH:mm:ss")
                    });
                }

                {
                    // The whole array goes out in one call, even when the board has no clips.
                    var response = await client.MESReportDataArrayAsync(idProductionLine, idProductionCapacity, datas.ToArray());
                    var returnvalue = Returncodes.Error_Value_Out_Of_Range;
                    Enum.TryParse($"{response}", true, out returnvalue);

                    Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportDataArray)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', test: {test?.KSK?.Name}({test?.Board?.Title}) and response: '{returnvalue}'", LogDestination.File);
                    result.DrarivexReturncode = returnvalue;
                    result.Result = ResultCode.OK;
                    result.Disconnected = false;
                }

                #endregion
                return result;
            }
            catch (CommunicationObjectFaultedException ex)
            {
                string message = "MESReportDataArray - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_in_network;
                result.Message = message;
                result.Disconnected = true;
                result.ReconnectRequired = true;
                return result;
            }
            catch (Exception ex)
            {
                string message = "MESReportDataArray - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_General_Error;
                result.Message = message;
                result.Disconnected = true;
                return result;
            }
        }
        #endregion

        #region MESReportFailureArray
        /// <summary>
        /// MESReportFailureArray
        /// </summary>
        /// <param name="client">Client</param>
        /// <param name="idProductionCapacity">Id Production Capacity</param>
        /// <param name="idProductionLine">Id Production Line</param>
        /// <param name="test">The test</param>
        /// <returns></returns>
        public static async Task<AlbeRelReturnContainer> MESReportFailureArray(IBECWCFServiceHost_V5 client, string idProductionCapacity, string idProductionLine, Test test)
        {
            AlbeRelReturnContainer result = new AlbeRelReturnContainer();
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(MESReportFailureArray)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}' and test: {test?.KSK?.Name}({test?.Board?.Title})", LogDestination.File);

                if (client == null)
                {
                    string message = $"MESReportFailureArray - Client not available";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    result.DrarivexReturncode = Returncodes.Error_in_network;
                    result.Message = message;
                    result.Disconnected = false;
                    return result;
                }

                #region NEW

                var datas = new List<ReportFailure>();
                // Only clips in the states Missing, Isolation, Batterie_schwach or MissComp become
                // failure records. A board with none of these still sends an empty array.
                foreach (var clip in test.Board.Clips.Where( c => c.TestState == ClipTestState.Missing || c.TestState == ClipTestState.Isolation ||  c.TestState == ClipTestState.Batterie_schwach || c.TestState == ClipTestState.MissComp))
                {
                    // Each failure records the clip state as the actual value, the test type as
                    // the failure type and the LED as the location. Target and bounds are sent
                    // empty.
                    datas.Add(new BECWCFServiceDLL.ReportFailure
                    {
                        ActualValueFailure = clip.TestState.ToString(),
                        TypeFailure = test.Type.ToString(),
                        SerialNumber = test.KSK?.Name,
                        TimeStamp = test.FinishTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        LocationFailure = clip.LED.ToString(),
                        TargetFailure = string.Empty,
                        LowerBoundFailure = string.Empty,
                        UpperBoundFailure = string.Empty
                    });
                }

                {
                   
                    var response = await client.MESReportFailureArrayAsync(idProductionLine, idProductionCapacity, datas.ToArray());
                    var returnvalue = Returncodes.Error_Value_Out_Of_Range;
                    Enum.TryParse($"{response}", true, out returnvalue);

                    Logger.Log(LogLevels.Debug, $"Finished {nameof(MESReportFailureArray)} with idProductionCapacity: '{idProductionCapacity}', idProductionLine: '{idProductionLine}', test: {test?.KSK?.Name}({test?.Board?.Title}) and response: '{returnvalue}'", LogDestination.File);
                    result.DrarivexReturncode = returnvalue;
                    result.Result = ResultCode.OK;
                    result.Disconnected = false;
                }

                #endregion
                return result;
            }
            catch (CommunicationObjectFaultedException ex)
            {
                string message = "MESReportFailureArray - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_in_network;
                result.Message = message;
                result.Disconnected = true;
                result.ReconnectRequired = true;
                return result;
            }
            catch (Exception ex)
            {
                string message = "MESReportFailureArray - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_General_Error;
                result.Message = message;
                result.Disconnected = true;
                return result;
            }
        }
        #endregion

        #region GetMESNow
        /// <summary>
        /// MESGetNowAsync
        /// </summary>
        /// <param name="client">Client</param>
        /// <returns></returns>
        public static async Task<AlbeRelReturnContainer> GetMESNow(IBECWCFServiceHost_V5 client)
        {
            AlbeRelReturnContainer result = new AlbeRelReturnContainer();
            try
            {
                Logger.Log(LogLevels.Debug, $"Start {nameof(GetMESNow)}", LogDestination.File);

                if (client == null)
                {
                    string message = $"GetMESNow - Client not available";
                    Logger.Log(LogLevels.Error, message, LogDestination.File);
                    result.DrarivexReturncode = Returncodes.Error_in_network;
                    result.Message = message;
                    result.Disconnected = false;
                    return result;
                }

                // The request carries the local time as text in the current culture's default
                // format. The server's time comes back in NowDateTime.
                var response = await client.MESGetNowAsync(new MESGetNowRequest(DateTime.Now.ToString(), 0));
                var returnvalue = Returncodes.Error_Value_Out_Of_Range;
                Enum.TryParse($"{response.MESGetNowResult}", true, out returnvalue);

                Logger.Log(LogLevels.Debug, $"Finished {nameof(GetMESNow)} with response: '{returnvalue}' and value: '{response.NowDateTime}'", LogDestination.File);

                result.DrarivexReturncode = returnvalue;
                result.Disconnected = false;

                // NowDateTime is stored in Object only when the code is
                // OK_Queried_Action_Is_Permitted. Otherwise the container keeps the failure code
                // and a message.
                if (returnvalue != Returncodes.OK_Queried_Action_Is_Permitted)
                {
                    result.Message = $"MESGetNow failed with code '{returnvalue}'";
                    return result;
                }

                result.Result = ResultCode.OK;
                result.Object = response.NowDateTime;

                return result;
            }
            catch (Exception ex)
            {
                string message = $"GetMESNow - failed: " + ex.Message;
                Logger.Log(LogLevels.Error, message, ex, LogDestination.File);
                result.DrarivexReturncode = Returncodes.Error_General_Error;
                result.Message = message;
                result.Disconnected = true;
                return result;
            }
        }
        #endregion
        #endregion

        #region Abstract class overrides

        /// <summary>
        /// The entry point for production updates from the base class. All the work happens in
        /// updateDrarivex.
        /// </summary>
        protected override bool DoUpdate(ProductionServerUpdate? update, out string? error, out bool disconnected)
        {
            return updateDrarivex(update, out error, out disconnected);
        }

        /// <summary>
        /// Returns true when the update was handled or needed no MES action. error and disconnected
        /// come from the last report call. Custom actions are handled first. Finished tests are
        /// then reported, either alone or combined with a later empty test, and a label may be
        /// printed.
        /// </summary>
        private bool updateDrarivex(ProductionServerUpdate? update, out string? error, out bool disconnected)
        {
            error = string.Empty;
            disconnected = false;
            if (update == null)
            {
                error = "Update is null";
                return false;
            }

            try
            {
                // CustomAction values above zero are cast to AlbeRelCustomAction. Values that
                // match neither log action fall through to the status handling below.
                if (update.CustomAction > 0)
                {
                    switch ((AlbeRelCustomAction) update.CustomAction)
                    {
                        case AlbeRelCustomAction.WriteClipLog:
                            var res = ReportDatas(update.Test);
                            disconnected = res.Disconnected;
                            error = res.Message;
                            // Success means MES returned OK_Queried_Action_Is_Permitted, not
                            // merely that the call completed.
                            return res.DrarivexReturncode == Returncodes.OK_Queried_Action_Is_Permitted;
                        case AlbeRelCustomAction.WriteErrorLog:
                            var res1 = ReportFailures(update.Test);
                            disconnected = res1.Disconnected;
                            error = res1.Message;
                            return res1.DrarivexReturncode == Returncodes.OK_Queried_Action_Is_Permitted;
                    }
                }

                switch (update.Test?.Status)
                {
                    case TestStatus.Idle:
                    {
                        // An idle test puts the capacity into the active state. The state-change
                        // result is not checked, and the method still returns true.
                        this.MESReportStateChange(OperationMode.AutomaticOperationMode);
                        break;
                    }
                    case TestStatus.Finished:
                    {
                        if (update.Test.Type == TestType.ClipTest)
                        {
                            // The finished test is cloned and stored before reporting.
                            // ReportProduction then sees this test as LatestClipTest when a
                            // following empty test is combined with it.
                            this.LatestClipTest = update.Test.Clone() as Test;
                        }
                        else
                        {
                            this.LatestEmptyTest = update.Test.Clone() as Test;
                        }
                        {
                            // A result is sent now when this is an empty test or combining is off.
                            // When combining is on, a clip test is held back and reported together
                            // with its following empty test.
                            if (update.Test.Type == TestType.EmptyTest || !_settings.CombineTestResultForMESReport)
                            {
                                var reportProductionResult = ReportProduction(update.Test, _settings.CombineTestResultForMESReport);
                                disconnected = reportProductionResult.Disconnected;
                                error = reportProductionResult.Message;

                                // The scan container is reset whether or not the report succeeded,
                                // so a failed report still ends the scan sequence.
                                this.ScanContainer.Reset(update.Test.SequenceId, false);

                                if (reportProductionResult.DrarivexReturncode != Returncodes.OK_Queried_Action_Is_Permitted)
                                {
                                    error = reportProductionResult.Message;
                                    return false;
                                }

                                // Printing runs only after a successful report and only when the
                                // configured print conditions match the test type and result. The
                                // print outcome does not change the return value.
                                if (Helper.IsConditionMatching(update.Test.Type, update.Test.Result, _settings.PrintConditions))
                                {
                                    var customerSerialNumberResult =  MESGetCustomerSerialNumberAsync(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, update.Test.KSK.Name).Result;

                                    // Builds the print data as XML of the form
                                    // <Nodes><Node><Bookmark/><Value/></Node>…</Nodes>, with one
                                    // Node per configured print node. Each value has its bookmarks
                                    // replaced with data from the test.
                                    XElement printData = new XElement("Nodes");
                                    foreach (var node in _settings.PrintingSettings.Nodes)
                                    {
                                        var element = new XElement("Node");
                                        element.Add(new XElement("Bookmark", node.Bookmark));
                                        element.Add(new XElement("Value", Helper.ReplacePrintingBookmarks(node.Value, update.Test, null, null, "")));
                                        printData.Add(element);
                                    }

                                    var printResult =  MESPrintLabelAsync(this.BecWcfClient, this.Settings.Processing.Workplace, _settings.IdProductionLine, update.Test.KSK.Name, _settings.PrintingSettings.PrintProcessorName, _settings.PrintingSettings.PrinterName, _settings.PrintingSettings.LabelName, printData.ToString()).Result;
                                }
                                else
                                {
                                    Logger.Log(LogLevels.Trace, $"MES Print skipped by configuration", LogDestination.File);
                                }

                                return reportProductionResult.DrarivexReturncode == Returncodes.OK_Queried_Action_Is_Permitted;
                            }
                            else
                            {
                                // With combining on, a finished clip test is not reported. MES is
                                // switched to paused, and the cached query data for this serial
                                // number is dropped.
                                Logger.Log(LogLevels.Trace, $"MES Report Production skipped for serialnumber: '{update.Test.KSK.Name}' and type: '{update.Test.Type}' and combined-option: '{_settings.CombineTestResultForMESReport}'", LogDestination.File);
                                MESReportStateChange(OperationMode.Paused);
                                this.RemoveDataFromRequest(update.Test.KSK.Name);

                                if (update.Test.Type == TestType.EmptyTest)
                                {
                                    this.ScanContainer.Reset(update.Test.SequenceId, false);
                                }
                                else
                                {
                                    // NOK / OK was the ClipTest

                                    if (this.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest)
                                    {
                                        // start the EmptyTest
                                        Task.Factory.StartNew(async () =>
                                        {
                                            // Runs on a separate task without being awaited, so
                                            // updateDrarivex returns true before the empty test
                                            // starts.
                                            this.ScanContainer.TestType = TestType.EmptyTest;

                                            // The empty-test request reuses the serial name and
                                            // board title. The program is the KSK variant's type
                                            // name, so no new MES query is made for it.
                                            var request = new ProductionInterfaceRequest(this.Workplace, update.Test.KSK?.Name, update.Test.Board.Title, update.Test.KSK?.Variant?.KSKType?.Name, TestType.EmptyTest, null, "", "");

                                            // Waits one second, then raises OnTestStart for the
                                            // empty test. The custom scans of the clip test are
                                            // passed on as Scan pairs that use the same text for
                                            // both values.
                                            await Task.Delay(1000);
                                            OnTestStart(new ProductionInterfaceRequestEventArgs(request, true, update.Test.SequenceId, update.Test.CustomScans?.Select(cs => new Scan((string)cs, (string)cs))));
                                        });
                                    }
                                    else
                                    {
                                        this.ScanContainer.Reset(update.Test.SequenceId, false);
                                    }

                                }

                            }

                            // The held-back clip test counts as handled even though nothing was
                            // reported for it yet.
                            return true;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null Test or KSK, is logged and returned as
                // the error text with false.
                Logger.Log(LogLevels.Error, "Failed to update DRARIVEX Automation Workplace Handler: " + ex.Message, ex, LogDestination.File);
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Removes the factory's handlers before closing it, so its Closing and Closed events are
        /// not logged and disposal cannot trigger a reconnect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._channelFactory != null)
            {
                this._channelFactory.Faulted -= Factory_Faulted;
                this._channelFactory.Opening -= Factory_Opening;
                this._channelFactory.Opened -= Factory_Opened;
                this._channelFactory.Closed -= Factory_Closed;
                this._channelFactory.Closing -= Factory_Closing;
                this._channelFactory.Close();
                this._channelFactory = null;
            }
            if (this.BecWcfClient != null)
            {
                this.BecWcfClient = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Accepts new interface settings. Inputs that are not Settings are ignored. A reconnect
        /// happens only when earlier settings existed and the connection string or the production
        /// line changed. Other changes, such as the print or combine options, apply to the next
        /// call without one.
        /// </summary>
        public override void ApplyInterfaceSettings(SettingsBase settings)
        {
            try
            {
                if (settings is not Settings newSettings)
                {
                    return;
                }
                bool requireRestart = false;
                if (_settings != null)
                {
                    if (_settings.ConnectionString != newSettings.ConnectionString || _settings.IdProductionLine != newSettings.IdProductionLine)
                    {
                        requireRestart = true;
                    }
                }

                // The new settings must be stored before ReInitClient runs, because it reads the
                // connection string and production line from _settings.
                _settings = newSettings;
                if (requireRestart)
                {
                    ReInitClient();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
        }
        #endregion

        #endregion
    }
}
