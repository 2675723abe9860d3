/*
 * Holds the backend's data in in-memory lists and JSON files. Init replaces every list with an
 * empty one, loads settings, creates four data folders when absent, loads master and runtime data,
 * and then starts a long-running task that runs HandleRuntimeDataSaving. Init therefore has to run
 * before the other methods, which read or change those lists. PurgeDatabase deletes dated JSON
 * files from two folders. The restore methods merge backups into the lists and the image store, or
 * write them out as grouped JSON files. Most methods catch exceptions, log them and return a
 * fallback value such as null, an empty list, Unknown or an IntError container.
 */
#region Imports

using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Image = DORLELIO.Cliptest.Base.DataTypes.Image;
using Module = DORLELIO.Cliptest.Base.DataTypes.Module;

#endregion Imports

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    using File = System.IO.File;
    /// <summary>
    /// provides base features for backend connectivity
    /// </summary>
    public abstract partial class BackendBase : Interfaces.IBackend, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Wraps the Modules list in a new ModulesMessage. Any exception is logged and the method
        /// returns null, so callers must check for null.
        /// </summary>
        public virtual ModulesMessage GetModules()
        {
            try
            {
                return new ModulesMessage(Modules);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return null;
            }
        }

        /// <summary>
        /// Finds the counter whose ClientId and OperatorName both match. If none matches, a new
        /// Counter for that pair is returned without being added to the Counter list. On an
        /// exception the method returns null.
        /// </summary>
        public virtual Counter GetUserCounter(string clientId, string user)
        {
            try
            {
                return Counter.FirstOrDefault(cnt => (cnt.ClientId == clientId && cnt.OperatorName == user)) ?? new Counter(clientId, user);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e);
                return null;
            }
        }

        public virtual Variant GetVariant(string variant)
        {
            try
            {
                // Uses an exact, case-sensitive match and returns null when nothing matches. A
                // Variant with a null Name throws, and that exception is caught, so it also yields
                // null.
                return Variants.FirstOrDefault(v => v.Name.Equals(variant));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return null;
            }
        }

        public virtual List<Variant> GetVariants()
        {
            try
            {
                return Variants;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new List<Variant>();
            }
        }

        public virtual bool Init(bool initClipStatus, bool createDataModel = false)
        {
            // Every list is replaced before loading. Calling Init again discards all earlier
            // in-memory data, and if loading fails the lists keep only what was added before the
            // failure.
            Boards = new List<Board>();
            ClipStatus = new List<ClipStatus>();
            Variants = new List<Variant>();
            OrderTypes = new List<OrderType>();
            ClipsToTest = new List<ClipToTest>();
            ClientSettings = new List<ClientSetting>();
            MatrixLayouts = new List<MatrixLayout>();
            ViewConfigurations = new List<ViewConfiguration>();
            Modules = new List<Module>();
            Counter = new List<Counter>();
            ClipStatusLogs = new List<ClipStatusLog>();

            try
            {
                LoadSettings(out _);

                // Each folder is created only if it is missing. Directory.CreateDirectory also
                // creates any missing parent folders.
                if (!Directory.Exists(BackendMasterDataFolderPath))
                {
                    Directory.CreateDirectory(BackendMasterDataFolderPath);
                }
                if (!Directory.Exists(BackendAdatTestDataFolderPath))
                {
                    Directory.CreateDirectory(BackendAdatTestDataFolderPath);
                }
                if (!Directory.Exists(BackendClipLogFolderPath))
                {
                    Directory.CreateDirectory(BackendClipLogFolderPath);
                }
                if (!Directory.Exists(BackendImagesFolderPath))
                {
                    Directory.CreateDirectory(BackendImagesFolderPath);
                }

                LoadMasterData();
                LoadRuntimeData();
            }
            catch (Exception e)
            {
                // The message always names the master data folder, even when a later step such as
                // loading failed. The logged exception is what shows the real cause.
                Logger.Log(LogLevels.Error, "Could not create " + BackendMasterDataFolderPath, e);
                return false;
            }
            // Allows 200 log entries per clip status, so 5 statuses give a limit of 1000. With no
            // statuses the field keeps its previous value.
            if (ClipStatus.Any())
            {
                _maximumClipStatusLogEntries = ClipStatus.Count * 200;
            }
            // LongRunning hints the scheduler to give HandleRuntimeDataSaving its own thread. A
            // second Init call starts another task and replaces the token source.
            _factory = new TaskFactory(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);
            _writeCycleTaskTokenSource = new CancellationTokenSource();
            _factory.StartNew(HandleRuntimeDataSaving, _writeCycleTaskTokenSource.Token);
            return true;
        }


        public virtual IEnumerable<ClipStatusLog> GetClipStatusLogs(Clip clip)
        {
            // Waits at most ListLockTimeoutMs for the lock. On a timeout or an exception the
            // method returns an empty list, so an empty result can also mean the logs could not be
            // read. ToList copies the matches before the lock is released, and a null clip ends up
            // in the Fatal log entry.
            if (Monitor.TryEnter(ClipStatusLogs, ListLockTimeoutMs))
            {
                try
                {
                    return ClipStatusLogs.Where(csl => csl.ClipId == clip.Id).ToList();
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Fatal, e);
                }
                finally
                {
                    Monitor.Exit(ClipStatusLogs);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, "Couldn´t aquire lock on ClipStatusLogs in GetClipStatusLogs");
            }
            return new List<ClipStatusLog>();
        }

        public virtual bool InitAllBoardStatus()
        {
            try
            {
                // This runs after a restart: EmptyTestRunning becomes EmptyTestFinished and ClipTestRunning becomes
                // ClipTestFinished. All other statuses are left unchanged.
                foreach (var b in Boards.Where(b => b.Status == BoardStatus.EmptyTestRunning || b.Status == BoardStatus.ClipTestRunning))
                {
                    if (b.Status == BoardStatus.EmptyTestRunning)
                    {
                        b.Status = BoardStatus.EmptyTestFinished;
                    }
                    else if ((b.Status == BoardStatus.ClipTestRunning))
                    {
                        b.Status = BoardStatus.ClipTestFinished;
                    }
                }
                // The statuses change only in memory, because nothing is saved here.
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return false;
            }
        }

        public virtual void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data)
        {
            // The cutoff is today's UTC date at midnight minus maxEntryAge days, and a file is
            // removed only if its date is strictly before it. With maxEntryAge 30, a file dated 31
            // days ago is deleted, and one dated 30 days ago at midnight or later is kept.
            var minDate = default(DateTime);
            try
            {
                // Only returns early for a null or empty dictionary. Entries that are all false
                // still pass here but are filtered out by the loop.
                if (data == null || !data.Values.Any())
                {
                    return;
                }
                minDate = DateTime.UtcNow.Subtract(TimeSpan.FromDays(maxEntryAge)).Date;
                // Only entries set to true are processed, and they run in ascending order of the
                // enum key.
                foreach (var elem in data.Where(elem => elem.Value).OrderBy(elem => elem.Key))
                {
                    switch (elem.Key)
                    {
                        case PurgeElementTypes.AdatTestDataFiles:
                            // Each element type has its own try, so a failure in one type does not
                            // stop the others. A failure partway through leaves the earlier
                            // deletions in place and skips the count message.
                            try
                            {
                                // A file's age comes from the date parsed from its file name, not
                                // from file system timestamps. Only *.json files directly in the
                                // folder are checked.
                                var files = Directory.GetFiles(BackendAdatTestDataFolderPath, "*.json").Select(fn => new FileInfo(fn)).Where(fi => ExtractDateTimeFromFileName(fi) < minDate).ToList();
                                var del = files.Count;
                                foreach (var file in files)
                                {
                                    File.Delete(file.FullName);
                                }
                                Logger.Log(LogLevels.Info, $"ADAT_TestData: {del} elements purged.", LogDestination.Database);
                            }
                            catch (Exception e)
                            {
                                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.Database);
                            }
                            break;
                        case PurgeElementTypes.ClipLog:
                            try
                            {
                                var files = Directory.GetFiles(BackendClipLogFolderPath, "*.json").Select(fn => new FileInfo(fn)).Where(fi => ExtractDateTimeFromFileName(fi) < minDate).ToList();
                                var del = files.Count;
                                foreach (var file in files)
                                {
                                    File.Delete(file.FullName);
                                }
                                Logger.Log(LogLevels.Info, $"ClipLog: {del} elements purged.", LogDestination.Database);
                            }
                            catch (Exception e)
                            {
                                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.Database);
                            }
                            break;
                        // None, and any key without a case here, does nothing.
                        case PurgeElementTypes.None:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.Database);
            }
        }
        /// <summary>
        /// Reads the status of the given board from the master data.
        /// </summary>
        public virtual BoardStatus ReadBoardStatus(string board)
        {
            try
            {
                // An empty or null title selects the only board when exactly one exists. Otherwise
                // the title must match exactly, and an unknown board yields Unknown.
                var myboard = (String.IsNullOrEmpty(board) && Boards.Count == 1) ? Boards.FirstOrDefault() : Boards.FirstOrDefault(b => b.Title == board);

                if (myboard != null) return myboard.Status;
                var e = "Board=" + board + " not found in Masterdata";
                Logger.Log(LogLevels.Warn, e);

                return BoardStatus.Unknown;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return BoardStatus.Unknown;
            }
        }

        /// <summary>
        /// Client settings from the backup overwrite matching entries or are added as new ones.
        /// Images are fully synchronised by Id. Matrix layouts and view configurations are only
        /// added when their Id is missing: existing ones are neither changed nor removed. An
        /// exception partway through leaves the earlier changes in memory and on disk.
        /// </summary>
        public virtual ReturnContainer RestoreConfigurationBackup(ConfigurationBackup backup)
        {
            try
            {
                // Update or create client settings
                foreach (var setting in backup.ClientSettings)
                {
                    // The backup holds Settings as Base64-encoded UTF-16 text, which is decoded
                    // before it is stored.
                    var dbSetting = ClientSettings.FirstOrDefault(cs => cs.ClientId.Equals(setting.ClientId));
                    if (dbSetting == null)
                    {
                        dbSetting = new ClientSetting
                        {
                            ClientId = setting.ClientId,
                            Settings = Encoding.Unicode.GetString(Convert.FromBase64String(setting.Settings)),
                            TimeStamp = setting.TimeStamp,
                        };
                        ClientSettings.Add(dbSetting);
                    }
                    else
                    {
                        dbSetting.Settings = Encoding.Unicode.GetString(Convert.FromBase64String(setting.Settings));
                        dbSetting.TimeStamp = setting.TimeStamp;
                    }
                }

                // Synchronize images
                var dbImageIds = GetImageIds().ToList();
                // Except returns distinct Ids, so an Id that appears twice in the backup is
                // written once, using the first image's Data. Images whose Ids exist in both
                // places are not rewritten, even if their data differs.
                var addImageIds = backup.Images.Select(img => img.Id).Except(dbImageIds);

                // Any stored image whose Id is not in the backup is deleted.
                var rimImages = dbImageIds.Except(backup.Images.Select(img => img.Id));

                // Process images to add
                foreach (var image in addImageIds)
                {
                    WriteImage(image, backup.Images.FirstOrDefault(img => img.Id == image)?.Data);
                }

                // Process images to remove
                foreach (var image in rimImages)
                {
                    DeleteImage(image);
                }

                // Create missing matrix layouts
                foreach (var mLayout in backup.MatrixLayouts)
                {
                    if (MatrixLayouts.Any(i => i.Id.Equals(mLayout.Id))) continue;
                    var dbMatrixLayout = new MatrixLayout
                    {
                        Id = mLayout.Id,
                        CreateTime = mLayout.CreateTime,
                        Layout = Encoding.Unicode.GetString(Convert.FromBase64String(mLayout.Layout)),
                        Comment = mLayout.Comment
                    };
                    MatrixLayouts.Add(dbMatrixLayout);
                }

                // Create missing view configurations
                foreach (var mConfig in backup.ViewConfigurations)
                {
                    if (ViewConfigurations.Any(i => i.Id.Equals(mConfig.Id))) continue;
                    var dbMatrixLayout = new ViewConfiguration
                    {
                        Id = mConfig.Id,
                        CreateTime = mConfig.CreateTime,
                        Board_Id = mConfig.Board_Id,
                        Image_Id = mConfig.Image_Id,
                        BoardName = mConfig.BoardName,
                        MatrixLayout_Id = mConfig.MatrixLayout_Id,
                    };
                    ViewConfigurations.Add(dbMatrixLayout);
                }

                // Save to persistent storage
                SaveListToJson(MatrixLayouts);
                SaveListToJson(ViewConfigurations);
                SaveListToJson(ClientSettings);


                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new ReturnContainer(ResultCode.IntError, e.Message);
            }
        }

        public virtual ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup backup)
        {
            try
            {
                // Each ID group becomes one file, named after the CreateTime of the group's first
                // entry formatted with DateTimeFormat. The local-time fallback applies only when
                // that first element is null. Groups whose timestamps format the same get the same
                // file name.
                foreach (var adatGroup in backup.ADAT_TestData.GroupBy(td => td.ID))
                {
                    var list = adatGroup.ToList();
                    var timestamp = list.FirstOrDefault()?.CreateTime ?? DateTime.Now;

                    var filename = Path.Combine(BackendAdatTestDataFolderPath, "Adat_Testdata_" + timestamp.ToString(DateTimeFormat) + ".json");
                    SaveListToJson(list, filename);
                }
                foreach (var clipLogGroup in backup.ClipLogs.GroupBy(cl => cl.ID))
                {
                    var list = clipLogGroup.ToList();
                    var timestamp = list.FirstOrDefault()?.CreateTime ?? DateTime.Now;

                    var filename = Path.Combine(BackendClipLogFolderPath, "ClipLog_" + timestamp.ToString(DateTimeFormat) + ".json");
                    SaveListToJson(list, filename);
                }
                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e);
                return new ReturnContainer(ResultCode.IntError, e.Message);
            }
        }

        public virtual ReturnContainer SetClientSetting(string clientId, DORLELIO.Cliptest.Base.ClientSettings.ClientSettings settings)
        {
            try
            {
                // Null settings are rejected before any lookup, so the stored data stays
                // unchanged.
                if (settings == null)
                {
                    var e = "Error setting client settings - settings are null.";
                    Logger.Log(LogLevels.Error, e);
                    return new ReturnContainer(ResultCode.IntError, e);
                }

                // Uses an ordinal comparison, and a null clientId matches a stored setting whose
                // ClientId is null.
                var setting = ClientSettings.FirstOrDefault(f => string.Equals(f.ClientId, clientId));

                if (setting == null)
                {
                    setting = new ClientSetting
                    {
                        ClientId = clientId,
                        Settings = Helper.Serialize(settings).ToString(),
                        TimeStamp = DateTime.UtcNow
                    };
                    ClientSettings.Add(setting);
                }
                else
                {
                    // Stores the serialized text as it is, without the Base64 decoding that
                    // RestoreConfigurationBackup applies.
                    setting.Settings = Helper.Serialize(settings).ToString();
                    setting.TimeStamp = DateTime.UtcNow;
                }

                // Returns the save result directly. If saving fails, the caller gets that failure,
                // but the in-memory list has already been updated.
                return SaveListToJson(ClientSettings);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                Logger.Log(LogLevels.Error, msg, e);
                return new ReturnContainer(ResultCode.IntError, msg);
            }
        }
        #endregion Public Methods
    }
}
