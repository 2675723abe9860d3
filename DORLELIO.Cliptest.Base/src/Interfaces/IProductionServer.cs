using System;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes.Receiver.EventArgs;
using DORLELIO.Cliptest.Base.XMLExport;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.Interfaces
{
    /// <summary>
    /// This interface should be used for all production line user interface plugins.
    /// </summary>
    public interface IProductionServer : IDisposable
    {
        #region Events
        /// <summary>
        /// Event raised when the test start
        /// </summary>
        event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;

        /// <summary>
        /// Event raised when the test is in process
        /// </summary>
        event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;

        /// <summary>
        /// Event raised when the test stops
        /// </summary>
        event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

        /// <summary>
        /// Event raised when the connection state has changed
        /// </summary>
        event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;

        /// <summary>
        /// Event raised when the settings changed
        /// </summary>
        event EventHandler<EventArgs> SettingsChanged;

        /// <summary>
        /// Event raised when an error occured
        /// </summary>
        event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

        /// <summary>
        /// Event raised when an action was requested
        /// </summary>
        event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;
        #endregion

        /// <summary>
        /// Gets the name of the production server
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets UiElement
        /// </summary>
        UserControl UiElement { get; }

        /// <summary>
        /// Gets a value indicating whether clips to test are available
        /// </summary>
        bool ClipsToTestAvailable { get; }

        #region Methods

        /// <summary>
        /// Init the production server
        /// </summary>
        /// <param name="backend">The backend to use</param>
        /// <param name="error">If the method returns false, there is a error description in this parameter</param>
        /// <returns>True if successful</returns>
        bool Init(IBackend backend, out string error);

        /// <summary>
        /// Gets a value indicating whether the service is connected with the backend
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Method is used to test the connection to the backend
        /// </summary>
        /// <param name="error">The possible error returned by the function</param>
        /// <returns>True if the connection is established</returns>
        bool TestConnection(out string error);

        #region Process Settings

        /// <summary>
        /// This method is used to register a new client at the process settings.
        /// If already a client with the same id is available it will be overwritten.
        /// </summary>
        /// <param name="clientId">The client id to set</param>
        /// <param name="settings"> The settings for the specific client</param>
        void RegisterClient(string clientId, ClientSettings.ClientSettings settings);

        /// <summary>
        /// This methode  is used to unregister a client at the process settings.
        /// </summary>
        /// <param name="clientId">The client id to unregister</param>
        void UnregisterClient(string clientId);

        /// <summary>
        /// This services registers a new session that is able to answer retrieve data.
        /// </summary>
        /// <param name="clientId">This parameter contains the client identifier used for the registration.</param>
        /// <param name="session">This parameter represents the session object processing the data retrieval.</param>
        /// <param name="clientType">This parameter defines the client type that is registered. If it is add the clips will be overwritten otherwise they will be extended.</param>
        void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType);

        /// <summary>
        /// This method unregisters a session from the service (called when the session is closing).
        /// </summary>
        /// <param name="clientId">This id is used to identify the client relevant for the session.</param>
        /// <param name="session">This parameter contains the session object processing the data retrieval.</param>
        void UnregisterSession(string clientId, ISessionProcessor session);

        /// <summary>
        /// The operation handles the Quit-Head NIO of the Scanner.
        /// </summary>
        /// <param name="workplace">The current client.</param>
        /// <param name="newStatus">The new status of the client after QuitHeadNIO</param>
        void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus);
        #endregion Process Settings

        #region Get Target Clips
        /// <summary>
        /// This operation gets all clips to test.
        /// </summary>
        /// <param name="board">The board name of the test</param>
        /// <param name="ksk">KSK type</param>
        /// <param name="workplace">The workplace of the client</param>
        /// <param name="filterClipsByWorkplace">True if the clip shoukld be filtered by workplace</param>
        /// <returns>List of clip IDs to test</returns>
        IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace);
        #endregion Get Target Clips

        #region Meta handling

        /// <summary>
        /// Write all clip status to db
        /// </summary>
        /// <param name="test">Test data of COREAPI</param>
        void WriteErrorLog(Test test);

        /// <summary>
        /// Write a clip log to db
        /// </summary>
        /// <param name="test">Test data of COREAPI</param>
        void WriteClipLog(Test test);

        /// <summary>
        /// Write a clip log to db
        /// </summary>
        /// <param name="exportTest">Test data of COREAPI</param>
        void WriteClipsToTest(ExportTest exportTest);

        /// <summary>
        /// This method handles the testchange working status
        /// </summary>
        /// <param name="e">The test change event argument</param>
        void TestProcessor_TestChangedEvent(TestChangedEventArgs e);

        #endregion

        #region Workplace Handling

        /// <summary>
        /// This method resets the state for the pcb of a workplace
        /// </summary>
        /// <param name="workplace">Workplace to reset</param>
        /// <param name="type">The test type to finish.</param>
        /// <param name="board">The board.</param>
        /// <returns>True, if the workplace was reset, false if the workplace was not found</returns>
        bool ResetProcessStatus(string workplace, TestType type, string board);
        #endregion

        #region Information

        /// <summary>
        /// Gets the external interface information
        /// </summary>
        /// <returns>A message with the environment informationstatus<para><example>&lt;member id="GetInfo">  &lt;Info name="VERSION" info="10.00.0000"/> &lt;/member></example></para></returns>
        XElement GetInfo();

        /// <summary>
        /// Gets the status from the backend</summary>
        /// <returns>The status</returns>
        StatusMessage GetStatus();
        #endregion

        #region Set data

        /// <summary>
        /// Operation for public settings
        /// </summary>
        XElement PublicSettings { get; }

        /// <summary>
        /// This method is used to set specific scanner information to the backend, acknowledgment is sent when information is handled.
        /// </summary>
        /// <param name="clientId">The id of the client that instantiated the session.</param>
        /// <param name="scanMessage">Scanned message, scan command</param>
        /// <param name="workplace">Current workplace</param>
        /// <param name="checkScanOrder">Defines if scanorder should be checked [false] or not [true]</param>
        /// <returns>ReturnContainer with messages</returns>
        ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder);


        /// <summary>
        /// Saves the settings of the service
        /// </summary>
        void SaveSettings();

        /// <summary>
        /// Updates the settings
        /// </summary>
        void UpdateSettings();

        #endregion

        #region Communication handling

        /// <summary>
        /// This function sends an anonymous object, the content will be handled in the specific production interface
        /// </summary>
        /// <param name="data">Container with any object</param>
        /// <returns>true if sended, otherwise false</returns>
        bool SendAnonymousObject(DataContainer data);

        #endregion

        #region Variant Handling
        /// <summary>
        /// Gets the variant with the given variant id. If the caller was registered with an individual client id, it will first search the client specific list.
        /// </summary>
        /// <param name="clientId">The client id of the session</param>
        /// <param name="variant">The id of the variant to get</param>
        /// <param name="kskType">The ksk type of the variant to add</param>
        /// <param name="testType">The type of the client variant</param>
        /// <returns>The Variant object for the given variant</returns>
        Variant GetVariant(string clientId, string variant, string kskType, TestType testType);

        /// <summary>
        /// Gets all variants, that are currently available
        /// <para>This function retrieves all clips out of the client cache if the client belongs to the variants, otherwise out of the default list.</para>
        /// </summary>
        /// <param name="clientId">The client id of the session</param>
        /// <returns>List with all variants currently available.</returns>
        IEnumerable<Variant> GetVariants(string clientId);
        #endregion

        /// <summary>
        /// This function handles a received action
        /// </summary>
        /// <param name="response">This parameter defines the response received from the client</param>
        void ActionResponseReceived(ProductionInterfaceActionEventArgs response);

        /// <summary>
        /// This method checks if the test can be finished on the board
        /// </summary>
        /// <param name="test">Defines the test</param>
        /// <returns>Returns true if the test can be finished otherwise false</returns>
        bool CanTestBeFinished(Test test);

        #endregion

        /// <summary>
        /// Returns a object of the requested type which stores a value of the selected backend setting.
        /// </summary>
        /// <typeparam name="T">Return type of the needed object class</typeparam>
        /// <param name="type">Backend setting type</param>
        /// <returns>Object of the requested type which stores a value of the selected backend setting</returns>
        T GetValue<T>(BackendValueTypes type) where T : class;

        /// <summary>
        /// This operation receive and evaluate the detected clips while a test is running.
        /// </summary>
        /// <param name="e">The event parameters for the operation</param>
        void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e);
    }
}
