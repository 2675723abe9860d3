/*
 * Replaces the stored modules and the whole master data set with new lists and reads back the
 * modules that are not flagged deleted. SetModules flags every module row, inserts the new ones
 * and then removes the flagged rows inside one database transaction. SetMasterData validates the
 * input and loads the current master data. It then maps the boards, clips, variants, clips to test
 * and modules to database entities on four parallel tasks. It copies the view configurations and
 * clip status logs that would be lost, deletes all master data, updates the in-memory clip status
 * cache and inserts everything again set by set.
 */
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    using Base = DORLELIO.Cliptest.Base;
    using ViewConfiguration = DORLELIO.Cliptest.Service.Backend.Sql.Model.ViewConfiguration;
    public partial class SqlBackend : IBackend, IDisposable
    {
        public ReturnContainer SetModules(IEnumerable<Base.DataTypes.Module> modules)
        {
            try
            {
                // The explicit transaction ties the three saves together: if anything throws
                // before Commit, disposing it rolls back, so the old rows stay unflagged and in
                // place.
                using (CliptestContext context = new CliptestContext(_options))
                using (var transaction = context.Database.BeginTransaction())
                {
                    // Mark existing modules as deleted
                    foreach (Model.Module module in context.Modules)
                    {
                        module.Deleted = true;
                    }
                    
                    // Saving the flags first means the Deleted query below runs against rows
                    // already changed in the database.
                    context.SaveChanges();
                    
                    // Add new modules
                    context.Modules.AddRange(modules.Select(EntityMapper.ToBackendEntity));
                    context.SaveChanges();
                    
                    // Remove deleted modules
                    List<Model.Module> deleteList = context.Modules.Where(cc => cc.Deleted).ToList();
                    // Only rows whose Deleted flag is set are removed; these include every row
                    // flagged in the first step.
                    context.Modules.RemoveRange(deleteList);
                    
                    context.SaveChanges();
                    transaction.Commit();
                }
                
                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception err)
            {
                // Failures are logged and reported through the returned container instead of being
                // thrown to the caller.
                Logger.Log(LogLevels.Error, err, LogDestination.Default);
                return new ReturnContainer(ResultCode.SystemException, err.Message, LogDestination.Service);
            }
        }

        public ModulesMessage GetModules()
        {
            try
            {
                using (CliptestContext context = new CliptestContext(_options))
                {
                    // ToList runs the Deleted filter in the database and brings the rows into
                    // memory before EntityMapper converts them.
                    return new ModulesMessage(context.Modules.Where(cc => cc.Deleted == false).ToList().Select(EntityMapper.ToBaseEntity));
                }
            }
            catch (Exception err)
            {
                Logger.Log(LogLevels.Error, err, LogDestination.Service);
                // Callers receive null rather than an empty message when the read fails.
                return null;
            }
        }

        public ReturnContainer SetMasterData(MasterData masterData)
        {
            // Check the duration of the SetMasterData function and log it
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            // Holds a copy of _clipStatusCache taken just before it is changed, so the catch block
            // can put the old contents back; it stays null if the failure happens earlier.
            Dictionary<string, Base.DataTypes.ClipStatus> clipStatusCache = null;

            try
            {
                // First, validate the masterData
                if (!ValidateMasterData(masterData))
                {
                    // Invalid input stops the method before anything is read or written.
                    return new ReturnContainer(ResultCode.SystemException, "Invalid masterdata - check service log for more information");
                }

                // Get current masterdata
                MasterData currentMasterData = GetMasterData();
                // The current master data is needed to carry each existing board's Status over to
                // its new entity.
                if (currentMasterData == null)
                {
                    return new ReturnContainer(ResultCode.SystemException, "Error getting current masterdata");
                }

                // Prepare all EntityMapped entities
                List<Model.Ksktype> addedkskTypeList = masterData.KSKTypes.Select(EntityMapper.ToBackendEntity).ToList();
                // Each list below is filled by exactly one of the tasks started later, so no two
                // tasks write to the same list.
                List<Model.Board> boardList = new List<Model.Board>();

                List<Model.ClipStatus> clipStatusList = new List<Model.ClipStatus>();
                List<Model.ClipGroupMapping> clipGroupMappings = new List<Model.ClipGroupMapping>();
                List<Model.ClipGroup> clipGroups = new List<Model.ClipGroup>();

                List<Model.Clip> clipList = new List<Model.Clip>();

                Task createClipBoardItems = new Task(() =>
                {
                    foreach (Base.DataTypes.Board board in masterData.Boards)
                    {
                        foreach (Base.DataTypes.Clip clip in board.Clips)
                        {
                            // Find the ksk type by comparing ID, we can do this because we don't support changing IDs, only names. I.e. we add new KSK types to the list
                            Model.Ksktype mappedKsktype = null;

                            if (clip.KSKType != null)
                            {
                                // The KSK type is matched by Id against the mapped incoming types;
                                // if none matches, the error is logged and the clip is still
                                // mapped with a null type.
                                mappedKsktype =  addedkskTypeList.FirstOrDefault(ksk => ksk.Id.Equals(clip.KSKType.Id));
                                
                                if (mappedKsktype == null)
                                {
                                    Logger.Log(LogLevels.Error, "KSKType " + clip.KSKType.Name + " not found");
                                }
                            }

                            clipList.Add(EntityMapper.ToBackendEntity(clip, mappedKsktype, board));

                            if (clip.ClipGroup != null)
                            {
                                // Clip groups are deduplicated by Id: three clips in group G give
                                // one ClipGroup entity and three mapping rows, each mapping with
                                // its own new Guid.
                                Model.ClipGroup mappedClipGroup = clipGroups.FirstOrDefault(clpGrp => clpGrp.Id.Equals(clip.ClipGroup.Id));
                                
                                if (mappedClipGroup == null)
                                {
                                    mappedClipGroup = EntityMapper.ToBackendEntity(clip.ClipGroup);
                                    clipGroups.Add(mappedClipGroup);
                                }
                                
                                clipGroupMappings.Add(new Model.ClipGroupMapping()
                                {
                                    Id = Guid.NewGuid(),
                                    ClipGroupId = mappedClipGroup.Id,
                                    ClipId = clip.Id
                                });
                            }

                            // Add additional details to the clips (if we haven't added them before)
                            if (!clipStatusList.Any(cs => cs.Address.Equals(clip.Address)))
                            {
                                ClipState pimsState = ClipState.Undefined;
                                // Test state maps to a starting clip state: Ok becomes NotPressed,
                                // Missing becomes Pressed, and NotTested or any other value stays
                                // Undefined.
                                switch (clip.TestState)
                                {
                                    case ClipTestState.Ok:
                                        pimsState = ClipState.NotPressed;
                                        break;

                                    case ClipTestState.Missing:
                                        pimsState = ClipState.Pressed;
                                        break;

                                    case ClipTestState.NotTested:
                                        pimsState = ClipState.Undefined;
                                        break;
                                }

                                Model.ClipStatus clipStatus = new Model.ClipStatus()
                                {
                                    Address = clip.Address,
                                    State = (short)pimsState
                                };
                                
                                DORLELIO.Cliptest.Base.DataTypes.ClipStatus existingCs = GetClipStatus(clipStatus.Address);
                                // A status already known for this address overrides the one
                                // derived from the test state, so reloading master data keeps live
                                // clip states.
                                if (existingCs != null)
                                {
                                    clipStatus.State = (short)existingCs.State;
                                }

                                clipStatusList.Add(clipStatus);
                            }
                        }

                        Model.Board newBoard = EntityMapper.ToBackendEntity(board, clipList);
                        // Boards are matched by Id against the current master data so that an
                        // existing board keeps its Status.
                        Base.DataTypes.Board existingBoard = currentMasterData.Boards.FirstOrDefault(b => b.Id.Equals(newBoard.Id));

                        if (existingBoard != null)
                        {
                            newBoard.Status = (short) existingBoard.Status;
                        }

                        boardList.Add(newBoard);
                    }
                });
                // Starting the tasks now lets the four lists be built in parallel; all of them
                // read masterData and addedkskTypeList without changing them.
                createClipBoardItems.Start();

                List<Model.Variant> variantList = new List<Model.Variant>();
                Task createVariantItems = new Task(() =>
                {
                    foreach (Base.DataTypes.Variant variant in masterData.Variants)
                    {
                        Model.Ksktype mappedKsktype = null;
                        if (variant.KSKType != null)
                        {
                            // Find the ksk type by comparing ID, we can do this because we don't support changing IDs, only names. I.e. we add new KSK types to the list
                            mappedKsktype = addedkskTypeList.FirstOrDefault(ksk => ksk.Id.Equals(variant.KSKType.Id));
                        }
                        
                        variantList.Add(EntityMapper.ToBackendEntity(variant, mappedKsktype));
                    }
                });
                createVariantItems.Start();

                List<Model.ClipsToTest> clipToTestList = new List<ClipsToTest>();
                Task createClipToTestItems = new Task(() =>
                {
                    clipToTestList.AddRange(masterData.ClipsToTest.Select(EntityMapper.ToBackendEntity));
                });
                createClipToTestItems.Start();

                List<Model.Module> moduleList = new List<Model.Module>();
                Task createModuleItems = new Task(() =>
                {
                    moduleList.AddRange(masterData.Modules.Select(EntityMapper.ToBackendEntity));
                });
                createModuleItems.Start();

                // Every list must be complete before the backup and delete below; if a task
                // throws, WaitAll raises an AggregateException that the catch block handles.
                Task.WaitAll(createClipBoardItems, createVariantItems, createClipToTestItems, createModuleItems);
                
                // Copy data from current database that will be removed and must be backed up
                // 1) ViewConfiguration -> BoardId
                // 2) ClipStatusLog -> ClipId
                
                List<ViewConfiguration> viewConfigurationList = new List<ViewConfiguration>();
                List<ClipStatusLog> clipStatusLogList = new List<ClipStatusLog>();
                
                using (CliptestContext context = new CliptestContext(_options))
                {
                    foreach (Model.Board board in boardList)
                    {
                        // Only view configurations whose BoardId belongs to a board in the new
                        // data are copied, so those of boards that are dropped are not restored.
                        IQueryable<ViewConfiguration> viewConfigurationQuery = context.ViewConfigurations.Where(cfg => cfg.BoardId.Equals(board.Id));
                        viewConfigurationList.AddRange(viewConfigurationQuery);
                        
                        foreach (Model.Clip clip in board.Clips)
                        {
                            IQueryable<ClipStatusLog> clipStatusLogQuery = context.ClipStatusLogs.Where(clipStatusLog => clipStatusLog.ClipId.Equals(clip.Id));
                            // AddRange runs each query at once, so the rows are in memory before
                            // DeleteAllMasterData removes them from the database.
                            clipStatusLogList.AddRange(clipStatusLogQuery);
                        }
                    }
                }

                // Clear the database. The delete and the saves below are one transaction, and the
                // cache is put back if they fail, so a failed save leaves the old master data.
                clipStatusCache = new Dictionary<string, Base.DataTypes.ClipStatus>(_clipStatusCache);
                using TransactionScope transaction = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout });
                // An unsuccessful result is returned as it is, before the cache is changed.
                ReturnContainer rc = DeleteAllMasterData();
                if (rc.Result != ResultCode.Success)
                {
                    return rc;
                }

                // Update clipstatus cache
                foreach (Model.ClipStatus CS in clipStatusList)
                {
                    // Each address in the new data is inserted or overwritten in the cache;
                    // addresses not in the new data stay in the cache.
                    if (_clipStatusCache.ContainsKey(CS.Address))
                    {
                        _clipStatusCache[CS.Address] = new Base.DataTypes.ClipStatus(CS.Address, (ClipState)CS.State);
                    }
                    else
                    {
                        _clipStatusCache.Add(CS.Address, new Base.DataTypes.ClipStatus(CS.Address, (ClipState)CS.State));
                    }
                }

                // Set maximum ClipStatusLog entries to 200 entries for each clip
                if (_clipStatusCache.Any())
                {
                    // The limit scales with the number of cached addresses, for example 50
                    // addresses give 10,000 entries; with an empty cache the previous limit is
                    // kept.
                    _maximumClipStatusLogEntries = _clipStatusCache.Count * 200;
                }


                // Save masterdata to database
                using (CliptestContext context = new CliptestContext(_options))
                {
                    // Sets are saved one at a time so that rows referenced by Id are written
                    // first: KSK types and boards before clips, boards before view configurations,
                    // clips before status logs, and clip groups before their mappings.
                    context.Ksktypes.AddRange(addedkskTypeList);
                    context.SaveChanges();

                    context.ClipStatuses.AddRange(clipStatusList);
                    context.SaveChanges();

                    context.Boards.AddRange(boardList);
                    context.SaveChanges();

                    context.Clips.AddRange(clipList);
                    context.SaveChanges();

                    context.Variants.AddRange(variantList);
                    context.SaveChanges();

                    context.ClipsToTests.AddRange(clipToTestList);
                    context.SaveChanges();

                    context.ViewConfigurations.AddRange(viewConfigurationList);
                    context.SaveChanges();

                    // The backed-up status logs are inserted again only after their clips exist.
                    context.ClipStatusLogs.AddRange(clipStatusLogList);
                    context.SaveChanges();

                    context.Modules.AddRange(moduleList);
                    context.SaveChanges();

                    context.ClipGroups.AddRange(clipGroups);
                    context.SaveChanges();

                    context.ClipGroupMappings.AddRange(clipGroupMappings);
                    context.SaveChanges();
                }

                // Without Complete, disposing the scope at the end of the try block rolls back the
                // delete and all the inserts.
                transaction.Complete();
                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception err)
            {
                // If the snapshot was taken, the cache goes back to its state before this call;
                // otherwise it is left as it is.
                _clipStatusCache = clipStatusCache ?? _clipStatusCache;
                Logger.Log(LogLevels.Error, err);
                return new ReturnContainer(ResultCode.SystemException, err.Message);
            }            
            finally
            {
                // The finally block also runs on the early returns, so the duration is logged for
                // every outcome.
                stopWatch.Stop();
                Logger.Log(LogLevels.Trace, $"{nameof(SetMasterData)} - Duration: {stopWatch.Elapsed}");
            }
        }
    }
}
