/*
 * Provides a file-backed demo backend that loads masterdata lists, adds a fixed pair of demo
 * variants and a demo board, and saves, deletes and purges these lists through helpers inherited
 * from BackendBase. Settings come from one settings file under a fixed relative path, which
 * LoadSettings, CheckConfigChanged and SaveSettings all use, and BaseSettings exposes them to the
 * base class. A settings view and view model are built on first use to form the settings UI, and
 * the view model's change event is passed on to the base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Backend.Base;
using DORLELIO.Library.Settings;
using System.Windows;
using DORLELIO.Cliptest.Service.Backend.Demo.SettingsControl;
using Module = DORLELIO.Cliptest.Base.DataTypes.Module;

namespace DORLELIO.Cliptest.Service.Backend.Demo
{
    /// <summary>
    /// MEF exports this class under the IBackend contract, so a composition container that imports
    /// IBackend can pick it up.
    /// </summary>
    [Export(typeof(IBackend))]
    public class DemoBackend : BackendBase
    {
        /// <summary>
        /// Null until LoadSettings succeeds; CheckConfigChanged updates this same instance in
        /// place, and SaveSettings replaces it with the view model's result.
        /// </summary>
        private Settings _settings;
        /// <summary>
        /// Combined with the same two-folder relative path in every settings load and save, so all
        /// three settings methods read and write one file.
        /// </summary>
        private const string SettingsFileName = "DORLELIO.Cliptest.Service.Backend.Demo.settings";

        /// <summary>
        /// Fallback folder under the machine-wide application data directory, used when the
        /// settings give no path.
        /// </summary>
        private readonly string _defaultBackendPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Company", "DORLELIO.Cliptest",
            "DORLELIO.Cliptest.Service", "DemoBackend");

        private SettingsViewModel _viewModel;
        private object _uiControl;

        // For Base-Class
        protected override BackendSettingsBase BaseSettings => _settings;

        /// <summary>
        /// Returns the configured Path when it is neither null nor empty, and the default folder
        /// otherwise, including before any settings are loaded.
        /// </summary>
        protected override string BackendFolderPath
        {
            get
            {
                if (!string.IsNullOrEmpty(_settings?.Path))
                    return _settings.Path;

                return _defaultBackendPath;
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards, so the SettingsChanged handler is
        /// attached only once.
        /// </summary>
        private SettingsViewModel ViewModel
        {
            get
            {
                if (_viewModel != null) return _viewModel;

                _viewModel = new SettingsViewModel();
                _viewModel.SettingsChanged += _viewModel_SettingsChanged;
                return _viewModel;
            }
        }
        /// <summary>
        ///     UI element to display settings for plc-interfaces
        /// </summary>
        public override object UiElement
        {
            get
            {
                // Builds the SettingsView once, binds it to the view model and gives the view
                // model a reference back to it; later calls return the same control.
                if (_uiControl == null)
                {
                    var ret = new SettingsView { DataContext = ViewModel };
                    ViewModel.View = ret;
                    _uiControl = ret;
                }
                return _uiControl;
            }
        }


        /// <summary>
        ///     Return the internal name of backend
        /// </summary>
        public override string Name => "DemoBackend";

        /// <summary>
        ///     Return the description
        /// </summary>
        public override string Description => "This backend includes pre-defined demo masterdata";

        /// <summary>
        /// Adds demo data only where it is missing: each variant is added only if no variant with
        /// its name exists, and the board with its clips, statuses, clips to test and modules only
        /// if no board titled BRDemo exists.
        /// </summary>
        private void CreateDefaultMasterdata()
        {
            var letters = new List<string> { "A", "B", "C", "D" };

            // Add pre-defined variant for demo-purposes
            var kskType = new OrderType("Demo Variant", "Variant for demo purposes");
            var novVariant = new Variant("4Demo", "DemoComment", kskType);
            if (!Variants.Any(v => v.Name == "4Demo"))
            {
                novVariant.Parameters.Add(new VariantParameter("DemoParameter1"));
                novVariant.Parameters.Add(new VariantParameter("DemoParameter2"));
                Variants.Add(novVariant);
            }

            var kskTypeFull = new OrderType("Demo Full Variant", "Variant for demo purposes");
            var novFullVariant = new Variant("4DemoFull", "DemoComment", kskTypeFull);
            if (!Variants.Any(v => v.Name == "4DemoFull"))
            {
                novFullVariant.Parameters.Add(new VariantParameter("DemoParameter1"));
                novFullVariant.Parameters.Add(new VariantParameter("DemoParameter2"));
                Variants.Add(novFullVariant);
            }

            // Add some pre-defined Board
            if (Boards.Any(b => b.Title == "BRDemo")) return;

            var board = new Board("BRDemo");
            ClipGroup newClipGroup = null;
            // Creates 25 clips, i from 1 to 25. A new group starts at every multiple of 5, so
            // clips 1 to 4 get no group, clips 5 to 9 get "Group 1" and clip 25 alone gets "Group
            // 5".
            for (var i = 1; i < 26; i++)
            {
                if (i % 5 == 0)
                    newClipGroup = new ClipGroup($"Group {(i / 5)}");

                // For i = 6 the id text is "00000006", X is letters[6 % 4] = "C" and Y is "2".
                var clip = new Clip($"{i:00000000}", i)
                {
                    X = (SortableString)letters[i % letters.Count],
                    Y = (SortableString)$"{i % letters.Count}",
                    ClipGroup = newClipGroup
                };
                board.Clips.Add(clip);

                // Adds a Pressed status only for an address that has no status yet, so statuses
                // that already exist keep their state.
                if (ClipStatus.All(cs => !cs.Address.Equals(clip.Address)))
                    ClipStatus.Add(new ClipStatus(clip.Address, ClipState.Pressed));

                // Every clip is linked to the full variant, and each odd clip also gets the plain
                // variant and a module, giving 25 + 13 clips to test and 13 modules.
                ClipsToTest.Add(new ClipToTest
                {
                    Clip = clip,
                    ClipId = clip.Id,
                    Variant = novFullVariant,
                    VariantId = novFullVariant.Id
                });

                if (i % 2 != 0)
                {
                    ClipsToTest.Add(new ClipToTest
                    {
                        Clip = clip,
                        ClipId = clip.Id,
                        Variant = novVariant,
                        VariantId = novVariant.Id
                    });

                    // Module names cycle through M1 to M5; a LED value of 7 gives M3 (7 % 5 + 1).
                    Modules.Add(new Module($"M{clip.LED % 5 + 1}", clip.LED));
                }
            }
            Boards.Add(board);
        }

        /// <summary>
        ///     Load all masterdata from source and update local masterdata-caches with changes
        ///     normally called before new data is distributed
        /// </summary>
        protected override void LoadMasterData()
        {
            // Each list is replaced by the one read from storage; the null-conditional call passes
            // a null result through as null instead of calling ToList on it.
            Boards = LoadListFromJson<Board>()?.ToList();
            Variants = LoadListFromJson<Variant>()?.ToList();
            OrderTypes = LoadListFromJson<OrderType>()?.ToList();
            ClipsToTest = LoadListFromJson<ClipToTest>()?.ToList();
            Modules = LoadListFromJson<Module>()?.ToList();
            MatrixLayouts = LoadListFromJson<MatrixLayout>()?.ToList();
            ViewConfigurations = LoadListFromJson<ViewConfiguration>()?.ToList();
            ClientSettings = LoadListFromJson<ClientSetting>()?.ToList();

            // Defaults are added after loading, so the name and title checks see the stored data
            // and do not add duplicates.
            CreateDefaultMasterdata();

            // Runs last so that it sees the loaded lists together with any defaults just added.
            RestoreMasterdataReferences();
        }

        /// <summary>
        ///     Save masterdata to backend
        /// </summary>
        protected override ReturnContainer SaveMasterData()
        {
            // Lists are written one by one, and the first result other than OK is returned at
            // once, so on a failure the later lists are not written.
            var ret = SaveListToJson(Boards);
            if (ret.Result != ResultCode.OK)
                return ret;

            ret = SaveListToJson(Variants);
            if (ret.Result != ResultCode.OK)
                return ret;

            ret = SaveListToJson(OrderTypes);
            if (ret.Result != ResultCode.OK)
                return ret;

            ret = SaveListToJson(ClipsToTest);
            if (ret.Result != ResultCode.OK)
                return ret;

            ret = SaveListToJson(Modules);
            if (ret.Result != ResultCode.OK)
                return ret;

            ret = SaveListToJson(MatrixLayouts);
            if (ret.Result != ResultCode.OK)
                return ret;

            // ClientSettings, though loaded, are not written here; the result of this last write
            // is what is returned.
            ret = SaveListToJson(ViewConfigurations);
            // Ignore Clients and ClientSettings 
            return ret;
        }

        /// <summary>
        ///     Delete all masterdata from backend
        /// </summary>
        protected override void DeleteMasterData()
        {
            //Delete content
            DeleteList(Boards);
            DeleteList(Variants);
            DeleteList(OrderTypes);
            DeleteList(ClipsToTest);
            DeleteList(Modules);
            DeleteList(MatrixLayouts);
            DeleteList(ViewConfigurations);
            // This class keeps no image list, so a new empty list of Image is handed to
            // DeleteList.
            DeleteList(new List<Image>());
            // Clip statuses and their logs are cleared too, although SaveMasterData never writes
            // them.
            DeleteList(ClipStatus);
            DeleteList(ClipStatusLogs);
        }

        /// <summary>
        /// Check if settings have been changed and actualize
        /// </summary>
        public override void CheckConfigChanged()
        {
            try
            {
                // Reads the settings file again and copies only Path and WriteCycle into the
                // existing settings object, so the instance the base class sees stays the same;
                // exceptions are logged and the current values kept.
                var newSettings = Helper.LoadSettings<Settings>(Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName));
                if (_settings.Path != newSettings.Path)
                    _settings.Path = newSettings.Path;

                if (_settings.WriteCycle != newSettings.WriteCycle)
                    _settings.WriteCycle = newSettings.WriteCycle;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        ///     Loads backend settings
        /// </summary>
        protected override void LoadSettings(out string error)
        {
            // On success error is empty and _settings is replaced; on failure the message goes to
            // error, the exception is logged and the previous settings object stays in place.
            try
            {
                error = string.Empty;

                // Setup path for settings
                var settingsPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);

                // Load settings
                _settings = Helper.LoadSettings<Settings>(settingsPath);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Passes the view model's change event on to the base class's OnSettingsChanged with the
        /// same arguments.
        /// </summary>
        private void _viewModel_SettingsChanged(object sender, EventArgs e)
        {
            OnSettingsChanged(e);
        }

        /// <summary>
        ///     Clean up database with old database entries.
        ///     All data not used for a specified amount of time is removed.
        /// </summary>
        /// <param name="maxEntryAge">Max age of entries. Data older than this is removed.</param>
        /// <param name="data">Data to be purged.</param>
        public override void PurgeDatabase(int maxEntryAge, Dictionary<PurgeElementTypes, bool> data)
        {
            // The base purge runs first; the switch below handles only ClipsToTest and the
            // combined variant and order type key, and ignores all other keys.
            base.PurgeDatabase(maxEntryAge, data);

            try
            {
                // Returns when no dictionary is given or it has no entries; keys set to false are
                // skipped by the filter below.
                if (data == null || !data.Values.Any(elem => true))
                    return;      // No values

                // The cutoff is moved back to midnight, so with maxEntryAge 30 at 15:00 UTC
                // everything created before 00:00 thirty days earlier is removed, and that whole
                // day's entries remain.
                var minDate = DateTime.UtcNow - TimeSpan.FromDays(maxEntryAge);
                minDate = minDate.Date;

                // Only keys set to true are handled, in ascending key order, so the order of the
                // steps does not depend on the dictionary's order.
                foreach (var elem in data.Where(elem => elem.Value).OrderBy(elem => elem.Key))
                    switch (elem.Key)
                    {
                        case PurgeElementTypes.ClipsToTest:
                            /*
                             * ClipsToTest
                             * Clip to test is only deleted if old
                             */
                            var removedClipsToTest = ClipsToTest.Where(ctt => ctt.CreateTime < minDate).Count<ClipToTest>();
                            // The file is written and a log line added only when at least one
                            // entry is older than the cutoff.
                            if (removedClipsToTest > 0)
                            {
                                ClipsToTest.RemoveAll(ctt => ctt.CreateTime < minDate);
                                SaveListToJson<ClipToTest>(ClipsToTest);
                                Logger.Log(LogLevels.Info, $"ClipsToTest: {removedClipsToTest} elements purged", LogDestination.File);
                            }

                            break;

                        case PurgeElementTypes.ModulTestTypsAndOrderTyps:
                            // This query is lazy and reads ClipsToTest again on every use, so
                            // clips to test purged earlier in the loop no longer keep a variant.
                            var queryUsedVariantIds = ClipsToTest.Select(ctt => ctt.VariantId).Distinct();
                            // A variant is removed only when no clip to test refers to its Id and
                            // it was created before the cutoff.
                            var removedVariants = Variants.Where(v => !queryUsedVariantIds.Any(uv => uv.Equals(v.Id)) && v.CreateTime < minDate).Count();
                            if (removedVariants > 0)
                            {
                                Variants.RemoveAll(v => !queryUsedVariantIds.Any(uv => uv.Equals(v.Id)) && v.CreateTime < minDate);
                                SaveListToJson(Variants);
                                Logger.Log(LogLevels.Info, $"Variants: {removedVariants} Variants purged", LogDestination.File);
                            }

                            // Order types have no age check: after the variant purge, any order
                            // type whose Id no remaining variant uses as KSKType is removed.
                            var queryUsedKskTypeIds = Variants.Select(v => v.KSKType.Id).Distinct();
                            var removedOrderTypes = OrderTypes.Where(unusedKsk => !queryUsedKskTypeIds.Any(usedKsk => usedKsk.Equals(unusedKsk.Id))).Count();
                            if (removedOrderTypes > 0)
                            {
                                OrderTypes.RemoveAll(unusedKsk => !queryUsedKskTypeIds.Any(usedKsk => usedKsk.Equals(unusedKsk.Id)));
                                SaveListToJson(OrderTypes);
                                Logger.Log(LogLevels.Info, $"Variants: {removedOrderTypes} OrderTypes purged", LogDestination.File);
                            }
                            break;

                        default:
                            break;
                    }
            }
            catch (Exception ex)
            {
                // Errors are logged to file and not rethrown, and lists that were purged and saved
                // before the failure stay purged.
                Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.File);
            }
        }


        /// <summary>
        ///     Called when pmstest-service is started - send a basic set of information
        /// </summary>
        /// <returns>Info from backend</returns>
        public override XElement GetInfo()
        {
            // A Backend element is returned in every case; if a step throws, the elements added so
            // far are kept and an Error element with the exception text is appended.
            var ret = new XElement("Backend");
            try
            {
                string _;
                // The error text from TestConnection is discarded; only its result is formatted
                // into State.
                ret.Add(new XElement("State", $"{TestConnection(out _)}"));
                ret.Add(new XElement("Name", Name));
                ret.Add(new XElement("Description", Description));
                ret.Add(new XElement("ConnectionString", BackendFolderPath));
                ret.Add(new XElement("ClipStatusLogEnabled", ClipStatusLogEnabled));

                var assName = Assembly.GetExecutingAssembly().GetName();
                ret.Add(new XElement("AssemblyName", assName.Name));
                ret.Add(new XElement("AssemblyVersion", assName.Version));
                return ret;
            }
            catch (Exception ex)
            {
                ret.Add(new XElement("Error", ex));
            }
            return ret;
        }

        /// <summary>
        ///     Returns the current status of the backend
        /// </summary>
        /// <returns>Status from backend</returns>
        public override StatusMessage GetStatus()
        {
            // Name and description are set before the try, so they are present even when an
            // exception occurs.
            var ret = new StatusMessage
            {
                Name = Name,
                Description = StatusMessageDescriptions.Backend
            };
            try
            {
                string _;
                ret.Status = TestConnection(out _);
                if (ret.Status)  // If no connection available, dont count boards and clips
                    ret.StatusDetails.Add(new StatusDetail
                    {
                        Key = StatusDetailKeys.BackendMasterdata,
                        Value = $"Boards:{GetBoardCount()} Clips:{GetClipsCount()}"
                    });

                // The folder path is reported whether or not the connection test passed.
                ret.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.BackendConnectionString,
                    Value = BackendFolderPath
                });

                return ret;
            }
            catch (Exception ex)
            {
                // Any exception marks the status as failed and adds the exception text, while
                // details added before it are kept.
                ret.Status = false;

                ret.StatusDetails.Add(new StatusDetail
                {
                    Key = StatusDetailKeys.Exception,
                    Value = $"{ex}"
                });
                return ret;
            }
        }
        /// <summary>
        ///     Saves the settings from dorlelio backend
        /// </summary>
        public override void SaveSettings()
        {
            try
            {
                // The view model yields a new settings object, which replaces the current one and
                // is written to the same relative path that LoadSettings reads; failures are only
                // logged.
                _settings = ViewModel.Save();

                // Setup path for settings
                var settingsPath = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
                // Save settings
                SettingsBase.Write(_settings, settingsPath);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        ///     Updates gui fields with new settings values
        /// </summary>
        public override void UpdateSettings()
        {
            // Reloads from the settings file and passes the result to the view model; the load
            // error is not used, so after a failed load the view model receives the previous
            // settings.
            string error;
            LoadSettings(out error);
            ViewModel.Update(_settings);
        }
    }
}
