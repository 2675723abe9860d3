using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System.IO;
using System.Globalization;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Interfaces;
using System.Threading;

namespace DORLELIO.Cliptest.Service.Backend.Base;
using File = System.IO.File;

public abstract partial class BackendBase : IBackend, IDisposable
{
    protected const string DateTimeFormat = "yyyyMMddHHmmssfff";
    protected bool _disposed;
    protected const string TmpFileExtension = "tmp";
    protected const string FileExtension = "json";
    protected bool _masterdataSetInProgress;
    protected const int ListLockTimeoutMs = 5000;
    protected CancellationTokenSource _writeCycleTaskTokenSource;

    #region abstract methods

    /// <summary>
    /// Path of backend folder - master data and logs put into sub-folders depending on backend
    /// </summary>
    protected abstract string BackendFolderPath { get; }

    /// <summary>
    /// Backend specific settings
    /// </summary>
    protected abstract BackendSettingsBase BaseSettings { get; }

    /// <summary>
    /// Backend name
    /// </summary>
    public abstract string Name { get; }

    /// <summary>
    /// Short description of the provider
    /// </summary>
    public abstract string Description { get; }

    /// <summary>
    /// Generate base64 encoded ui element from json file on disk
    /// </summary>
    /// <returns>base64 as string</returns>
    public abstract object UiElement { get; }

    /// <summary>
    /// Load settings from file
    /// </summary>
    /// <param name="error">potential error message, if there is any</param>
    protected abstract void LoadSettings(out string error);

    /// <summary>
    /// Load master data into lists
    /// </summary>
    protected abstract void LoadMasterData();

    /// <summary>
    /// Save master data from lists to disk
    /// </summary>
    /// <returns>ReturnContainer, in case of error Result contains an Error Enum</returns>
    protected abstract ReturnContainer SaveMasterData();

    /// <summary>
    /// Check for external config changed
    /// </summary>
    public abstract void CheckConfigChanged();

    /// <summary>
    /// Delete the masterdate on the backend storage
    /// </summary>
    protected abstract void DeleteMasterData();

    /// <summary>
    /// Get infos of provider
    /// </summary>
    /// <returns>Infos of the provider as XElements</returns>
    public abstract XElement GetInfo();

    /// <summary>
    /// Gets the status message.
    /// </summary>
    /// <returns>false if error</returns>
    public abstract StatusMessage GetStatus();

    /// <summary>
    /// Save settings to disk
    /// </summary>
    public abstract void SaveSettings();

    /// <summary>
    /// Update settings
    /// </summary>
    public abstract void UpdateSettings();

    /// <summary>
    /// Is set to True when a change is made to the runtime data.
    /// Is set to False after data has been written to disk.
    /// </summary>
    protected bool RuntimeDataChanged { get; set; }

    #endregion

    #region properties

    /// <summary>
    /// Folder for masterdata
    /// </summary>
    protected virtual string BackendMasterDataFolderPath => Path.Combine(BackendFolderPath, "MasterData");

    /// <summary>
    /// Path for test data for retest sending
    /// </summary>
    protected virtual string BackendAdatTestDataFolderPath => Path.Combine(BackendFolderPath, "AdatTestData");

    /// <summary>
    /// Folder for test logs
    /// </summary>
    protected virtual string BackendClipLogFolderPath => Path.Combine(BackendFolderPath, "ClipLog");

    /// <summary>
    /// Path to base64 encoded product images
    /// </summary>
    protected virtual string BackendImagesFolderPath => Path.Combine(BackendMasterDataFolderPath, "Images");

    /// <summary>
    /// List of boards from master data
    /// </summary>
    protected List<Board> Boards { get; set; }

    /// <summary>
    /// List of variants from master data
    /// </summary>
    protected List<Variant> Variants { get; set; }

    /// <summary>
    /// List of key names (Order Types)
    /// </summary>
    protected List<OrderType> OrderTypes { get; set; }

