using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// production interface base
/// handles incomming/outgoing communication
/// </summary>
public interface IProductionServer : IDisposable {
  /// <summary>
  /// Triggered when the production server receives the web start action
  /// </summary>
  event EventHandler<ProductionInterfaceRequestEventArgs>? TestStart;

  /// <summary>
  /// Triggered when the production server receives the web stop action
  /// </summary>
  event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;

  /// <summary>
  /// Triggered when the production interface state has changed to connected for the first time
  /// </summary>
  event EventHandler<ProductionInterfaceStateEventArgs>? ConnectionEstablishedChanged;

  /// <summary>
  /// Indicates that a setting value has been altered
  /// </summary>
  event EventHandler<EventArgs> SettingsChanged;

  /// <summary>
  /// Indicates that an error occured within the production interface
  /// </summary>
  event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;

  /// <summary>
  /// Gets triggered when an action message was received that needs to be handled by the calling interface
  /// </summary>
  event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;

  /// <summary>
  /// the name of the ProductionServer.
  /// </summary>
  string Name { get; }

  /// <summary>
  /// gets the production server UI element
  /// </summary>
  object UiElement { get; }

  /// <summary>
  /// initializes the production server with the given backend
  /// </summary>
  /// <param name="backend"></param>
  /// <param name="error"></param>
  /// <returns></returns>
  bool Init(IBackend backend, out string error);

  /// <summary>
  /// indicates that the production interface has an established connection
  /// </summary>
  bool IsConnected { get; }

  /// <summary>
  /// checks if the settings have changed
  /// </summary>
  void CheckSettingsChanged(IBackend backend);

  /// <summary>
  /// checks that the test connection is working. Requires an established connection.
  /// </summary>
  bool TestConnection(out string error);

  /// <summary>
  /// sends reset head message
  /// </summary>
  /// <param name="workplace"></param>
  /// <param name="newStatus"></param>
  void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus);

  /// <summary>
  /// RegisterClient
  /// </summary>
  void RegisterClient(string clientId, ClientSettings settings);

  /// <summary>
  /// OperatorChanged
  /// </summary>
  void OperatorChanged(string clientId, string operatorName);

  /// <summary>
  /// Unregister Client.
  /// </summary>
  /// <param name="clientId"></param>
  void UnregisterClient(string clientId);

  /// <summary>
  /// Unregister All clients
  /// </summary>
  void UnregisterAllClients();

  /// <summary>
  /// registers the processing interface for a web session
  /// </summary>
  void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType);

  /// <summary>
  /// unregisters the processing interface for a web session
  /// </summary>
  void UnregisterSession(string clientId, ISessionProcessor session);

  /// <summary>
  /// reads back all clips to test
  /// </summary>
  IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace);

  /// <summary>
  /// log test error to backend
  /// </summary>
  void WriteErrorLog(Test test);

  /// <summary>
  /// store clip status to operator
  /// </summary>
  void WriteClipLog(Test test);

  /// <summary>
  /// save clips to test
  /// </summary>
  /// <param name="exportTest">test to store</param>
  void WriteClipsToTest(ExportTest exportTest);

  /// <summary>
  /// reset all status of all connected clients and stops processes
  /// </summary>
  /// <param name="workplace">the workplace</param>
  /// <param name="type">the current state for shutting down the process</param>
  /// <param name="board">the board</param>
  /// <returns></returns>
  bool ResetProcessStatus(string workplace, TestType type, string board);

  /// <summary>
  /// loads the info of the processing interface
  /// </summary>
  /// <returns></returns>
  XElement GetInfo();

  /// <summary>
  /// loads the current processing interface status
  /// </summary>
  /// <returns></returns>
  StatusMessage GetStatus();

  /// <summary>
  /// starts or stops the operator and triggers a test change event
  /// </summary>
  /// <param name="scanMessage"></param>
  /// <returns></returns>
  ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder);

  /// <summary>
  /// gets key settings from backend
  /// </summary>
  T? GetValue<T>(BackendValueTypes type) where T : class;

  /// <summary>
  /// Saves the settings.
  /// </summary>
  void SaveSettings();

  /// <summary>
  /// initalize UI hook ups
  /// </summary>
  void UpdateSettings();

  /// <summary>
  /// sends the given anonymous object to all connected clients
  /// </summary>
  /// <param name="data"></param>
  /// <returns></returns>
  bool SendAnonymousObject(DataContainer data);

  /// <summary>
  /// requests variant information for given board and given clientid
  /// </summary>
  /// <param name="clientId"></param>
  /// <param name="variant"></param>
  /// <returns></returns>
  Variant? GetVariant(string clientId, string variant, string kskType, TestType testType);

  /// <summary>
  /// requests pcb variant information for given clientid
  /// </summary>
  /// <param name="clientId"></param>
  /// <returns></returns>
  IEnumerable<Variant> GetVariants(string clientId);

  /// <summary>
  /// ActionResponseReceived
  /// </summary>
  void ActionResponseReceived(ProductionInterfaceActionEventArgs response);

  /// <summary>
  /// indicates if the test for the given board can be marked as finished in the server
  /// </summary>
  /// <param name="test"></param>
  /// <returns></returns>
  bool CanTestBeFinished(Test test);

  /// <summary>
  /// event propergation for test status change from operator station 
  /// </summary>
  /// <param name="e"></param>
  void TestProcessor_TestChangedEvent(TestChangedEventArgs e);

  /// <summary>
  /// event propergation for clip change from receiver station 
  /// </summary>
  /// <param name="e"></param>
  void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e);
}
