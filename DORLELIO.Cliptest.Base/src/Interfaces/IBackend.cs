using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.Interfaces
{
    /// <summary>
    /// This interface is for the connection to the DORLELIO.Cliptest backend
    /// </summary>
    public interface IBackend : IDisposable
    {
        /// <summary>
        /// Gets the name of the backend to identify it
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a description for the backend
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the userinteface for this service
        /// </summary>
        UserControl UiElement { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the clip status log is enabled
        /// </summary>
        bool ClipStatusLogEnabled { get; set; }

        #region SettingsChanged event -------------------------------------------------------------
        /// <summary>
        /// Event raised when settings changed
        /// </summary>
        event EventHandler<EventArgs> SettingsChanged;
        #endregion SettingsChanged event ----------------------------------------------------------

        #region ClipListChanged event -------------------------------------------------------------
        /// <summary>
        /// Event raised when the cliplist was changed within the backend
        /// </summary>
        event EventHandler<ClipListChangedEventArgs> ClipListChanged;
        #endregion ClipListChanged event ----------------------------------------------------------

        #region BackendError event ----------------------------------------------------------------
        /// <summary>
        /// Event raised when an error occoured in the backend
        /// </summary>
        event EventHandler<BackendErrorEventArgs> ErrorOccured;
        #endregion BackendError event -------------------------------------------------------------

        #region Functions -------------------------------------------------------------------------

        /// <summary>
        /// Init Backend
        /// </summary>
        /// <param name="initClipStatus">define if clip status is initialized</param>
        /// <param name="createDataModel">True if database has to be created</param>
        /// <returns>True if successful</returns>
        bool Init(bool initClipStatus, bool createDataModel = false);

        /// <summary>
        /// Resets all BOARDSTATUS values in the DB to AVAILABLE.
        /// </summary>
        /// <returns>True if successful</returns>
        bool InitAllBoardStatus();

        /// <summary>
        /// This methode makes it possible to save the settings of the used backend.
        /// </summary>
        void SaveSettings();

        /// <summary>
        /// This methode is called when settings are updated
        /// </summary>
        void UpdateSettings();

        /// <summary>
        /// This function tests the connection to the data base
        /// </summary>
        /// <param name="error">This parameter returns a description of an occured error</param>
        /// <returns>True if connection is established</returns>
        bool TestConnection(out string error);

        #region MasterData handle
        /// <summary>
        /// This method is used to get the backend master data.
        /// </summary>
        /// <returns>A MasterData Object that contains the global Master DataTypes.</returns>
        MasterData GetMasterData();

        /// <summary>
        /// This method loads an Image from the backend.
        /// </summary>
        /// <param name="imageId">Contains the Image identifier for the Image to load.</param>
        /// <returns>A styring that contains the Image.</returns>
        string GetImage(Guid imageId);

        /// <summary>
        /// This operation loads a MatrixConfiguration based on the given id.
        /// </summary>
        /// <param name="layoutId">This id is used to identify the configuration that has to be loaded.</param>
        /// <returns>A MatrixConfiguration as requested.</returns>
        MatrixConfiguration GetMatrixLayout(Guid layoutId);

        /// <summary>
        /// This operation loads a ModulesMessage based on the given client id.
        /// </summary>
        /// <returns>A ModulesMessage as requested.</returns>
        ModulesMessage GetModules();

        /// <summary>
        /// This operation sends the Modules to the data base
        /// </summary>
        /// <param name="modules">A IEnumerable of the Modules</param>
        /// <returns>A ReturnContainer</returns>
        ReturnContainer SetModules(IEnumerable<Module> modules);

        /// <summary>
        /// This method is used to set the basic MasterData.
        /// </summary>
        /// <param name="masterData">Contains the MasterIdentifiers to save.</param>
        /// <returns>True if the data was saved successfully.</returns>
        ReturnContainer SetMasterData(MasterData masterData);

        /// <summary>
        /// This method is used to set the basic MasterData.
        /// </summary>
        /// <returns>True if the data was saved successfully.</returns>
        ReturnContainer DeleteAllMasterData();

        /// <summary>
        /// This method searches for a board identified via the board name
        /// </summary>
        /// <param name="board">The board name</param>
        /// <returns>The board</returns>
        Board GetBoard(string board);
        #endregion MasterData handle

        #region test handling

        /// <summary>
        /// This method gets all modules with same configuration from db.
        /// </summary>
        /// <param name="modules">List of module names</param>
        /// <returns>List of modules</returns>
        List<string> CheckModules(List<string> modules);

        /// <summary>
        /// This method searches for a board identified via the board ID
        /// </summary>
        /// <param name="boardId">The board ID</param>
        /// <returns>The board</returns>
        Board GetBoard(Guid boardId);

        #region Get Target Clips

        /// <summary>
        /// This operation gets all clips to test.
        /// </summary>
        /// <param name="variant">The variant for the single test clip assignment</param>
        /// <param name="boardTitle">The board the clip shall be located on</param>
        /// <returns>List of clip IDs to test</returns>
        IEnumerable<int> GetClipsToTest(string variant, string boardTitle);

        /// <summary>
        /// This operation gets all clips to test.
        /// </summary>
        /// <param name="modules">List of module names</param>
        /// <returns>The clip IDs to test</returns>
        IEnumerable<int> GetClipsToTest(List<string> modules);

        #endregion

        #region handle clip status log

        /// <summary>
        /// Cleans the ClipStatus table according to the MaxEntryAge and MaxEntries.
        /// </summary>
        /// <param name="board">This calms the board name for the blistoring</param>
        /// <param name="purgeDuration">The amount of days a logging entry should persist.</param>
        void CleanClipStatusLog(string board, int? purgeDuration);

        #endregion handle clip status log 

        #endregion

        #region ClientSettings Handling

        /// <summary>
        /// This method delivers the ids of all clients that are stored in the database
        /// </summary>
        /// <returns>A list of all client ids</returns>
        IEnumerable<string> GetClientIds();

        /// <summary>
        /// This operation loads a ClientSettings based on the given client id.
        /// </summary>
        /// <param name="clientId">This id is used to identify the settings to load.</param>
        /// <returns>A ClientSettings as requested.</returns>
        ClientSettings.ClientSettings GetClientSetting(string clientId);

        #endregion ClientSettings Handling

        #region Clip handling

        /// <summary>
        /// This operation loads list of clip on board.
        /// </summary>
        /// <param name="board">This parameter defines the board.</param>
        /// <param name="kskType">This defines the kskType</param>
        /// <returns>Returns list of clip</returns>
        List<Clip> GetClipsOnBoard(string board, string kskType);

        /// <summary>
        /// This method is used to receive the cliplist of all defined clips
        /// </summary>
        /// <returns>Returns the list of all available clips</returns>
        HashSet<string> GetClipList();
        #endregion

        #region ClipStatusLog
        /// <summary>
        /// This method writes multiple clip status logs to the data base
        /// </summary>
        /// <param name="clips">Clips with count and time</param>
        /// <param name="latencyPeriod">Returned testentry amount (minimum 10 entries)</param>
        /// <param name="startDateTime">Defines the point in time from which ClipLogs has to be read from the databse.</param>
        void GetClipStatusLog(IEnumerable<Clip> clips, int latencyPeriod, DateTime? startDateTime);
        #endregion ClipStatusLog

        #region WorkingStatus

        /// <summary>
        /// This operation set the busy status for the board
        /// </summary>
        /// <param name="board">The board to set the status.</param>
        /// <param name="status">The status connected to the workplace.</param>
        /// <returns>True if the BoardState was set successfully.</returns>
        void WriteBoardStatus(string board, BoardStatus status);

        /// <summary>
        /// Reads the board status.
        /// </summary>
        /// <param name="board">The board name</param>
        /// <returns>The board status</returns>
        BoardStatus ReadBoardStatus(string board);
        #endregion WorkingStatus

        #region variant handling

        /// <summary>
        /// This operation reads the given variant from database.
        /// </summary>
        /// <param name="variant">The number of the variant</param>
        /// <returns>If the variant is successfully saved the function returns true </returns>
        Variant GetVariant(string variant);
        /// <summary>
        /// Delivers all variants as list.
        /// </summary>
        /// <returns>This method returns a list with all variants</returns>
        List<Variant> GetVariants();
        #endregion """variant handling"""

        #region Clip Log handling
        /// <summary>
        /// This method is used to write an extended clip log to the database.
        /// </summary>
        /// <param name="exportTest">This parameter defines the EXPORT_TEST</param>
        void WriteClipLog(ExportTest exportTest);
        #endregion Clip Log handling

        #region Clip test handling

        /// <summary>
        /// This method is used to write additional clips to test to the database.
        /// </summary>
        /// <param name="exportTest">This parameter defines the EXPORT_TEST</param>
        void WriteClipsToTest(ExportTest exportTest);


        #endregion Clip test handling

        #region Database related functions

        /// <summary>
        /// This method cleans the selected table of the data base from all entries that are older than the defined maximum age.
        /// It also deletes the files.
        /// </summary>
        /// <param name="maxEntryAge">This parameter defines the maximum age of the remaining entries in a table</param>
        /// <param name="data">This dictionary defines how the element has to be handled</param>
        void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data);

        /// <summary>
        /// This function CheckDatabaseContainsDataconst.
        /// </summary>
        /// <returns>Result container.</returns>
        bool CheckDatabaseContainsData();

        /// <summary>
        /// This operation restores the given ConfigurationBackup at the database. This includes all master data, as well as defined variants and clip status.
        /// </summary>
        /// <param name="configurationBackup">The container with all data for restore.</param>
        /// <returns>Container of messages.</returns>
        ReturnContainer RestoreConfigurationBackup(ConfigurationBackup configurationBackup);

        /// <summary>
        /// This operation restores the given TraceabilityBackup at the database. This includes all clip logs.
        /// </summary>
        /// <param name="traceabilityBackup">The container with all data for restore.</param>
        /// <returns>Container of messages.</returns>
        ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup traceabilityBackup);

        /// <summary>
        /// This operation creates a backup of all configuration relevant settings in the database. This includes all master data, as well as defined variants and clip status.
        /// </summary>
        /// <returns>ConfigurationBackup object with all requested data.</returns>
        ConfigurationBackup CreateConfigurationBackup();

        /// <summary>
        /// This operation creates a backup of all traceability relevant settings in the database. This includes all clip logs.
        /// </summary>
        /// <returns>TraceabilityBackup object with all requested data.</returns>
        TraceabilityBackup CreateTraceabilityBackup();
        #endregion Database related functions

        #region Configuration handling


        /// <summary>
        /// This operation writes an Image to the database.
        /// </summary>
        /// <param name="board">This parameter contains the board info.</param>
        /// <param name="comment">This parameter contains the comment info</param>
        /// <param name="data">This parameter contains the Image info</param>
        /// <returns>True if the Image was saved successfully.</returns>
        ReturnContainer SetImage(Board board, string comment, string data);

        /// <summary>
        /// This operation writes the ClipPosition to the database
        /// </summary>
        /// <param name="board">The board to save the clip positions</param>
        /// <returns>True if the clip positions could be saved</returns>
        ReturnContainer SetClipPositions(Board board);

        /// <summary>
        /// This operation writes a MatrixConfiguration to the database.
        /// </summary>
        /// <param name="board">This parameter contains the board info</param>
        /// <param name="comment">This parameter contains the comment info</param>
        /// <param name="matrixLayout">This parameter defines the new matrix layout</param>
        /// <returns>True if the configuration was saved successfully.</returns>
        ReturnContainer SetMatrixLayout(Board board, string comment, MatrixConfiguration matrixLayout);

        /// <summary>
        /// This operation exchanges two clips at database.
        /// </summary>
        /// <param name="oldClip">The old clip to exchange</param>
        /// <param name="newClip">The new clip to exchange</param>
        /// <returns>Container of return messages.</returns>
        ReturnContainer ExchangeClips(Clip oldClip, Clip newClip);

        /// <summary>
        /// This operation exchanges the clip address in the database.
        /// </summary>
        /// <param name="clip">The clip.</param>
        /// <param name="address">The new address.</param>
        /// <returns>Container of return messages.</returns>
        ReturnContainer ExchangeClipAddress(Clip clip, string address);

        #endregion Configuration handling

        #region ClipStatus Handling

        /// <summary>
        /// This methode writes the settings of a client into the database.
        /// </summary>
        /// <param name="clipStatus">The ClipStatus for the clip</param>
        void WriteClipStatus(ClipStatus clipStatus);

        /// <summary>
        /// This methode writes the settings of a client into the database.
        /// </summary>
        /// <param name="clipStatusList">The ClipStatus list for the clip</param>
        void WriteClipStatus(IEnumerable<ClipStatus> clipStatusList);

        /// <summary>
        /// This operation saves the ClipClientSettings to the data base.
        /// </summary>
        /// <param name="clientId">The client id</param>
        /// <param name="settings">The clip client settings</param>
        /// <returns>True if the ClipClientSettings could be saved</returns>
        bool SetClientSetting(string clientId, ClientSettings.ClientSettings settings);

        /// <summary>
        /// This methode returns the ClipStatus.
        /// </summary>
        /// <param name="addresses">This parameter contians the Address of the Clip, if empty all clips will be returned.</param>
        /// <returns>This methode returns all ClipStatus from the Clips spcified by the address. If addresses is null, empty or contains no elements all ClipStatus will be returned.</returns>
        List<ClipStatus> GetClipStatusList(List<string> addresses);
        #endregion ClipStatus Handling

        #region Information

        /// <summary>
        /// Gets the external interface information
        /// <para>A message with the environment information.</para>
        /// <para><example>&lt;member id="GetInfo">
        ///     &lt;Info name="VERSION" info="10.00.0000"/></example></para>
        /// </summary>
        /// <returns>The backend information</returns>
        XElement GetInfo();

        /// <summary>
        /// Gets the status from the backend
        /// </summary>
        /// <returns>Status as string</returns>
        StatusMessage GetStatus();

        /// <summary>
        /// This method is used to get testdata from database for ADAT in time sequence
        /// </summary>
        /// <param name="from">The begindate for getting data</param>
        /// <param name="to">The enddate for getting data</param>
        /// <param name="connectionString">The connection string to use</param>
        /// <returns>Return a IEnumerable of Type ADAT_TestData</returns>
        IEnumerable<ADAT_TestData> GetAdatTestData(DateTime from, DateTime to, string connectionString);

        /// <summary>
        /// This method is used to get clip logs from database for ADAT in time sequence
        /// </summary>
        /// <param name="from">The begindate for getting data</param>
        /// <param name="to">The enddate for getting data</param>
        /// <param name="connectionString">The connection string to use</param>
        /// <returns>Return a IEnumerable of Type ADAT_TestData</returns>
        IEnumerable<ClipLog> GetClipLog(DateTime from, DateTime to, string connectionString);
        #endregion

        #region PMSZ Test
        /// <summary>
        /// This method updates the counter table in the database for a given client and user.
        /// </summary>
        /// <param name="counter"></param>
        void UpdateCounter(Counter counter);

        /// <summary>
        /// This method is used to get the user counter for a given client and user name. 
        /// </summary>
        /// <param name="clientId">Client id</param>
        /// <param name="user">User id</param>
        /// <returns>A Counter Object for the specific client and user.</returns>
        Counter GetUserCounter(string clientId, string user);

        /// <summary>
        /// This method is used to get the user counter for a given client. 
        /// </summary>
        /// <param name="clientId">Client id</param>
        /// <returns>List of the counters for the client.</returns>
        Counter GetClientCounter(string clientId);

        /// <summary>
        /// Return all counter entries from the database.
        /// </summary>
        /// <returns>Returns a list of all Counters.</returns>
        IEnumerable<Counter> GetCounter();
        #endregion

        #region external service

        /// <summary>
        /// return the amount of clips in the clip table of the database.
        /// </summary>
        /// <returns>amount of clips</returns>
        int GetClipsCount();
        #endregion

        #region CriticalEvent handling

        /// <summary>
        /// This operation reads critical events before test from the database.
        /// </summary>
        /// <param name="clips">The clip.</param>
        /// <returns>List of matching events.</returns>
        IEnumerable<CriticalEvent> GetCriticalEventsBeforeTest(IEnumerable<Clip> clips);
        #endregion

        #endregion
    }
}
