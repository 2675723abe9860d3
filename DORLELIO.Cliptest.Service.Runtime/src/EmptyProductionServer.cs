/*
 * Stands in as a production server when client-server communication is off, satisfying
 * IProductionServer without contacting anything. Queries return empty lists, null, false or
 * placeholder objects, and writes or notifications are ignored. Init and RegisterClient raise
 * ErrorOccured so the user is told to pick a server in Settings. The class keeps no state, so
 * members can be called in any order.
 */
using DMMEBDKNIKBNFBIPBGBADKCPABBIFCNLMOFM;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Interfaces;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.XMLExport;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Service.Runtime
{
	public partial class EmptyProductionServer : IProductionServer, IDisposable
	{
		/// <summary>
		/// Name also feeds the error text, the status message and the info XML below.
		/// </summary>
		public string Name
		{
			get
			{
				return "Client server communication disabled";
			}
		}

		public object UiElement
		{
			get
			{
				return null;
			}
		}

		public bool ClipsToTestAvailable
		{
			get
			{
				return false;
			}
		}

		public bool IsConnected
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Only ErrorOccured is raised in this class; the other events are declared for the
		/// interface.
		/// </summary>
		public event EventHandler<ProductionInterfaceRequestEventArgs> TestStart;

		public event EventHandler<ProductionInterfaceRequestEventArgs> TestInProcess;

		public event EventHandler<ProductionInterfaceRequestEventArgs> TestStop;

		public event EventHandler<ProductionInterfaceStateEventArgs> ConnectionEstablishedChanged;

		public event EventHandler<EventArgs> SettingsChanged;

		public event EventHandler<ProductionInterfaceErrorEventArgs> ErrorOccured;

		public event EventHandler<ProductionInterfaceActionEventArgs> RequestAction;

		/// <summary>
		/// With no subscriber the null-conditional call does nothing. The message is stamped with
		/// DateTime.UtcNow.
		/// </summary>
		private void RaiseNoServerError()
		{
			ErrorOccured?.Invoke(this, new ProductionInterfaceErrorEventArgs(string.Empty, DateTime.UtcNow, LogLevels.Error, "Invalid operation for " + this.Name + ". Set a server in Settings."));
		}

		public void ActionResponseReceived(ProductionInterfaceActionEventArgs response)
		{
		}

		/// <summary>
		/// Returning true means a test is never held open for lack of a server.
		/// </summary>
		public bool CanTestBeFinished(Test test)
		{
			return true;
		}

		public void Dispose()
		{
		}

		public IEnumerable<int> GetClipsToTest(string board, string ksk, string workplace, bool filterClipsByWorkplace)
		{
			return new List<int>();
		}

		/// <summary>
		/// Callers get null rather than an empty request and must check for it.
		/// </summary>
		public ProductionInterfaceRequest GetData(string workplace)
		{
			return null;
		}

		/// <summary>
		/// Builds a root element with children for the connection result, Name, and the executing
		/// assembly's name and version; element names and the format string come from a lookup by
		/// number.
		/// </summary>
		public XElement GetInfo()
		{
			XElement xElement = new XElement(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2486));
			try
			{
				string error;
				// TestConnection always returns false here, so this child always records a failed
				// connection.
				xElement.Add(new XElement(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2160), string.Format(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2288), TestConnection(out error))));
				xElement.Add(new XElement(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2174), Name ?? ""));
				AssemblyName name = Assembly.GetExecutingAssembly().GetName();
				xElement.Add(new XElement(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2212), name.Name));
				xElement.Add(new XElement(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2240), name.Version));
			}
			catch (Exception e)
			{
				// A failure is logged to file and the element is still returned, holding whatever
				// children were added before the throw.
				Logger.Log(LogLevels.Error, e, LogDestination.FILE);
			}
			return xElement;
		}

		public StatusMessage GetStatus()
		{
			// The false flag with INERROR marks this server as not operational in any status
			// display.
			return new StatusMessage(false, this.Name, StatusMessageDescriptions.INERROR);
		}

		/// <summary>
		/// The class constraint makes default(T) null.
		/// </summary>
		public T GetValue<T>(BackendValueTypes type) where T : class
		{
			return default(T);
		}

		/// <summary>
		/// Echoes the requested variant and KSK type names back; workplace and testType are
		/// ignored.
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

		public ReturnContainer HandleScanMessage(string clientId, ScannerMessage scanMessage, string workplace, bool checkScanOrder)
		{
			return new ReturnContainer(ResultCode.UNKNOWN);
		}

		/// <summary>
		/// Reports the missing server through the event, but returns true with an empty error so
		/// backend start-up continues.
		/// </summary>
		public bool Init(IBackend backend, out string error)
		{
			this.RaiseNoServerError();
			error = string.Empty;
			return true;
		}

		public void QuitHeadRequestNIO(string workplace, ProductionInterfaceProcessStatus newStatus)
		{
		}

		public void RegisterClient(string clientId, ClientSettings settings)
		{
			this.RaiseNoServerError();
		}

		public bool ResetProcessStatus(string workplace, TestType type, string board)
		{
			return false;
		}

		public void SaveSettings()
		{
		}

		/// <summary>
		/// Reports success although nothing is sent.
		/// </summary>
		public bool SendAnonymousObject(DataContainer data)
		{
			return true;
		}

		/// <summary>
		/// Not connected, yet no error text is given.
		/// </summary>
		public bool TestConnection(out string error)
		{
			error = string.Empty;
			return false;
		}

		public void TestProcessor_TestChangedEvent(TestChangedEventArgs e)
		{
		}

		public void UnregisterClient(string clientId)
		{
		}

		public void UpdateSettings()
		{
		}

		public void WriteClipLog(Test test)
		{
		}

		public void WriteClipsToTest(ExportTest exportTest)
		{
		}

		public void WriteErrorLog(Test test)
		{
		}

		public void ReceiverProcessor_ClipChanged(ClipReceivedEventArgs e)
		{
		}

		public void RegisterSession(string clientId, ISessionProcessor session, ClientType clientType)
		{
		}

		public void UnregisterSession(string clientId, ISessionProcessor session)
		{
		}
	}
}
