/*
 * Implements the SQL backend's members for backups, data checks and status reporting. Each method
 * opens its own short-lived CliptestContext from the shared _options, so no tracked entities carry
 * over between calls. Restores write backup contents into the database and turn any exception into
 * a logged IntError result. The traceability export reads both log tables through GetAdatTestData
 * and GetClipLog with no date bounds. GetInfo and GetStatus call TestConnection first and describe
 * the connection through DatabaseName, which holds only server and database.
 */
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using Microsoft.Data.SqlClient;
using Model = DORLELIO.Cliptest.Service.Backend.Sql.Model;

namespace DORLELIO.Cliptest.Service.Backend.Sql
{
    // The IBackend members no SqlBackend part holds, written after BackendBase's and DemoBackend's versions.
    public partial class SqlBackend : IBackend, IDisposable
    {
        public bool CheckDatabaseContainsData()
        {
            using var context = new Model.CliptestContext(_options);
            // The check stops at the first table that has rows. ClientSettings rows for MasterData
            // and DEFAULT do not count, so a database holding only those two reports false.
            return context.Boards.Any()
                   || context.ClientSettings.Any(cs => cs.ClientId != "MasterData" && cs.ClientId != "DEFAULT")
                   || context.ClipStatuses.Any()
                   || context.ClipStatusLogs.Any()
                   || context.ClipsToTests.Any()
                   || context.Images.Any()
                   || context.MatrixLayouts.Any()
                   || context.Variants.Any()
                   || context.ViewConfigurations.Any()
                   || context.Modules.Any();
        }

        public ReturnContainer RestoreConfigurationBackup(ConfigurationBackup backup)
        {
            try
            {
                using var context = new Model.CliptestContext(_options);
                // Client settings are upserted by ClientId. The backup stores Settings as Base64
                // of UTF-16 text, which is decoded back to a string. The backup's TimeStamp is
                // kept rather than refreshed.
                foreach (var setting in backup.ClientSettings)
                {
                    var dbSetting = context.ClientSettings.FirstOrDefault(cs => cs.ClientId == setting.ClientId);
                    if (dbSetting == null)
                    {
                        dbSetting = new Model.ClientSetting { ClientId = setting.ClientId };
                        context.ClientSettings.Add(dbSetting);
                    }
                    dbSetting.Settings = Encoding.Unicode.GetString(Convert.FromBase64String(setting.Settings));
                    dbSetting.TimeStamp = setting.TimeStamp;
                }

                var backupImageIds = backup.Images.Select(img => img.Id).ToList();
                // Images are synced to the backup: images whose Id is not in the backup are
                // removed, then backup images not yet in the database are added. Images whose Id
                // already exists are left unchanged, not overwritten.
                context.Images.RemoveRange(context.Images.Where(img => !backupImageIds.Contains(img.Id)));
                foreach (var image in backup.Images.Where(img => !context.Images.Any(i => i.Id == img.Id)))
                {
                    context.Images.Add(EntityMapper.ToBackendEntity(image));
                }

                // Matrix layouts are only added when their Id is new; existing ones are neither
                // updated nor removed. The layout text is decoded from Base64 UTF-16 in the same
                // way as the settings.
                foreach (var layout in backup.MatrixLayouts.Where(ml => !context.MatrixLayouts.Any(l => l.Id == ml.Id)))
                {
                    context.MatrixLayouts.Add(new Model.MatrixLayout
                    {
                        Id = layout.Id,
                        CreateTime = layout.CreateTime,
                        Layout = Encoding.Unicode.GetString(Convert.FromBase64String(layout.Layout)),
                        Comment = layout.Comment
                    });
                }
                // This save commits settings, images and layouts before the view configurations
                // that refer to them by ImageId and MatrixLayoutId are added. If the second save
                // fails, this first one stays committed.
                context.SaveChanges();

                // As with layouts, a view configuration is only added when its Id is not already
                // stored.
                foreach (var config in backup.ViewConfigurations.Where(vc => !context.ViewConfigurations.Any(v => v.Id == vc.Id)))
                {
                    context.ViewConfigurations.Add(new Model.ViewConfiguration
                    {
                        Id = config.Id,
                        CreateTime = config.CreateTime,
                        BoardId = config.Board_Id,
                        ImageId = config.Image_Id,
                        MatrixLayoutId = config.MatrixLayout_Id
                    });
                }
                context.SaveChanges();

                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Database);
                return new ReturnContainer(ResultCode.IntError, e.Message);
            }
        }

