/*
 * Writes new master data and view settings into the backend's in-memory lists and persists them.
 * SetClipPositions copies layout values onto stored clips. SetImage and SetMatrixLayout keep
 * ViewConfigurations pointing at images and matrix layouts, and remove entries nothing refers to.
 * SetMasterData rebuilds every master data list from an incoming object while keeping runtime
 * values (clip states, board status, status logs, view configurations). It does this by collecting
 * everything first, then calling DeleteAllMasterData, re-adding, saving and calling
 * RestoreMasterdataReferences. The Set methods catch exceptions, log them and return an error
 * ReturnContainer instead of throwing.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    public abstract partial class BackendBase : IBackend, IDisposable
    {
        /// <summary>
        /// Only Left, Top, IconNumber and IconStyle are copied from the incoming clips, and clips
        /// are matched by Id. Incoming clips whose Id is not found are skipped without an error.
        /// </summary>
        public virtual ReturnContainer SetClipPositions(Board board)
        {
            try
            {
                // Clips of every board are flattened into one list, so a clip is matched by Id
                // even if it sits on a different board than the one passed in. With duplicate Ids,
                // the first clip in board order wins.
                List<Clip> allClips = Boards.Select(b => b.Clips).ToList().SelectMany((c) => c).ToList();

                foreach (Clip clip in board.Clips)
                {
                    Clip current = allClips.FirstOrDefault(c => c.Id.Equals(clip.Id));
                    if (current != null)
                    {
                        current.Left = clip.Left;
                        current.Top = clip.Top;
                        current.IconNumber = clip.IconNumber;
                        current.IconStyle = clip.IconStyle;
                    }
                }

                // The master data is written once after the loop, and it is written even when no
                // clip matched.
                SaveMasterData(); // Update JSON file with new Clip positions
                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.All);
            }
        }

        /// <summary>
        /// The image file is written only when board.ImageId is not yet stored. If an image with
        /// that Id already exists, the new data is not written over it.
        /// </summary>
        public virtual ReturnContainer SetImage(Board board, string comment, string data)
        {
            try
            {
                List<Guid> currentIds = GetImageIds().ToList();
                if (!currentIds.Contains(board.ImageId))
                {
                    // A failed write returns before ViewConfigurations is touched, so no
                    // configuration ends up pointing at a missing image.
                    if (!WriteImage(board.ImageId, data))
                    {
                        return new ReturnContainer(ResultCode.Error, "Error write image to file");
                    }
                    // The new Id is added so the orphan cleanup below also covers it; it survives
                    // because the configuration now references it.
                    currentIds.Add(board.ImageId);
                }

                // update second image assignment
                ViewConfiguration viewConfigration = ViewConfigurations.FirstOrDefault(c => c.Board_Id == board.Id || c.BoardName == board.Title);
                // A configuration matches on either Board_Id or BoardName, and the first match is
                // used. A board that was renamed but kept its Id still finds its entry.
                if (viewConfigration == null)
                {
                    viewConfigration = new ViewConfiguration()
                    {
                        Id = Guid.NewGuid(),
                        Board_Id = board.Id,
                        Image_Id = board.ImageId,
                        BoardName = board.Title
                    };
                    ViewConfigurations.Add(viewConfigration);
                }
                else
                {
                    // On an existing entry, Board_Id is left unchanged; only the title and image
                    // are refreshed.
                    viewConfigration.BoardName = board.Title;
                    viewConfigration.Image_Id = board.ImageId;
                }

                // delete ViewConfigurations without image id
                foreach (ViewConfiguration cfg in ViewConfigurations.ToList())
                {
                    // An entry counts as empty only when image, board name and matrix layout are
                    // all unset; Board_Id is not checked.
                    if (cfg.Image_Id == null && string.IsNullOrEmpty(cfg.BoardName) && cfg.MatrixLayout_Id == null)
                    {
                        ViewConfigurations.Remove(cfg);
                    }
                }

                // delete all images without configuration
                foreach (Guid image in currentIds)
                {
                    // Example: a board switches from image A to image B, and no other
                    // configuration uses A. Then A's file is deleted here, while B is kept.
                    if (ViewConfigurations.All(c => c.Image_Id != image))
                    {
                        DeleteImage(image);
                    }
                }

                // Only the configuration list is saved here, because image files were already
                // written or deleted directly.
                SaveListToJson(ViewConfigurations);

                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.All);
            }
        }

        public virtual ReturnContainer SetMasterData(MasterData masterData)
        {
            try
            {
                Logger.Log(LogLevels.Info, "Start to set new masterdata");
                // The flag is cleared in the finally block, so early returns and exceptions also
                // reset it.
                _masterdataSetInProgress = true;

                // 1) Check masterData object consistency
                string error = string.Empty;
                // Validation runs before anything is read or changed. Whether clip Ids must be
                // unique comes from BaseSettings.EnforceUniqueClipIds.
                if (!ValidateMasterData(masterData, BaseSettings.EnforceUniqueClipIds, out error))
                {
                    return new ReturnContainer(ResultCode.Error, "Invalid masterdata - " + error);
                }

                // 2) Get old masterdata for compartion
                MasterData currentMasterData = GetMasterData();
                // The current master data is used only to carry board Status values over to the
                // new boards.
                if (currentMasterData == null)
                {
                    return new ReturnContainer(ResultCode.Error, "Error getting current masterdata");
                }

                // KSK types of the incoming data are used to resolve each clip's KSKType by Id.
                // They are added to OrderTypes after the delete.
                var addedkskTypeList = masterData.KSKTypes;

                // 3) the problem is that the masterdata is created by the config app that doesnt know anything about the runtime masterdata values
                // so I iterate over the clips and update the addressTag state that is manipulated by the PLC and ALDialog

                List<Board> boardList = new List<Board>();
                List<ClipStatus> clipStatusList = new List<ClipStatus>();
                // t0 builds the cloned boards and the clip status list, while t1 to t3 copy the
                // other lists. Each local list is filled by a single task, and none is read before
                // Task.WaitAll.
                Task t0 = new Task(() => 
                { 
                    // Snapshot of the live ClipStatus entries, used to look up states to carry
                    // over.
                    List<ClipStatus> currentClipStatusList = ClipStatus.ToList(); // we dont want to change the list while iterating inside

                    foreach (Board b in masterData.Boards)
                    {
                        List<Clip> clonedClips = new List<Clip>();
                        foreach (Clip c in b.Clips)
                        {
                            OrderType kskType = null;
                            if (c.KSKType != null)
                            {
                                // The clone gets the KSKType instance from the new list. If no
                                // type with that Id exists, the error is logged and the clone's
                                // KSKType is set to null.
                                kskType = addedkskTypeList.FirstOrDefault((ksk) => ksk.Id.Equals(c.KSKType.Id));
                                if (kskType == null)
                                {
                                    Logger.Log(LogLevels.Error, "KSKType " + c.KSKType.Name + " not found");
                                }
                            }
                            // If Clone does not return a Clip, the clip is dropped from the board,
                            // but its address still gets a status entry below.
                            Clip clonedClip = (c.Clone() as Clip);
                            if (clonedClip != null)
                            {
                                clonedClip.KSKType = kskType;
                                clonedClips.Add(clonedClip);
                            }

                            // Only one status is kept per address. When several clips share an
                            // address, the first clip in board order sets it.
                            if (!clipStatusList.Any((cs) => cs.Address.Equals(c.Address)))
                            {
                                var newState = ClipState.Undefined;
                                // NotTested maps to Undefined, Missing to Pressed, and Ok to
                                // NotPressed. Any other test state stays Undefined.
                                switch (c.TestState)
                                {
                                    case ClipTestState.NotTested:
                                        newState = ClipState.Undefined;
                                        break;

                                    case ClipTestState.Missing:
                                        newState = ClipState.Pressed;
                                        break;

                                    case ClipTestState.Ok:
                                        newState = ClipState.NotPressed;
                                        break;
                                }
                                ClipStatus newCS = new ClipStatus()
                                {
                                    Address = c.Address,
                                    State = newState
                                };
                                // A live state for the same address overrides the mapped one. For
                                // example, a clip with TestState Ok whose address is currently
                                // Pressed keeps Pressed.
                                ClipStatus currentClipState = currentClipStatusList.FirstOrDefault((cs) => cs.Address.Equals(newCS.Address));
                                if (currentClipState != null)
                                {
                                    newCS.State = currentClipState.State;
                                }
                                clipStatusList.Add(newCS);
                            }
                        }

                        // If cloning the board fails, the whole board is dropped. Otherwise it
                        // gets the cloned clips and, if a current board has the same Id, that
                        // board's Status.
                        Board newBoard = b.Clone() as Board;
                        if (newBoard != null)
                        {
                            newBoard.Clips = clonedClips;
                            Board currentBoard = currentMasterData.Boards.FirstOrDefault((currentB) => currentB.Id.Equals(newBoard.Id));
                            if (currentBoard != null)
                            {
                                newBoard.Status = currentBoard.Status;
                            }
                            boardList.Add(newBoard);
                        }
                    }
                },new CancellationToken()); t0.Start();

                List<Variant> variantList = new List<Variant>();
                Task t1 = new Task(() => { variantList.AddRange(masterData.Variants); }, new CancellationToken()); t1.Start();

                List<ClipToTest> clipToTestList = new List<ClipToTest>();
                Task t2 = new Task(() => { clipToTestList.AddRange(masterData.ClipsToTest); }, new CancellationToken()); t2.Start();

                List<Module> moduleList = new List<Module>();
                Task t3 = new Task(() => { moduleList.AddRange(masterData.Modules); }, new CancellationToken()); t3.Start();

                // A fault in any task is rethrown by WaitAll and caught below, before anything has
                // been deleted.
                Task.WaitAll(t0, t1, t2, t3);

                List<ViewConfiguration> viewConfigurationList = new List<ViewConfiguration>();
                List<ClipStatusLog> clipStatusLogList = new List<ClipStatusLog>();
                foreach (Board board in boardList)
                {
                    // View configurations and status logs are read from the live lists before
                    // DeleteAllMasterData clears them. Configurations are matched by board title,
                    // not Id.
                    var remindViewConfig = ViewConfigurations.Where(cfg => cfg.BoardName == board.Title);
                    viewConfigurationList.AddRange(remindViewConfig);
                    foreach (Clip clip in board.Clips)
                    {
                        IEnumerable<ClipStatusLog> logs = GetClipStatusLogs(clip);
                        clipStatusLogList.AddRange(logs);
                    }
                }

                // 4) Save new masterdata to JSON files and delete old masterdata 
                ReturnContainer deleteMasterdataResponse = DeleteAllMasterData();
                // After this point the lists are empty. A later exception leaves them only partly
                // refilled.
                if (deleteMasterdataResponse.Result != ResultCode.Success)
                {
                    return deleteMasterdataResponse;
                }

                if (clipStatusList.Any())
                {
                    // The log limit is 200 entries per address; for example, 50 addresses allow
                    // 10000 entries. With no statuses, the previous limit stays.
                    _maximumClipStatusLogEntries = clipStatusList.Count * 200;
                }

                OrderTypes.AddRange(addedkskTypeList);
                // The ClipStatus and ClipStatusLogs lists are locked with a timeout. If the lock
                // is not taken in time, those entries are not added and only a warning is logged,
                // while the other lists are still filled and saved.
                if (Monitor.TryEnter(ClipStatus, ListLockTimeoutMs))
                {
                    try
                    {
                        ClipStatus.AddRange(clipStatusList);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevels.Fatal, e);
                    }
                    finally
                    {
                        Monitor.Exit(ClipStatus);
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Warn, $"Couldn´t aquire lock on ClipStatus in {nameof(SetMasterData)}");
                }

                Boards.AddRange(boardList);
                Variants.AddRange(variantList);
                ClipsToTest.AddRange(clipToTestList);
                ViewConfigurations.AddRange(viewConfigurationList);
                
                if (Monitor.TryEnter(ClipStatusLogs, ListLockTimeoutMs))
                {
                    try
                    {
                        ClipStatusLogs.AddRange(clipStatusLogList);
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
                    Logger.Log(LogLevels.Warn, $"Couldn´t aquire lock on ClipStatusLogs in {nameof(SetMasterData)}");
                }

                Modules.AddRange(moduleList);
                // The save result is what the method returns, but only after references are
                // restored and RuntimeDataChanged is set.
                var ret = SaveMasterData();

                RestoreMasterdataReferences();

                RuntimeDataChanged = true;

                return ret;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message);
            }
            finally
            {
                Logger.Log(LogLevels.Info, "Finished set new masterdata");
                _masterdataSetInProgress = false;
            }
        }

        /// <summary>
        /// The order matters: unreferenced layouts are removed before the board's configuration is
        /// updated. This means the board's previous layout survives this call and is only removed
        /// on a later call, once nothing points at it.
        /// </summary>
        public virtual ReturnContainer SetMatrixLayout(Board board, string comment, MatrixConfiguration matrixLayout)
        {
            try
            {
                // Delete Matrixlayouts without viewconfigration
                foreach (MatrixLayout layout in MatrixLayouts.ToList())
                {
                    // A layout is removed when no configuration has its Id as MatrixLayout_Id.
                    if (ViewConfigurations.All(c => c.MatrixLayout_Id != layout.Id))
                    {
                        MatrixLayouts.Remove(layout);
                    }
                }

                // delete ViewConfigurations without viewdata
                foreach (ViewConfiguration cfg in ViewConfigurations.ToList())
                {
                    // The same emptiness rule as in SetImage: no image, no board name and no
                    // matrix layout.
                    if (cfg.Image_Id == null && string.IsNullOrEmpty(cfg.BoardName) && cfg.MatrixLayout_Id == null)
                    {
                        ViewConfigurations.Remove(cfg);
                    }
                }

                // update matrix assignment
                if (MatrixLayouts.All(l => l.Id != board.MatrixConfigurationId))
                {
                    // The layout is added only for an unknown Id. An existing layout with the same
                    // Id keeps its old Comment and Layout.
                    MatrixLayout newLayout = new MatrixLayout()
                    {
                        Id = board.MatrixConfigurationId,
                        Comment = comment,
                        Layout = Helper.Serialize(matrixLayout, false).ToString()
                    };

                    MatrixLayouts.Add(newLayout);
                }

                // The same Board_Id-or-title matching as in SetImage, so both methods edit the
                // same entry for a board.
                ViewConfiguration viewConfigration = ViewConfigurations.FirstOrDefault(c => c.Board_Id == board.Id || c.BoardName == board.Title);
                if (viewConfigration == null)
                {
                    viewConfigration = new ViewConfiguration()
                    {
                        Id = Guid.NewGuid(),
                        Board_Id = board.Id,
                        BoardName = board.Title,
                        Image_Id = board.ImageId,
                        MatrixLayout_Id = board.MatrixConfigurationId
                    };
                    ViewConfigurations.Add(viewConfigration);
                }
                // Only an existing entry can differ here, because a new entry is created with the
                // board's layout Id.
                if (viewConfigration.MatrixLayout_Id != board.MatrixConfigurationId)
                {
                    viewConfigration.MatrixLayout_Id = board.MatrixConfigurationId;
                }

                // Both lists are saved, because a layout change can also add, remove or edit
                // configurations.
                SaveListToJson(MatrixLayouts);
                SaveListToJson(ViewConfigurations);

                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.All);
            }
        }

        public virtual ReturnContainer SetModules(IEnumerable<Module> modules)
        {
            try
            {
                // The list is cleared before adding, so an exception while adding leaves Modules
                // without its old entries.
                Modules.Clear();
                Modules.AddRange(modules);
                SaveListToJson(Modules);

                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
                return new ReturnContainer(ResultCode.Error, ex.Message, LogDestination.All);
            }
        }

        public virtual bool TestConnection(out string error)
        {
            error = string.Empty;

            // A missing folder is reported separately from missing rights.
            if (!Directory.Exists(BackendFolderPath))
            {
                error = "Path " + BackendFolderPath + " does not exist";
                return false;
            }
            // The && chain stops at the first missing right, and the error message does not name
            // which right failed.
            var ret = Helper.DirectoryHasPermission(BackendFolderPath, FileSystemRights.Read)
              && Helper.DirectoryHasPermission(BackendFolderPath, FileSystemRights.Write)
              && Helper.DirectoryHasPermission(BackendFolderPath, FileSystemRights.Delete)
              && Helper.DirectoryHasPermission(BackendFolderPath, FileSystemRights.Modify)
              && Helper.DirectoryHasPermission(BackendFolderPath, FileSystemRights.CreateFiles);
            if (!ret) error = "Missing FileSystemRights for fileName " + BackendFolderPath;
            return ret;
        }

        public virtual void UpdateCounter(Counter counter)
        {
            try
            {
                // Counters are matched by Id. A new counter is stored as given, including its own
                // Timestamp.
                Counter existingCounter = Counter.FirstOrDefault(cnt => cnt.Id == counter.Id);
                if (existingCounter == null)
                {
                    Counter.Add(counter);
                }
                else
                {
                    existingCounter.ClipTestsIO = counter.ClipTestsIO;
                    existingCounter.ClipTestsNIO = counter.ClipTestsNIO;
                    existingCounter.EmptyTestsIO = counter.EmptyTestsIO;
                    existingCounter.EmptyTestsNIO = counter.EmptyTestsNIO;
                    // Only an updated counter gets its Timestamp set, in UTC at the time of the
                    // update.
                    existingCounter.Timestamp = DateTime.UtcNow;
                }
                // Nothing is saved here; the change is only flagged through RuntimeDataChanged.
                RuntimeDataChanged = true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message, ex);
                // we dont return error to client
            }
        }
    }
}
