/*
 * Connects the station's backend to a remote production server over RPC and keeps one
 * CeresWorkplaceHandler per registered workplace in a shared list. Clients register by workplace.
 * Scans go to each handler's scan container. When a handler raises ReadyStartTest, the processor
 * sends a start request, parses the JSON reply into head data and clip numbers, and raises
 * TestStart. Handler events are re-raised as this class's own events, and test changes flow back
 * to the matching handler. Settings are read from a file, pushed to the handlers and edited
 * through a view model and view that are created on first use. Init must run before any other
 * member, because it creates the handler list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Linq;
using BELTEZA.Ceres.Rpc.Client;
using Newtonsoft.Json;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.Ceres.Enums;
using DORLELIO.Cliptest.Interface.Ceres.SettingsControl;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using CustomDetail = DORLELIO.Cliptest.Base.DataTypes.CustomDetail;
using LogLevels = DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels;

namespace DORLELIO.Cliptest.Interface.Ceres
{
	/// <summary>
	/// Exported for composition as an IProductionServer. It holds every CeresWorkplaceHandler,
	/// relays their events, and turns start replies into test requests.
	/// </summary>
	[Export(typeof(IProductionServer))]
	public class CeresProcessor : IProductionServer, IDisposable
	{
		/// <summary>
		/// Parameter keys are lowercased before they are compared with this value, so it must stay
		/// lowercase to match anything.
		/// </summary>
		public static string TestTypeParameterIdentifier = "testtype";

		/// <summary>
		/// Compared with lowercased parameter keys in getBoardFromRequest, so it must stay
		/// lowercase.
		/// </summary>
		public static string BoardParameterIdentifier = "board";

		/// <summary>
		/// Compared with lowercased custom detail keys when UseProgramNumber is enabled, so it must
		/// stay lowercase.
		/// </summary>
		public static string ProgramParameterIdentifier = "cliptestmodule";

		/// <summary>
		/// Handlers are keyed in practice by Workplace for scans and tests and by ClientId for
		/// sessions and action responses. The list is created by Init and set to null by Dispose.
		/// </summary>
		private List<CeresWorkplaceHandler> _workplaceHandlers;

		private const string SettingsFileName = "DORLELIO.Cliptest.Interface.Ceres.settings";

		private Settings _settings;

		private IBackend _backend;

		/// <summary>
		/// Created on the first TestConnection call and reused by every later call.
		/// </summary>
		private RpcClient? _testConnectionClient;

		private bool _disposed;

		/// <summary>
		/// Starts true, so a handler that reports "connected" first raises nothing; only a real
		/// change from the last relayed value is raised.
		/// </summary>
		private bool _connectionChangedIsConnected = true;

		/// <summary>
		/// The last license details received through SendAnonymousObject, after they were pushed to
		/// every handler.
		/// </summary>
		private LicenseDetailsMessage? _licenseInformation;

		private SettingsViewModel? _viewModel;

		private object? _uiControl;

		public string Name => nameof(Ceres);

		/// <summary>
		/// Stores the backend and settings and starts with an empty handler list. Handlers are
		/// added only through RegisterClient.
		/// </summary>
		public bool Init(Settings settings, IBackend backend, out string error)
		{
			error = string.Empty;
			_backend = backend;
			_settings = settings;
			_workplaceHandlers = new List<CeresWorkplaceHandler>();
			return true;
		}

		/// <summary>
		/// Reads the settings file first and then delegates to the other overload. That overload
		/// resets error to empty, so the out value is empty after this call.
		/// </summary>
		public bool Init(IBackend backend, out string error)
		{
			_settings = LoadSettings(out error);
			return Init(_settings, backend, out error);
		}

		/// <summary>
		/// Reloads the settings file and pushes the result to every registered handler. Any load
		/// error is logged inside LoadSettings and otherwise ignored here.
		/// </summary>
		public void CheckSettingsChanged(IBackend backend)
		{
			_backend = backend;
			_settings = LoadSettings(out var error);
			foreach (CeresWorkplaceHandler workplaceHandler in _workplaceHandlers)
			{
				workplaceHandler.ApplyInterfaceSettings(_settings);
			}
		}

		public void UnregisterAllClients()
		{
			// Each id is passed to UnregisterClient, which removes entries from
			// _workplaceHandlers, so the ids are taken first.
			foreach (string item in _workplaceHandlers.Select((CeresWorkplaceHandler wph) => wph.ClientId).ToList())
			{
				UnregisterClient(item);
			}
		}

		public bool IsConnected
		{
			// Each read runs a full TestConnection, so it can block for up to five seconds.
			get
			{
				string error;
				return TestConnection(out error);
			}
		}

		/// <summary>
		/// Creates the view model on first use and subscribes to its SettingsChanged exactly once,
		/// so UiElement and this property share one instance.
		/// </summary>
		private SettingsViewModel ViewModel
		{
			get
			{
				if (_viewModel != null)
				{
					return _viewModel;
				}
				_viewModel = new SettingsViewModel();
				_viewModel.SettingsChanged += _viewModel_SettingsChanged;
				return _viewModel;
			}
		}

		public object UiElement
		{
			// The same view instance is returned every time. The view model keeps a reference to
			// it through View.
			get
			{
				if (_viewModel == null)
				{
					_viewModel = new SettingsViewModel();
					_viewModel.SettingsChanged += _viewModel_SettingsChanged;
				}
				if (_uiControl == null)
				{
					SettingsView view = new SettingsView
					{
						DataContext = _viewModel
					};
					_viewModel.View = view;
					_uiControl = view;
				}
				return _uiControl;
			}
		}

		/// <summary>
		/// Relays edits made in the settings view to subscribers of this processor's
		/// SettingsChanged.
		/// </summary>
		private void _viewModel_SettingsChanged(object? sender, EventArgs e)
		{
			OnSettingsChanged(e);
		}

		public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStart;

		private void OnTestStart(ProductionInterfaceRequestEventArgs e)
		{
			this.TestStart?.Invoke(this, e);
		}

		public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;

		protected void OnTestStop(ProductionInterfaceRequestEventArgs e)
		{
			this.TestStop?.Invoke(this, e);
		}

		public event EventHandler<ProductionInterfaceRequestEventArgs>? TestInProcess;

		protected void OnTestInProcess(ProductionInterfaceRequestEventArgs e)
		{
			this.TestInProcess?.Invoke(this, e);
		}

		public event EventHandler<ProductionInterfaceStateEventArgs>? ConnectionEstablishedChanged;

		protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
		{
			// Suppresses repeats: with several handlers, only the first handler that reports a new
			// state is relayed, and identical reports from the others are dropped.
			if (_connectionChangedIsConnected == args.ConnectionEstablished)
			{
				return;
			}
			_connectionChangedIsConnected = args.ConnectionEstablished;
			this.ConnectionEstablishedChanged?.Invoke(this, args);
		}

		public event EventHandler<EventArgs>? SettingsChanged;

		protected void OnSettingsChanged(EventArgs e)
		{
			this.SettingsChanged?.Invoke(this, e);
		}

		public event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;

		private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
		{
			this.ErrorOccured?.Invoke(this, e);
		}

		public event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;

		protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
		{
			this.RequestAction?.Invoke(this, e);
		}

		/// <summary>
		/// Describes this interface as XML. If a step throws, the error is logged and the element
		/// is returned with the children added before the failure.
		/// </summary>
		public XElement GetInfo()
		{
			XElement xElement = new XElement("ProductionServerInterface");
			try
			{
				bool value = TestConnection(out var _);
				xElement.Add(new XElement("State", $"{value}"));
				xElement.Add(new XElement("Name", Name ?? ""));
				xElement.Add(new XElement("Endpoint", $"{_settings.Host}:{_settings.Port};{_settings.User}"));
				// Workplaces are joined with "|". For example, handlers for WP1 and WP2 give
				// "WP1|WP2", and no handlers give an empty value.
				xElement.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select((CeresWorkplaceHandler wph) => wph.Settings.Processing.Workplace))));
				AssemblyName name = Assembly.GetExecutingAssembly().GetName();
				xElement.Add(new XElement("AssemblyName", name.Name));
				xElement.Add(new XElement("AssemblyVersion", name.Version));
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
			}
			return xElement;
		}

		/// <summary>
		/// Builds a status message whose Status comes from a live connection test. An exception
		/// turns Status false and appends the exception text, keeping any details already added.
		/// </summary>
		public DORLELIO.Cliptest.Base.DataTypes.Messages.StatusMessage GetStatus()
		{
			DORLELIO.Cliptest.Base.DataTypes.Messages.StatusMessage statusMessage = new DORLELIO.Cliptest.Base.DataTypes.Messages.StatusMessage
			{
				Name = Name,
				Description = StatusMessageDescriptions.ProductionInterface
			};
			try
			{
				statusMessage.Status = IsConnected;
				statusMessage.StatusDetails.Add(new DORLELIO.Cliptest.Base.DataTypes.StatusDetail(StatusDetailKeys.CommunicationServer, $"{_settings.Host}:{_settings.Port};{_settings.User}")
				{
					Description = "Grpc Connection"
				});
				statusMessage.StatusDetails.Add(new DORLELIO.Cliptest.Base.DataTypes.StatusDetail
				{
					Key = StatusDetailKeys.WorkplacesSet,
					Value = (string.Join("|", _workplaceHandlers.Select((CeresWorkplaceHandler wph) => wph.Settings.Processing.Workplace)) ?? "")
				});
				foreach (CeresWorkplaceHandler workplaceHandler in _workplaceHandlers)
				{
					// One custom detail per handler and per client scan bookmark. With bookmark B
					// and workplace WP1 the key is "[BWP1]", and the value is "[B]" filled in from
					// that handler's scan container.
					foreach (PrintingBookmarks clientScanContainerBookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
					{
						statusMessage.CustomDetails.Add(new DORLELIO.Cliptest.Base.DataTypes.CustomDetail($"[{clientScanContainerBookmark}{workplaceHandler.Workplace}]", Helper.ReplacePrintingBookmarks($"[{clientScanContainerBookmark}]", workplaceHandler.ScanContainer, null, "")));
					}
				}
				return statusMessage;
			}
			catch (Exception ex)
			{
				statusMessage.Status = false;
				statusMessage.StatusDetails.Add(new DORLELIO.Cliptest.Base.DataTypes.StatusDetail
				{
					Key = StatusDetailKeys.GeneralError,
					Value = $"{ex}"
				});
				return statusMessage;
			}
		}

		/// <summary>
		/// Routes a scan to the handler for the given workplace. The reply always carries the next
		/// expected scan setting, so the client can prompt for it. Exceptions are logged as fatal
		/// and returned as an error.
		/// </summary>
		public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
		{
			try
			{
				CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
				// An unknown workplace and a handler without a scan container both end here,
				// before the scan message is checked for null.
				if (ceresWorkplaceHandler?.ScanContainer == null)
				{
					return new ReturnContainer(ResultCode.Error, "Workplace " + workplace + " unknown");
				}
				if (scanMessage == null)
				{
					Logger.Log(LogLevels.Error, "Scan message is null.");
					return new ReturnContainer(ResultCode.Error, "Scan message is null");
				}
				// Without the order check, the scan is stored whatever its type.
				if (!checkScanOrder)
				{
					ceresWorkplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
					return new ReturnContainer(ResultCode.Ok, ceresWorkplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
				}
				// The order check compares the expected setting's Id with the scan's
				// MessageSettingId. On a mismatch the scan is not stored, and the expected setting
				// is returned with the error.
				ScannerMessageSetting nextScanInSequence = ceresWorkplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage);
				if (nextScanInSequence.Id != scanMessage.MessageSettingId)
				{
					return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {nextScanInSequence.MessageType}", nextScanInSequence);
				}
				ceresWorkplaceHandler.ScanContainer.HandleScannerMessage(scanMessage);
				return new ReturnContainer(ResultCode.Ok, ceresWorkplaceHandler.ScanContainer.GetNextScanInSequence(scanMessage));
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Fatal, ex);
				return new ReturnContainer(ResultCode.Error, $"{ex}");
			}
		}

		/// <summary>
		/// Unsubscribes each handler before disposing it, so a handler being torn down cannot raise
		/// events through this processor. The list is then dropped, so the instance is not usable
		/// after disposal.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					foreach (CeresWorkplaceHandler workplaceHandler in _workplaceHandlers)
					{
						workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
						workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
						workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
						workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
						workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
						workplaceHandler.Dispose();
					}
					_workplaceHandlers?.Clear();
					_workplaceHandlers = null;
				}
				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Returns the LED numbers to test. By default it uses the clips from the last start reply
		/// and falls back to the backend with the scanned module data. With UseProgramNumber it
		/// asks the backend using the program number parameter instead of the scanned modules.
		/// </summary>
		public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
		{
			CeresWorkplaceHandler ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
			if (ceresWorkplaceHandler == null)
			{
				return Array.Empty<int>();
			}
			// The data of every module scan held by the handler's scan container.
			List<string> modules = ceresWorkplaceHandler.ScanContainer.Modules.Select((Scan scan) => scan.Data).ToList();
			if (!_settings.UseProgramNumber)
			{
				// Clips parsed from a start reply carry an empty Workplace, so they always pass
				// the workplace filter.
				IEnumerable<int> enumerable = (filterClipsByWorkplace ? ceresWorkplaceHandler.ClipsToTest.Where((CeresClipToTest ctt) => ctt.Workplace == ceresWorkplaceHandler.Workplace || ctt.Workplace == string.Empty).Select((CeresClipToTest ctt) => ctt.Led) : ceresWorkplaceHandler.ClipsToTest.Select((CeresClipToTest ctt) => ctt.Led));
				// When the reply listed no clips, control falls through to the backend lookup with
				// the scanned modules.
				if (enumerable.Any())
				{
					return enumerable;
				}
			}
			else
			{
				// The program number comes from the custom details of the handler's last request.
				// Its value becomes the only module passed on.
				CustomDetail? customDetail = ceresWorkplaceHandler.Request.CustomDetails.FirstOrDefault((CustomDetail cd) => cd.Key.ToLower() == ProgramParameterIdentifier);
				if (customDetail == null)
				{
					string text = $"Program number not found for workplace {workplace} - option {nameof(Settings.UseProgramNumber)} is enabled.";
					Logger.Log(LogLevels.Error, text);
					OnErrorOccured(new ProductionInterfaceErrorEventArgs(ceresWorkplaceHandler.ClientId, DateTime.Now, LogLevels.Error, text));
					return Array.Empty<int>();
				}
				modules = new List<string> { customDetail.Value };
			}
			return getClipsToTestFromBackend(ksk, board, workplace, filterClipsByWorkplace, modules);
		}

		/// <summary>
		/// With no modules, the backend is asked by variant, board and workplace. Otherwise the
		/// modules are checked first. A null result means the check failed, and any returned
		/// entries are modules without a mapping. For example, modules A and B with only B unmapped
		/// return ["B"], and no clips are returned.
		/// </summary>
		private IEnumerable<int> getClipsToTestFromBackend(string board, string variant, string workplace, bool filterClipsByWorkplace, IEnumerable<string> modules)
		{
			if (!modules.Any())
			{
				return _backend.GetClipsToTest(variant, board, workplace, filterClipsByWorkplace);
			}
			List<string> list = _backend.CheckModules(modules.ToList());
			if (list == null)
			{
				string text = "Error during checking the modules='" + string.Join(" ", modules) + "'";
				Logger.Log(LogLevels.Error, text);
				return new List<int>();
			}
			if (list.Any())
			{
				string text2 = "No mappings found for modules='" + string.Join(" ", list) + "'";
				Logger.Log(LogLevels.Error, text2);
				return new List<int>();
			}
			// A null or empty clip list from the backend is logged and turned into an empty list
			// rather than returned as null.
			List<int> list2 = _backend.GetClipsToTest(modules.ToList())?.ToList();
			if (list2 == null || !list2.Any())
			{
				string text3 = "No test data found for modules=" + string.Join(" ", modules);
				Logger.Log(LogLevels.Error, text3);
				return new List<int>();
			}
			return list2;
		}

		/// <summary>
		/// Resets the workplace's scan container so the next start begins with fresh scans. An
		/// unknown workplace is only logged.
		/// </summary>
		public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
		{
			CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers?.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
			if (ceresWorkplaceHandler == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + workplace);
			}
			else
			{
				ceresWorkplaceHandler.ScanContainer?.Reset(true);
			}
		}

		/// <summary>
		/// Arguments that are null return before timing is logged. Lookup is by workplace, so a
		/// second client for an already known workplace only updates that handler's settings, and
		/// the handler keeps its original ClientId.
		/// </summary>
		public void RegisterClient(string clientId, ClientSettings settings)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			if (clientId == null || settings == null)
			{
				return;
			}
			try
			{
				CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(settings.Processing.Workplace));
				if (ceresWorkplaceHandler != null)
				{
					ceresWorkplaceHandler.UpdateSettings(settings);
					return;
				}
				ceresWorkplaceHandler = new CeresWorkplaceHandler(clientId, settings, _settings);
				// Each subscription here must be matched by an unsubscription in UnregisterClient
				// and Dispose.
				ceresWorkplaceHandler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
				ceresWorkplaceHandler.ErrorOccured += WorkplaceHandler_ErrorOccured;
				ceresWorkplaceHandler.TestStart += WorkplaceHandler_TestStart;
				ceresWorkplaceHandler.ConnectionEstablishedChanged += WorkplaceHandler_ConnectionEstablishedChanged;
				ceresWorkplaceHandler.RequestAction += WorkplaceHandler_RequestAction;
				_workplaceHandlers.Add(ceresWorkplaceHandler);
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{"CeresProcessor"}.{"RegisterClient"} - Duration: {stopwatch.Elapsed}");
			}
		}

		private void WorkplaceHandler_TestStart(object? sender, ProductionInterfaceRequestEventArgs e)
		{
			OnTestStart(e);
		}

		private void WorkplaceHandler_ErrorOccured(object? sender, ProductionInterfaceErrorEventArgs e)
		{
			OnErrorOccured(e);
		}

		private void WorkplaceHandler_RequestAction(object? sender, ProductionInterfaceActionEventArgs e)
		{
			OnRequestAction(e);
		}

		private void WorkplaceHandler_ConnectionEstablishedChanged(object? sender, ProductionInterfaceStateEventArgs e)
		{
			OnConnectionEstablishedChanged(e);
		}

		/// <summary>
		/// Moves the handler from Idle through Starting to Queued. Every failure logs, raises
		/// ErrorOccured, sets Idle and resets the scan container, except the busy case, which
		/// leaves the state as it was. A true result with headData set lets the caller raise
		/// TestStart.
		/// </summary>
		public bool StartTest(CeresWorkplaceHandler? workplaceHandler, ReadyStartTestEventArgs e, out ProductionInterfaceRequest? headData)
		{
			headData = null;
			try
			{
				if (workplaceHandler.State != ProcessStates.Idle)
				{
					string text = $"Workplace is busy with another process - current state is {workplaceHandler.State}";
					Logger.Log(LogLevels.Error, text);
					OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, text));
					workplaceHandler.ScanContainer.Reset(true);
					return false;
				}
				Logger.Log(LogLevels.Debug, "Requesting Ceres to start test for workplace " + workplaceHandler.Workplace);
				workplaceHandler.State = ProcessStates.Starting;
				List<Clip> list = new List<Clip>();
				// The board's configured clips are fetched only for clip tests. They are the
				// reference for the unconfigured clip check further down.
				if (workplaceHandler.ScanContainer.TestType == TestType.ClipTest)
				{
					list = _backend?.GetClipsOnBoard((string)workplaceHandler.ScanContainer.Board, string.Empty);
				}
				StartItemRequest request = CeresWorkplaceHandler.CreateStartTestRequest(workplaceHandler, e.CustomScans);
				CeresReturnContainer ceresReturnContainer = workplaceHandler.ExecuteRequest(request);
				if (ceresReturnContainer.Result != ResultCode.Ok)
				{
					string text = "Error starting test for workplace " + workplaceHandler.Workplace + ". " + ceresReturnContainer.Message;
					Logger.Log(LogLevels.Error, text);
					OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, text));
					workplaceHandler.State = ProcessStates.Idle;
					workplaceHandler.ScanContainer.Reset(true);
					return false;
				}
				// The reply object holds the JSON text of the start result, which is deserialized
				// into StartItemResult.
				StartItemResult? startItemResult = JsonConvert.DeserializeObject<StartItemResult>((string)(object)ceresReturnContainer.Object);
				if (startItemResult == null)
				{
					string text2 = $"Error deserializing response for workplace {workplaceHandler.Workplace}. {ceresReturnContainer}";
					Logger.Log(LogLevels.Error, text2);
					OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, text2));
					workplaceHandler.State = ProcessStates.Idle;
					workplaceHandler.ScanContainer.Reset(true);
					return false;
				}
				// Queued is set before parsing. A parse failure returns the handler to Idle.
				workplaceHandler.State = ProcessStates.Queued;
				// Besides building headData, parsing stores ProcessId, Instance, ItemCode, Request
				// and ClipsToTest on the handler.
				if (!ParseCeresResponse(startItemResult, workplaceHandler, out headData, out var errorMessage))
				{
					string text3 = "Ceres response has wrong format. " + errorMessage;
					Logger.Log(LogLevels.Error, text3);
					OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.UtcNow, LogLevels.Error, text3));
					workplaceHandler.State = ProcessStates.Idle;
					workplaceHandler.ScanContainer.Reset(true);
					return false;
				}
				if (_settings.UnconfiguredClipsSettings.CheckUnconfiguredClipsEnabled)
				{
					// Set after the operator aborted the unconfigured clips dialog. This rerun
					// skips the check once, clears the flag and lets the test start.
					if (workplaceHandler.UnconfiguredClipsDialogCanceled)
					{
						workplaceHandler.UnconfiguredClipsDialogCanceled = false;
						workplaceHandler.UnconfiguredClipsRequest = null;
						return true;
					}
					List<int> list2 = new List<int>();
					// Every clip from the reply whose LED is not in the board's clip list is
					// collected. For example, reply clips 1, 2 and 3 against board LEDs 1 and 3
					// give [2]. A null reply entry is recorded as -1.
					foreach (CeresClipToTest item in workplaceHandler.ClipsToTest)
					{
						if (!list.Any((Clip c) => c?.LED == item?.Led))
						{
							list2.Add(item?.Led ?? (-1));
						}
					}
					if (list2.Any())
					{
						Logger.Log(LogLevels.Warn, $"DRARIVEX answered with {list2.Count()} unconfigured clips: {string.Join(", ", list2)}");
						string question = $"Clips {string.Join(", ", list2)} are not in masterdata on board {headData.Board}. Try again to start test ?";
						DialogMessage data = new DialogMessage
						{
							IsPassword = false,
							CancelationEnabled = true,
							Title = "Unconfigured Clips",
							Question = question
						};
						// The original event args are kept so
						// HandleUnconfiguredClipsActionResponse can rerun the start after the
						// operator answers.
						workplaceHandler.UnconfiguredClipsRequest = new UnconfiguredClipsRequest
						{
							Board = headData.Board,
							Order = headData.OrderNumber,
							ReadyStartTestEventArgs = e,
							UnconfiguredLeds = list2
						};
						// Asks the client to continue or end the test. Returning false stops
						// TestStart, and the handler stays Queued until the answer arrives.
						OnRequestAction(new ProductionInterfaceActionEventArgs(workplaceHandler.ClientId, RequestActions.ContinueOrEndTest, null, new UserInteractionMessage(RequestActions.ContinueOrEndTest, Helper.Serialize(data, false))));
						return false;
					}
					// No unconfigured clips, so any stale request from an earlier attempt is
					// cleared.
					workplaceHandler.UnconfiguredClipsRequest = null;
				}
				return true;
			}
			catch (Exception ex)
			{
				// The scan container is null-checked here because the exception may have come from
				// a missing container.
				workplaceHandler.State = ProcessStates.Idle;
				workplaceHandler.ScanContainer?.Reset(true);
				Logger.Log(LogLevels.Error, ex);
				return false;
			}
		}

		/// <summary>
		/// Copies the item identifiers onto the handler, then derives parameters, test type and
		/// board, builds the head data, and replaces the handler's clip list. Exceptions are logged
		/// and return false, leaving errorMessage empty.
		/// </summary>
		public static bool ParseCeresResponse(StartItemResult ceresResponse, CeresWorkplaceHandler workplaceHandler, out ProductionInterfaceRequest? headData, out string errorMessage)
		{
			headData = null;
			errorMessage = string.Empty;
			try
			{
				if (ceresResponse == null)
				{
					errorMessage = $"[{workplaceHandler?.Workplace}] Failed to ParseCeresResponse - argument {"ceresResponse"} is null";
					Logger.Log(LogLevels.Error, errorMessage);
					return false;
				}
				if (workplaceHandler == null)
				{
					errorMessage = $"[{workplaceHandler?.Workplace}] Failed to ParseCeresResponse - argument {"workplaceHandler"} is null";
					Logger.Log(LogLevels.Error, errorMessage);
					return false;
				}
				workplaceHandler.ProcessId = $"{ceresResponse.Item.ItemId}";
				workplaceHandler.Instance = ceresResponse.Item.Instance;
				workplaceHandler.ItemCode = ceresResponse.Item.ItemCode;
				IEnumerable<CustomDetail> additionalDataFromRequest = getAdditionalDataFromRequest(ceresResponse, workplaceHandler);
				ProductionInterfaceProcessStatus testTypeFromRequest = getTestTypeFromRequest(ceresResponse, workplaceHandler, additionalDataFromRequest);
				// With no "testtype" parameter, the scan container's test type decides: ClipTest
				// maps to ClipTest and anything else to Test.
				if (testTypeFromRequest == ProductionInterfaceProcessStatus.None)
				{
					testTypeFromRequest = ((workplaceHandler.ScanContainer.TestType == TestType.ClipTest) ? ProductionInterfaceProcessStatus.ClipTest : ProductionInterfaceProcessStatus.Test);
				}
				string text = getBoardFromRequest(ceresResponse, workplaceHandler, additionalDataFromRequest);
				// Falls back to the scanned board when neither the parameters nor the reply's
				// board code supply one.
				if (string.IsNullOrEmpty(text))
				{
					text = (string)workplaceHandler.ScanContainer.Board;
				}
				headData = new ProductionInterfaceRequest(workplaceHandler.Workplace, ceresResponse.Item.ItemCode, text, ceresResponse.Item.OrderType, testTypeFromRequest, null, "", "");
				// All reply parameters travel with the head data. GetClipsToTest later reads the
				// program number from them.
				headData.CustomDetails.AddRange(additionalDataFromRequest);
				workplaceHandler.Request = headData;
				// An empty list here makes GetClipsToTest fall back to the backend.
				workplaceHandler.ClipsToTest = getClipsFromRequest(ceresResponse, workplaceHandler).ToList();
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return false;
			}
		}

		/// <summary>
		/// Priority is the "board" parameter first, then the reply's BoardCode, then an empty
		/// string, which the caller replaces with the scanned board.
		/// </summary>
		private static string getBoardFromRequest(StartItemResult ceresResponse, CeresWorkplaceHandler workplaceHandler, IEnumerable<CustomDetail> parameters)
		{
			try
			{
				if (parameters.Any())
				{
					CustomDetail? customDetail = parameters.FirstOrDefault((CustomDetail p) => p.Key.ToLower() == BoardParameterIdentifier);
					if (customDetail != null)
					{
						Logger.Log(LogLevels.Trace, "Received board '" + customDetail.Value + "' from Ceres process data");
						return customDetail.Value;
					}
				}
				if (!string.IsNullOrEmpty(ceresResponse.Board?.BoardCode))
				{
					Logger.Log(LogLevels.Trace, "Received board '" + ceresResponse.Board.BoardCode + "' from Ceres board data");
					return ceresResponse.Board.BoardCode;
				}
				Logger.Log(LogLevels.Trace, "No board found in Ceres response");
				return string.Empty;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return string.Empty;
			}
		}

		/// <summary>
		/// Any value other than "cliptest", ignoring case, maps to Test. For example, "ClipTest"
		/// gives ClipTest and "function" gives Test. A missing parameter gives None.
		/// </summary>
		private static ProductionInterfaceProcessStatus getTestTypeFromRequest(StartItemResult ceresResponse, CeresWorkplaceHandler workplaceHandler, IEnumerable<CustomDetail> parameters)
		{
			try
			{
				if (parameters.Any())
				{
					CustomDetail? customDetail = parameters.FirstOrDefault((CustomDetail p) => p.Key.ToLower() == TestTypeParameterIdentifier);
					if (customDetail != null)
					{
						ProductionInterfaceProcessStatus productionInterfaceProcessStatus = ((customDetail.Value.ToLower() == "cliptest") ? ProductionInterfaceProcessStatus.ClipTest : ProductionInterfaceProcessStatus.Test);
						Logger.Log(LogLevels.Trace, "Received testtype '" + customDetail.Value + "' from Ceres");
						return productionInterfaceProcessStatus;
					}
				}
				Logger.Log(LogLevels.Trace, "No testtype found in Ceres response");
				return ProductionInterfaceProcessStatus.None;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return ProductionInterfaceProcessStatus.None;
			}
		}

		/// <summary>
		/// Takes every process data entry whose Type equals the Parameters name, ignoring case, and
		/// flattens their parameter lists in order into CustomDetails. Duplicate names are kept, so
		/// lookups with FirstOrDefault use the first. The final projection is lazy and creates new
		/// CustomDetail objects on each enumeration.
		/// </summary>
		private static IEnumerable<CustomDetail> getAdditionalDataFromRequest(StartItemResult ceresResponse, CeresWorkplaceHandler workplaceHandler)
		{
			try
			{
				if (ceresResponse.ProcessDatas == null || !ceresResponse.ProcessDatas.Any())
				{
					Logger.Log(LogLevels.Trace, "Received no parameters from Ceres");
					return Array.Empty<CustomDetail>();
				}
				IEnumerable<CustomDetail> enumerable = from p in (from pd in ceresResponse.ProcessDatas.Where((ProcessData pd) => pd.Type.ToLower() == CeresProcessDatalistTypes.Parameters.ToString().ToLower())
						select pd.Parameters).ToList().SelectMany((List<ParameterEntry> kvp) => kvp)
					select new CustomDetail(p.Name, p.Value);
				Logger.Log(LogLevels.Trace, $"Received {enumerable.Count()} parameters from Ceres");
				return enumerable;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return Array.Empty<CustomDetail>();
			}
		}

		/// <summary>
		/// Reads only the first process data named TestList with type Values. Non-numeric and
		/// repeated entries are skipped with a warning. For example, "5", "x", "5", "7" give clips
		/// 5 and 7. An exception, such as from a missing process data list, yields an empty result.
		/// </summary>
		private static IEnumerable<CeresClipToTest> getClipsFromRequest(StartItemResult ceresResponse, CeresWorkplaceHandler workplaceHandler)
		{
			try
			{
				List<CeresClipToTest> clips = new List<CeresClipToTest>();
				if (ceresResponse.ProcessDatas.Count > 0)
				{
					ProcessData? processData = ceresResponse.ProcessDatas.FirstOrDefault((ProcessData p) => p.Name.ToLower() == CeresProcessDatalistNames.TestList.ToString().ToLower() && p.Type.ToLower() == CeresProcessDatalistTypes.Values.ToString().ToLower());
					if (processData != null)
					{
						foreach (string value in processData.Values)
						{
							if (!int.TryParse(value, out var result))
							{
								Logger.Log(LogLevels.Warn, "Ignoring clip - clip is not a number. Value found: " + value);
							}
							else if (clips.Any((CeresClipToTest kvp) => kvp.Led == result))
							{
								Logger.Log(LogLevels.Warn, $"Ignoring clip - clip {result} already in list");
							}
							else
							{
								clips.Add(new CeresClipToTest(result, string.Empty));
							}
						}
						Logger.Log(LogLevels.Trace, $"Received {clips.Count} clips to test from ceres");
						return clips;
					}
				}
				Logger.Log(LogLevels.Trace, "No clips to test found in Ceres response. Using clips from backend");
				return clips;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
				return Array.Empty<CeresClipToTest>();
			}
		}

		/// <summary>
		/// Runs when a handler reports that scanning is complete.
		/// HandleUnconfiguredClipsActionResponse also calls it directly to retry a start.
		/// </summary>
		private void WorkplaceHandler_ReadyStartTest(object? sender, ReadyStartTestEventArgs e)
		{
			CeresWorkplaceHandler? ceresWorkplaceHandler = sender as CeresWorkplaceHandler;
			if (ceresWorkplaceHandler == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found.");
			}
			else if (StartTest(ceresWorkplaceHandler, e, out var headData))
			{
				OnTestStart(new ProductionInterfaceRequestEventArgs(headData, e.SequenceId, null));
			}
		}

		/// <summary>
		/// Only sets the handler back to Idle and leaves its scan container untouched. The result
		/// is false when no handler has that workplace.
		/// </summary>
		public bool ResetProcessStatus(string workplace, TestType type, string board)
		{
			CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
			if (ceresWorkplaceHandler == null)
			{
				return false;
			}
			ceresWorkplaceHandler.State = ProcessStates.Idle;
			return true;
		}

		/// <summary>
		/// Runs the RPC call on a task and waits up to five seconds. On timeout the task keeps
		/// running in the background and may still create the shared client, but its result is
		/// discarded. An empty reply counts as failure, with an empty error text.
		/// </summary>
		public bool TestConnection(out string error)
		{
			error = string.Empty;
			string taskError = string.Empty;
			bool success = false;
			if (Task.Factory.StartNew(delegate
			{
				try
				{
					taskError = string.Empty;
					if (_testConnectionClient == null)
					{
						_testConnectionClient = CeresWorkplaceHandler.CreateRpcClient(_settings.Host, _settings.Port, "", 900);
					}
					TestConnectionRequest testConnectionRequest = CeresWorkplaceHandler.CreateTestConnectionRequest();
					// Sends the test request with an empty JSON object as its body. Any non-empty
					// reply counts as connected.
					string text = _testConnectionClient.Execute(testConnectionRequest.Scope, testConnectionRequest.Request, "{}");
					Logger.Log(LogLevels.Debug, "Ceres response: " + text);
					if (!string.IsNullOrEmpty(text))
					{
						success = true;
					}
					else
					{
						success = false;
						taskError = text;
					}
				}
				catch (Exception ex)
				{
					taskError = $"Connection failed.{ex}";
				}
			}).Wait(5000))
			{
				error = taskError;
				return success;
			}
			error = "Connection test timed out";
			return false;
		}

		/// <summary>
		/// Forwards a changed test to UpdateProcessStatus and logs a false result.
		/// </summary>
		public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
				if (e.Test == null)
				{
					Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null");
					return;
				}
				Test test = e.Test;
				if (!UpdateProcessStatus(test))
				{
					Logger.Log(LogLevels.Error, "Error updating process status for workplace=" + test.Workplace);
				}
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{"CeresProcessor"}.{"TestProcessor_TestChangedEvent"} - Duration: {stopwatch.Elapsed}");
			}
		}

		public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
		{
		}

		/// <summary>
		/// Every handler with this client id is removed. The matches are copied first because the
		/// list is changed inside the loop. Handlers are unsubscribed before being disposed.
		/// </summary>
		public void UnregisterClient(string clientId)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
				if (clientId == null)
				{
					return;
				}
				foreach (CeresWorkplaceHandler item in _workplaceHandlers.Where((CeresWorkplaceHandler wph) => wph.ClientId.Equals(clientId)).ToList())
				{
					item.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
					item.ErrorOccured -= WorkplaceHandler_ErrorOccured;
					item.TestStart -= WorkplaceHandler_TestStart;
					item.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
					item.RequestAction -= WorkplaceHandler_RequestAction;
					_workplaceHandlers.Remove(item);
					item.Dispose();
				}
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{"CeresProcessor"}.{"UnregisterClient"} - Duration: {stopwatch.Elapsed}");
			}
		}

		/// <summary>
		/// Live mode tests are ignored and reported as success. Canceled and unsubmitted tests only
		/// set the handler to Ready. Every other test is passed to the handler as an update.
		/// </summary>
		private bool UpdateProcessStatus(Test test)
		{
			if (test == null)
			{
				Logger.Log(LogLevels.Error, "Test is null in UpdateProcessStatus");
				return false;
			}
			if (test.LiveMode)
			{
				return true;
			}
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
				CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(test.Workplace));
				if (ceresWorkplaceHandler == null)
				{
					Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test.Workplace);
					return false;
				}
				if (test.Status == TestStatus.Canceled || test.Status == TestStatus.NotSubmitted)
				{
					if (ceresWorkplaceHandler.State != ProcessStates.Ready)
					{
						ceresWorkplaceHandler.State = ProcessStates.Ready;
					}
					return true;
				}
				ceresWorkplaceHandler.Update(new ProductionServerUpdate(test));
				return true;
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{"CeresProcessor"}.{"UpdateProcessStatus"} - Duration: {stopwatch.Elapsed}");
			}
		}

		public void WriteClipLog(Test test)
		{
		}

		/// <summary>
		/// Stores the export on the workplace's handler. A missing export, missing information or
		/// empty workplace is only logged.
		/// </summary>
		public void WriteClipsToTest(ExportTest exportTest)
		{
			if (exportTest?.Information == null || string.IsNullOrEmpty(exportTest.Information?.Workplace))
			{
				Logger.Log(LogLevels.Warn, "Unable to write clips to test - invalid argument");
				return;
			}
			CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.Workplace.Equals(exportTest.Information.Workplace));
			if (ceresWorkplaceHandler == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + exportTest.Information.Workplace);
			}
			else
			{
				ceresWorkplaceHandler.ExportTest = exportTest;
			}
		}

		public void WriteErrorLog(Test test)
		{
		}

		/// <summary>
		/// Takes the values from the view model, keeps them as current settings, and writes them to
		/// the default location.
		/// </summary>
		public void SaveSettings()
		{
			_settings = ViewModel.Save();
			SaveSettings(_settings);
		}

		public static void SaveSettings(Settings settings)
		{
			// The file lives under DefaultFolder in the Cliptest service folder, while
			// LoadSettings passes SettingsBase.Read the same folder path without DefaultFolder.
			SaveSettings(Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName), settings);
		}

		/// <summary>
		/// Write failures are logged, never thrown. A result that carries an exception is logged as
		/// an error.
		/// </summary>
		public static void SaveSettings(string path, Settings settings)
		{
			try
			{
				SettingsResult<Settings> settingsResult = SettingsBase.Write(settings, path);
				Logger.Log(LogLevels.Trace, $"Saved settings with result {settingsResult.Result}");
				if (settingsResult.Exception != null)
				{
					Logger.Log(LogLevels.Error, settingsResult.Exception);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Fatal, ex);
			}
		}

		/// <summary>
		/// Falls back to defaults when the file gives no settings. When version directories are off
		/// and the file is missing, it writes the defaults to that path. Any exception is logged
		/// and answered with SettingsBase defaults.
		/// </summary>
		private static Settings LoadSettings(out string error)
		{
			error = string.Empty;
			try
			{
				string text = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", SettingsFileName);
				SettingsResult<Settings> settingsResult = SettingsBase.Read<Settings>(text);
				Logger.Log(LogLevels.Trace, $"Loaded settings with result {settingsResult.Result}");
				if (settingsResult.Exception != null)
				{
					Logger.Log(LogLevels.Error, settingsResult.Exception);
				}
				Settings currentSettings = settingsResult.CurrentSettings ?? Settings.GetDefaults();
				if (!SettingsBase.UseVersionDirectories && !File.Exists(text))
				{
					SaveSettings(text, currentSettings);
				}
				return currentSettings;
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Fatal, ex);
				Settings result = SettingsBase.GetDefaults<Settings>(out var exception);
				if (exception != null)
				{
					Logger.Log(LogLevels.Fatal, exception);
				}
				return result;
			}
		}

		/// <summary>
		/// Reloads the file and refreshes the view model. Unlike CheckSettingsChanged, it does not
		/// push the settings to the handlers.
		/// </summary>
		public void UpdateSettings()
		{
			_settings = LoadSettings(out var _);
			ViewModel.Update(_settings);
		}

		/// <summary>
		/// Only LicenseDetailsChanged is acted on. Other actions return true with no effect, and an
		/// undeserializable license payload returns false before any handler is touched.
		/// </summary>
		public bool SendAnonymousObject(DataContainer data)
		{
			if (data == null)
			{
				Logger.Log(LogLevels.Warn, "Argument data is null");
				return false;
			}
			if (data.ProcessAction == ProcessActions.LicenseDetailsChanged)
			{
				LicenseDetailsMessage? licenseDetailsMessage = Helper.Deserialize<LicenseDetailsMessage>(data.Data);
				if (licenseDetailsMessage == null)
				{
					Logger.Log(LogLevels.Error, "License information is null");
					return false;
				}
				foreach (CeresWorkplaceHandler workplaceHandler in _workplaceHandlers)
				{
					workplaceHandler.UpdateLicenseInformation(licenseDetailsMessage);
				}
				_licenseInformation = licenseDetailsMessage;
			}
			return true;
		}

		/// <summary>
		/// Builds the variant from the arguments alone, without a backend lookup.
		/// </summary>
		public Variant GetVariant(string workplace, string variant, string kskType, TestType testType)
		{
			return new Variant
			{
				Name = variant,
				KSKType = new OrderType
				{
					Name = kskType
				}
			};
		}

		public IEnumerable<Variant> GetVariants(string clientId)
		{
			return new List<Variant>();
		}

		/// <summary>
		/// Found by client id. Only the scanner message configuration of the new settings is
		/// applied.
		/// </summary>
		public bool SetClientSettings(string clientId, ClientSettings settings)
		{
			CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
			if (ceresWorkplaceHandler == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for clientId " + clientId);
				return false;
			}
			ceresWorkplaceHandler.ScanContainer.UpdateConfiguration(settings.ScannerMessageConfiguration);
			return true;
		}

		/// <summary>
		/// Answers to the unconfigured clips dialog are handled here. Every other action goes to
		/// the handler of the responding client.
		/// </summary>
		public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
		{
			Logger.Log(LogLevels.Debug, $"Received response for action {response.RequestAction} from client {response.ClientId}");
			CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.ClientId.Equals(response.ClientId));
			if (ceresWorkplaceHandler == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for client " + response.ClientId);
			}
			else if (response.RequestAction == RequestActions.ContinueOrEndTest)
			{
				HandleUnconfiguredClipsActionResponse(response, ceresWorkplaceHandler);
			}
			else
			{
				ceresWorkplaceHandler.ActionResponseReceived(response);
			}
		}

		/// <summary>
		/// Idle is set first so that the rerun of StartTest passes its busy check. An unreadable
		/// payload stops here with no retry. An aborted dialog sets the skip flag, so the rerun
		/// starts despite unconfigured clips. A confirmed dialog reruns the full check. The
		/// optional file records whether the operator aborted.
		/// </summary>
		private void HandleUnconfiguredClipsActionResponse(ProductionInterfaceActionEventArgs response, CeresWorkplaceHandler workplaceHandler)
		{
			workplaceHandler.State = ProcessStates.Idle;
			if (!Helper.TryDeserialize<DialogMessage>(response.Data.Data, out var ret))
			{
				Logger.Log(LogLevels.Warn, "Invalid response format from client");
				return;
			}
			if (_settings.UnconfiguredClipsSettings.CreateFileEnabled)
			{
				UnconfiguredClipsRequest.WriteUnconfiguredClipsFile(_settings.UnconfiguredClipsSettings, workplaceHandler.UnconfiguredClipsRequest, ret.Username, ret?.Result == false);
			}
			if (ret?.Result == false)
			{
				Logger.Log(LogLevels.Info, "Operator aborted - starting test with unconfigured clips");
				workplaceHandler.UnconfiguredClipsDialogCanceled = true;
			}
			// Reruns the start with the event args stored when the dialog was raised.
			WorkplaceHandler_ReadyStartTest(workplaceHandler, workplaceHandler.UnconfiguredClipsRequest.ReadyStartTestEventArgs);
		}

		public bool CanTestBeFinished(Test test)
		{
			return true;
		}

		T IProductionServer.GetValue<T>(BackendValueTypes type)
		{
			return default(T);
		}

		/// <summary>
		/// A new session for a known client clears that handler's scans, so scanning starts over.
		/// </summary>
		public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
				if (clientId == null)
				{
					return;
				}
				CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
				if (ceresWorkplaceHandler != null)
				{
					ceresWorkplaceHandler.ScanContainer.Reset(true);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"RegisterSession"} - Duration: {stopwatch.Elapsed}");
			}
		}

		/// <summary>
		/// Only logs how long the call took.
		/// </summary>
		public void UnregisterSession(string clientId, ISessionProcessor session)
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
			}
			finally
			{
				stopwatch.Stop();
				Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"UnregisterSession"} - Duration: {stopwatch.Elapsed}");
			}
		}

		/// <summary>
		/// Stores the operator name on the client's handler. An empty client id or unknown client
		/// does nothing.
		/// </summary>
		public void OperatorChanged(string clientId, string operatorName)
		{
			try
			{
				if (string.IsNullOrEmpty(clientId))
				{
					return;
				}
				CeresWorkplaceHandler? ceresWorkplaceHandler = _workplaceHandlers.FirstOrDefault((CeresWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
				if (ceresWorkplaceHandler != null)
				{
					ceresWorkplaceHandler.OperatorName = operatorName;
				}
			}
			catch (Exception ex)
			{
				Logger.Log(LogLevels.Error, ex);
			}
		}
	}
}
