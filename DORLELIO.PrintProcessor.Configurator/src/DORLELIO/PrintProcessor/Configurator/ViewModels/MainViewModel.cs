/*
 * Edits the print processor's settings either on this machine or on a remote service, and keeps
 * one ConfigModel shared by every page. Load hands that object to the Output, Rfid and Network
 * page models, and Save has them write their edits back into it before it is stored. _remote
 * decides the storage target: when it is null, Configuration.FromJson writes the settings locally;
 * otherwise the settings go as JSON to the remote service's web interface. The Local and Remote
 * commands switch between the two by resetting or setting _remote and then calling Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Newtonsoft.Json;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Base.Misc.Settings;
using DORLELIO.PrintProcessor.Configurator.Helper;
using DORLELIO.PrintProcessor.Configurator.ViewModels.Network;
using DORLELIO.PrintProcessor.Configurator.ViewModels.RemoteSettings;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{
    /// <summary>
    /// The main window: the print processor's settings of this machine, or of a remote service reached over its
    /// web interface. General, logging, database and licence pages bind Settings; the other pages have their own
    /// view models.
    /// </summary>
    public class MainViewModel : ValidationViewModelBase
    {
        #region Members
        private readonly WindowService _windowService = new WindowService();
        private ConfigModel _settings;
        /// <summary>
        /// Null means local; this field decides where Save writes and what Source shows.
        /// </summary>
        private RemoteSettingsViewModel _remote;
        private string _statusMessage;
        #endregion

        #region Properties
        public OutputViewModel Output { get; } = new OutputViewModel();
        public RfidViewModel Rfid { get; } = new RfidViewModel();
        public NetworkViewModel Network { get; } = new NetworkViewModel();

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public List<LogLevels> LogLevelsList => Enum.GetValues(typeof(LogLevels)).OfType<LogLevels>().ToList();

        public ConfigModel Settings
        {
            get => _settings;
            private set
            {
                _settings = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>"local" or the remote service as server:port.</summary>
        public string Source => _remote == null ? "local" : $"{_remote.ServerName}:{_remote.Port}";

        public string StatusMessage
        {
            get => _statusMessage;
            set
            {
                // An equal message raises no change, so a repeated identical save result does not
                // notify the view again.
                if (value == _statusMessage) return;

                _statusMessage = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Commands
        public ICommand SaveCommand { get; }
        public ICommand LocalCommand { get; }
        public ICommand RemoteCommand { get; }
        #endregion

        #region Constructors
        public MainViewModel()
        {
            SaveCommand = new DelegateCommand(Save_ExecuteHandler);
            LocalCommand = new DelegateCommand(Local_ExecuteHandler);
            RemoteCommand = new DelegateCommand(Remote_ExecuteHandler);
            // Starts on the local settings.
            Load(new ConfigModel());
        }
        #endregion

        #region Methods
        public void Load(ConfigModel settings)
        {
            Settings = settings;
            // All pages read from the same object that Save later writes back into, so their edits
            // meet in one ConfigModel.
            Output.Update(settings);
            Rfid.Update(settings);
            Network.Update(settings);
            // Source depends on _remote, which callers may change before calling Load, so the view
            // is told to reread it here.
            RaisePropertyChanged(nameof(Source));
        }

        /// <summary>Takes the settings a connected RemoteSettingsViewModel fetched; Save then writes to that service.</summary>
        public void LoadRemote(RemoteSettingsViewModel remote)
        {
            // Set before Load, so the Source change raised there already shows the remote server.
            _remote = remote;
            Load(remote.remotesettings);
        }

        private void Local_ExecuteHandler(object parameter)
        {
            _remote = null;
            Load(new ConfigModel());
        }

        private void Remote_ExecuteHandler(object parameter)
        {
            var remote = new RemoteSettingsViewModel();
            // Only a result of true counts as confirmation; a cancelled or closed popup keeps the
            // current settings.
            if (_windowService.ShowPopupWindow(remote) != true) return;

            // When CheckFurther is set, the fetched settings need a second confirmation before
            // they replace the current ones.
            if (remote.CheckFurther && _windowService.ShowPopupWindow(new CheckFurtherViewModel { Settings = remote.remotesettings }) != true) return;

            LoadRemote(remote);
        }

        private void Save_ExecuteHandler(object parameter)
        {
            try
            {
                // The pages write their values into Settings first, so both the local and the
                // remote save carry the edits.
                Output.Save(Settings);
                Rfid.Save(Settings);
                Network.Save(Settings);

                if (_remote == null)
                {
                    StatusMessage = Configuration.FromJson(Settings) ? "The settings were saved." : "The settings could not be saved.";
                    return;
                }

                using var client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString($"http://{Source}/Configuration/SetConfiguration", JsonConvert.SerializeObject(Settings));
                StatusMessage = "The settings were saved.";
            }
            catch (Exception ex)
            {
                // A failure in the page saves, the local write or the upload ends up here, and its
                // message is shown.
                StatusMessage = ex.Message;
            }
        }
        #endregion
    }
}