    /// <summary>
    /// List of clips to test from master data
    /// </summary>
    protected List<ClipToTest> ClipsToTest { get; set; }

    /// <summary>
    /// List of client settings from master data
    /// </summary>
    protected List<ClientSetting> ClientSettings { get; set; }

    /// <summary>
    /// List of matrix layouts from master data
    /// </summary>
    protected List<MatrixLayout> MatrixLayouts { get; set; }

    /// <summary>
    /// List of view configurations from master data
    /// </summary>
    protected List<ViewConfiguration> ViewConfigurations { get; set; }

    /// <summary>
    /// List of modules from master data
    /// </summary>
    protected List<Module> Modules { get; set; }

    /// <summary>
    /// List of clip status
    /// </summary>
    protected List<ClipStatus> ClipStatus { get; set; }

    /// <summary>
    /// List of counter
    /// </summary>
    protected List<Counter> Counter { get; set; }

    /// <summary>
    /// List of clip status log entries
    /// </summary>
    protected List<ClipStatusLog> ClipStatusLogs { get; set; }

    /// <summary>
    /// Is loading and logging of clip status log enabled
    /// </summary>
    public bool ClipStatusLogEnabled { get; set; }

    #endregion

    #region events

    /// <summary>
    /// Is raised if gateway settings has been changed
    /// </summary>
    public event EventHandler<EventArgs> SettingsChanged;
    /// <summary>
    /// Sends the SettingsChanged event
    /// </summary>
    /// <param name="e">Information about the changed event</param>
    protected void OnSettingsChanged(EventArgs e)
    {
        SettingsChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Is raised if the list of clips should be cleared
    /// </summary>
    public event EventHandler<ClipListChangedEventArgs> ClipListChanged;
    /// <summary>
    /// Sends the ClipListChanged event
    /// </summary>
    /// <param name="e">Information about the changed event</param>
    protected void OnClipListChanged(ClipListChangedEventArgs e)
    {
        ClipListChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Is raised if an error has occured
    /// </summary>
    public event EventHandler<BackendErrorEventArgs> ErrorOccured;

    #endregion

    /// <summary>
    /// Max number of entries in the clipstatus log
    /// </summary>
    protected int _maximumClipStatusLogEntries = 500_000;

    /// <summary>
    /// Factory to run long tasks
    /// </summary>
    protected TaskFactory _factory = new(TaskCreationOptions.LongRunning, TaskContinuationOptions.None);

    #region helpers

    /// <summary>
    /// Saves a generic list to the appropriate folder
    /// Type name is used for filename, path is path of the backend masterdata folder
    /// </summary>
    /// <typeparam name="T">generic type</typeparam>
    /// <param name="list">list of objects of type T</param>
    /// <param name="fileName">optional path to file - if empty use standard naming of type</param>
    /// <returns>ReturnContainer</returns>
    protected ReturnContainer SaveListToJson<T>(IEnumerable<T> list, string fileName = null)
    {
        // A null or empty name falls back to "<TypeName>.json" in the master data folder, so two
        // lists of the same element type share one file unless a name is passed.
        if(string.IsNullOrEmpty(fileName))
        {
            var fileNameType = typeof(T).Name + ".json";
            fileName = Path.Combine(BackendMasterDataFolderPath, fileNameType);
        }
        // Blocks on the async helper with .Result; an exception from the helper surfaces here
        // wrapped in an AggregateException.
        return Helper.SaveListToJson(list, fileName).Result;
    }

    /// <summary>
    /// Loads a list back from json file type name must match the list type
    /// </summary>
    /// <typeparam name="T">generic type</typeparam>
    /// <param name="fileName">optional path to file - if empty use standard naming of type</param>
    /// <returns>IEnumerable of type T</returns>
    protected IEnumerable<T> LoadListFromJson<T>(string fileName = null)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            var fileNameType = typeof(T).Name + ".json";
            fileName = Path.Combine(BackendMasterDataFolderPath, fileNameType);
        }
        return Helper.LoadListFromJson<T>(fileName);
    }

