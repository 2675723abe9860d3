/*
 * Deletes old rows from selected tables and builds a backup of configuration data, both through a
 * fresh CliptestContext created from _options for each call. PurgeDatabase computes one cutoff
 * date and then walks the requested element types in ascending enum order, counting, removing and
 * saving each type on its own. Variant purging also removes parameters of the deleted variants and
 * any KSK types no longer referenced by a variant. CreateConfigurationBackup copies client
 * settings, images, matrix layouts and view configurations into a ConfigurationBackup, with text
 * fields stored as Base64 of UTF-16 bytes. Both methods log their elapsed time to the trace
 * destination in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Service.Backend.Sql.Model;
using DORLELIO.Cliptest.Base.DataTypes;
using System.Reflection;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    using Base = DORLELIO.Cliptest.Base;
    using ClipLog = Model.ClipLog;
    using Variant = Model.Variant;
    using VariantParameter = Model.VariantParameter;
    public partial class SqlBackend : IBackend
    {
        /// <summary>
        /// maxEntryAge is in days and data selects which element types to purge. Failures are
        /// caught and logged, not rethrown, and types saved before a failure stay purged.
        /// </summary>
        public void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                    // Returns early when data is null or holds no true value; the finally block
                    // still logs the duration.
                    if (data == null || !data.Values.Any(elem => elem == true)) return; // Nothing to purge...
                    using (var db = new CliptestContext(_options))
                    {
                    /* There can be multiple elements wanted to be purged. For each element we will first find the
                     * purgable elements and then do the purge in that order. E.g. ClipsToTest and VariantParameter have to go first
                     * before Variants (although a cascaded purge would also work...).
                     *
                     * The order is important, it can be seen in PurgeElementTypes, we use that order.
                    */
                    DateTime minDate = DateTime.UtcNow.Subtract(TimeSpan.FromDays(maxEntryAge)).Date;
                    // Sorting by key orders the types by their enum values, so the sequence is
                    // fixed by PurgeElementTypes and not by the dictionary's insertion order.
                    foreach (var pt in data.Where(elem => elem.Value == true).OrderBy(elem => elem.Key))
                        {
                            IQueryable<AdatTestDatum> qAdatEntries;
                            IQueryable<ClipLog> qClipLogEntries;
                            IQueryable<ClipsToTest> qCtt;
                            IQueryable<Variant> queryVariants;
                            IQueryable<VariantParameter> queryVariantParameter;
                            IQueryable<Ksktype> queryKskTypes;
                        IQueryable<Guid> queryUsedVariantIds;
                        IQueryable<Guid?> queryUsedKskTypeIds;
                            int n;
                            switch (pt.Key)
                            {
                            /* ADAT_TestData can go before LogLevel, because ADAT_TestData does not have an FK to any of the tables, but LogLevel 
                             * can be referred to by ADAT_TestData. We do not always use the approach for FK dependent entities, where we first
                             * query the elements to be deleted and store those references. There are only a few FKs.
                            */
                            case PurgeElementTypes.ADAT_TestData:
                                {
                                    qAdatEntries = from t in db.AdatTestData where t.CreateTime < minDate select t;
                                    // The queries are deferred, so Count runs one database query
                                    // and RemoveRange runs another when it enumerates the same
                                    // query to load the rows for deletion.
                                    n = qAdatEntries.Count();
                                    if (n > 0) // Otherwise nothing to do...
                                    {
                                        db.AdatTestData.RemoveRange(qAdatEntries);
                                        db.SaveChanges();
                                        Logger.Log(LogLevels.Info, $"ADAT_TestData: {n} elements purged.", LogDestination.File);
                                    }
                                    break;
                                }
                            case PurgeElementTypes.LogLevel:
                                {
                                    qClipLogEntries = from t in db.ClipLogs where t.CreateTime < minDate select t;
                                    n = qClipLogEntries.Count();
                                    if (n > 0) // Otherwise nothing to do...
                                    {
                                        db.ClipLogs.RemoveRange(qClipLogEntries);
                                        db.SaveChanges();
                                        Logger.Log(LogLevels.Info, $"ClipLog: {n} elements purged", LogDestination.File);
                                    }
                                    break;
                                }
                            case PurgeElementTypes.ClipsToTest:
                                {
                                    qCtt = from ctt in db.ClipsToTests where ctt.CreateTime < minDate select ctt;
                                    n = qCtt.Count();
                                    if (n > 0) // Otherwise nothing to do...
                                    {
                                        db.ClipsToTests.RemoveRange(qCtt);
                                        db.SaveChanges();
                                        Logger.Log(LogLevels.Info, $"ClipsToTest: {n} elements purged", LogDestination.File);
                                    }
                                    break;
                                }
                            case PurgeElementTypes.Variant:
                                {
                                // Any variant still referenced by a ClipsToTests row is kept
                                // whatever its age, so only rows left in ClipsToTests at this
                                // point protect a variant.
                                queryUsedVariantIds = (from ctt in db.ClipsToTests select ctt.VariantId).Distinct();
                                queryVariants = from v in db.Variants where !(queryUsedVariantIds.Any(uv => uv.Equals(v.Id)) == true) && v.CreateTime < minDate select v;
                                n = queryVariants.Count();
                                // The parameter count is read before deleting, because after
                                // SaveChanges the same query would match no rows and the log would
                                // report zero.
                                queryVariantParameter = from vp in db.VariantParameters where queryVariants.Any(v => v.Id == vp.Variant.Id) select vp;
                                var nVp = queryVariantParameter.Count();

                                if (n > 0)
                                {
                                    // Parameters and variants are removed in the same SaveChanges
                                    // call, so they are saved together.
                                    db.VariantParameters.RemoveRange(queryVariantParameter);
                                    db.Variants.RemoveRange(queryVariants);
                                    db.SaveChanges();
                                    Logger.Log(LogLevels.Info, $"Variants: {n} Variants, {nVp} Variant Parameters purged", LogDestination.File);
                                }
                                // This KSK type cleanup runs even when no variant was deleted, and
                                // it has no age check: every KSK type that no remaining variant
                                // references is removed.
                                queryUsedKskTypeIds = (from v in db.Variants select v.KsktypeId).Distinct();
                                // KsktypeId is nullable, so the type's Id is cast to Guid? to
                                // compare it with the used ids.
                                queryKskTypes = from unusedKsk in db.Ksktypes where (!queryUsedKskTypeIds.Any(usedKsk => usedKsk.Equals((Guid?)unusedKsk.Id))) == true select unusedKsk;
                                    n = queryKskTypes.Count();
                                    if (n > 0)
                                    {
                                        db.Ksktypes.RemoveRange(queryKskTypes);
                                        db.SaveChanges();
                                        Logger.Log(LogLevels.Info, $"Variants: {n} KSKTypes purged", LogDestination.File);
                                    }
                                    break;
                                }
                        }
                        }
                    }
            }
            catch (Exception e)
            {
                // Only the message is logged and the exception is swallowed, so the caller cannot
                // tell whether the purge finished.
                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.File);
            }
            finally
            {
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(PurgeDatabase)} - Duration: {stopwatch.Elapsed}", LogDestination.Trace);
            }
        }

        /// <summary>
        /// Unlike PurgeDatabase this has no catch block: any exception reaches the caller, and the
        /// duration is still logged.
        /// </summary>
        public ConfigurationBackup CreateConfigurationBackup()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // The backup records the version of the assembly running this code, and the
                // null-forgiving operator assumes that version is set.
                var backup = new ConfigurationBackup(Assembly.GetExecutingAssembly().GetName().Version!.ToString());

                using (var db = new CliptestContext(_options))
                {
                    // Rows with the ClientId values MasterData and DEFAULT are left out of the
                    // backup. ToList loads the filtered rows before the loop starts.
                    foreach (var clientSettings in (from cs in db.ClientSettings where cs.ClientId != "MasterData" && cs.ClientId != "DEFAULT" select cs).ToList())
                    {
                        // Settings text is turned into UTF-16 (Encoding.Unicode) bytes and then
                        // into Base64, so a reader must decode it the same way. A null Settings
                        // value would make GetBytes throw.
                        var clientSetting = new Base.DataTypes.ClientSetting { ClientId = clientSettings.ClientId, Settings = Convert.ToBase64String(Encoding.Unicode.GetBytes(clientSettings.Settings)), TimeStamp = clientSettings.TimeStamp };
                        backup.ClientSettings.Add(clientSetting);
                    }

                    // Each image entity is mapped to its base type by EntityMapper.ToBaseEntity.
                    foreach(var image in db.Images)
                    {
                        backup.Images.Add(EntityMapper.ToBaseEntity(image));
                    }

                    foreach (var matrixLayout in db.MatrixLayouts)
                    {
                        // Layout uses the same UTF-16 plus Base64 encoding as client settings,
                        // while Id, CreateTime and Comment are copied unchanged.
                        var layout = new Base.DataTypes.MatrixLayout
                        {
                            Id = matrixLayout.Id,
                            CreateTime = matrixLayout.CreateTime,
                            Layout = Convert.ToBase64String(Encoding.Unicode.GetBytes(matrixLayout.Layout)),
                            Comment = matrixLayout.Comment
                        };

                        backup.MatrixLayouts.Add(layout);
                    }

                    foreach (var viewConfiguration in db.ViewConfigurations)
                    {
                        // Board, image and matrix layout are stored only as ids, so a view
                        // configuration refers to other entries in the backup by id and does not
                        // contain them.
                        var viewConfig = new Base.DataTypes.ViewConfiguration
                        {
                            Id = viewConfiguration.Id,
                            CreateTime = viewConfiguration.CreateTime,
                            Board_Id = viewConfiguration.BoardId,
                            Image_Id = viewConfiguration.ImageId,
                            MatrixLayout_Id = viewConfiguration.MatrixLayoutId
                        };

                        backup.ViewConfigurations.Add(viewConfig);
                    }
                }

                return backup;
            }
            finally
            {
                // The stopwatch is stopped and logged in finally, so the trace entry is written on
                // success and on failure.
                stopwatch.Stop();
                Logger.Log(LogLevels.Debug, $"{nameof(CreateConfigurationBackup)} - Duration: {stopwatch.Elapsed}", LogDestination.Trace);
            }       
        }
    }
}
