/*
 * Fetches a ConfigModel from a remote host inside a modal popup. The server name and port fill a
 * URL template, and GetRemoteData downloads the response, first over http and then over https if
 * that fails. The Info command only displays the received configuration as JSON text. Connect
 * deserializes it into the public remotesettings field and closes the popup with true, so the
 * caller reads remotesettings after the dialog returns true. Window must be set before any command
 * runs, which WindowService.ShowPopupWindow does.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Configurator.Helper;
using DORLELIO.PrintProcessor.Configurator.Windows;
using Telerik.Windows.Controls;
using TextBox = System.Windows.Controls.TextBox;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels.RemoteSettings
{
    public class RemoteSettingsViewModel : ValidationViewModelBase
    {

        #region Members

        private int _port;
        private string _errorMessage;
        #endregion

        #region Properties
        public PopupWindow Window { get; set; }
        #endregion

        /// <summary>
        /// Stays null until Connect succeeds; it then holds the remote configuration for the caller
        /// to take over.
        /// </summary>
        public ConfigModel remotesettings;

        #region Commands

        public ICommand ConnectCommand { get; }
        public ICommand CloseCommand { get; }

        public ICommand InfoCommand { get; }
        #endregion

        #region Constructors
        public RemoteSettingsViewModel()
        {
            ConnectCommand = new DelegateCommand(Connect_ExecuteHandler);
            CloseCommand = new DelegateCommand(Close_ExecuteHandler);
            InfoCommand = new DelegateCommand(Info_ExecuteHandler);
        }
        #endregion

        private string _serverName = "";

        public string ServerName
        {
            get => _serverName;
            set
            {
                if (value == _serverName) return;

                _serverName = value;
                RaisePropertyChanged();
            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (value == _port) return;

                _port = value;
                RaisePropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                if (value == _errorMessage) return;

                _errorMessage = value;
                RaisePropertyChanged();
            }
        }

        #region Methods
        private void Close_ExecuteHandler(object parameter)
        {
            // A false result tells the caller to ignore remotesettings.
            RadWindowDialogCloser.SetDialogResult(Window, false);
        }

        private string GetRemoteData(string uri)
        {
            //http://localhost:6639/Configuration/GetConfiguration
            try
            {
                var remote = WebRequest.Create(uri);
                // The value is in milliseconds, so GetResponse waits at most 10 seconds per
                // attempt.
                remote.Timeout = 10000;
                using var remoteStream = remote.GetResponse().GetResponseStream();
                if (remoteStream == null) return null;

                var response = new StreamReader(remoteStream).ReadToEnd();
                return response;
            }
            catch (Exception ex)
            {
                // Any failure, such as a timeout or an HTTP error status, lands here. When both
                // schemes fail, the https error overwrites the http one.
                ErrorMessage = ex.Message;
                return null;
            }
        }

        private void Info_ExecuteHandler(object parameter)
        {
            try
            {
                var uri = "%ip%:%port%/Configuration/GetConfiguration"
                    .Replace("%ip%", ServerName)
                    .Replace("%port%", Port.ToString());

                // https is tried only when the http attempt returned null.
                var response = GetRemoteData($"http://{uri}") ?? GetRemoteData($"https://{uri}") ;
                if (response == null) return;

                // Expects a JSON object whose "Data" member holds the configuration as JSON text. If "Data"
                // is missing, data.ToString() throws and the catch shows the message.
                var data = JObject.Parse(response)["Data"];
                var jsonNode = JObject.Parse(data.ToString());
                // The configuration is shown through ErrorMessage, with JObject.ToString indenting
                // it; the popup stays open.
                ErrorMessage = jsonNode.ToString();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
        }

        private void Connect_ExecuteHandler(object parameter)
        {
            try
            {
                var uri = "%ip%:%port%/Configuration/GetConfiguration"
                    .Replace("%ip%", ServerName)
                    .Replace("%port%", Port.ToString());

                var response = GetRemoteData($"http://{uri}") ?? GetRemoteData($"https://{uri}");
                if (response == null) return;

                var jsonNode = JObject.Parse(response);

                // If the response has no "Data" member, this throws a NullReferenceException. The
                // catch turns it into an error message, and the dialog stays open.
                var data = jsonNode["Data"].ToString();

                // Deserializing happens before the dialog closes, so a body that does not fit
                // ConfigModel leaves the popup open with the error shown.
                remotesettings = JsonConvert.DeserializeObject<ConfigModel>(data);

                RadWindowDialogCloser.SetDialogResult(Window, true);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
        }
        #endregion

        private bool _furtherCheck = true;
        public bool CheckFurther
        {
            get => _furtherCheck;
            set
            {
                if (value == _furtherCheck) return;

                _furtherCheck = value;
                RaisePropertyChanged();
            }
        }
    }
}
