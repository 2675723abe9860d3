/*
 * Runs a multi-station test workflow for one item, identified by a unique number, and tracks its
 * state in two ini files named after that number: a local file with this station's full record and
 * a network file with the short records of all stations. HandleTestStart reads the settings ini
 * and chooses between the first-station and middle-station paths. When the operator must enter a
 * CRC or password, scan a label or confirm a reprint, the class raises RequestAction, and the UI's
 * answer comes back through ActionResponseReceived, which resumes the flow. Every path ends in
 * StartTest, which raises ReadyStartTest, or in CancelTestStart, which raises ErrorOccured. Fields
 * such as _uniqueNumber, _startTestArgs, _currentStep and the retry counters carry state across
 * these dialog round trips. HandleTestStarted, HandleTestFinishing and HandleTestFinished later
 * write the test's progress and result back into both files.
 */
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using System.Text;
using System.Text.RegularExpressions;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    public class PftWorkflow
    {
        #region Const

        // Hard coded name of the ini-file keys 
        private const string IniNetDirName = "IniNetDirectory";
        private const string IniLocalDirName = "IniDirectory";
        private const string IniActualStationName = "AS";
        private const string IniPreviousStationName = "PS";
        private const string IniMaxRepetitionCountName = "RE";

        #endregion

        #region Fields
        // From ini-file:
        private string _pathToLocalFile;
        private string _pathToNetworkFile;

        /// <summary>
        /// _actualStationName is stamped into every record this station creates.
        /// _previousStationName names the network-file record that must be OK before a middle
        /// station may test; when it is empty, this station counts as the first one.
        /// </summary>
        private string _actualStationName;
        private string _previousStationName;

        /// <summary>
        /// One limit shared by CRC retries, password retries and test repetitions. If the RE key is
        /// missing or is not an integer, the value from an earlier read stays, which is 0 before
        /// any successful parse.
        /// </summary>
        private int _maximumRepetitionCount;

        /// <summary>
        /// Base name, without ".ini", of both the local and the network file for the current item.
        /// It is set anew on each HandleTestStart.
        /// </summary>
        private string _uniqueNumber;
        private bool _isFirstStation;

        /// <summary>
        /// _pftLabelScan is the label value used by the first-station rework paths. It is used as a
        /// file name just like _uniqueNumber.
        /// </summary>
        private bool _isRework;
        private string _pftLabelScan;

        /// <summary>
        /// CrcPrevious is read from the local file at a middle station and compared, as a string,
        /// with what the operator types. CrcActual is the value shown to the operator after a
        /// finished test.
        /// </summary>
        public string? CrcPrevious;
        public string? CrcActual;

        /// <summary>
        /// Each counter goes up once per prompt. It goes back to 0 on a correct answer or once the
        /// limit is exceeded.
        /// </summary>
        private int _crcRetryCount;
        private int _confirmPasswordCount;

        /// <summary>
        /// The value handed to StartTest: the matching password entry's value, or an empty string
        /// when no password was needed. HandleTestStarted writes it into the record as ApprovedBy.
        /// </summary>
        private string? _approvedBy;

        private readonly string _clientId;
        /// <summary>
        /// Kept from HandleTestStart until StartTest, so that a flow resumed after a dialog can
        /// still raise ReadyStartTest with the original arguments. CancelTestStart clears it.
        /// </summary>
        private ReadyStartTestEventArgs? _startTestArgs;
        private readonly PftWorkflowSettings _settings;
        /// <summary>
        /// Parsed sections of the settings ini. GetSetting reads from them, and ResponsePassword
        /// looks up passwords in them.
        /// </summary>
        private IEnumerable<IniFileSection>? _settingsIniFile;

        /// <summary>
        /// Records why a password was requested, so that ResponsePassword knows which step to
        /// continue with once the password is accepted.
        /// </summary>
        private CurrentSteps _currentStep;

        /// <summary>
        /// Set when HandleTestStart begins. It is cleared by StartTest, by CancelTestStart or by an
        /// exception caught in HandleTestStart.
        /// </summary>
        public bool StartInProgress { get; private set; }

        #endregion

        /// <summary>
        /// Raised for every cancelled start and for every file read or write error reported in this
        /// class.
        /// </summary>
        public event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;
        private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
        {
            ErrorOccured?.Invoke(this, e);
        }

        /// <summary>
        /// Request user inputs. For instance crc code must be entered or displayed.
        /// </summary>
        public event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;
        protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
        {
            RequestAction?.Invoke(this, e);
        }

        /// <summary>
        /// Raised only from StartTest, with the arguments saved from HandleTestStart.
        /// </summary>
        public event EventHandler<ReadyStartTestEventArgs>? ReadyStartTest;
        protected void OnReadyStartTest(ReadyStartTestEventArgs e)
        {
            ReadyStartTest?.Invoke(this, e);
        }

        /// <summary>
        /// Raised only by HandleTestStarted, when the local file cannot be loaded after a test has
        /// already started.
        /// </summary>
        public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;
        private void OnTestStop(ProductionInterfaceRequestEventArgs e)
        {
            TestStop?.Invoke(this, e);
        }

        /// <summary>
        /// Reads no files. The ini-based fields stay unset until ReadSettingsFile runs, and
        /// HandleTestStart calls it on every start.
        /// </summary>
        public PftWorkflow(PftWorkflowSettings settings, string clientId)
        {
            _clientId = clientId;
            _settings = settings;
        }

        /// <summary>
        /// Returns an empty string when the settings are not loaded, or when the section or key is
        /// missing. Callers therefore treat an empty value as absent; for example, a missing PS key
        /// makes this the first station.
        /// </summary>
        private string GetSetting(string section, string key)
        {
            var iniSection = _settingsIniFile?.FirstOrDefault(sec => sec.Name == section);
            if (iniSection != null &&
                iniSection.Parameters.TryGetValue(key, out var val))
            {
                Logger.Log(LogLevels.Debug, $"Setting with key {key} in section {section} has value {val}");
                return val;
            }

            Logger.Log(LogLevels.Trace, $"Setting with key {key} in section {section} not found");
            return string.Empty;
        }

        /// <summary>
        /// Re-parses the settings ini, so edits to it take effect at the next test start. A missing
        /// file, an invalid file or any exception raises ErrorOccured and returns false. On success
        /// it caches the sections and fills the paths, station names and limit.
        /// </summary>
        public bool ReadSettingsFile()
        {
            try
            {
                if (!File.Exists(_settings.PathToPftSettingsIni))
                {
                    string errorMessage = $"File {_settings.PathToPftSettingsIni} not found. Start of Pft Workflow not possible";
                    Logger.Log(LogLevels.Trace, errorMessage);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, errorMessage));
                    return false;
                }

                if (!IniFileHelper.TryParse(_settings.PathToPftSettingsIni, out var settingsIniFile))
                {
                    var errorMessage = $"File {_settings.PathToPftSettingsIni} is invalid. Start of Pft Workflow not possible";
                    Logger.Log(LogLevels.Trace, errorMessage);
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, errorMessage));
                    return false;
                }

                _settingsIniFile = settingsIniFile;

                _pathToLocalFile = GetSetting("Path", IniLocalDirName);
                _pathToNetworkFile = GetSetting("Path", IniNetDirName);

                _actualStationName = GetSetting("PFT", IniActualStationName);
                _previousStationName = GetSetting("PFT", IniPreviousStationName);

                // Example: with PS=StationA the flow takes the middle-station path and looks for
                // StationA's OK record. With PS empty or missing it takes the first-station path.
                _isFirstStation = string.IsNullOrEmpty(_previousStationName);

                if (int.TryParse(GetSetting("PFT", IniMaxRepetitionCountName), out var maximumRepetitionCountRead))
                {
                    _maximumRepetitionCount = maximumRepetitionCountRead;
                }

                Logger.Log(LogLevels.Info, "Read pft workflow settings sucessfully");
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Trace, e);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, e.Message));
                return false;
            }
        }

        /// <summary>
        /// Returns true only if the network file exists and contains a record whose Name equals
        /// _previousStationName and whose Status is OK. A missing file gives null and an unparsable
        /// file gives an empty list, so both cases return false.
        /// </summary>
        private bool IsPreviousStationOk()
        {
            var status = LoadStationResultsFromNetworkIniFile(_uniqueNumber)?.ToList();
            var lastStationStatus = status?.FirstOrDefault(r => r.Name == _previousStationName && r.Status == PftWorkflowStationStatusCode.OK);

            return lastStationStatus != null;
        }

        /// <summary>
        /// Adds the local file's CRC to the test's custom scans, using the CRC as both values. It
        /// does nothing when the test is null or the CRC is empty, which
        /// GetCrcActualFromLocalIniFile returns for values below 1.
        /// </summary>
        public void HandleTestFinishing(Test? test)
        {
            if (test == null)
            {
                return;
            }

            var crcActual = GetCrcActualFromLocalIniFile();
            if (string.IsNullOrEmpty(crcActual))
            {
                Logger.Log(LogLevels.Info, "CRC code (Actual) is empty in file " + Path.Combine(_pathToLocalFile, _uniqueNumber + ".ini"));
                return;
            }

            test.CustomScans.Add(new Scan(crcActual, crcActual));
        }

        /// <summary>
        /// Stamps the finish time and the result into this station's record and writes the record
        /// to the local file, then to the network file. It returns false after a successful network
        /// write and when the local file cannot be loaded. It returns true only when the network
        /// write fails and the test is not a ClipTest counted under countEmptyTestsOnly; in that
        /// case it first shows the actual CRC.
        /// </summary>
        public bool HandleTestFinished(Test test, bool countEmptyTestsOnly)
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);

            if (actualStationStatus == null)
            {
                var error = "Unable to load data from local file";
                Logger.Log(LogLevels.Error, error);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Error, error));
                return false;
            }

            actualStationStatus.TimestampFinished = test.FinishTime.ToLocalTime();
            // Only TestResult.IO becomes OK; every other result is stored as NOK.
            actualStationStatus.Status = test.Result == TestResult.IO ? PftWorkflowStationStatusCode.OK : PftWorkflowStationStatusCode.NOK;
            UpdateLocalIniFile(actualStationStatus, _uniqueNumber);

            if (!UpdateNetworkIniFile(actualStationStatus, _uniqueNumber))
            {
                // Empty tests are still tested -> do not stop 
                if (test.Type == TestType.ClipTest && countEmptyTestsOnly)
                    return false;

                CrcActual = GetCrcActualFromLocalIniFile();
                RequestShowCrcActual(CrcActual);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a new record for this station, in the full ToString form, to the local directory.
        /// Returns false if the file already exists or writing throws. The first-station callers
        /// cancel the start on false, while the middle-station callers ignore the result.
        /// </summary>
        private bool CreateLocalIniFile(string fileName)
        {
            try
            {
                var filePath = Path.Combine(_pathToLocalFile, fileName + ".ini");
                Logger.Log(LogLevels.Debug, "Start creation of file " + filePath);

                if (File.Exists(filePath))
                {
                    Logger.Log(LogLevels.Trace, "File " + filePath + " already exists");
                    return false;
                }

                var status = new PftWorkflowStationStatus(_actualStationName);
                File.WriteAllText(filePath, status.ToString());

                Logger.Log(LogLevels.Debug, "Finished creation of file " + filePath);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        /// <summary>
        /// Writes a new short-form record unless the file already exists. When
        /// UseCopyToCreateNetworkFile is set, it hands over to the temp-file-and-move variant
        /// instead. Exceptions are only logged, and there is no return value, so callers cannot see
        /// a failure.
        /// </summary>
        public void CreateNetworkIniFile(string fileName)
        {
            try
            {
                if (_settings.UseCopyToCreateNetworkFile)
                {
                    CreateNetworkIniFileByMove(fileName);
                    return;
                }

                var filePath = Path.Combine(_pathToNetworkFile, fileName + ".ini");
                Logger.Log(LogLevels.Debug, "Start creation of file " + filePath);

                if (File.Exists(filePath))
                {
                    Logger.Log(LogLevels.Trace, "File " + filePath + " already exists");
                    return;
                }

                var status = new PftWorkflowStationStatus(_actualStationName);
                File.WriteAllText(filePath, status.ToShortString());

                Logger.Log(LogLevels.Debug, "Finished creation of file " + filePath);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Writes the record first to a temp file under the common application data folder, then
        /// moves it to the network directory with File.Move. A leftover temp file from an earlier
        /// call is deleted first; if that delete fails, nothing is created. File.Move throws when
        /// the target already exists, and that exception is only logged.
        /// </summary>
        public void CreateNetworkIniFileByMove(string fileName)
        {
            try
            {
                var localTempFileInfo = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "ExampleVendor",
                    "DORLELIO.Cliptest",
                    "DORLELIO.Cliptest.Service",
                    fileName + ".ini");

                var networkFilePath = Path.Combine(_pathToNetworkFile, fileName + ".ini");
                Logger.Log(LogLevels.Debug, "Start creation of file " + localTempFileInfo);

                if (File.Exists(localTempFileInfo))
                {
                    Logger.Log(LogLevels.Trace, "File " + localTempFileInfo + " already exists. Trying to delete existing file");


                    try
                    {
                        File.Delete(localTempFileInfo);
                        Logger.Log(LogLevels.Info, "Deleted file " + localTempFileInfo);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevels.Fatal, ex);
                        return;
                    }
                }

                var status = new PftWorkflowStationStatus(_actualStationName);
                File.WriteAllText(localTempFileInfo, status.ToShortString());

                Logger.Log(LogLevels.Debug, "Finished creation of local file " + localTempFileInfo);

                File.Move(localTempFileInfo, networkFilePath);
                Logger.Log(LogLevels.Debug, $"Successfully moved local file from {localTempFileInfo} to {networkFilePath}");

            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        private bool LocalFileExists(string fileName)
        {
            return File.Exists(Path.Combine(_pathToLocalFile, fileName + ".ini"));
        }

        /// <summary>
        /// An empty name returns false without touching the file system, so an empty label scan
        /// never counts as an existing network file.
        /// </summary>
        private bool NetworkFileExists(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && File.Exists(Path.Combine(_pathToNetworkFile, fileName + ".ini"));
        }

        /// <summary>
        /// async void: the caller gets control back at the first await, and the outcome is reported
        /// only through ReadyStartTest, ErrorOccured or a RequestAction dialog. Exceptions are
        /// caught here because nothing else could observe them.
        /// </summary>
        public async void HandleTestStart(ReadyStartTestEventArgs e, ClientScanContainer scanContainer)
        {
            try
            {
                _startTestArgs = e;
                StartInProgress = true;
                if (!ReadSettingsFile())
                {
                    CancelTestStart("Error reading settings file for pft workflow");
                    return;
                }

                // If ReworkIdentifier parses as an integer, it is read as a minimum length: with
                // "12", a 14-character order number counts as rework. Otherwise it is used as a
                // regex pattern, and an empty identifier means no rework. In the numeric case a
                // null order number compares as false.
                _isRework = int.TryParse(_settings.ReworkIdentifier, out var result) ? 
                    scanContainer.OrderNumber?.RawData.Length >= result : 
                    !string.IsNullOrEmpty(_settings.ReworkIdentifier) && Regex.IsMatch(scanContainer.OrderNumber?.RawData, _settings.ReworkIdentifier);

                // A rework item at the first station reuses the scanned order number as is. Every
                // other case builds the number from UniqueNumberFormat and the current scans.
                _uniqueNumber = _isFirstStation && _isRework
                    ? scanContainer.OrderNumber?.RawData ?? ""
                    : Helper.ReplacePrintingBookmarks(_settings.UniqueNumberFormat, scanContainer, null, "");
                Logger.Log(LogLevels.Info, $"Starting Pft Workflow on {(_isFirstStation ? "first station" : "middle station")} with unique number {_uniqueNumber}");

                if (_isFirstStation)
                {
                    HandleTestStartFirstStation();
                }
                else
                {
                    await HandleTestStartMiddleStation();
                }
            }
            catch (Exception ex)
            {
                StartInProgress = false;
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Rework treats the unique number as the label scan and goes on through
        /// LocalFileExistsForPftLabel. A new item needs a local file that does not exist yet; if
        /// one already exists, the start is cancelled.
        /// </summary>
        private void HandleTestStartFirstStation()
        {
            Logger.Log(LogLevels.Info, $"Scanned label is {(_isRework ? "rework" : "not rework")}. Rework identifier is {_settings.ReworkIdentifier}.");
            if (_isRework)
            {
                _pftLabelScan = _uniqueNumber;
                LocalFileExistsForPftLabel();
            }
            else
            {
                if (!CreateLocalIniFile(_uniqueNumber))
                {
                    CancelTestStart("Error creating local file");
                    return;
                }
                // The network file is created only after the local file succeeds. Any failure here
                // is logged but does not stop the test from starting.
                CreateNetworkIniFile(_uniqueNumber);
                StartTest(string.Empty);
            }
        }

        /// <summary>
        /// Middle station, with four outcomes: no network file means the operator must verify the
        /// CRC; a previous station that is not OK cancels; no local file means a first run here and
        /// starts directly; an existing local file means a repeat run, which is checked against
        /// status and repetitions.
        /// </summary>
        private async Task HandleTestStartMiddleStation()
        {
            if (!NetworkFileExists(_uniqueNumber))
            {
                Logger.Log(LogLevels.Trace, "File " + Path.Combine(_pathToNetworkFile, _uniqueNumber + ".ini") + " not found. Ensure that DORLELIO.Cliptest.Service runs a priviledged user account (not as default local-system) or option 'Allow Service to interact with Desktop' is checked in Windows Service Management.");

                // Crc code should already be generated in the first station. Sometimes the process (PftService) is suspended @ first station. -> CRC code is generated on the second station.
                if (!LocalFileExists(_uniqueNumber))
                {
                    // A freshly created local file is given WaitForCrcGenerationSeconds for its
                    // CRC to appear before the CRC is read back below.
                    CreateLocalIniFile(_uniqueNumber);
                    await Task.Delay(TimeSpan.FromSeconds(_settings.WaitForCrcGenerationSeconds));
                }

                // Empty when the local file is missing or its CrcPrevious is below 1; either case
                // cancels the start.
                CrcPrevious = GetCrcPreviousFromLocalIniFile();

                if (string.IsNullOrEmpty(CrcPrevious))
                {
                    CancelTestStart("CRC is empty");
                    return;
                }

                // The flow continues in ResponseCrcInput once the UI answers.
                RequestCrcInput();
            }
            else if (!IsPreviousStationOk())
            {
                CancelTestStart("previous station is NOK");
            }
            else if (!LocalFileExists(_uniqueNumber))
            {
                CreateLocalIniFile(_uniqueNumber);
                StartTest(string.Empty);
            }
            else
            {
                CheckStatusCurrentStation();
            }
        }

        /// <summary>
        /// Ends a start attempt without raising ReadyStartTest. It drops the saved arguments,
        /// reports the reason at Error level and clears StartInProgress.
        /// </summary>
        private void CancelTestStart(string error)
        {
            _startTestArgs = null;

            Logger.Log(LogLevels.Error, error);
            OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Error, error));
            StartInProgress = false;
        }

        /// <summary>
        /// Values below 1 are treated as "no CRC". Example: 0 gives "" and 1234 gives "1234". A
        /// missing file also gives "", because the null record formats as an empty string.
        /// </summary>
        private string GetCrcPreviousFromLocalIniFile()
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);
            return actualStationStatus?.CrcPrevious < 1 ? string.Empty : $"{actualStationStatus?.CrcPrevious}";
        }

        private string GetCrcActualFromLocalIniFile()
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);
            return actualStationStatus?.CrcActual < 1 ? string.Empty : $"{actualStationStatus?.CrcActual}";
        }

        /// <summary>
        /// Each prompt raises the retry count, so the first prompt leaves it at 1. The dialog can
        /// be cancelled, and a cancel arrives as Result false.
        /// </summary>
        private void RequestCrcInput()
        {
            _crcRetryCount++;

            var messageData = new DialogMessage
            {
                Title = "CRC validation",
                Question = "Please enter CRC code",
                IsPassword = false,
                CancelationEnabled = true,
            };

            var requestData = new UserInteractionMessage(RequestActions.EnterCrc, Helper.Serialize(messageData));
            OnRequestAction(new ProductionInterfaceActionEventArgs
                (
                _clientId,
                    RequestActions.EnterCrc,
                    null,
                    requestData
                )
            );
        }

        /// <summary>
        /// Compares the typed value with CrcPrevious as a plain string. With a limit of 3, wrong
        /// answers at counts 1, 2 and 3 each trigger another prompt, and a wrong fourth answer (4
        /// &gt; 3) cancels. So the operator gets the limit plus one tries.
        /// </summary>
        private void ResponseCrcInput(ProductionInterfaceActionEventArgs response)
        {
            if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var dialogMessage))
            {
                CancelTestStart($"General data error in action response received with type {response.RequestAction}");
                return;
            }

            if (dialogMessage?.Result == false)
            {
                CancelTestStart("Crc check failed");
                return;
            }

            if (dialogMessage?.InputValue != CrcPrevious)
            {
                if (_crcRetryCount > _maximumRepetitionCount)
                {
                    _crcRetryCount = 0;
                    CancelTestStart("Maximal repetitions achieved");
                    return;
                }

                RequestCrcInput();
                return;
            }

            // A correct CRC resets the counter and continues with the local status and repetition
            // check.
            _crcRetryCount = 0;
            CheckStatusCurrentStation();
        }

        /// <summary>
        /// Stores the step to resume with after the password is accepted and raises the password
        /// retry count. The dialog is shown as a masked, cancellable input.
        /// </summary>
        private void RequestPassword(CurrentSteps currentStep)
        {
            _confirmPasswordCount++;
            _currentStep = currentStep;

            var messageData = new DialogMessage
            {
                IsPassword = true,
                CancelationEnabled = true,
                Title = "Authorize",
                Question = "Please enter password"
            };

            var requestData = new UserInteractionMessage(RequestActions.EnterPassword, Helper.Serialize(messageData));
            OnRequestAction(new ProductionInterfaceActionEventArgs(_clientId, RequestActions.EnterPassword, null, requestData));
        }

        /// <summary>
        /// Handles the operator's label scan. A label found inside the unique number continues. A
        /// label that does not match but has a network file leads to a reprint offer. Any other
        /// label cancels the start.
        /// </summary>
        private void ResponsePftLabelScan(ProductionInterfaceActionEventArgs response)
        {
            if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var dialogMessage))
            {
                CancelTestStart($"General data error in action response received with type {response.RequestAction}");
                return;
            }

            if (dialogMessage?.Result == false)
            {
                CancelTestStart("Pft label scan was canceled");
                return;
            }

            _pftLabelScan = dialogMessage?.InputValue;

            // Pft Label does not match with orderNumber scan 
            if (!CheckPftLabelScan())
            {
                if (!NetworkFileExists(_pftLabelScan))
                {
                    CancelTestStart("Reprint not allowed");
                    return;
                }

                RequestReprintPftLabel();
            }
            else
            {
                LocalFileExistsForPftLabel();
            }
        }

        /// <summary>
        /// If the label has no local file yet, it creates one (cancelling on failure), adds a
        /// network file if needed and starts the test. Otherwise the stored record decides the next
        /// step: at or above the repetition limit a password is required, and below it
        /// CheckStatusLocalFile continues.
        /// </summary>
        private void LocalFileExistsForPftLabel()
        {
            if (!LocalFileExists(_pftLabelScan))
            {
                if (!CreateLocalIniFile(_pftLabelScan))
                {
                    CancelTestStart("Error creating local file");
                    return;
                }

                if (!NetworkFileExists(_pftLabelScan))
                {
                    CreateNetworkIniFile(_pftLabelScan);
                }

                StartTest(string.Empty);
                return;
            }

            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);
            if (actualStationStatus == null)
            {
                CancelTestStart("Unable to load data from local file");
                return;
            }

            // Example: with a limit of 3, a record with RepetitionCounter 3 needs a password,
            // while 2 goes straight on to the status check.
            if (actualStationStatus.RepetitionCounter >= _maximumRepetitionCount)
            {
                RequestPassword(CurrentSteps.MaxRepCountAchievedFirstStation);
                return;
            }

            CheckStatusLocalFile();
        }

        /// <summary>
        /// An OK record means the item already passed, so retesting needs a password. NOK or INTEST
        /// allows a direct start after making sure the label's network file exists. Any other
        /// status cancels.
        /// </summary>
        private void CheckStatusLocalFile()
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);
            if (actualStationStatus == null)
            {
                CancelTestStart("Unable to load data from local file");
                return;
            }

            switch (actualStationStatus.Status)
            {
                case PftWorkflowStationStatusCode.OK:
                    RequestPassword(CurrentSteps.HarnessAlreadyTested);
                    break;
                case PftWorkflowStationStatusCode.NOK:
                case PftWorkflowStationStatusCode.INTEST:
                    if (!NetworkFileExists(_pftLabelScan))
                    {
                        CreateNetworkIniFile(_pftLabelScan);
                    }

                    StartTest(string.Empty);
                    break;
                default:
                    CancelTestStart($"Unexpected status in local file {actualStationStatus.Status}");
                    break;
            }
        }

        /// <summary>
        /// Substring match: the unique number "AB123-7" accepts the label "123". An empty or null
        /// label never matches.
        /// </summary>
        private bool CheckPftLabelScan()
        {
            return !string.IsNullOrEmpty(_pftLabelScan) && _uniqueNumber.Contains(_pftLabelScan);
        }

        /// <summary>
        /// A yes answer leads to a password request for the PrintPftLabel step. A no answer goes on
        /// through LocalFileExistsForPftLabel without a password.
        /// </summary>
        private void RequestReprintPftLabel()
        {
            var messageData = new DialogMessage
            {
                IsPassword = false,
                CancelationEnabled = true,
                Title = "Print Label",
                Question = "Do you want to print PFT label ?"
            };

            var requestData = new UserInteractionMessage(RequestActions.ReprintPftLabel, Helper.Serialize(messageData));
            OnRequestAction(new ProductionInterfaceActionEventArgs(_clientId, RequestActions.ReprintPftLabel, null, requestData));
        }

        /// <summary>
        /// The dialog cannot be cancelled and only informs the operator; its response is ignored in
        /// ResponseShowCrcActual.
        /// </summary>
        private void RequestShowCrcActual(string? crcActual)
        {
            var messageData = new DialogMessage()
            {
                IsPassword = false,
                CancelationEnabled = false,
                Title = "CRC Actual Station",
                Question = "CRC for actual station is " + crcActual
            };

            var requestData = new UserInteractionMessage(RequestActions.ShowCrcCodeActualStation, Helper.Serialize(messageData));
            OnRequestAction(new ProductionInterfaceActionEventArgs(_clientId, RequestActions.ShowCrcCodeActualStation, null, requestData));
        }

        // response from UI
        public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
        {
            switch (response.RequestAction)
            {
                case RequestActions.EnterCrc:
                    ResponseCrcInput(response);
                    break;
                case RequestActions.EnterPassword:
                    ResponsePassword(response);
                    break;
                case RequestActions.EnterPftLabelScan:
                    ResponsePftLabelScan(response);
                    break;
                case RequestActions.ReprintPftLabel:
                    ResponseReprintPftLabel(response);
                    break;
                case RequestActions.ShowCrcCodeActualStation:
                    ResponseShowCrcActual(response);
                    break;
            }
        }

        private void ResponseShowCrcActual(ProductionInterfaceActionEventArgs response)
        {
            // intential empty
        }

        private void ResponseReprintPftLabel(ProductionInterfaceActionEventArgs response)
        {
            if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var dialogMessage))
            {
                CancelTestStart($"General data error in action response received with type {response.RequestAction}");
                return;
            }

            if (dialogMessage?.Result == false)
            {
                LocalFileExistsForPftLabel();
                return;
            }

            RequestPassword(CurrentSteps.PrintPftLabel);
        }

        /// <summary>
        /// The scanned value comes back as EnterPftLabelScan and is handled by
        /// ResponsePftLabelScan.
        /// </summary>
        private void RequestPftLabelScan()
        {
            var messageData = new DialogMessage
            {
                IsPassword = false,
                CancelationEnabled = true,
                Title = "Pft Label",
                Question = "Please scan pft label"
            };

            var requestData = new UserInteractionMessage(RequestActions.EnterPftLabelScan, Helper.Serialize(messageData));
            OnRequestAction(new ProductionInterfaceActionEventArgs(_clientId, RequestActions.EnterPftLabelScan, null, requestData));
        }

        /// <summary>
        /// The typed password is looked up as a key in the Lider section, and that key's value
        /// becomes the approver passed to StartTest. Example: with the entry abc=Operator1, typing
        /// "abc" approves as "Operator1". A missing key, or a key with an empty value, counts as
        /// wrong and uses the same retry limit as the CRC prompt.
        /// </summary>
        private void ResponsePassword(ProductionInterfaceActionEventArgs response)
        {
            if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var message))
            {
                CancelTestStart($"General data error in action response received with type {response.RequestAction}");
                return;
            }

            if (!message.Result)
            {
                CancelTestStart("Authorization canceled");
                return;
            }

            // A missing password section cancels at once and uses up no retry.
            var section = _settingsIniFile?.FirstOrDefault(sec => sec.Name == "Lider");

            if (section == null)
            {
                CancelTestStart("Section Lider not found in ini file");
                return;
            }

            // When no key matches, FirstOrDefault returns the default pair, whose Value is null,
            // so the empty-value check below rejects it.
            var iniPassword = section.Parameters.FirstOrDefault(p => p.Key == message.InputValue);

            if (string.IsNullOrEmpty(iniPassword.Value))
            {
                if (_confirmPasswordCount > _maximumRepetitionCount)
                {
                    _confirmPasswordCount = 0;
                    CancelTestStart("Maximal repetitions achieved");
                    return;
                }

                RequestPassword(_currentStep);
                return;
            }

            _confirmPasswordCount = 0;
            // MaxRepCountAchievedFirstStation goes back through CheckStatusLocalFile, so an item
            // that is already OK asks for a second password under HarnessAlreadyTested. The other
            // steps start the test, or in PrintPftLabel's case resume label handling.
            switch (_currentStep)
            {
                case CurrentSteps.PrintPftLabel:
                    LocalFileExistsForPftLabel();
                    break;
                case CurrentSteps.HarnessAlreadyTested:
                {
                    if (!NetworkFileExists(_pftLabelScan))
                    {
                        CreateNetworkIniFile(_pftLabelScan);
                    }

                    StartTest(iniPassword.Value);
                    break;
                }
                case CurrentSteps.MaxRepCountAchievedFirstStation:
                    CheckStatusLocalFile();
                    break;
                case CurrentSteps.MaxRepCountAchievedMiddleStation:
                    StartTest(iniPassword.Value);
                    break;
            }
        }

        /// <summary>
        /// An OK record always needs a password to retest, and reaching the repetition limit is
        /// reported in addition. A record that is not OK needs a password only at or above the
        /// limit. Example with a limit of 3: NOK with counter 2 starts directly, and NOK with
        /// counter 3 asks for a password.
        /// </summary>
        private void CheckStatusCurrentStation()
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);
            if (actualStationStatus == null)
            {
                CancelTestStart("Unable to load data from local file");
                return;
            }

            if (actualStationStatus.Status == PftWorkflowStationStatusCode.OK)
            {
                var error = "Harness already tested";
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, error));
                Logger.Log(LogLevels.Trace, error);

                if (actualStationStatus.RepetitionCounter >= _maximumRepetitionCount)
                {
                    var errorRepetitions = "Maximum repetition counter achieved";
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, errorRepetitions));
                    Logger.Log(LogLevels.Trace, errorRepetitions);
                }

                RequestPassword(CurrentSteps.MaxRepCountAchievedMiddleStation);
            }
            else
            {
                if (actualStationStatus.RepetitionCounter >= _maximumRepetitionCount)
                {
                    var error = "Maximum repetition counter achieved";
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Trace, error));
                    Logger.Log(LogLevels.Trace, error);

                    RequestPassword(CurrentSteps.MaxRepCountAchievedMiddleStation);
                }
                else
                {
                    StartTest(string.Empty);
                }
            }
        }

        /// <summary>
        /// Adds the unique number as a custom scan to the saved arguments, raises ReadyStartTest
        /// with them and ends the start phase. The user argument is empty when no password was
        /// involved.
        /// </summary>
        private void StartTest(string user)
        {
            _approvedBy = user;
            _startTestArgs.CustomScans?.Add(new Scan(_uniqueNumber, _uniqueNumber));
            OnReadyStartTest(_startTestArgs);
            StartInProgress = false;
        }

        /// <summary>
        /// Marks this station's record as INTEST, sets the start time, clears the finish time and
        /// stores the approver. Both files are then updated, or the network file is created if it
        /// is missing. If the local file cannot be loaded, it raises TestStop.
        /// </summary>
        public void HandleTestStarted(TestType testType, bool countEmptyTestsOnly)
        {
            var actualStationStatus = LoadStationResultFromLocalFile(_uniqueNumber);

            if (actualStationStatus == null)
            {
                var error = "Unable to load data from local file - test will be canceled";
                Logger.Log(LogLevels.Error, error);
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Error, error));
                OnTestStop(new ProductionInterfaceRequestEventArgs());
                return;
            }

            actualStationStatus.TimestampStarted = DateTime.Now;
            actualStationStatus.TimestampFinished = DateTime.MinValue;

            // Example: with countEmptyTestsOnly set, only an EmptyTest raises the counter and a
            // ClipTest does not. Without it, every test start counts.
            if (!countEmptyTestsOnly || testType == TestType.EmptyTest)
            {
                actualStationStatus.RepetitionCounter++;
            }

            actualStationStatus.Status = PftWorkflowStationStatusCode.INTEST;
            actualStationStatus.ApprovedBy = _approvedBy;

            UpdateLocalIniFile(actualStationStatus, _uniqueNumber);

            if (NetworkFileExists(_uniqueNumber))
            {
                UpdateNetworkIniFile(actualStationStatus, _uniqueNumber);
            }
            else
            {
                CreateNetworkIniFile(_uniqueNumber);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, cannot be parsed or reading throws. Only the
        /// first ini section is turned into a record.
        /// </summary>
        private PftWorkflowStationStatus? LoadStationResultFromLocalFile(string fileName)
        {
            try
            {
                if (!File.Exists(Path.Combine(_pathToLocalFile, fileName + ".ini")))
                {
                    Logger.Log(LogLevels.Trace, "File " + Path.Combine(_pathToLocalFile, fileName + ".ini") + " does not exist");
                    return null;
                }

                return !IniFileHelper.TryParse(Path.Combine(_pathToLocalFile, fileName + ".ini"), out var iniFileSections) ? 
                    null : 
                    new PftWorkflowStationStatus(iniFileSections.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return null;
            }
        }

        /// <summary>
        /// Overwrites the whole local file with the record's full form. A write error raises
        /// ErrorOccured, but callers get no result and carry on.
        /// </summary>
        private void UpdateLocalIniFile(PftWorkflowStationStatus data, string fileName)
        {
            var filePath = Path.Combine(_pathToLocalFile, fileName + ".ini");
            Logger.Log(LogLevels.Debug, "Start saving to file " + filePath);

            try
            {
                File.WriteAllText(filePath, data.ToString());
                Logger.Log(LogLevels.Debug, "Finished saving to file " + filePath);
            }
            catch (Exception ex)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(
                    _clientId,
                    DateTime.Now,
                    LogLevels.Error,
                    $"Error saving into file {filePath}. {ex}"));
                Logger.Log(LogLevels.Fatal, ex);
            }
        }

        /// <summary>
        /// Read-modify-write of the shared file: load all records, drop the first one whose Name
        /// equals data.Name, add data, sort by OrderInFile and rewrite every record in short form.
        /// It returns false when the file is missing or any step throws. Example: a file holding
        /// the previous station's OK record and this station's INTEST record ends up with the
        /// previous record unchanged and this station's record replaced.
        /// </summary>
        private bool UpdateNetworkIniFile(PftWorkflowStationStatus data, string fileName)
        {
            var filePath = Path.Combine(_pathToNetworkFile, fileName + ".ini");
            Logger.Log(LogLevels.Debug, "Start saving to file " + filePath);

            try
            {
                var stationStatuses = LoadStationResultsFromNetworkIniFile(fileName)?.ToList();

                if (stationStatuses == null)
                {
                    var error = "Error saving into file " + filePath;
                    OnErrorOccured(new ProductionInterfaceErrorEventArgs(_clientId, DateTime.Now, LogLevels.Error, error));
                    Logger.Log(LogLevels.Error, error);
                    return false;
                }

                // Only the first record with that name is removed, so a second record with the
                // same name stays in the file.
                var station = stationStatuses?.FirstOrDefault(s => s.Name == data.Name);
                if (station != null)
                {
                    stationStatuses!.Remove(station);
                }

                stationStatuses.Add(data);

                var fileContent = new StringBuilder();

                foreach (var st in stationStatuses.OrderBy(st => st.OrderInFile))
                {
                    fileContent.AppendLine($"{st.ToShortString()}");
                }

                File.WriteAllText(filePath, fileContent.ToString());
                Logger.Log(LogLevels.Debug, "Finished saving to file " + filePath);

                return true;
            }
            catch (Exception ex)
            {
                OnErrorOccured(new ProductionInterfaceErrorEventArgs(
                    _clientId,
                    DateTime.Now,
                    LogLevels.Error,
                    $"Error saving into file {filePath}. {ex}"));
                Logger.Log(LogLevels.Fatal, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns null when the file is missing or an exception occurs, and an empty list when
        /// parsing fails. An unparsable file is therefore rewritten by UpdateNetworkIniFile with
        /// only the new record. The Select runs lazily, and callers materialise it with ToList.
        /// </summary>
        private IEnumerable<PftWorkflowStationStatus>? LoadStationResultsFromNetworkIniFile(string fileName)
        {
            try
            {
                var filePath = Path.Combine(_pathToNetworkFile, fileName + ".ini");
                if (!File.Exists(filePath))
                {
                    Logger.Log(LogLevels.Trace, "File " + filePath + " does not exist");
                    return null;
                }

                return IniFileHelper.TryParse(filePath, out var iniFileSections) ? 
                    iniFileSections.Select(sec => new PftWorkflowStationStatus(sec)) : 
                    new List<PftWorkflowStationStatus>();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex);
                return null;
            }
        }
    }
}
