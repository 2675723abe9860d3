/*
 * Builds a grid of clip-status rows for a board. Row and column keys run from a matrix
 * configuration's minimum to its maximum, and each row view model gets the clips whose Y matches
 * its key. The configuration is read from a cache file named by the board's matrix configuration
 * id. When that file is missing, a request goes out through Communication, and the response
 * handler writes the file and then loads it. Loading hands the configuration to
 * UpdateConfiguration, which derives key ranges from the clips when none is given and fills the
 * key collections on the application dispatcher before building rows. Failures set ErrorOccurred,
 * and the message-driven ones also clear rows and keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MatrixLayoutViewModel : LayoutViewModelBase, ILayoutViewModel
    {
        #region Fields
        /// <summary>
        /// Supplies optional MinX, MaxX, MinY and MaxY strings. Any non-empty one overrides the
        /// matching bound from Configuration in InitColumnKeys and InitRowKeys.
        /// </summary>
        private MatrixLayoutSettings _settings;
        private ExtendedObservableCollection<MatrixRowViewModel> _rows = new ExtendedObservableCollection<MatrixRowViewModel>();
        private ExtendedObservableCollection<SortableString> _columnKeys = new ExtendedObservableCollection<SortableString>();
        private ExtendedObservableCollection<SortableString> _rowKeys = new ExtendedObservableCollection<SortableString>();
        /// <summary>
        /// Set either from a loaded configuration or from one that UpdateConfiguration derives from
        /// the clips.
        /// </summary>
        private MatrixConfiguration _configuration;
        /// <summary>
        /// Clips of the current test. Create refills it, and UpdateConfiguration splits it into
        /// rows by Y.
        /// </summary>
        private ExtendedObservableCollection<ClipStatusViewModel> _currentClips = new ExtendedObservableCollection<ClipStatusViewModel>();
        #endregion

        #region Properties
        /// <summary>
        /// Both unconfigured keys are the name of ClipTestState.Open.
        /// </summary>
        public static string UnconfiguredColumnKey
        {
            get
            {
                return $"{ClipTestState.Open}";
            }
        }

        /// <summary>
        /// The row for clips with an empty Y is stored under this key, both in RowKeys and as its
        /// MatrixRowViewModel key. Update routes such clips to it with the same key.
        /// </summary>
        public static string UnconfiguredRowKey
        {
            get
            {
                return $"{ClipTestState.Open}";
            }
        }

        public ExtendedObservableCollection<MatrixRowViewModel> Rows
        {
            get
            {
                return _rows;
            }

            set
            {
                if (value != _rows)
                {
                    _rows = value;
                    RaisePropertyChanged(nameof(Rows));
                }
            }
        }

        public ExtendedObservableCollection<SortableString> ColumnKeys
        {
            get
            {
                return _columnKeys;
            }

            set
            {
                if (value != _columnKeys)
                {
                    _columnKeys = value;
                    RaisePropertyChanged(nameof(ColumnKeys));
                }
            }
        }

        public ExtendedObservableCollection<SortableString> RowKeys
        {
            get
            {
                return _rowKeys;
            }

            set
            {
                if (value != _rowKeys)
                {
                    _rowKeys = value;
                    RaisePropertyChanged(nameof(RowKeys));
                }
            }
        }

        public MatrixConfiguration Configuration
        {
            get
            {
                return _configuration;
            }

            set
            {
                if (_configuration != value)
                {
                    _configuration = value;
                    RaisePropertyChanged(nameof(Configuration));
                }
            }
        }

        public ExtendedObservableCollection<ClipStatusViewModel> CurrentClips
        {
            get
            {
                return _currentClips;
            }

            set
            {
                if (value != _currentClips)
                {
                    _currentClips = value;
                    RaisePropertyChanged(nameof(CurrentClips));
                }
            }
        }
        #endregion

        #region private

        #region Misc

        /// <summary>
        /// Only exceptions for GetMatrixConfiguration are handled; other actions on the shared
        /// Communication object pass by.
        /// </summary>
        private void Communication_ExceptionOccured(object sender, ExceptionOccuredEventArgs e)
        {
            var action = e.ProcessAction;

            if (action != ProcessActions.GetMatrixConfiguration)
            {
                return;
            }

            HandleException(e.Exception);
        }

        /// <summary>
        /// Same filter for responses: a matching response continues the request sent from
        /// UpdateCurrentClips.
        /// </summary>
        private void Communication_ResponseReceived(object sender, DataExchangeEventArgs e)
        {
            var action = e.DataContainer.ProcessAction;
            if (action != ProcessActions.GetMatrixConfiguration)
            {
                return;
            }

            OnMatrixConfigurationReceived(e.DataContainer);
        }

        private void OnMatrixConfigurationReceived(DataContainer dc)
        {
            // An error result empties the matrix and logs the server message, and nothing is
            // written to the cache.
            if (dc.Result.Code == ResultCode.Error)
            {
                ErrorOccurred = true;
                InitRemoveAll();
                Logger.Log(LogLevels.Warn, dc.Result.Message);
                return;
            }

            // A null deserialization result is treated the same way as an error result.
            var configMsg = Helper.Deserialize<MatrixConfigurationMessage>(dc.Data);

            if (configMsg == null)
            {
                ErrorOccurred = true;
                InitRemoveAll();
                Logger.Log(LogLevels.Warn, dc.Data.ToString());
                return;
            }

            try
            {
                var cachePath = LayoutViewModelBase.CachePath;
                // The file name is the configuration id with no extension, the same name
                // UpdateCurrentClips searches for.
                var cacheFileName = Path.Combine(cachePath, configMsg.Board.MatrixConfigurationId.ToString());
                // An existing file is never overwritten, so an already cached configuration wins
                // over the one just received.
                if (!File.Exists(cacheFileName))
                {
                    var configurationXml = Helper.Serialize(configMsg.Configuration, false);
                    var doc = new XDocument(configurationXml);
                    doc.Save(cacheFileName);
                }

                // A freshly received configuration is also applied by reading the file back, so
                // server and cache share one load path.
                LoadCachedConfiguration(cacheFileName);
            }
            catch (System.Exception e)
            {
                ErrorOccurred = true;
                InitRemoveAll();
                Logger.Log(LogLevels.Warn, e);
            }
        }

        private void HandleException(Exception exception)
        {
            ErrorOccurred = true;
            InitRemoveAll();
            Logger.Log(LogLevels.Warn, exception);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Detaches both response handlers. The _disposed flag makes a second call do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
                if (_disposed) return;
                if (disposing)
                {
                    Communication.ResponseReceived -= Communication_ResponseReceived;
                    Communication.ExceptionOccured -= Communication_ExceptionOccured;
                }
                _disposed = true;
        }
        #endregion

        /// <summary>
        /// The fill runs on the application dispatcher. The returned operation lets
        /// UpdateConfiguration await it before rows are given ColumnKeys.
        /// </summary>
        private System.Windows.Threading.DispatcherOperation InitColumnKeys()
        {
            Action colAction = () =>
            {
                ColumnKeys.Clear();
                ColumnKeys.NotifyChanges();

                var colKey = Configuration.MinColumnKey;
                if (!string.IsNullOrEmpty(_settings.MinX))
                {
                    colKey = new SortableString(_settings.MinX);
                }

                SortableString maxX = Configuration.MaxColumnKey;
                if (!string.IsNullOrEmpty(_settings.MaxX))
                {
                    maxX = new SortableString(_settings.MaxX);
                }

                ColumnKeys.Add(colKey);

                // Postfix increment compares the old key and then advances. With bounds A and C
                // and steps A, B, C: add A; A<C so B is added; B<C so C is added; C<C fails. The
                // range is inclusive, and a start at or past the end yields only the start key.
                while (colKey++ < maxX)
                {
                    ColumnKeys.Add(colKey);
                }
            };

            return Application.Current.Dispatcher.BeginInvoke(colAction);
        }

        /// <summary>
        /// Same as InitColumnKeys, applied to RowKeys with the MinY and MaxY overrides.
        /// </summary>
        private System.Windows.Threading.DispatcherOperation InitRowKeys()
        {
            Action rowAction = () =>
            {
                RowKeys.Clear();
                RowKeys.NotifyChanges();

                SortableString rowKey = Configuration.MinRowKey;
                if (!string.IsNullOrEmpty(_settings.MinY))
                {
                    rowKey = new SortableString(_settings.MinY);
                }

                SortableString maxY = Configuration.MaxRowKey;
                if (!string.IsNullOrEmpty(_settings.MaxY))
                {
                    maxY = new SortableString(_settings.MaxY);
                }

                RowKeys.Add(rowKey);

                while (rowKey++ < maxY)
                {
                    RowKeys.Add(rowKey);
                }
            };

            return Application.Current.Dispatcher.BeginInvoke(rowAction);
        }

        /// <summary>
        /// Empties the visible matrix after a failure; Configuration and CurrentClips keep their
        /// values.
        /// </summary>
        private void InitRemoveAll()
        {
            Rows.Clear();
            RowKeys.Clear();
            ColumnKeys.Clear();
        }
        #endregion

        #region ILayoutViewModel Members

        /// <summary>
        /// Refreshes the clip list from the test, starts loading the board's configuration, and
        /// restyles existing rows for the current test type.
        /// </summary>
        public override void Create(CliptestViewModel currentTest)
        {
            base.Create(currentTest);
            CurrentBoard = currentTest.CurrentBoard;

            CurrentClips.SuspendCollectionChangeNotification();
            CurrentClips.Clear();
            CurrentClips.AddRange(currentTest?.Clips);
            // The configuration may be applied now from cache, or later when the response handler
            // receives it.
            UpdateCurrentClips();

            Rows.SuspendCollectionChangeNotification();
            foreach (var row in Rows)
            {
                row.UpdateStyle(CurrentTestType);
            }
        }

        /// <summary>
        /// Returns default settings; no state of this layout is written into them.
        /// </summary>
        public override LayoutSettingsBase SaveSettings()
        {
            return new MatrixLayoutSettings();
        }

        public override void Update(IEnumerable<ClipStatusViewModel> clips, CliptestViewModel currentTest)
        {
            base.Update(clips, currentTest);
            // Clips are grouped by Y and routed to the row with that key. Clips with an empty Y
            // go to the unconfigured row. Groups without a matching row are dropped here.
            foreach (var rowClips in clips.GroupBy(c => c.Y))
            {
                var key = string.IsNullOrEmpty(rowClips.Key) ? (SortableString)UnconfiguredRowKey : rowClips.Key;
                // Uses SortableString equality against each row's RowKey, one linear search per Y
                // group.
                var row = Rows.FirstOrDefault(r => r.RowKey.Equals(key));
                row?.Update(rowClips, CurrentTestType);
            }
        }

        public override void Finish(CliptestViewModel currentTest)
        {
            base.Finish(currentTest);

            // The configuration is reloaded only when there is no board yet, the board id has
            // changed, or no configuration is loaded. Otherwise the existing rows stay.
            if (CurrentBoard == null || CurrentBoard.Id != currentTest.CurrentBoard.Id || Configuration == null)
            {
                CurrentBoard = currentTest.CurrentBoard;
                UpdateCurrentClips();
            }
        }
        #endregion

        #region Matrix
        /// <summary>
        /// Because this is async void, callers do not wait for it. Exceptions are caught and logged
        /// here, and the catch does not set ErrorOccurred.
        /// </summary>
        private async void UpdateConfiguration(IList<ClipStatusViewModel> clips, MatrixConfiguration configuration)
        {
            try
            {
                if (configuration == null)
                {
                    // With no configuration and no clips there is nothing to show. This is not an
                    // error, and the current rows are left as they are.
                    if (clips.Any())
                    {
                        Configuration = new MatrixConfiguration();

                        // Grouping and taking each group's first Y yields the distinct Y values,
                        // whose min and max become the row bounds. X is handled the same way
                        // below.
                        var ys = clips.GroupBy(c => c.Y).Select(grp => grp.First().Y).ToList();
                        Configuration.MinRowKey = ys.Min();
                        Configuration.MaxRowKey = ys.Max();

                        var xs = clips.GroupBy(c => c.X).Select(grp => grp.First().X).ToList();
                        Configuration.MinColumnKey = xs.Min();
                        Configuration.MaxColumnKey = xs.Max();

                        // Any clip with an empty X or Y blanks all four bounds, and the check
                        // below then turns that into ErrorOccurred. For example, Y values A, B and
                        // empty give no matrix at all.
                        if (xs.Any(x => string.IsNullOrEmpty((string)x)) || ys.Any(y => string.IsNullOrEmpty((string)y)))
                        {
                            Configuration.MinColumnKey = (SortableString)string.Empty;
                            Configuration.MaxColumnKey = (SortableString)string.Empty;
                            Configuration.MinRowKey = (SortableString)string.Empty;
                            Configuration.MaxRowKey = (SortableString)string.Empty;
                        }
                    }
                    else
                    {
                        ErrorOccurred = false;
                        return;
                    }
                }
                else
                {
                    Configuration = configuration;
                }

                // Rows are cleared before validation, so an invalid configuration leaves an empty
                // matrix.
                Rows.Clear();

                if (string.IsNullOrEmpty((string)Configuration.MinColumnKey) || string.IsNullOrEmpty((string)Configuration.MinRowKey))
                {
                    ErrorOccurred = true;

                    return;
                }

                ErrorOccurred = false;

                // Row keys are filled first, then column keys. Both are finished before any
                // MatrixRowViewModel is built with ColumnKeys.
                await InitRowKeys();
                await InitColumnKeys();

                // Notifications stay suspended while rows are added; NotifyChanges at the end
                // reports them in one step.
                Rows.SuspendCollectionChangeNotification();

                var unconfiguredRow = false;
                // Clips with an empty Y get a row of their own, placed first in both RowKeys and
                // Rows.
                if (clips.Any(clp => string.IsNullOrEmpty((string)clp.Y)))
                {
                    RowKeys.Insert(0, (SortableString)UnconfiguredRowKey);
                    unconfiguredRow = true;

                    var rowClips = clips.Where(clp => string.IsNullOrEmpty((string)clp.Y)).ToList();
                    Rows.Add(new MatrixRowViewModel((SortableString)UnconfiguredRowKey, rowClips, ColumnKeys, Configuration, CurrentTestType));
                    rowClips = null;
                }

                // Iterates a snapshot of RowKeys. The inserted unconfigured key is skipped so its
                // row is not built twice.
                foreach (var rowKey in RowKeys.ToList())
                {
                    if (unconfiguredRow && (string)rowKey == UnconfiguredRowKey)
                    {
                        continue;
                    }

                    // Clips with a null Y match no key. A key with no clips still produces an
                    // empty row.
                    var rowClips = clips.Where(clp => clp.Y?.Equals(rowKey) ?? false).ToList();
                    Rows.Add(new MatrixRowViewModel(rowKey, rowClips, ColumnKeys, Configuration, CurrentTestType));
                }

                Rows.NotifyChanges();
            }
            catch (System.Exception exc)
            {
                Logger.Log(LogLevels.Warn, exc);
            }
        }

        /// <summary>
        /// Chooses between the cache and a server request for the current board's configuration. A
        /// missing board only sets ErrorOccurred.
        /// </summary>
        private void UpdateCurrentClips()
        {
            if (CurrentBoard == null)
            {
                ErrorOccurred = true;
                return;
            }

            ErrorOccurred = false;

            try
            {
                var cachePath = LayoutViewModelBase.CachePath;
                var cacheDirectoryNotExists = !Directory.Exists(cachePath);

                if (cacheDirectoryNotExists)
                {
                    Directory.CreateDirectory(cachePath);
                }

                // A cache hit needs an exact file-name match with the configuration id.
                var cachedFileName = Directory.GetFiles(cachePath).FirstOrDefault(b =>
                    Path.GetFileName(b).Equals(CurrentBoard.MatrixConfigurationId.ToString()));

                if (!string.IsNullOrEmpty(cachedFileName))
                {
                    LoadCachedConfiguration(cachedFileName);
                }
                else
                {
                    // Sends a cloned board with a null configuration. The reply comes back through
                    // Communication_ResponseReceived, which caches the result and loads it.
                    var configMessage = new MatrixConfigurationMessage(CurrentBoard.Clone() as Board, null);
                    Communication.SendMatrixConfigurationMessage(ProcessActions.GetMatrixConfiguration,
                        configMessage);
                }
            }
            catch (System.Exception exc)
            {
                ErrorOccurred = true;

                Logger.Log(LogLevels.Warn, exc);
            }
        }

        /// <summary>
        /// Reads a cached configuration file and applies it to CurrentClips. A missing file or a
        /// read or parse failure sets ErrorOccurred.
        /// </summary>
        private void LoadCachedConfiguration(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    ErrorOccurred = true;

                    return;
                }

                ErrorOccurred = false;

                try
                {
                    // Refreshes the access time; IO failures here are ignored so loading
                    // continues.
                    File.SetLastAccessTimeUtc(fileName, DateTime.UtcNow);
                }
                catch (IOException)
                {
                }

                // Cache cleanup runs after the touch and before this file is read.
                LayoutViewModelBase.CleanCache();

                var xml = File.ReadAllText(fileName);
                var doc = XDocument.Parse(xml);
                var config = Helper.Deserialize<MatrixConfiguration>(doc.Root);

                // Exceptions raised inside UpdateConfiguration are not seen by this catch. If
                // deserialization yields null, UpdateConfiguration derives the bounds from the
                // clips.
                UpdateConfiguration(CurrentClips, config);
            }
            catch (System.Exception exc)
            {
                ErrorOccurred = true;

                Logger.Log(LogLevels.Warn, exc);
            }
        }
        #endregion
    }
}
