/*
 * Backs the editor for an HTTP-send action: each editable property mirrors a field of
 * SendHttpMessageConfiguration, and Update fills these properties while Save reads them back into
 * a new configuration object. Every setter skips equal values and otherwise raises PropertyChanged
 * with the property's name, so views refresh only on a real change. The Test command sends the
 * configured request through the shared HttpService instance. It reports either the request line
 * and the response, or the exception message, in TestResult, while TestRunning, TestSucceeded and
 * TestFailed track its state. The help command offers a fixed list of sample addresses and copies
 * the chosen one into Message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Keeps no reference to the configuration it was built from; Save always returns a fresh
    /// object.
    /// </summary>
    public class SendHttpMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _message;
        private string _user;
        private string _password;
        private string _testResult;
        private bool _appendCredentialsToUrl;
        private bool _usePostRequest;
        /// <summary>
        /// Maps to the configuration's Data field and is sent as the body only when UsePostRequest
        /// is true.
        /// </summary>
        private string _httpPostContent;
        private string _contentType;
        public string Message
        {
            get => _message;
            set
            {
                if (value == _message)
                {
                    return;
                }

                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public string User
        {
            get => _user;
            set
            {
                if (value == _user)
                {
                    return;
                }

                _user = value;
                RaisePropertyChanged("User");
            }
        }

        /// <summary>
        /// Maps to the configuration's Passwd field; Test passes it to HttpService in plain form,
        /// and the request line shown to the user comes from GetLatestUrlWithMaskedPassword.
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                if (value == _password)
                {
                    return;
                }

                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Multi-line text describing the last test: timestamp, method, URL and response on
        /// success, or only the exception message on failure.
        /// </summary>
        public string TestResult
        {
            get => _testResult;
            set
            {
                if (value == _testResult)
                {
                    return;
                }

                _testResult = value;
                RaisePropertyChanged("TestResult");
            }
        }

        public bool AppendCredentialsToUrl
        {
            get => _appendCredentialsToUrl;
            set
            {
                if (value == _appendCredentialsToUrl)
                {
                    return;
                }

                _appendCredentialsToUrl = value;
                RaisePropertyChanged("AppendCredentialsToUrl");
            }
        }

        public bool UsePostRequest
        {
            get => _usePostRequest;
            set
            {
                if (value == _usePostRequest)
                {
                    return;
                }

                _usePostRequest = value;
                RaisePropertyChanged("UsePostRequest");
            }
        }

        public string HttpPostContent
        {
            get => _httpPostContent;
            set
            {
                if (value == _httpPostContent)
                {
                    return;
                }

                _httpPostContent = value;
                RaisePropertyChanged("HttpPostContent");
            }
        }

        public string ContentType
        {
            get => _contentType;
            set
            {
                if (value == _contentType)
                {
                    return;
                }

                _contentType = value;
                RaisePropertyChanged("ContentType");
            }
        }

        private bool _testRunning;
        /// <summary>
        /// Set before the request is awaited and cleared in both the success and the failure
        /// branch.
        /// </summary>
        public bool TestRunning
        {
            get => _testRunning;
            set
            {
                if (value == _testRunning)
                {
                    return;
                }

                _testRunning = value;
                RaisePropertyChanged("TestRunning");
            }
        }

        private bool _testSucceeded;
        public bool TestSucceeded
        {
            get => _testSucceeded;
            set
            {
                if (value == _testSucceeded)
                {
                    return;
                }

                _testSucceeded = value;
                RaisePropertyChanged("TestSucceeded");
            }
        }

        private bool _testFailed;
        public bool TestFailed
        {
            get => _testFailed;
            set
            {
                if (value != _testFailed)
                {
                    _testFailed = value;
                    RaisePropertyChanged("TestFailed");
                }
            }
        }

        
        public ICommand TestCommand { get; private set; }
        /// <summary>
        /// Declared async void because it is handed to RelayCommand as a plain void handler, so
        /// every exception must be caught here; one that escaped would be raised on the
        /// synchronization context instead of reaching any caller.
        /// </summary>
        private async void TestCommand_ExecuteHandler(object? parameter)
        {
            try
            {
                // Resets both outcome flags and the result text before starting, so a view shows
                // no stale outcome from an earlier run.
                TestSucceeded = false;
                TestFailed = false;
                TestRunning = true;
                TestResult = String.Empty;
                // Chooses GET unless UsePostRequest is set; only the POST call receives
                // HttpPostContent and ContentType.
                if (UsePostRequest == false)
                {
                    var r = await HttpService.Instance.GetAsync(Message, User, Password, AppendCredentialsToUrl);
                    TestResult = (
                        $"{System.DateTime.Now} Request (GET):" + 
                        $"{System.Environment.NewLine}{HttpService.Instance.GetLatestUrlWithMaskedPassword()}" +
                        $"{System.Environment.NewLine}{System.Environment.NewLine}Response:{System.Environment.NewLine}{r}");
                }
                else
                {
                    var r = await HttpService.Instance.PostAsync(Message, User, Password, AppendCredentialsToUrl, HttpPostContent, ContentType);
                    TestResult = ($"{System.DateTime.Now} Request (POST):" +
                                  $"{System.Environment.NewLine}{HttpService.Instance.GetLatestUrlWithMaskedPassword()}" +
                                  $"{System.Environment.NewLine}{System.Environment.NewLine}Response:{System.Environment.NewLine}{r}");
                }

                // Reached only when the awaited call returned without throwing.
                TestRunning = false;
                TestFailed = false;
                TestSucceeded = true;
            }
            catch (Exception ex)
            {
                // The result text holds just ex.Message; the full exception goes to the log at
                // Fatal level with destination LoggerViewer.
                TestFailed = true;
                TestSucceeded = false;
                TestResult = ex.Message;
                Logger.Log(LogLevels.Fatal, ex, LogDestination.LoggerViewer);
                TestRunning = false;
            }
        }

        /// <summary>
        /// Always true, so the command stays enabled even while TestRunning is set, and a second
        /// request can start before the first ends.
        /// </summary>
        private bool TestCommand_CanExecuteHandler(object? parameter)
        {
            return true;
        }
        
        public ICommand ShowHelpCommand { get; private set; }
        /// <summary>
        /// Marked async but contains no await, so it runs like a synchronous handler.
        /// </summary>
        private async void ShowHelpCommand_ExecuteHandler(object? parameter)
        {
            // Fixed sample entries shown in a grid; only their Url property is used after
            // selection.
            var knownDevices = new List<KnownDevicesHelper>()
            {
                new KnownDevicesHelper("Devantech", "ETH002-B", "Relay 1 On for 5 seconds", "192.168.0.200/io.cgi?DOA1=50"),
                new KnownDevicesHelper("Devantech", "ETH002-B", "Relay 2 On for 5 seconds", "192.168.0.200/io.cgi?DOA2=50"),
                new KnownDevicesHelper("Devantech", "ETH002-B", "Relay 1 Off for 1 second", "192.168.0.200/io.cgi?DOI1=10"),
                new KnownDevicesHelper("Devantech", "ETH002-B", "Relay 2 On for 3,5 seconds (35 * 100ms)", "192.168.0.200/io.cgi?DOA2=35"),
                new KnownDevicesHelper("Testing", "", "Official test url", "https://jsonplaceholder.typicode.com/posts/1"),
            };
            DialogManager.ShowDialog(new GridDialogViewModel("Select Well-Known Uri", true, knownDevices),
                PageViewModelBase.MainWindow, (vm) =>
                {
                    // A null selection or an item of another type leaves Message unchanged.
                    if (vm.SelectedData != null)
                    {
                        if (vm.SelectedData is KnownDevicesHelper kn)
                        {
                            Message = kn.Url;
                        }
                    }

                }, negativeContinueAction: null, DialogSize.Medium);
        }

        private bool ShowHelpCommand_CanExecuteHandler(object? parameter)
        {
            return true;
        }


        public SendHttpMessageConfigurationViewModel() : base()
        {
            // Both commands are created here, so the parameterized constructor, which chains to
            // this one, also has them.
            TestCommand = new RelayCommand(TestCommand_ExecuteHandler, TestCommand_CanExecuteHandler);
            ShowHelpCommand = new RelayCommand(ShowHelpCommand_ExecuteHandler, ShowHelpCommand_CanExecuteHandler);
        }

        public SendHttpMessageConfigurationViewModel(SendHttpMessageConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Only the seven edited values are copied; Id, Name and SecondsExecutionDelay are left as
        /// the new object's construction sets them.
        /// </summary>
        public SendHttpMessageConfiguration Save()
        {
            return new SendHttpMessageConfiguration()
            {
                Message = this.Message,
                User = this.User,
                Passwd = this.Password,
                AppendCredentialsToUrl = this.AppendCredentialsToUrl,
                ContentType = this.ContentType,
                Data = this.HttpPostContent,
                UsePostRequest = this.UsePostRequest
            };
        }

        public void Update(SendHttpMessageConfiguration configuration)
        {
            // A null configuration is logged at Fatal level to both destinations and leaves every
            // property unchanged; after the parameterized constructor, that means null strings and
            // false flags.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update SendHttpMessageConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }
            Message = configuration.Message;
            User = configuration.User;
            Password = configuration.Passwd;
            AppendCredentialsToUrl = configuration.AppendCredentialsToUrl;
            ContentType = configuration.ContentType;
            HttpPostContent = configuration.Data;
            UsePostRequest = configuration.UsePostRequest;
        }
    }
}
