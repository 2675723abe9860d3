/*
 * Exported through MEF as a production server, this class keeps one workplace handler per
 * workplace and routes calls to the handler that matches a workplace name or client id. Init has
 * to run first, because it creates the handler list that almost every other member reads;
 * RegisterClient then fills that list. Each handler's events are re-raised as this object's own
 * events. Interface settings are read from a settings file, given to handlers when they are
 * created, and pushed again by CheckSettingsChanged. The MES connection check calls the WCF
 * service in a background task and waits at most five seconds.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using DORLELIO.Cliptest.Interface.AlbeRel.Enums;
using DORLELIO.Cliptest.Interface.AlbeRel.SettingsControl;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using BECWCFServiceDLL;
using XMLData = DORLELIO.Cliptest.Interface.AlbeRel.Models.MESQueryProductionXMLDataResponse.XMLData;

namespace DORLELIO.Cliptest.Interface.AlbeRel;

/// <summary>
/// MEF discovers this class through the Export attribute and supplies it wherever an
/// IProductionServer import is resolved.
/// </summary>
[Export(typeof(IProductionServer))]
public class AutomationProcessor : IProductionServer, IDisposable
{
	/// <summary>
	/// Init sets this backend and CheckSettingsChanged replaces it; Dispose sets it to null.
	/// </summary>
	private IBackend _backend;
	private bool _disposed;
	/// <summary>
	/// Created empty by Init and set to null by Dispose. Lookups by Workplace or ClientId take the
	/// first handler that matches.
	/// </summary>
	private List<AlbeRelWorkplaceHandler> _workplaceHandlers;
	private const string SettingsFileName = "DORLELIO.Cliptest.Interface.AlbeRel.settings";
	private Settings _settings;
	/// <summary>
	/// Starts as true, so a handler that reports "connected" before any loss is not forwarded; the
	/// first event to pass is a report of a lost connection.
	/// </summary>
	private bool _connectionChangedIsConnected = true;
	private SettingsViewModel? _viewModel;
	private object? _uiControl;

	public string Name => "DRARIVEX Automation";

	/// <summary>
	/// Each read runs a full TestConnection, so reading this property can block for up to five
	/// seconds.
	/// </summary>
	public bool IsConnected
	{
		get
		{
			string error;
			return TestConnection(out error);
		}
	}

	/// <summary>
	/// Shares _viewModel with UiElement. Whichever member runs first creates the view model and
	/// subscribes to SettingsChanged, so the subscription happens only once.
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

	/// <summary>
	/// The view is built only once. The view model becomes its DataContext and also keeps a
	/// reference back to it through View.
	/// </summary>
	public object UiElement
	{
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

	public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStart;

	private void _viewModel_SettingsChanged(object? sender, EventArgs e)
	{
		OnSettingsChanged(e);
	}

	private void OnTestStart(ProductionInterfaceRequestEventArgs e)
	{
		this.TestStart?.Invoke(this, e);
	}

	public event EventHandler<ProductionInterfaceRequestEventArgs>? TestInProcess;

	public event EventHandler<ProductionInterfaceRequestEventArgs>? TestStop;

	public event EventHandler<ProductionInterfaceStateEventArgs>? ConnectionEstablishedChanged;

	/// <summary>
	/// A single flag is shared by all handlers. Example: if handler A reports false and then
	/// handler B also reports false, the event is raised only once, and it is raised again only
	/// when a true arrives.
	/// </summary>
	protected void OnConnectionEstablishedChanged(ProductionInterfaceStateEventArgs args)
	{
		if (_connectionChangedIsConnected != args.ConnectionEstablished)
		{
			_connectionChangedIsConnected = args.ConnectionEstablished;
			this.ConnectionEstablishedChanged?.Invoke(this, args);
		}
	}

	public event EventHandler<EventArgs>? SettingsChanged;

	protected void OnSettingsChanged(EventArgs e)
	{
		this.SettingsChanged?.Invoke(this, e);
	}

	public event EventHandler<ProductionInterfaceErrorEventArgs>? ErrorOccured;

	public event EventHandler<ProductionInterfaceActionEventArgs>? RequestAction;

	protected void OnRequestAction(ProductionInterfaceActionEventArgs e)
	{
		this.RequestAction?.Invoke(this, e);
	}

	private void OnErrorOccured(ProductionInterfaceErrorEventArgs e)
	{
		this.ErrorOccured?.Invoke(this, e);
	}

	/// <summary>
	/// Every handler is unsubscribed before it is set to Deactivated and disposed, so nothing it
	/// raises during shutdown reaches this object's subscribers.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				_backend = null;
				foreach (AlbeRelWorkplaceHandler workplaceHandler in _workplaceHandlers)
				{
					workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
					workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
					workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
					workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
					workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
					workplaceHandler.MESReportStateChange(OperationMode.Deactivated);
					workplaceHandler.Dispose();
				}
				// After this, the handlers can no longer be reached through this instance.
				_workplaceHandlers?.Clear();
				_workplaceHandlers = null;
			}
			_disposed = true;
		}
	}

	/// <summary>
	/// Cleaning the object
	/// </summary>
	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// There are two paths. If no modules have been scanned, the handler fetches MES data for the
	/// ksk, and the backend maps the product number or program name to clips. Otherwise the scanned
	/// module data is checked against the backend and clips are looked up per module. Every failure
	/// returns an empty list, never null.
	/// </summary>
	public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
	{
		AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
		// If the workplace is unknown or its handler has no scan container, the result is an empty
		// list.
		if (wph?.ScanContainer == null)
		{
			return new List<int>();
		}
		if (!wph.ScanContainer.Modules.Any())
		{
			XMLData xmlDataResponse = wph.GetDataFromRequest(ksk);
			if (xmlDataResponse == null)
			{
				return new List<int>();
			}
			// The setting picks the key. Example: with UseProductNumber true, the backend is
			// queried with ProductNumber; with it false, ProgramName is used. Board, workplace and
			// the filter flag are used only on this path.
			return _backend.GetClipsToTest(_settings.UseProductNumber ? xmlDataResponse.ProductNumber : xmlDataResponse.ProgramName, board, workplace, filterClipsByWorkplace);
		}
		// CheckModules returns null when checking fails. Otherwise it returns the module data that
		// has no mapping, so an empty list means every module is mapped.
		List<string> list = _backend.CheckModules(wph.ScanContainer.Modules.Select((Scan scan) => scan.Data).ToList());
		if (list == null)
		{
			// The Scan objects are joined through their string form, not through their Data.
			string text = "Error during checking the modules='" + string.Join(" ", wph.ScanContainer.Modules) + "'";
			Logger.Log(LogLevels.Error, text, LogDestination.Both);
			return new List<int>();
		}
		if (list.Any())
		{
			string text2 = "No mappings found for modules='" + string.Join(" ", list) + "'";
			Logger.Log(LogLevels.Error, text2, LogDestination.Both);
			return new List<int>();
		}
		// The clips come from the module data alone, and any null result from the backend is
		// turned into an empty list by the check below.
		List<int> list2 = _backend.GetClipsToTest(wph.ScanContainer.Modules.Select((Scan scan) => scan.Data).ToList())?.ToList();
		if (list2 == null || !list2.Any())
		{
			string text3 = "No test data found for modules=" + string.Join(" ", wph.ScanContainer.Modules);
			Logger.Log(LogLevels.Error, text3, LogDestination.Both);
			return new List<int>();
		}
		return list2;
	}

	/// <summary>
	/// Builds a summary element. State is true only when a backend exists, it is not named
	/// "EmptyBackend", and the connection test succeeds. Short-circuit evaluation skips the slow
	/// test in the other cases. If an exception occurs, it is logged and the element is returned
	/// with whatever children were added before it.
	/// </summary>
	public XElement GetInfo()
	{
		XElement infoElement = new XElement("ProductionServerInterface");
		try
		{
			infoElement.Add(new XElement("State", $"{_backend != null && !_backend.Name.Equals("EmptyBackend") && TestConnection(out var _)}"));
			infoElement.Add(new XElement("Name", Name ?? ""));
			// Workplaces are joined with a pipe, for example two handlers give "WP1|WP2".
			infoElement.Add(new XElement("Workplaces", string.Join("|", _workplaceHandlers.Select((AlbeRelWorkplaceHandler wph) => wph.Settings.Processing.Workplace))));
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			infoElement.Add(new XElement("AssemblyName", name.Name));
			infoElement.Add(new XElement("AssemblyVersion", name.Version));
		}
		catch (Exception ex)
		{
			Logger.Log(LogLevels.Error, ex.Message, ex, LogDestination.Both);
		}
		return infoElement;
	}

	/// <summary>
	/// State is decided in the same way as in GetInfo. The details then list the client ids and the
	/// "workplace (state)" pairs, plus one resolved printing bookmark per handler and bookmark. If
	/// an exception occurs, Status is set to false and the exception text is added; any details
	/// added before it stay in place.
	/// </summary>
	public StatusMessage GetStatus()
	{
		StatusMessage status = new StatusMessage
		{
			Name = Name,
			Description = StatusMessageDescriptions.ProductionInterface
		};
		try
		{
			status.Status = _backend != null && !_backend.Name.Equals("EmptyBackend") && TestConnection(out var _);
			status.StatusDetails.Add(new StatusDetail
			{
				Key = StatusDetailKeys.Workplaces,
				Value = string.Join("|", _workplaceHandlers.Select((AlbeRelWorkplaceHandler wph) => wph.ClientId)) ?? ""
			});
			status.StatusDetails.Add(new StatusDetail
			{
				Key = StatusDetailKeys.WorkplaceStates,
				Value = string.Join("|", _workplaceHandlers.Select((AlbeRelWorkplaceHandler wph) => $"{wph.Settings.Processing.Workplace} ({wph.ConnectionState})")) ?? ""
			});
			foreach (AlbeRelWorkplaceHandler wph2 in _workplaceHandlers)
			{
				foreach (PrintingBookmarks bookmark in PrintingBookmarksMethods.GetClientScanContainerBookmarks())
				{
					// The key joins the bookmark name and the workplace. Example: bookmark B at
					// workplace WP1 gives key "[BWP1]", and its value is "[B]" filled in from that
					// handler's scan container.
					status.CustomDetails.Add(new CustomDetail($"[{bookmark}{wph2.Workplace}]", Helper.ReplacePrintingBookmarks($"[{bookmark}]", wph2.ScanContainer, null, "")));
				}
			}
			return status;
		}
		catch (Exception ex)
		{
			status.Status = false;
			status.StatusDetails.Add(new StatusDetail
			{
				Key = StatusDetailKeys.ErrorState,
				Value = $"{ex}"
			});
			return status;
		}
	}

	/// <summary>
	/// The workplace is checked before the message, so an unknown workplace is reported even when
	/// the message is null. In both the order-checked and the unchecked path, the reply carries the
	/// next expected scan setting for the caller.
	/// </summary>
	public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
	{
		try
		{
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
			if (wph?.ScanContainer == null)
			{
				return new ReturnContainer(ResultCode.Error, "Workplace " + workplace + " unknown", null);
			}
			if (scanMessage == null)
			{
				Logger.Log(LogLevels.Error, "Scan message is null.", LogDestination.Both);
				return new ReturnContainer(ResultCode.Error, "Scan message is null", null);
			}
			if (!checkScanOrder)
			{
				wph.ScanContainer.HandleScannerMessage(scanMessage);
				return new ReturnContainer(ResultCode.Success, wph.ScanContainer.GetNextScanInSequence(scanMessage));
			}
			// The expected scan is worked out before the message is applied, so a scan that is
			// rejected leaves the scan container unchanged. The expected setting is returned with
			// the error so the caller can ask for it.
			ScannerMessageSetting nextScan = wph.ScanContainer.GetNextScanInSequence(scanMessage);
			if (nextScan.Id != scanMessage.MessageSettingId)
			{
				return new ReturnContainer(ResultCode.Error, $"Received scan {scanMessage.Data} in wrong sequence of type {scanMessage.MessageType}. Expected scan of type {nextScan.MessageType}", nextScan);
			}
			wph.ScanContainer.HandleScannerMessage(scanMessage);
			return new ReturnContainer(ResultCode.Success, wph.ScanContainer.GetNextScanInSequence(scanMessage));
		}
		catch (Exception ex)
		{
			Logger.Log(LogLevels.Fatal, ex, LogDestination.Both);
			return new ReturnContainer(ResultCode.Error, $"{ex}", null);
		}
	}

	/// <summary>
	/// Initializing the object
	/// </summary>
	public bool Init(Settings settings, IBackend backend, out string error)
	{
		// The handler list is replaced by a new empty one, so calling Init again drops any
		// registered handlers without unsubscribing from them. This overload always returns true
		// with an empty error.
		_workplaceHandlers = new List<AlbeRelWorkplaceHandler>();
		error = string.Empty;
		_backend = backend;
		_settings = settings;
		return true;
	}

	public bool Init(IBackend backend, out string error)
	{
		// LoadSettings always returns settings, falling back to defaults, and it leaves error
		// empty.
		_settings = LoadSettings(out error);
		return Init(_settings, backend, out error);
	}

	/// <summary>
	/// The settings are reloaded from the file and given to each existing handler. Handlers
	/// registered later receive _settings through their constructor.
	/// </summary>
	public void CheckSettingsChanged(IBackend backend)
	{
		_backend = backend;
		string error;
		_settings = LoadSettings(out error);
		foreach (AlbeRelWorkplaceHandler workplaceHandler in _workplaceHandlers)
		{
			workplaceHandler.ApplyInterfaceSettings(_settings);
		}
	}

	public void UnregisterAllClients()
	{
		// ToList takes a snapshot first, because UnregisterClient removes entries from
		// _workplaceHandlers. Enumerating the live list while it changes would throw
		// InvalidOperationException.
		foreach (string clientId in _workplaceHandlers.Select((AlbeRelWorkplaceHandler wph) => wph.ClientId).ToList())
		{
			UnregisterClient(clientId);
		}
	}

	public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
	{
		// Only the workplace is used here. The matching handler's scan container is reset, if it
		// has one.
		AlbeRelWorkplaceHandler? wph = _workplaceHandlers?.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(workplace));
		if (wph == null)
		{
			Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + workplace, LogDestination.Both);
		}
		else
		{
			wph.ScanContainer?.Reset(true);
		}
	}

	/// <summary>
	/// Handlers are keyed by the workplace in the client settings, not by clientId. A second
	/// registration for the same workplace updates the existing handler in place instead of
	/// creating another. A null argument returns before the try block, so no duration is logged in
	/// that case.
	/// </summary>
	public void RegisterClient(string clientId, ClientSettings settings)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		if (clientId == null || settings == null)
		{
			return;
		}
		try
		{
			AlbeRelWorkplaceHandler? handler = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(settings.Processing.Workplace));
			if (handler != null)
			{
				handler.UpdateSettings(settings);
			}
			else
			{
				// The new handler receives both the client settings and the interface settings.
				// Its five events are detached again in Dispose and UnregisterClient.
				handler = new AlbeRelWorkplaceHandler(clientId, settings, _settings);
				handler.ReadyStartTest += WorkplaceHandler_ReadyStartTest;
				handler.ErrorOccured += WorkplaceHandler_ErrorOccured;
				handler.TestStart += WorkplaceHandler_TestStart;
				handler.ConnectionEstablishedChanged += WorkplaceHandler_ConnectionEstablishedChanged;
				handler.RequestAction += WorkplaceHandler_RequestAction;
				_workplaceHandlers.Add(handler);
			}
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{"AutomationProcessor"}.{"RegisterClient"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	private void WorkplaceHandler_TestStart(object? sender, ProductionInterfaceRequestEventArgs e)
	{
		OnTestStart(e);
	}

	private void WorkplaceHandler_ErrorOccured(object sender, ProductionInterfaceErrorEventArgs e)
	{
		OnErrorOccured(e);
	}

	private void WorkplaceHandler_RequestAction(object sender, ProductionInterfaceActionEventArgs e)
	{
		OnRequestAction(e);
	}

	private void WorkplaceHandler_ConnectionEstablishedChanged(object sender, ProductionInterfaceStateEventArgs e)
	{
		OnConnectionEstablishedChanged(e);
	}

	/// <summary>
	/// A null test fails. Tests in live mode are skipped but count as success. Any other test is
	/// handed to its workplace handler as a ProductionServerUpdate. Exceptions are not caught here
	/// and reach the caller.
	/// </summary>
	private bool UpdateProcessStatus(Test? test)
	{
		if (test == null)
		{
			Logger.Log(LogLevels.Error, "Test is null in UpdateProcessStatus", LogDestination.Both);
			return false;
		}
		if (test.LiveMode)
		{
			return true;
		}
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		try
		{
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(test.Workplace));
			if (wph == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test.Workplace, LogDestination.Both);
				return false;
			}
			wph.Update(new ProductionServerUpdate(test));
			return true;
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{"AutomationProcessor"}.{"UpdateProcessStatus"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	/// <summary>
	/// A handler raises this when its scans are complete. The handler builds the production request
	/// using the UseProductNumber setting. On error, ErrorOccured is raised and the scan container
	/// is reset, so scanning starts over. On success, TestStart carries the request together with
	/// the empty-test flag, the sequence id and the custom scans.
	/// </summary>
	private void WorkplaceHandler_ReadyStartTest(object? sender, ReadyStartTestEventArgs e)
	{
		if (!(sender is AlbeRelWorkplaceHandler workplaceHandler))
		{
			Logger.Log(LogLevels.Error, "WorkplaceHandler not found.", LogDestination.Both);
			return;
		}
		ReturnContainer response = workplaceHandler.GetProductionInterfaceRequest(_settings.UseProductNumber);
		if (response.Result == ResultCode.Error)
		{
			OnErrorOccured(new ProductionInterfaceErrorEventArgs(workplaceHandler.ClientId, DateTime.Now, LogLevels.Error, response.Message));
			workplaceHandler.ScanContainer.Reset(true);
		}
		else
		{
			OnTestStart(new ProductionInterfaceRequestEventArgs((ProductionInterfaceRequest)response.Object, workplaceHandler.Settings.Processing.TestSetting.StartEmptyTestAfterCliptest, e.SequenceId, e.CustomScans));
		}
	}

	public bool ResetProcessStatus(string workplace, TestType type, string board)
	{
		// No workplace state is changed; the method always reports success.
		return true;
	}

	/// <summary>
	/// The file is read from a relative path under "DORLELIO.Cliptest/DORLELIO.Cliptest.Service".
	/// When reading yields no settings or throws, defaults are used. When version directories are
	/// off and File.Exists, checked relative to the working directory, finds no file, the settings
	/// are written to that same relative path.
	/// </summary>
	private static Settings LoadSettings(out string error)
	{
		error = string.Empty;
		Settings settings;
		try
		{
			string fileName = Path.Combine("DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.AlbeRel.settings");
			SettingsResult<Settings> result = SettingsBase.Read<Settings>(fileName);
			Logger.Log(LogLevels.Trace, $"Loaded settings with result {result.Result}", LogDestination.Both);
			if (result.Exception != null)
			{
				Logger.Log(LogLevels.Error, result.Exception, LogDestination.Both);
			}
			settings = result.CurrentSettings ?? Settings.GetDefaults();
			if (!SettingsBase.UseVersionDirectories && !File.Exists(fileName))
			{
				SaveSettings(fileName, settings);
			}
		}
		catch (Exception exception)
		{
			Logger.Log(LogLevels.Fatal, exception, LogDestination.Both);
			settings = SettingsBase.GetDefaults<Settings>(out var exception2);
			if (exception2 != null)
			{
				Logger.Log(LogLevels.Fatal, exception2, LogDestination.Both);
			}
		}
		// This runs on every path, so the returned settings always have at least one
		// printing-settings node.
		if (settings.PrintingSettings == null || !settings.PrintingSettings.Nodes.Any())
		{
			settings.PrintingSettings = PrintingSettings.GetDefaults();
		}
		return settings;
	}

	public void SaveSettings()
	{
		// Reading ViewModel creates the view model if it does not exist yet. The saved settings
		// are not pushed to the handlers here; CheckSettingsChanged does that.
		_settings = ViewModel.Save();
		SaveSettings(_settings);
	}

	public static void SaveSettings(Settings settings)
	{
		// This path is rooted at SettingsBase.DefaultFolder, while the path in LoadSettings is
		// relative.
		SaveSettings(Path.Combine(SettingsBase.DefaultFolder, "DORLELIO.Cliptest", "DORLELIO.Cliptest.Service", "DORLELIO.Cliptest.Interface.AlbeRel.settings"), settings);
	}

	/// <summary>
	/// Write failures, whether reported in the result or thrown, are only logged and never reach
	/// the caller.
	/// </summary>
	public static void SaveSettings(string path, Settings settings)
	{
		try
		{
			SettingsResult<Settings> result = SettingsBase.Write(settings, path);
			Logger.Log(LogLevels.Trace, $"Saved settings with result {result.Result}", LogDestination.Both);
			if (result.Exception != null)
			{
				Logger.Log(LogLevels.Error, result.Exception, LogDestination.Both);
			}
		}
		catch (Exception exception)
		{
			Logger.Log(LogLevels.Fatal, exception, LogDestination.Both);
		}
	}

	public bool SendAnonymousObject(DataContainer data)
	{
		return true;
	}

	private static void Factory_Faulted(object? sender, EventArgs e)
	{
	}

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
				if (!Uri.TryCreate(_settings.ConnectionString, UriKind.Absolute, out var connectionString))
				{
					taskError = "Invalid connection string: " + _settings.ConnectionString;
					return false;
				}
				IBECWCFServiceHost_V5 serviceClient = AlbeRelWorkplaceHandler.GetWcfService(connectionString.Host, connectionString.Port, out var _);
				if (serviceClient == null)
				{
					taskError = $"Failed to create WCF client for connection string: {connectionString}";
					return false;
				}
				if (AlbeRelWorkplaceHandler.MESInitInterface(serviceClient, _settings.IdProductionLine).Result == Returncodes.OK_Queried_Action_Is_Permitted)
				{
					success = true;
				}
				else
				{
					success = false;
					taskError = "Failed to connect & init";
				}
				return success;
			}
			catch (Exception ex2)
			{
				taskError = $"Connection failed.{ex2}";
				return false;
			}
		}).Wait(5000))
		{
			error = taskError;
			return success;
		}
		// After a timeout the task keeps running in the background, and its eventual result is
		// discarded.
		error = "Connection test timed out";
		return false;
	}

	/// <summary>
	/// A null test is logged and ignored. A false result from UpdateProcessStatus is logged, but
	/// exceptions from it are not caught here.
	/// </summary>
	public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		try
		{
			if (e.Test == null)
			{
				Logger.Log(LogLevels.Error, "Error processing test changes - test argument is null", LogDestination.Both);
				return;
			}
			Test test = e.Test;
			if (!UpdateProcessStatus(test))
			{
				Logger.Log(LogLevels.Error, "Error updating process status for workplace=" + test.Workplace, LogDestination.Both);
			}
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{"AutomationProcessor"}.{"TestProcessor_TestChangedEvent"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
	{
	}

	/// <summary>
	/// Every handler with this client id is detached and removed. MESReportStateChange and Dispose
	/// are called on handlers only in Dispose, not here.
	/// </summary>
	public void UnregisterClient(string clientId)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		try
		{
			if (clientId == null)
			{
				return;
			}
			foreach (AlbeRelWorkplaceHandler workplaceHandler in _workplaceHandlers.Where((AlbeRelWorkplaceHandler wph) => wph.ClientId.Equals(clientId)).ToList())
			{
				workplaceHandler.ReadyStartTest -= WorkplaceHandler_ReadyStartTest;
				workplaceHandler.ErrorOccured -= WorkplaceHandler_ErrorOccured;
				workplaceHandler.TestStart -= WorkplaceHandler_TestStart;
				workplaceHandler.ConnectionEstablishedChanged -= WorkplaceHandler_ConnectionEstablishedChanged;
				workplaceHandler.RequestAction -= WorkplaceHandler_RequestAction;
				_workplaceHandlers.Remove(workplaceHandler);
			}
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{"AutomationProcessor"}.{"UnregisterClient"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		try
		{
			if (clientId == null)
			{
				return;
			}
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
			if (wph != null)
			{
				// Resetting the scan container means a new session for this client starts with no
				// scans.
				wph.ScanContainer.Reset(true);
			}
		}
		catch (Exception e)
		{
			Logger.Log(LogLevels.Error, e, LogDestination.Both);
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"RegisterSession"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	/// <summary>
	/// Only the duration is traced; no handler state is changed.
	/// </summary>
	public void UnregisterSession(string clientId, ISessionProcessor session)
	{
		Stopwatch stopWatch = new Stopwatch();
		stopWatch.Start();
		try
		{
		}
		finally
		{
			stopWatch.Stop();
			Logger.Log(LogLevels.Trace, $"{GetType().Name}.{"UnregisterSession"} - Duration: {stopWatch.Elapsed}", LogDestination.Both);
		}
	}

	public void UpdateSettings()
	{
		string error;
		// The settings are reloaded and the view model is refreshed; the handlers keep their
		// current interface settings.
		_settings = LoadSettings(out error);
		ViewModel.Update(_settings);
	}

	/// <summary>
	/// A null test gives a null workplace, which never matches a handler, so it is logged and the
	/// method returns. The handler receives the test marked with the WriteClipLog custom action.
	/// </summary>
	public void WriteClipLog(Test test)
	{
		try
		{
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(test?.Workplace));
			if (wph == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test?.Workplace, LogDestination.Both);
				return;
			}
			wph.Update(new ProductionServerUpdate(test)
			{
				CustomAction = (int)AlbeRelCustomAction.WriteClipLog
			});
		}
		catch (Exception e)
		{
			Logger.Log(LogLevels.Error, e, LogDestination.Both);
		}
	}

	public void WriteClipsToTest(ExportTest exportTest)
	{
	}

	/// <summary>
	/// Works like WriteClipLog, but nothing is sent unless SendFailureDataToMES is set. A missing
	/// handler is logged whatever that setting is.
	/// </summary>
	public void WriteErrorLog(Test test)
	{
		try
		{
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.Workplace.Equals(test?.Workplace));
			if (wph == null)
			{
				Logger.Log(LogLevels.Error, "WorkplaceHandler not found for workplace " + test?.Workplace, LogDestination.Both);
				return;
			}
			if (_settings.SendFailureDataToMES)
			{
				wph.Update(new ProductionServerUpdate(test)
				{
					CustomAction = (int)AlbeRelCustomAction.WriteErrorLog
				});
			}
		}
		catch (Exception e)
		{
			Logger.Log(LogLevels.Error, e, LogDestination.Both);
		}
	}

	/// <summary>
	/// Every failure returns an empty Variant, never null. When modules have been scanned, an empty
	/// variant is returned because clips then come from the module path. Otherwise the backend
	/// variant is cloned, its KSKType is set, and when MES data exists its Parameters are rebuilt
	/// from it.
	/// </summary>
	public Variant GetVariant(string clientId, string variantName, string kskType, TestType testType)
	{
		Logger.Log(LogLevels.Trace, $"GetVariant for client {clientId} and variant {variantName} and kskType {kskType} and type {testType}", LogDestination.Both);
		try
		{
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
			if (wph == null)
			{
				Logger.Log(LogLevels.Warn, "WorkplaceHandler for client-id " + clientId + " not found.", LogDestination.Both);
				return new Variant();
			}
			if (wph.ScanContainer != null && wph.ScanContainer.Modules.Any())
			{
				return new Variant();
			}
			if (_backend == null)
			{
				Logger.Log(LogLevels.Warn, "Backend not available.", LogDestination.Both);
				return new Variant();
			}
			if (_backend.GetVariant(kskType)?.Clone() is Variant variant)
			{
				variant.KSKType = new OrderType
				{
					Name = kskType
				};
				XMLData xmlDataResponse = wph.GetDataFromRequest(variantName);
				if (xmlDataResponse == null)
				{
					Logger.Log(LogLevels.Info, "No request data found for variant " + variantName + ".", LogDestination.Both);
				}
				else
				{
					// Parameters are added in a fixed order and empty values are skipped. Example:
					// if only ProgramName and ProductClass are set, there are two parameters, in
					// that order.
					variant.Parameters = new List<VariantParameter>();
					if (!string.IsNullOrEmpty(xmlDataResponse.ProductNumber))
					{
						variant.Parameters.Add(new VariantParameter(xmlDataResponse.ProductNumber));
					}
					if (!string.IsNullOrEmpty(xmlDataResponse.ProgramName))
					{
						variant.Parameters.Add(new VariantParameter(xmlDataResponse.ProgramName));
					}
					if (!string.IsNullOrEmpty(xmlDataResponse.WorkInstruction))
					{
						variant.Parameters.Add(new VariantParameter(xmlDataResponse.WorkInstruction));
					}
					if (!string.IsNullOrEmpty(xmlDataResponse.ProductName))
					{
						variant.Parameters.Add(new VariantParameter(xmlDataResponse.ProductName));
					}
					if (!string.IsNullOrEmpty(xmlDataResponse.ProductClass))
					{
						variant.Parameters.Add(new VariantParameter(xmlDataResponse.ProductClass));
					}
				}
				return variant;
			}
			string errorMessage = "Variant=" + kskType + " not found in backend";
			Logger.Log(LogLevels.Warn, errorMessage, LogDestination.Both);
			OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, errorMessage));
			return new Variant();
		}
		catch (Exception ex)
		{
			Logger.Log(LogLevels.Error, ex, LogDestination.Both);
			return new Variant();
		}
	}

	/// <summary>
	/// When the list is null or empty, a warning is raised for the client and that same null or
	/// empty value is returned.
	/// </summary>
	public IEnumerable<Variant>? GetVariants(string clientId)
	{
		List<Variant> variants = _backend.GetVariants();
		if (variants != null && variants.Any())
		{
			return variants;
		}
		Logger.Log(LogLevels.Warn, "No Variants available", LogDestination.Both);
		OnErrorOccured(new ProductionInterfaceErrorEventArgs(clientId, DateTime.Now, LogLevels.Warn, "No Variants available"));
		return variants;
	}

	/// <summary>
	/// The backend's answer is routed to the handler with the matching client id; an unknown client
	/// is only logged.
	/// </summary>
	public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
	{
		AlbeRelWorkplaceHandler? workplaceHandler = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.ClientId.Equals(response.ClientId));
		if (workplaceHandler == null)
		{
			Logger.Log(LogLevels.Error, "WorkplaceHandler not found for client " + response.ClientId, LogDestination.Both);
		}
		else
		{
			workplaceHandler.ActionResponseReceived(response);
		}
	}

	public bool CanTestBeFinished(Test test)
	{
		return true;
	}

	T IProductionServer.GetValue<T>(BackendValueTypes type)
	{
		// No backend values are provided, so this returns default(T), for example null or 0.
		return default(T);
	}

	/// <summary>
	/// An empty client id and an unknown client are both ignored. Otherwise the operator name is
	/// stored on the matching handler.
	/// </summary>
	public void OperatorChanged(string clientId, string operatorName)
	{
		try
		{
			if (string.IsNullOrEmpty(clientId))
			{
				return;
			}
			AlbeRelWorkplaceHandler? wph = _workplaceHandlers.FirstOrDefault((AlbeRelWorkplaceHandler wph) => wph.ClientId.Equals(clientId));
			if (wph != null)
			{
				wph.OperatorName = operatorName;
			}
		}
		catch (Exception e)
		{
			Logger.Log(LogLevels.Error, e, LogDestination.Both);
		}
	}
}
