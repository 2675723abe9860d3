using DORLELIO.Library.QueryNotification.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DORLELIO.Library.QueryNotification
{
    /// <summary>
    /// Interface for SqlQueryNotifierClass
    /// </summary>
    public interface ISqlQueryNotifier : IDisposable
    {
        /// <summary>
        /// Returns whether or not the object is awaiting notifications
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Returns whether or not the object should rerun the command upon notification
        /// </summary>
        bool Continuous { get; }

        /// <summary>
        /// Gets the current data from the table
        /// </summary>
        DataTable CurrentData { get; }
    
        
        /// <summary>
        /// Filter for the notifications
        /// </summary>
        IEnumerable<SqlNotificationInfo> Filter { get; set; }

        /// <summary>
        /// Raised when the dependency detect changes in the database
        /// </summary>
        event EventHandler<DependencyDataChangedEventArgs> DataChangedEvent;

        /// <summary>
        /// Raised when the notifier has failed
        /// </summary>
        event EventHandler<NotifierFailureEventArgs> NotifierFailureEvent;



        /// <summary>
        /// Starts the notifier running
        /// </summary>
        /// <param name="continous">Specifies that the notifier should reregister and rerun the query upon notification. Set to true for continuous monititoring</param>
        void Start(bool continous);

        /// <summary>
        /// Stops the query notifier and releases associated resources
        /// </summary>
        void Stop();
    }
}