        public ReturnContainer RestoreTraceabilityBackup(TraceabilityBackup backup)
        {
            try
            {
                using var context = new Model.CliptestContext(_options);
                // Rows are appended without checking for existing entries. Because everything goes
                // into one SaveChanges call, a rejected row fails the whole batch.
                context.AdatTestData.AddRange(backup.ADAT_TestData.Select(EntityMapper.ToBackendEntity));
                context.ClipLogs.AddRange(backup.ClipLogs.Select(EntityMapper.ToBackendEntity));
                context.SaveChanges();
                return new ReturnContainer(ResultCode.Success);
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Database);
                return new ReturnContainer(ResultCode.IntError, e.Message);
            }
        }

        public async Task<TraceabilityBackup> CreateTraceabilityBackup()
        {
            // The backup is stamped with this assembly's version. The null-forgiving operator
            // assumes the assembly has a version.
            var backup = new TraceabilityBackup(Assembly.GetExecutingAssembly().GetName().Version!.ToString());
            // Null bounds select every row. Both readers return an empty list on error, so a
            // failed read produces a backup with missing entries instead of an exception.
            backup.ADAT_TestData.AddRange(await GetAdatTestData(null, null, CancellationToken.None, null));
            backup.ClipLogs.AddRange(await GetClipLog(null, null, CancellationToken.None, null));
            return backup;
        }

        public Task<IEnumerable<ADAT_TestData>> GetAdatTestData(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress)
        {
            // The query runs on a thread-pool task. The token can only stop the task from
            // starting, because it is not passed into the query. Both bounds are inclusive, and a
            // null bound is open. Progress is reported once, as (count, count), after all rows are
            // loaded.
            return Task.Run(() =>
            {
                try
                {
                    using var context = new Model.CliptestContext(_options);
                    var list = context.AdatTestData.Where(t => (from == null || t.CreateTime >= from) && (to == null || t.CreateTime <= to)).ToList();
                    progress?.Report((list.Count, list.Count));
                    return list.Select(EntityMapper.ToBaseEntity).ToList().AsEnumerable();
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e, LogDestination.Database);
                    return new List<ADAT_TestData>();
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Follows the same pattern as GetAdatTestData, applied to the ClipLogs table.
        /// </summary>
        public Task<IEnumerable<ClipLog>> GetClipLog(DateTime? from, DateTime? to, CancellationToken cancellationToken, IProgress<(int, int)>? progress)
        {
            return Task.Run(() =>
            {
                try
                {
                    using var context = new Model.CliptestContext(_options);
                    var list = context.ClipLogs.Where(t => (from == null || t.CreateTime >= from) && (to == null || t.CreateTime <= to)).ToList();
                    progress?.Report((list.Count, list.Count));
                    return list.Select(EntityMapper.ToBaseEntity).ToList().AsEnumerable();
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Error, e, LogDestination.Database);
                    return new List<ClipLog>();
                }
            }, cancellationToken);
        }

        public IEnumerable<Counter> GetCounter()
        {
            try
            {
                using var context = new Model.CliptestContext(_options);
                // The rows are materialised before mapping, so the mapping runs in memory. On
                // failure this returns null, not an empty list.
                return context.Counters.ToList().Select(EntityMapper.ToBaseEntity).ToList();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Error, e.Message, e, LogDestination.Database);
                return null;
            }
        }

        public int GetClipsCount()
        {
            try
            {
                using var context = new Model.CliptestContext(_options);
                return context.Clips.Count();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e, LogDestination.Database);
                // A return of -1 means the count failed, which keeps it distinct from an empty
                // table's 0. The failure is logged only as a warning.
                return -1;
            }
        }

        public XElement GetInfo()
        {
            var ret = new XElement("Backend");
            try
            {
                // Only the boolean result of TestConnection is written, and its out value is
                // discarded. Any exception adds an Error element and keeps the elements already
                // added.
                ret.Add(new XElement("State", $"{TestConnection(out _)}"));
                ret.Add(new XElement("Name", Name));
                ret.Add(new XElement("Description", Description));
                // Despite the element name, this holds only the server and database from
                // DatabaseName, not the full connection string.
                ret.Add(new XElement("ConnectionString", DatabaseName));
                ret.Add(new XElement("ClipStatusLogEnabled", ClipStatusLogEnabled));

                var assName = Assembly.GetExecutingAssembly().GetName();
                ret.Add(new XElement("AssemblyName", assName.Name));
                ret.Add(new XElement("AssemblyVersion", assName.Version));
            }
            catch (Exception ex)
            {
                ret.Add(new XElement("Error", ex));
            }
            return ret;
        }

        public StatusMessage GetStatus()
        {
            var ret = new StatusMessage
            {
                Name = Name,
                Description = StatusMessageDescriptions.Backend
            };
            try
            {
                ret.Status = TestConnection(out _);
                // The board and clip counts are only queried when the connection test passes.
                if (ret.Status)
                {
                    using var context = new Model.CliptestContext(_options);
                    ret.StatusDetails.Add(new StatusDetail
                    {
                        Key = StatusDetailKeys.BackendMasterdata,
                        Value = $"Boards:{context.Boards.Count()} Clips:{context.Clips.Count()}"
                    });
                }

                // The connection detail is added whether or not the connection test passed.
                ret.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.BackendConnectionString,
                    Value = DatabaseName
                });
            }
            catch (Exception ex)
            {
                // Any exception, including one from the count queries, forces Status to false even
                // after a passing test.
                ret.Status = false;
                ret.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.Exception,
                    Value = $"{ex}"
                });
            }
            return ret;
        }

        // server and database of the connection, without the credentials
        private string DatabaseName
        {
            get
            {
                // An explicit _connectionString takes precedence over the settings value. If
                // neither is set, the builder parses an empty string and both parts come out
                // empty.
                var builder = new SqlConnectionStringBuilder(_connectionString ?? _settings?.ConnectionString ?? string.Empty);
                return $"{builder.DataSource};{builder.InitialCatalog}";
            }
        }
    }
}
