using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Interfaces;

/// <summary>
/// Backend interface to store and read from storage
/// </summary>
public interface IBackend : IDisposable {
  /// <summary>
  /// backend name - used to identify assigned backend
  /// </summary>
  string Name { get; }

  /// <summary>
  /// backend description - short description of backend
  /// </summary>
  string Description { get; }

  /// <summary>
  /// enables/disables the logging of all changes to the clip status clipStatus
  /// </summary>
  bool ClipStatusLogEnabled { get; set; }

  /// <summary>
  /// initializes the backend
  /// </summary>
  /// <param name="initClipStatus"></param>
  /// <param name="createDataModel"></param>
  /// <returns></returns>
  bool Init(bool initClipStatus, bool createDataModel = false);

  /// <summary>
  /// Initializes all board status to idle if there is no test running
  /// </summary>
  /// <returns></returns>
  bool InitAllBoardStatus();

  /// <summary>
  /// check if the configuration of the backend has changed
  /// </summary>
  void CheckConfigChanged();

  /// <summary>
  /// gets the backend UI element
  /// </summary>
  object? UiElement { get; }

  /// <summary>
  /// event to indicate that the settings have been changed
  /// </summary>
  event EventHandler<EventArgs>? SettingsChanged;

  /// <summary>
  /// event to indicate that the cliplist has been changed
  /// </summary>
  event EventHandler<ClipListChangedEventArgs>? ClipListChanged;

  /// <summary>
  /// indicates that an error occured within the backend
  /// </summary>
  event EventHandler<BackendErrorEventArgs>? ErrorOccured;

  /// <summary>
  /// save the backend settings
  /// </summary>
  void SaveSettings();

  /// <summary>
  /// updates the backend settings
  /// </summary>
  void UpdateSettings();

  /// <summary>
  /// tests the connection to the storage
  /// </summary>
  bool TestConnection(out string error);

  /// <summary>
  /// recover master data from backend
  /// </summary>
  /// <returns>master data container</returns>
  MasterData? GetMasterData();

  /// <summary>
  /// gets an image from the backend
  /// </summary>
  /// <param name="imageId"></param>
  /// <returns></returns>
  string GetImage(Guid imageId);

  /// <summary>
  /// gets a board's matrix layout from the backend
  /// </summary>
  /// <param name="layoutId"></param>
  /// <returns></returns>
  MatrixConfiguration? GetMatrixLayout(Guid layoutId);

  /// <summary>
  /// gets a modules string list from the traceability system
  /// </summary>
  /// <returns></returns>
  ModulesMessage GetModules();

  /// <summary>
  /// stores the modules string list to traceability backend
  /// </summary>
  /// <returns></returns>
  ReturnContainer SetModules(IEnumerable<Module> modules);

  /// <summary>
  /// stores image, clip position and matrix layout in backend
  /// </summary>
  /// <param name="masterData"></param>
  /// <returns></returns>
  ReturnContainer SetMasterData(MasterData masterData);

  /// <summary>
  /// removes all master data from the backend
  /// </summary>
  /// <returns></returns>
  ReturnContainer DeleteAllMasterData();

  /// <summary>
  /// recover board configuration from backup storage
  /// </summary>
  /// <returns>configuration data container</returns>
  Board? GetBoard(string board);

  /// <summary>
  /// checks if given modules are in the module list and returns all modules that are missing
  /// </summary>
  /// <param name="modules"></param>
  /// <returns></returns>
  List<string> CheckModules(List<string> modules);

  /// <summary>
  /// recover board configuration from backup storage
  /// </summary>
  /// <returns>configuration data container</returns>
  Board? GetBoard(Guid boardId);

  /// <summary>
  /// reads back all clips that have to be tested
  /// </summary>
  /// <returns>clips container</returns>
  public IEnumerable<int> GetClipsToTest(string variant, string boardTitle, string workplace, bool filterClipsByWorkplace);

  /// <summary>
  /// reads back all clips for the given modules
  /// </summary>
  /// <returns>clips container</returns>
  public IEnumerable<int> GetClipsToTest(List<string> modules);

  /// <summary>
  /// cleans the clip status log
  /// </summary>
  /// <param name="board"></param>
  /// <param name="purgeDuration"></param>
  void CleanClipStatusLog(string board, int? purgeDuration);

  /// <summary>
  /// gets all known client ids
  /// </summary>
  /// <returns></returns>
  IEnumerable<string> GetClientIds();

  /// <summary>
  /// get the client settings for the given client id
  /// </summary>
  /// <param name="clientId"></param>
  /// <returns></returns>
  ClientSetting? GetBackendClientSetting(string clientId);

  /// <summary>
  /// delete client id from backend
  /// </summary>
  /// <param name="clientId"></param>
  /// <param name="error"></param>
  /// <returns></returns>
  public bool DeleteClientId(string clientId, out string? error);

  /// <summary>
  /// gets a client's settings from the backend
  /// </summary>
  /// <param name="clientId"></param>
  /// <returns></returns>
  ClientSettings? GetClientSetting(string clientId);

  /// <summary>
  /// gets filtered clips from a board
  /// </summary>
  /// <returns></returns>
  List<Clip>? GetClipsOnBoard(string? board, string kskType);

  /// <summary>
  /// gets the list of clips known to the database
  /// </summary>
  /// <returns></returns>
  public HashSet<string>? GetClipList();

