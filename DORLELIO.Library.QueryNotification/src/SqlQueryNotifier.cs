/*
 * Watches the result of one SQL query through SqlDependency and reports it through events. Start
 * begins the SqlDependency listener for the command's connection string and runs the query via
 * NewNotification, which loads the rows into the shared CurrentData table and raises
 * DataChangedEvent. In continuous mode each run first binds a fresh SqlDependency to the command,
 * so a data change reported by SQL Server reaches DependencyOnChange, which reruns the query and
 * raises DataChangedEvent only for change kinds listed in Filter. Errors while querying or
 * handling notifications go to NotifierFailureEvent instead of being thrown. Stop and Dispose
 * release the listener and the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORLELIO.Library.QueryNotification.Events;
using System.Threading;

namespace DORLELIO.Library.QueryNotification
{
    /// <summary>
    /// The query notifier.
    /// Objects of this type are suitable to receive data-modified events.
    /// </summary>
    public class SqlQueryNotifier : ISqlQueryNotifier, IDisposable
    {
        #region Fields

        /// <summary>
        /// Guarded by _rwlIsRunning through the IsRunning property; Dispose reads it directly.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// NewNotification clears and refills this table on each query run; the same instance is
        /// returned by CurrentData and passed to DataChangedEvent handlers.
        /// </summary>
        private DataTable _currentData;
        /// <summary>
        /// Notification kinds for which a data change raises DataChangedEvent; empty by default, so
        /// after the initial load changes are reloaded without any event.
        /// </summary>
        private List<SqlNotificationInfo> _filter;
        private bool _continuous;
        /// <summary>
        /// SqlDependency.Start and SqlDependency.Stop are matched by this string.
        /// </summary>
        private string _connectionString;
        private SqlConnection _connection;
        private SqlCommand _command;
        private DataTable _lastData;
        /// <summary>
        /// Latest dependency bound to _command; DependencyOnChange ignores notices from any other
        /// dependency, and Stop unhooks this one.
        /// </summary>
        private SqlDependency _currentDependency;

        private bool _disposed = false;

        /// <summary>
        /// One lock per shared value, because SqlDependency raises OnChange on a different thread
        /// from the one calling Start and Stop.
        /// </summary>
        private ReaderWriterLockSlim _rwlIsRunning;
        private ReaderWriterLockSlim _rwlContinuous;
        private ReaderWriterLockSlim _rwlCurrentData;
        
        #endregion    

        #region Constructor

        /// <summary>
        /// Method: SqlQueryNotifier - Constructor
        /// </summary>
        /// <param name="command">The command with the to be observed query and its connection to the database</param>
        public SqlQueryNotifier(SqlCommand command)
        {           
            // All four values are required; the command and its connection are kept as given, and
            // Dispose later disposes both, so the caller must not dispose or reuse them.
            if (command != null && command.Connection != null && command.Connection.ConnectionString != null && command.CommandText != null)
            {
                _command = command;
                _connection = command.Connection;
                _connectionString = command.Connection.ConnectionString;
            }
            else
            {
                throw new ArgumentException ("Please set a valid connection and commandText for the SQL command", "command");
            }

            _isRunning = false;
            _currentData = new DataTable ();        
            _lastData = new DataTable ();        
            _filter = new List<SqlNotificationInfo>();
            _rwlContinuous = new ReaderWriterLockSlim();
            _rwlCurrentData = new ReaderWriterLockSlim();
            _rwlIsRunning = new ReaderWriterLockSlim();
        }
        #endregion

        #region Events

        public event EventHandler<DependencyDataChangedEventArgs> DataChangedEvent;

        protected void RaiseDataChangedEvent(DependencyDataChangedEventArgs e)
        {
            // Copying the delegate to a local before the null check keeps a handler that
            // unsubscribes on another thread between check and call from causing a
            // NullReferenceException; the other raisers do the same.
            EventHandler<DependencyDataChangedEventArgs> handler = DataChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<NotifierFailureEventArgs> NotifierFailureEvent;

        protected void RaiseLogMessageEvent(LogMessageEventArgs e)
        {
            EventHandler<LogMessageEventArgs> handler = LogMessageEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<LogMessageEventArgs> LogMessageEvent;

        /// <summary>
        /// With no subscriber the failure is dropped silently.
        /// </summary>
        protected void RaiseNotifierFailureEvent(Exception e)
        {
            EventHandler<NotifierFailureEventArgs> handler = NotifierFailureEvent;
            if (handler != null)
            {
                handler(this, new NotifierFailureEventArgs(e));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Is query notification is running
        /// </summary>
        public bool IsRunning
        {
            get 
            {
                _rwlIsRunning.EnterReadLock ();
                try
                {
                    return _isRunning;
                }
                finally
                {
                    _rwlIsRunning.ExitReadLock ();
                }
            }
            private set
            {
                // The upgradeable read lock admits one setter at a time, so the compare and the
                // write happen with no other setter in between; readers are blocked only when the
                // value actually changes and the write lock is taken.
                _rwlIsRunning.EnterUpgradeableReadLock();
                try
                {
                    if (value != _isRunning)
                    {
                        _rwlIsRunning.EnterWriteLock();
                        try
                        {
                            _isRunning = value;
                        }
                        finally
                        {
                            _rwlIsRunning.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    _rwlIsRunning.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Is query notification is continuous
        /// </summary>
        public bool Continuous
        {
            get
            {
                _rwlContinuous.EnterReadLock();
                try
                {
                    return _continuous;
                }
                finally
                {
                    _rwlContinuous.ExitReadLock();
                }
            }
            // Same compare-then-upgrade pattern as IsRunning.
            private set
            {
                _rwlContinuous.EnterUpgradeableReadLock();
                try
                {
                    if (value != _continuous)
                    {
                        _rwlContinuous.EnterWriteLock();
                        try
                        {
                            _continuous = value;
                        }
                        finally
                        {
                            _rwlContinuous.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    _rwlContinuous.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Contains latest data of observed tables
        /// </summary>
        public DataTable CurrentData
        {
            get
            {
                _rwlCurrentData.EnterReadLock();
                try
                {
                    // Returns the live table, not a copy, so a caller holding it sees later
                    // reloads made in place by NewNotification.
                    return _currentData;
                }
                finally
                {
                    _rwlCurrentData.ExitReadLock();
                }
            }
            private set
            {
                _rwlCurrentData.EnterUpgradeableReadLock();
                try
                {
                    // Reference comparison: a different table with equal rows still counts as a
                    // change.
                    if (value != _currentData)
                    {
                        _rwlCurrentData.EnterWriteLock();
                        try
                        {
                            _currentData = value;
                        }
                        finally
                        {
                            _rwlCurrentData.ExitWriteLock();
                        }
                    }
                }
                finally
                {
                    _rwlCurrentData.ExitUpgradeableReadLock();
                }
            }
        }

        /// <summary>
        /// Specifies the notifications to which client has subscribed
        /// </summary>
        public IEnumerable<SqlNotificationInfo> Filter
        {
            // Both directions copy the list, so later edits to the caller's collection or to the
            // returned list don't change which notifications pass; setting null makes the List
            // constructor throw ArgumentNullException.
            get { return new List<SqlNotificationInfo>(_filter); }
            set { _filter = new List<SqlNotificationInfo>(value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Starts the query notification
        /// </summary>
        /// <param name="continuous">Continuous or one-shot notification</param>
        public void Start(bool continuous)
        {
            // A second Start before Stop throws; IsRunning is set first, so a failure below must
            // reset it.
            if (!IsRunning)
                IsRunning = true;
            else
                throw new InvalidOperationException("Query notification is already running!");
                   
            this.Continuous = continuous;

            _lastData.Clear();
            _currentData.Clear();

            try
            {
                // The listener must be running before a SqlDependency bound to the command can
                // receive change messages.
                SqlDependency.Start(_connectionString);
            }
            catch (Exception ex)
            {
                // Resetting the flag lets Start be retried; the original error is kept as
                // InnerException.
                IsRunning = false;
                throw new ArgumentException ("Couldn't start a SqlDependency with the given connection string", ex);
            }
            
            // Initial load with raiseEvent and firstTime true, so subscribers get the first result
            // with Info Unknown.
            NewNotification(true, true, SqlNotificationInfo.Unknown);
        }

        // Creates notifiers and executes the command assotiated with them
        private void NewNotification(bool raiseEvent, bool firstTime, SqlNotificationInfo info)
        {          
            // A command carries one notification request at a time; clearing the previous one lets
            // the new SqlDependency bind to it.
            _command.Notification = null;
            try
            {
                if (Continuous)
                {
                    // A query notification fires once, so a fresh dependency is bound before every
                    // run to keep watching; storing it lets DependencyOnChange discard notices
                    // from older ones.
                    SqlDependency dependency = new SqlDependency(_command);
            
                    dependency.OnChange += DependencyOnChange;
                    _currentDependency = dependency;
                }
                else
                {
                    // One-shot mode binds no dependency: Stop ends the listener and closes the
                    // connection, the query below still runs once, and only that result is
                    // reported.
                    Stop();
                    IsRunning = false;
                }

                // Stop may have closed the connection, so it is reopened here; it then stays open
                // until Stop or Dispose.
                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                }
                using (SqlDataReader reader = _command.ExecuteReader())
                { 
                    // Clearing before Load leaves only this run's rows instead of merging them
                    // with the previous result.
                    _currentData.Clear ();      
                    _currentData.Load(reader);
                }
            }
            catch (Exception ex)
            {               
                // Errors while binding, opening or reading are reported instead of thrown, and no
                // DataChangedEvent follows.
                RaiseNotifierFailureEvent(ex);
                return;
            }
            // Example: called from DependencyOnChange with Info Insert not in Filter, raiseEvent
            // is false, so data is reloaded and a new dependency bound, but no event fires.
            if (raiseEvent)
                RaiseDataChangedEvent(new DependencyDataChangedEventArgs(_currentData, info, firstTime));
        }

        // Handles notifiers OnChange event
        private void DependencyOnChange(object sender, SqlNotificationEventArgs e)
        {           
            // Statement means SQL Server rejected the query for notifications; the failure is
            // reported and no new dependency is bound, so watching ends while IsRunning stays
            // true.
            if (e.Source == SqlNotificationSource.Statement)
            {
                ArgumentException sqlError = new ArgumentException ("Statement is not valid for notifications as laid out in Microsoft article 'Creating a Query for Notification' section 'Supported Select Statements'");
                sqlError.Data.Add("SqlNotificationInfo", e.Info.ToString());
                sqlError.Data.Add("SqlNotificationSource", e.Source.ToString());                
                sqlError.Data.Add("SqlNotificationType", e.Type.ToString());                
                RaiseNotifierFailureEvent(sqlError);
                return;
            }
            else if (e.Source != SqlNotificationSource.Data)
            {                
                Exception sqlError = new Exception("Error in SQL notification. SqlNotificationSource " + e.Source.ToString() + " and SqlNotificationInfo " + e.Info.ToString());
                sqlError.Data.Add ("SqlNotificationInfo", e.Info.ToString());
                sqlError.Data.Add ("SqlNotificationSource", e.Source.ToString());                
                sqlError.Data.Add ("SqlNotificationType", e.Type.ToString());
                RaiseNotifierFailureEvent(sqlError);
                return;
            }

            // Each dependency fires only once, so its handler is removed; a notice from a
            // dependency other than the latest one is dropped without reloading.
            SqlDependency dep = sender as SqlDependency;

            // Notices are only handled if the calling dependency is the current dependency
            if (dep != null)
                dep.OnChange -= DependencyOnChange;
            if (dep != null && _currentDependency.Id != dep.Id)
            {
                dep = null;
                return;
            }

            // Both branches rerun the query and bind the next dependency; Filter only decides
            // whether subscribers are told. Example: with Filter holding Update, an Insert notice
            // reloads CurrentData silently, while an Update notice raises DataChangedEvent with
            // firstTime false.
            if (_filter.Contains(e.Info))
            {
                NewNotification(true, false, e.Info);
                dep = null;
            }
            else
            {
                NewNotification(false, false, e.Info);
                dep = null;
            }
        }

        /// <summary>
        /// Method:Stop - Stops query notifications, notifiers are aborted, used resources are released
        /// </summary>

        public void Stop()
        {
            // Capturing wasRunning before clearing the flag calls SqlDependency.Stop only while a
            // Start is outstanding, so a later Stop, including one after the one-shot stop inside
            // NewNotification, doesn't stop the listener twice.
            bool wasRunning = IsRunning;
            IsRunning = false;

            if (_currentDependency != null)
            {
                // With the handler unhooked, a notice arriving after Stop is not handled.
                _currentDependency.OnChange -= DependencyOnChange;
            }

            if (wasRunning) SqlDependency.Stop(_connectionString);
            // The connection remains reusable; NewNotification reopens it on the next Start.
            if (_connection != null) _connection.Close();
        }
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if(_disposed)
            {                
                return;
            }
            // Managed objects are released only on an explicit Dispose; from the finalizer only
            // the disposed flag is set.
            if (disposing)
            {                              
                if (_currentData != null)
                {
                    _currentData.Dispose();
                    _currentData = null;
                }
                if (_rwlContinuous != null)
                {
                    _rwlContinuous.Dispose();
                    _rwlContinuous = null;
                }
                if (_rwlCurrentData != null)
                {
                    _rwlCurrentData.Dispose();
                    _rwlCurrentData = null;
                }
                if (_rwlIsRunning != null)
                {
                    _rwlIsRunning.Dispose();
                    _rwlIsRunning = null;
                }
                // The field is read directly because _rwlIsRunning has already been disposed and
                // set to null above, so the IsRunning property can't be used here.
                if (_isRunning) SqlDependency.Stop(_connectionString);
                if (_connection != null)
                {
                    _connection.Dispose();
                    _connection = null;
                }
                if (_command != null)
                {
                    _command.Dispose();
                    _command = null;
                }
                if (_lastData != null)
                {
                    _lastData.Dispose();
                    _lastData = null;
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called, and releases nothing itself.
        /// </summary>
        ~SqlQueryNotifier()
        {
            Dispose(false);
        }
        #endregion
    }
}