    /// <summary>
    /// Deletes a json file based on type name of the generic list
    /// </summary>
    /// <typeparam name="T">generic type of the list</typeparam>
    /// <param name="list">list to derive the file name from</param>
    /// <param name="fileName">optional path to file - if empty use standard naming of type</param>
    protected void DeleteList<T>(IEnumerable<T> list, string fileName = null)
    {
        // The list argument is only used for its generic type to build the default file name; its
        // contents are ignored.
        var fileNameType = typeof(T).Name + ".json";
        try
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Path.Combine(BackendMasterDataFolderPath, fileNameType);
            }
            File.Delete(fileName);
        }
        catch (Exception ex)
        {
            // Delete errors are logged and swallowed, so callers cannot tell whether the file is
            // gone.
            Logger.Log(LogLevels.Error, "Could not delete file " + fileName, ex);
        }
    }

    /// <summary>
    /// Extracts the date and time information from the end of a filename string, based on a specific format
    /// used to archive files which are backup copies for daily usage
    /// </summary>
    /// <param name="fileInfo">The file information object containing the filename from which to extract the date and time.</param>
    /// <returns>A nullable <see cref="DateTime"/> object representing the extracted date and time. Returns null if parsing fails</returns>
    protected DateTime? ExtractDateTimeFromFileName(FileSystemInfo fileInfo)
    {
        try
        {
            // The timestamp is the last '_'-separated part of the name without extension, parsed
            // as yyyyMMddHHmmssfff, e.g. "log_20240101120000123.json" gives 12:00:00.123 on that
            // day. A name without '_' tries the whole name.
            if (DateTime.TryParseExact(Path.GetFileNameWithoutExtension(fileInfo.Name).Split('_').LastOrDefault(),
                                       DateTimeFormat,
                                       CultureInfo.InvariantCulture,
                                       DateTimeStyles.None,
                                       out var fileDateTime)) return fileDateTime;
            Logger.Log(LogLevels.Trace, "Could not parse date time from file name " + fileInfo.FullName);
            return null;
        }
        catch(Exception ex)
        {
            Logger.Log(LogLevels.Trace, ex);
            return null;
        }
    }

    /// <summary>
    /// Returns the number of entries in the board list, used to send number of boards to CR.
    /// </summary>
    /// <returns>number of boards in board list</returns>
    protected int GetBoardCount()
    {
        try
        {
            // Returns 0 instead of throwing when Boards has not been loaded yet.
            return Boards.Count;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Warn, ex);
            return 0;
        }
    }

    /// <summary>
    /// Analyse clip status logs depending on load state. Message ok != release message to pre check logs
    /// </summary>
    /// <param name="clips">clips to get the clipstatuslog summary for</param>
    /// <param name="latencyPeriod">required latency period to make a decision</param>
    protected void GetClipStatusLogPre(IEnumerable<Clip> clips, int latencyPeriod)
    {
        try
        {
            foreach (var clip in clips.ToList())
            {
                //initialize clipstatuslog
                var clipStatusInfo = new ClipStatusLogInfo { MaxPressTime = TimeSpan.MinValue, MaxPressTimestamp = DateTime.MaxValue };
                //get clipstatuslog for this clip
                var clipStatusLogs = GetClipStatusLogs(clip).OrderBy(csl => csl.TimeStamp).ToList();

                //no clip status log entries available
                if (!clipStatusLogs.Any())
                {
                    Logger.Log(LogLevels.Trace, "No cliplog information for clip=" + clip.Address);
                    // With no log entries the summary is set to null rather than left at an empty
                    // info, so callers must handle a missing summary.
                    clip.ClipStatusLogInfoPre = null;
                    continue;
                }

                //count number of presses
                clipStatusInfo.PressCount = clipStatusLogs.Count(csl => csl.State == ClipState.Pressed);
                //count number of releases
                clipStatusInfo.ReleaseCount = clipStatusLogs.Count(csl => csl.State == ClipState.NotPressed);

                // Walks the log in time order and only pairs a Press directly followed by a
                // Release; Press-Press or Release-Release neighbours add nothing to the max or
                // latency values. Example with latency 3: Press 10:00:00, Release 10:00:04 gives a
                // 4 s hold, so FirstPressLatencyOkTimestamp becomes 10:00:00.
                for (int i = 0; i < clipStatusLogs.Count; i++)
                {
                    //get last logged clip state and press time and timestamp
                    if (i == clipStatusLogs.Count - 1)
                    {
                        // The last entry is handled here and the loop then exits, which is why the
                        // pair check below can read element i + 1 without running past the end.
                        clipStatusInfo.LastClipState = clipStatusLogs.ElementAt(i).State;
                        if (clipStatusInfo.LastClipState != ClipState.Pressed) break;

                        // A press still open at the end of the log is measured against the current
                        // UTC time, so log timestamps are expected in UTC; a local timestamp would
                        // shift the held time by the zone offset.
                        var multiPress = DateTime.UtcNow - clipStatusLogs.ElementAt(i).TimeStamp;
                        if (multiPress > clipStatusInfo.MaxPressTime)
                        {
                            clipStatusInfo.MaxPressTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                            clipStatusInfo.MaxPressTime = multiPress;
                        }
                        // FirstPressLatencyOkTimestamp is only set while it still holds
                        // DateTime.MinValue, so the earliest qualifying press wins and later ones
                        // never overwrite it.
                        if(multiPress.TotalSeconds >= latencyPeriod && clipStatusInfo.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                        {
                            clipStatusInfo.FirstPressLatencyOkTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        }
                        
                        break;
                    }
                    //2 log entries in succession? -> press held at least until the next log
                    if (clipStatusLogs.ElementAt(i).State == ClipState.Pressed &&
                        clipStatusLogs.ElementAt(i + 1).State == ClipState.NotPressed)
                    {
                        //check value for latency exceeded here, also the max value
                        var multiPress = clipStatusLogs.ElementAt(i + 1).TimeStamp - clipStatusLogs.ElementAt(i).TimeStamp;
                        // The latency check runs before the max comparison because the continue on
                        // the next line would otherwise skip it for holds that are not a new
                        // maximum.
                        if ((multiPress.TotalSeconds >= latencyPeriod && clipStatusInfo.FirstPressLatencyOkTimestamp == DateTime.MinValue)) clipStatusInfo.FirstPressLatencyOkTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        if (multiPress <= clipStatusInfo.MaxPressTime) continue;
                        clipStatusInfo.MaxPressTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        clipStatusInfo.MaxPressTime = multiPress;
                    }
                }
                clip.ClipStatusLogInfoPre = clipStatusInfo;
            }
        }
        catch (Exception ex)
        {
            // One failing clip aborts the remaining clips in this call; clips already processed
            // keep their new summary, the rest keep their previous one.
            Logger.Log(LogLevels.Error, ex.Message, ex);
        }
    }

    /// <summary>
    /// Analyse clip status logs depending on load state.
    /// </summary>
    /// <param name="clips">clips to get the clipstatuslog summary for</param>
    /// <param name="latencyPeriod">required latency period to make a decision</param>
    /// <param name="startDateTime">process start date and time</param>
    protected void GetClipStatusLogFinished(IEnumerable<Clip> clips, int latencyPeriod, DateTime startDateTime)
    {
        try
        {
            //for all clip status to test - this filters test results in the past with same clip to test
            foreach (var clip in clips.ToList())
            {
                //initialize clipstatuslog
                var clipStatusInfo = new ClipStatusLogInfo { MaxPressTime = TimeSpan.MinValue, MaxPressTimestamp = DateTime.MaxValue };
                //get currently recorded PRESS RELEASE log entries only after startDateTime
                var clipStatusLogs = GetClipStatusLogs(clip).Where(csl => csl.TimeStamp > startDateTime).OrderBy(csl => csl.TimeStamp).ToList();

                //no clip status log entries available
                if (!clipStatusLogs.Any())
                {
                    Logger.Log(LogLevels.Trace, "No cliplog information for clip=" + clip.Address);
                    clip.ClipStatusLogInfo = null;
                    continue;
                }

                //count number of presses
                clipStatusInfo.PressCount = clipStatusLogs.Count(csl => csl.State == ClipState.Pressed);
                //count number of releases
                clipStatusInfo.ReleaseCount = clipStatusLogs.Count(csl => csl.State == ClipState.NotPressed);
                
                for (int i = 0; i < clipStatusLogs.Count; i++)
                {
                    //get last logged clip state and press time and timestamp
                    if (i == clipStatusLogs.Count - 1)
                    {
                        clipStatusInfo.LastClipState = clipStatusLogs.ElementAt(i).State;
                        if (clipStatusInfo.LastClipState != ClipState.Pressed) break;

                        // As in the pre check, an open press at the end is measured from the
                        // press timestamp to the current UTC time.
                        var multiPress = DateTime.UtcNow - clipStatusLogs.ElementAt(i).TimeStamp;
                        if (multiPress > clipStatusInfo.MaxPressTime)
                        {
                            clipStatusInfo.MaxPressTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                            clipStatusInfo.MaxPressTime = multiPress;
                        }
                        if (multiPress.TotalSeconds >= latencyPeriod && clipStatusInfo.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                        {
                            clipStatusInfo.FirstPressLatencyOkTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        }

                        break;
                    }
                    //2 log entries in succession? -> press held at least until the next log
                    if (clipStatusLogs.ElementAt(i).State == ClipState.Pressed &&
                        clipStatusLogs.ElementAt(i + 1).State == ClipState.NotPressed)
                    {
                        //check value for latency exceeded here, also the max value
                        var multiPress = clipStatusLogs.ElementAt(i + 1).TimeStamp - clipStatusLogs.ElementAt(i).TimeStamp;
                        // Same ordering reason as the pre check: the latency test must come before
                        // the continue below, which skips non-maximum holds.
                        if (multiPress.TotalSeconds >= latencyPeriod && clipStatusInfo.FirstPressLatencyOkTimestamp == DateTime.MinValue)
                        {
                            clipStatusInfo.FirstPressLatencyOkTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        }
                        if (multiPress <= clipStatusInfo.MaxPressTime) continue;
                        clipStatusInfo.MaxPressTimestamp = clipStatusLogs.ElementAt(i).TimeStamp;
                        clipStatusInfo.MaxPressTime = multiPress;
                    }
                }
                clip.ClipStatusLogInfo = clipStatusInfo;
            }
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex.Message, ex);
        }
    }

    /// <summary>
    /// read base64 encoded image from disk
    /// </summary>
    /// <param name="imageId">guid of the image</param>
    /// <returns>base64 encoded image</returns>
    protected string ReadImage(Guid imageId)
    {
        try
        {
            // Image files are named by the bare Guid string with no extension.
            return File.ReadAllText(Path.Combine(BackendImagesFolderPath, $"{imageId}"));
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex);
            // A missing or unreadable image yields an empty string instead of an exception.
            return string.Empty;
        }
    }

    /// <summary>
    /// Get list of existing image Ids from image folder
    /// </summary>
    /// <returns>enumerable of image Ids</returns>
    protected IEnumerable<Guid> GetImageIds()
    {
        try
        {
            var listOfIds = new List<Guid>();
            var find = Directory.GetFiles(BackendImagesFolderPath);
            foreach (var file in find)
            {
                var fileInfo = new FileInfo(file);
                // Only files whose full name, extension included, parses as a Guid are listed, so
                // a file like "<guid>.tmp" is skipped.
                if(Guid.TryParse(fileInfo.Name, out var id)) listOfIds.Add(id);                
            }
            return listOfIds;
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Fatal, ex);
            return new List<Guid>();
        }
    }


    #endregion

    /// <summary>
    /// Loads the runtime data from disk.
    /// </summary>
    protected virtual void LoadRuntimeData()
    {
        // The null-conditional keeps a missing or unreadable file from throwing here; the list is
        // then null and later users must cope with that.
        ClipStatus = LoadListFromJson<ClipStatus>()?.ToList();
        Counter = LoadListFromJson<Counter>()?.ToList();
        ClipStatusLogs = LoadListFromJson<ClipStatusLog>()?.ToList();
    }

    /// <summary>
    /// Restores all other master objects to keep references intact and do the cross referencing
    /// </summary>
    protected virtual void RestoreMasterdataReferences()
    {
        //add references for clips to test - we gotta live with exceptions sometimes
        Parallel.ForEach(ClipsToTest, clipToTest =>
        {
            // FirstOrDefault leaves Variant or Clip null when the id is not found; the result is
            // not checked here.
            clipToTest.Variant = Variants.FirstOrDefault(v => v.Id == clipToTest.VariantId);
            // Each iteration scans all clips of all boards, so the cost grows with clips to test
            // times total clips.
            clipToTest.Clip = Boards.SelectMany(b => b.Clips).FirstOrDefault(c => c.Id == clipToTest.ClipId);
        });
        //for CR we need to fill ClipInfo Type properly
        Parallel.ForEach(Boards.SelectMany(b => b.Clips), clip =>
        {
            // An existing KSKTypeName is never overwritten; only empty names are filled from the
            // key type.
            if (clip.KSKType is not null && string.IsNullOrEmpty(clip.KSKTypeName)) clip.KSKTypeName = clip.KSKType.Name;
        });
    }

    /// <summary>
    /// Make sure every refered clip in a board has a proper key type
    /// </summary>
    protected virtual void EnsureClipOrderTypeExists()
    {
        try
        {
            // The first filter uses exact, case-sensitive Contains, while the lookup below ignores
            // case. A clip named "abc" with key type "ABC" in the list is therefore relinked to
            // "ABC" instead of creating a duplicate.
            var orderTypesNames = OrderTypes.Select(ot => ot.Name).ToList();
            var orderTypeConversionList = Boards.SelectMany(b => b.Clips).Where(c=> 
                !string.IsNullOrEmpty(c.KSKTypeName) && !orderTypesNames.Contains(c.KSKTypeName)).ToList();
            foreach (var clip in orderTypeConversionList)
            {
                var orderType = OrderTypes.FirstOrDefault(t => t.Name.Equals(clip.KSKTypeName, StringComparison.InvariantCultureIgnoreCase));
                if (orderType != null) { clip.KSKType = orderType; continue; }
                Logger.Log(LogLevels.Warn, "OrderType " + clip.KSKTypeName + " not found in MasterData - added to masterdata");
                // Unknown names create a new key type and add it to OrderTypes, so the next clip
                // with the same name finds it by the lookup above instead of adding a second one.
                var orderTypeNew = new OrderType(clip.KSKTypeName);
                OrderTypes.Add(orderTypeNew);
                clip.KSKType = orderTypeNew;
            }                
        }
        catch (Exception ex)
        {
            Logger.Log(LogLevels.Error, ex, LogDestination.All);
        }
    }

    /// <summary>
    /// Saves the runtime data to disk
    /// </summary>
    /// <returns>Result container with results</returns>
    protected virtual ReturnContainer SaveRuntimeData()
    {
        // Lists are saved in a fixed order and the first failure stops the rest, so earlier files
        // may already be written while later ones are not.
        var result = SaveListToJson(ClipStatus);
        if (result.Result != ResultCode.OK) return result;
        result = SaveListToJson(Counter);
        if (result.Result != ResultCode.OK) return result;
        result = SaveListToJson(ClipStatusLogs);
        if (result.Result != ResultCode.OK) return result;
        // The changed flag is only cleared after all three saves succeed, so a failed save is
        // retried on the next write.
        RuntimeDataChanged = false;
        return result;
    }
}