  /// <summary>
  /// gets all clip status data from the database
  /// </summary> 
  void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime);

  /// <summary>
  /// sets a board's status
  /// </summary>
  void WriteBoardStatus(string board, BoardStatus status);

  /// <summary>
  /// gets a board's status
  /// </summary>
  /// <returns></returns>
  BoardStatus ReadBoardStatus(string board);

  /// <summary>
  /// recover traceability data variant
  /// </summary>
  /// <param name="variant"></param>
  /// <returns></returns>
  Variant? GetVariant(string variant);

  /// <summary>
  /// retrieves all variants
  /// </summary>
  /// <returns></returns>
  List<Variant> GetVariants();

  /// <summary>
  /// Save at the end of a test though database on a result basis.
  /// </summary>
  /// <param name="exportTest">test result</param>
  void WriteClipLog(ExportTest exportTest);

  /// <summary>
  /// save clips to test
  /// </summary>
  /// <param name="exportTest">test to store</param>
  void WriteClipsToTest(ExportTest exportTest);

  /// <summary>
  /// deletes all data of the given element type until the given age in history
  /// </summary>
  /// <param name="maxEntryAge">how old should the entries be</param>
  /// <param name="data">data to purge</param>
  void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data);

  /// <summary>
  /// check if database contains data
  /// </summary>
  bool CheckDatabaseContainsData();

  /// <summary>
  /// restores the configuration data from the given configuration backup
  /// </summary>
  /// <param name="configurationBackup"></param>
  /// <returns></returns>
  ReturnContainer RestoreConfigurationBackup(ConfigurationBackup configurationBackup);

  /// <summary>
  /// restores the traceability data from the given traceability backup
  /// </summary>
  /// <returns></returns>
  ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup traceabilityBackup);

  /// <summary>
  /// create configuration backup
  /// </summary>
  /// <returns></returns>
  ConfigurationBackup CreateConfigurationBackup();

  /// <summary>
  /// create traceability backup
  /// </summary>
  /// <returns></returns>
  Task<TraceabilityBackup> CreateTraceabilityBackup();

  /// <summary>
  /// stores the board image in the backend
  /// </summary>
  /// <returns></returns>
  ReturnContainer SetImage(Board board, string comment, string data);

  /// <summary>
  /// stores the clip positions for the board in the backend
  /// </summary>
  /// <returns></returns>
  ReturnContainer SetClipPositions(Board board);

  /// <summary>
  /// saves a board's matrix layout to the backend
  /// </summary>
  /// <returns></returns>
  ReturnContainer SetMatrixLayout(Board board, string comment, MatrixConfiguration matrixLayout);

  /// <summary>
  /// save clip status to storage
  /// </summary>
  /// <param name="oldClip">old clip to exchange</param>
  /// <param name="newClip">new clip for exchanging</param>
  /// <returns></returns>
  ReturnContainer ExchangeClips(Clip oldClip, Clip newClip);

  /// <summary>
  /// exchanges the clip address / adat id for the given clip
  /// </summary>
  /// <param name="clip"></param>
  /// <param name="address"></param>
  /// <returns></returns>
  ReturnContainer ExchangeClipAddress(Clip clip, string address);

  /// <summary>
  /// save clip status to storage
  /// </summary>
  /// <param name="clipStatus"></param>
  void WriteClipStatus(ClipStatus clipStatus);

  /// <summary>
  /// sets the status of all clips in testList
  /// </summary>
  /// <param name="clipStatusList"></param>
  void WriteClipStatus(IEnumerable<ClipStatus> clipStatusList);

  /// <summary>
  /// updates the client settings
  /// </summary>
  /// <param name="clientId"></param>
  /// <param name="settings"></param>
  /// <returns></returns>
  ReturnContainer SetClientSetting(string clientId, ClientSettings settings);

  /// <summary>
  /// get clip status list for all passed addresses/ids. If ids is null, then all items are returned.
  /// </summary>
  /// <param name="addresses"></param>
  /// <returns></returns>
  List<ClipStatus> GetClipStatusList(List<string> addresses);

  /// <summary>
  /// loads the info of the backend
  /// </summary>
  /// <returns></returns>
  XElement GetInfo();

  /// <summary>
  /// loads the current backend status
  /// </summary>
  /// <returns></returns>
  StatusMessage GetStatus();

  /// <summary>
  /// Retrieve all ADAT test data.
  /// </summary>
  /// <param name="from"></param>
  /// <param name="to"></param>
  /// <param name="cancellationToken"></param>
  /// <param name="progress"></param>
  /// <returns></returns>
  Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress);

  /// <summary>
  /// Query to work with ClipLog data.
  /// </summary>
  /// <param name="from"></param>
  /// <param name="to"></param>
  /// <param name="cancellationToken"></param>
  /// <param name="progress"></param>
  /// <returns>a list of clip logs</returns>
  Task<IEnumerable<ClipLog>> GetClipLog(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress);

  /// <summary>
  /// update the counter (upsert)
  /// </summary>
  /// <param name="counter"></param>
  void UpdateCounter(Counter counter);

  /// <summary>
  /// returns the client user counter
  /// </summary>
  /// <param name="clientId"></param>
  /// <param name="user"></param>
  /// <returns></returns>
  public Counter GetUserCounter(string clientId, string user);

  /// <summary>
  /// return the client counter
  /// </summary>
  /// <param name="clientId"></param>
  /// <returns></returns>
  public Counter GetClientCounter(string clientId);

  /// <summary>
  ///returns all counter
  /// </summary>
  /// <returns></returns>
  IEnumerable<Counter> GetCounter();

  /// <summary>
  /// gets the number of clips in the database
  /// </summary>
  /// <returns></returns>
  int GetClipsCount();

  /// <summary>
  /// gets critical events before a test result is triggered
  /// </summary>
  /// <returns></returns>
  IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips);
}
