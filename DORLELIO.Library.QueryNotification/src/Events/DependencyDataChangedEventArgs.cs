/*
 * Carries one dependency notification to event handlers: the data table, the SQL notification
 * info, and whether this is the first delivery. All three values are fixed in the constructor and
 * only read through properties afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DORLELIO.Library.QueryNotification.Events
{
    public class DependencyDataChangedEventArgs : EventArgs
    {
        private readonly DataTable _dependencyData;

        private readonly SqlNotificationInfo _info;

        private readonly bool _firstTime;


        public DataTable DependencyData
        {
            get
            {
                return this._dependencyData;
            }
        }

        public SqlNotificationInfo Info
        {
            get
            {
                return this._info;
            }
        }

        public bool FirstTime
        {
            get
            {
                return this._firstTime;
            }
        }


        /// <summary>
        /// Keeps the table reference as passed, without copying it or checking for null, so
        /// handlers see any later changes the caller makes to that table.
        /// </summary>
        public DependencyDataChangedEventArgs(DataTable data, SqlNotificationInfo info, bool firstTime)
        {
            this._dependencyData = data;
            this._info = info;
            this._firstTime = firstTime;
        }
    }
}
