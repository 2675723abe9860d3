/*
 * Validates master data, persists runtime data on a timer, stores images as files, purges clip
 * status logs, builds configuration and traceability backups and clears master data for the
 * backend. These methods share the backend's in-memory collections (Boards, ClipStatusLogs,
 * ClientSettings, Modules and others) and the RuntimeDataChanged flag. CleanClipStatusLog sets
 * that flag after it removes entries, and the HandleRuntimeDataSaving loop writes the data on its
 * next cycle when the flag is set. That loop runs until WriteCycle is 0, the token source is null
 * or cancellation is requested. Most methods log failures and return false, null or an error
 * container rather than throwing.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Data.Common;
using System.IO;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    public abstract partial class BackendBase : IBackend
    {
        #region private inline methods

        /// <summary>
        /// Stops at the first failed check, sets error and logs it. Uniqueness is tested by
        /// comparing the item count with the number of groups for the key.
        /// </summary>
        protected static bool ValidateMasterData(MasterData masterData, bool enforceUniqueClipIds, out string error)
        {
            error = string.Empty;

            try
            {
                // validate Boards
                if (masterData.Boards.Any(b => b.Title == null))
                {
                    error = "One or more Boards are invalid."; 
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                // Titles A, B, A form two groups against three boards, so this fails.
                if (masterData.Boards.Count != masterData.Boards.GroupBy(b => b.Title).Select(g => g.First()).Count())
                {
                    error = "Boards are not unique.";
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                foreach(var board in masterData.Boards)
                {
                    if (board.Clips.Any(c => c.Address == null))
                    {
                        error = "One or more Clips are invalid."; 
                        Logger.Log(LogLevels.Error, error);
                        return false; 
                    }

                    // Uniqueness here is per board and on the whole Address/LED/KSKType
                    // combination. Two clips with the same address but different LEDs pass this
                    // check.
                    if (board.Clips.Count != board.Clips.GroupBy(c => new { c.Address, c.LED, c.KSKType }).Select(g => g.First()).Count())
                    {
                        error = "Clips are not unique."; 
                        Logger.Log(LogLevels.Error, error);
                        return false;
                    }
                    if (enforceUniqueClipIds)
                    {
                        // This is stricter than the check above: the address alone must be unique
                        // within the board.
                        if (board.Clips.GroupBy(c => new { c.Address }).Select(g => g.First()).Count() != board.Clips.Count)
                        {
                            error = $"Multiple clips have same address. Check backend option for unique clip addresses.";
                            Logger.Log(LogLevels.Error, error);
                            return false;
                        }
                    }
                }
                // This extends the address rule across all boards. Every duplicated address is
                // listed in the message.
                if (enforceUniqueClipIds) 
                {
                    // check for duplicate clip addresses
                    var duplicateClipIds = masterData.Boards.SelectMany(b => b.Clips).GroupBy(c => c.Address).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
                    if (duplicateClipIds.Count > 0)
                    {
                        error = $"Multiple clips have same address over all boards: {string.Join(", ", duplicateClipIds)}. If this is attended please deactivate backend option for unique clip addresses.";
                        Logger.Log(LogLevels.Error, error);
                        return false;
                    }
                }
                
                // validate ClipToTest
                if (masterData.ClipsToTest.Count != masterData.ClipsToTest.GroupBy(ctt => new { ctt.ClipId, ctt.VariantId }).Select(g => g.First()).Count())
                {
                    error = "ClipsToTest are not unique.";
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                if (masterData.KSKTypes.Any(ksk => ksk.Name == null))
                {
                    error = "One or more KSKTypes are invalid.";
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                if (masterData.KSKTypes.Count != masterData.KSKTypes.GroupBy(ksk => ksk.Name).Select(g => g.First()).Count())
                {
                    error = "KSKTypes are not unique.";
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                // A variant needs both a Name and a KSKType. Uniqueness below is by Name only.
                if (masterData.Variants.Any(va => va.Name == null || va.KSKType == null))
                {
                    error = "One or more Variants are invalid."; 
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                if (masterData.Variants.Count != masterData.Variants.GroupBy(va => va.Name).Select(g => g.First()).Count())
                {
                    error = "Variants are not unique.";
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception, such as a null collection or element, becomes a false result
                // carrying the exception message.
                error = ex.Message;
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Because this is async void, the caller cannot observe its exceptions. They end here, and
        /// cancellation is treated as a normal stop.
        /// </summary>
        protected virtual async void HandleRuntimeDataSaving()
        {
            try
            {
                // A WriteCycle of 0 disables saving. Cancelling or nulling the token source ends
                // the loop.
                while (BaseSettings.WriteCycle != 0 && _writeCycleTaskTokenSource != null && !_writeCycleTaskTokenSource.IsCancellationRequested)
                {
                    // WriteCycle is read as seconds; with 30, each pass waits 30 s. Cancelling
                    // during the wait throws OperationCanceledException.
                    await Task.Delay(TimeSpan.FromSeconds((int)BaseSettings.WriteCycle), _writeCycleTaskTokenSource.Token);
                    Logger.Log(LogLevels.Debug, "Check saving runtime data ...");
                    // SaveRuntimeData runs only when the flag is set, so a cycle with no changes
                    // writes nothing.
                    if (RuntimeDataChanged)
                    {
                        SaveRuntimeData();
                        Logger.Log(LogLevels.Debug, "Save runtime data done.");
                    }
                }
            }
            catch(OperationCanceledException)
            {
                // normal behavior ...
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        protected virtual void DeleteImage(Guid imageId)
        {
            try
            {
                // The file name is the Guid's default string form with no extension, inside
                // BackendImagesFolderPath.
                var path = System.IO.Path.Combine(BackendImagesFolderPath, $"{imageId}");
                // File.Delete does not throw for a missing file. Other errors are logged and not
                // reported to the caller.
                System.IO.File.Delete(path);
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        protected virtual bool WriteImage(Guid imageId, string data)
        {
            try
            {
                var path = System.IO.Path.Combine(BackendImagesFolderPath, $"{imageId}");
                // An existing file of the same id is overwritten. Failures give false instead of
                // an exception.
                System.IO.File.WriteAllText(path, data);
                return true;
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return false;
            }
        }
        #endregion

        public virtual bool CheckDatabaseContainsData() 
        {
            // The non-short-circuit | queries every source, including GetImageIds, even after a
            // hit. The "MasterData" and "DEFAULT" client settings do not count as data.
            var contains =
                    Boards.Any() |
                    ClientSettings.Any(cs => cs.ClientId != "MasterData" && cs.ClientId != "DEFAULT") |
                    ClipStatus.Any() |
                    ClipStatusLogs.Any() |
                    ClipsToTest.Any() |
                    GetImageIds().Any() |
                    MatrixLayouts.Any() |
                    Variants.Any() |
                    ViewConfigurations.Any() |
                    Modules.Any();
            return contains;
        }

        /// <summary>
        /// Returns the input numbers that match no Module.Number. For example, ["10","11"] with
        /// only "10" stored gives ["11"]. Duplicates in the input are kept, and the result is null
        /// on an exception.
        /// </summary>
        public virtual List<string> CheckModules(List<string> modules)
        {
            try
            {
                var result = new List<string>();
                
                foreach(var module in modules) 
                {
                    if(!Modules.Any(m => m.Number == module))
                    {
                        result.Add(module);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return null;
            }
        }

        public virtual void CleanClipStatusLog(string board, int? purgeDuration)
        {
            // Waits at most ListLockTimeoutMs for the list lock. On timeout nothing is removed and
            // only a warning is logged.
            if (Monitor.TryEnter(ClipStatusLogs, ListLockTimeoutMs))
            {
                try
                {
                    // A null or non-positive duration gives DateTime.MinValue, so no entry is old
                    // enough and only board-based removal applies. A duration of 7 gives a cutoff
                    // of now minus 7 days (UTC).
                    var removeTimeStamp = purgeDuration==null || purgeDuration <= 0 ? DateTime.MinValue : DateTime.UtcNow.AddDays(-1*(int)purgeDuration);
                    // An unknown board yields an empty clip list, which leaves only the age rule.
                    var clips = Boards.FirstOrDefault(b => b.Title == board)?.Clips ?? new List<Clip>();
                    // An entry goes if it is older than the cutoff or belongs to any clip of the
                    // board. The flag is set only when something was removed, which lets the
                    // saving loop persist the change.
                    if(ClipStatusLogs.RemoveAll(csl=>csl.TimeStamp < removeTimeStamp || clips.Any(c => c.Id == csl.ClipId)) > 0)
                    {
                        RuntimeDataChanged = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
                finally
                {
                    // Exit runs only on the path where the lock was acquired.
                    Monitor.Exit(ClipStatusLogs);
                }
            }
            else
            {
                Logger.Log(LogLevels.Warn, $"Couldn´t aquire lock on {nameof(ClipStatusLogs)} in {nameof(CleanClipStatusLog)}");
            }
        }

        public virtual ConfigurationBackup CreateConfigurationBackup()
        {
            try
            {
                // The backup is tagged with the executing assembly's version.
                var backup = new ConfigurationBackup(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // Settings are stored as Base64 of their UTF-16 (Encoding.Unicode) bytes. The same
                // internal client ids excluded from CheckDatabaseContainsData are skipped here.
                foreach(var clientSetting in ClientSettings.Where(cs => cs.ClientId != "MasterData" && cs.ClientId != "DEFAULT").ToList())
                {
                    var cs = new ClientSetting()
                    {
                        ClientId = clientSetting.ClientId,
                        Settings = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(clientSetting.Settings)),
                        TimeStamp = clientSetting.TimeStamp
                    };
                    backup.ClientSettings.Add(cs);
                }
                foreach(var imageId in GetImageIds().ToList())
                {
                    // Image content comes from ReadImage for every id returned by GetImageIds.
                    var image = new DORLELIO.Cliptest.Base.DataTypes.Image()
                    {
                        Id = imageId,
                        Data = ReadImage(imageId)
                    };
                    backup.Images.Add(image);
                }
                foreach(var ml in MatrixLayouts)
                {
                    // Layout text is encoded like the client settings. View configurations below
                    // are copied field by field without encoding.
                    var matrixLayout = new MatrixLayout()
                    {
                        Id = ml.Id,
                        CreateTime = ml.CreateTime,
                        Layout = Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(ml.Layout)),
                        Comment = ml.Comment
                    };
                    backup.MatrixLayouts.Add(matrixLayout);
                }
                foreach(var vc in ViewConfigurations)
                {
                    var viewConfiguration = new ViewConfiguration()
                    {
                        Id = vc.Id,
                        CreateTime = vc.CreateTime,
                        Board_Id = vc.Board_Id,
                        Image_Id = vc.Image_Id,
                        BoardName = vc.BoardName,
                        MatrixLayout_Id = vc.MatrixLayout_Id
                    };
                    backup.ViewConfigurations.Add(viewConfiguration);
                }
                return backup;
            }
            catch (Exception ex)
            {
                // Any failure while building yields null instead of a partial backup.
                Logger.Log(LogLevels.Error, ex.Message, ex);
                return null;
            }
        }

        public virtual async Task<TraceabilityBackup> CreateTraceabilityBackup()
        {
            // The delegate blocks on .Result of both queries, spanning the full DateTime range
            // with no cancellation. A query exception reaches the awaiting caller wrapped in an
            // AggregateException.
            var backup = await Task.Factory.StartNew<TraceabilityBackup>(()=>
            {
                var backup = new TraceabilityBackup(Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // add Adat_TestData
                backup.ADAT_TestData.AddRange(this.GetAdatTestData(DateTime.MinValue, DateTime.MaxValue, CancellationToken.None).Result);
                // add ClipLogs
                backup.ClipLogs.AddRange(this.GetClipLog(DateTime.MinValue, DateTime.MaxValue, CancellationToken.None).Result);
                return backup;
            });
            return backup;
        }

        /// <summary>
        /// Only the listed collections are cleared; ClientSettings, MatrixLayouts and image files
        /// stay. DeleteMasterData runs after the in-memory clearing.
        /// </summary>
        public virtual ReturnContainer DeleteAllMasterData()
        {
            try
            {
                ViewConfigurations.Clear();
                ClipStatusLogs.Clear();
                ClipStatus.Clear();
                ClipsToTest.Clear();
                Variants.Clear();
                OrderTypes.Clear();
                Boards.Clear();
                Modules.Clear();
                DeleteMasterData();
                return new ReturnContainer(ResultCode.Success);
            }
            catch(Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                // The error is returned with its message and the Logfile destination instead of
                // being thrown.
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.Logfile);
            }
        }
    }
}
