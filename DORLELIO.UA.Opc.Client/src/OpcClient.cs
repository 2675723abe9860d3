/*
 * Keeps one OPC UA client configuration and at most one open session, and exposes connect, browse,
 * method call and disconnect over them. Configuration must be set first, either loaded from a file
 * or built in code, because Connect refuses to run without it; Browse and Call in turn need the
 * Session that Connect stores. Failures are caught and returned as ActionResult errors carrying a
 * message, and BrowseResult and CallResult add the returned data on success.
 */
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.IO;

namespace DORLELIO.UA.Opc.Client
{
	/// <summary>
	/// One session to one OPC UA server at a time (used by the facility client): configuration from a file or built in
	/// code, connect, browse, call a method, disconnect. Every step reports its error as an ActionResult.
	/// </summary>
	public class OpcClient
	{
		public ApplicationConfiguration Configuration { get; private set; }

		public bool IsInitialized => Configuration != null;

		public Session Session { get; private set; }

		/// <summary>
		/// Reads the application configuration file; a null directory is the application's folder.
		/// </summary>
		public ActionResult ReadCommunicationConfiguration(string fileName, string directory = null)
		{
			// A null directory falls back to the application's base folder, so a bare file name
			// such as "Client.Config.xml" resolves beside the executable.
			string path = Path.Combine(directory ?? AppContext.BaseDirectory, fileName);

			if (!File.Exists(path))
			{
				return new ActionResult(ActionResult.Errors.OpcApplicationConfigurationFileNotFound, path);
			}

			try
			{
				// Blocking on Result wraps any load failure in an AggregateException, which is why
				// the catch reports the inner exception's message when there is one.
				Configuration = ApplicationConfiguration.Load(path, ApplicationType.Client, null).Result;
				return new ActionResult();
			}
			catch (Exception e)
			{
				return new ActionResult(ActionResult.Errors.CouldNotLoadOpcApplicationConfiguration, (e.InnerException ?? e).Message);
			}
		}

		public ActionResult CreateCommunicationConfiguration(string applicationName, string applicationUri)
		{
			Configuration = new ApplicationConfiguration
			{
				ApplicationName = applicationName,
				ApplicationUri = applicationUri,
				ApplicationType = ApplicationType.Client,
				ClientConfiguration = new ClientConfiguration()
			};
			return new ActionResult();
		}

		/// <summary>
		/// A null identity connects anonymously.
		/// </summary>
		public ActionResult Connect(string url, IUserIdentity userIdentity)
		{
			if (Configuration == null)
			{
				return new ActionResult(ActionResult.Errors.OpcApplicationConfigurationNotFound);
			}

			ConfiguredEndpoint endpoint;

			try
			{
				endpoint = new ConfiguredEndpoint(null, new EndpointDescription(url), EndpointConfiguration.Create(Configuration));
			}
			catch (Exception e)
			{
				return new ActionResult(ActionResult.Errors.CouldNotCreateOpcEndpoint, e.Message);
			}

			try
			{
				// The same AggregateException unwrapping as in ReadCommunicationConfiguration
				// applies here. A null userIdentity makes the session anonymous, and the session
				// timeout comes from the configuration's client settings.
				Session = Session.Create(Configuration, endpoint, true, Configuration.ApplicationName, (uint)Configuration.ClientConfiguration.DefaultSessionTimeout, userIdentity, null).Result;
				return new ActionResult();
			}
			catch (Exception e)
			{
				return new ActionResult(ActionResult.Errors.CouldNotCreateOpcSession, (e.InnerException ?? e).Message);
			}
		}

		/// <summary>
		/// The hierarchical children of a node; null browses the Objects folder.
		/// </summary>
		public BrowseResult Browse(NodeId nodeId)
		{
			if (Session == null)
			{
				return new BrowseResult(ActionResult.Errors.SessionNotFound);
			}

			try
			{
				// Zero as the result limit and zero as the node class mask mean no limit and every
				// node class. Only forward hierarchical references, including their subtypes, are
				// followed, and the returned continuation point is discarded.
				Session.Browse(null, null, nodeId ?? ObjectIds.ObjectsFolder, 0, BrowseDirection.Forward, ReferenceTypeIds.HierarchicalReferences, true, 0, out _, out var references);
				return new BrowseResult(references);
			}
			catch (Exception e)
			{
				return new BrowseResult(ActionResult.Errors.CouldNotBrowseOpcNode, e.Message);
			}
		}

		public CallResult Call(NodeId objectId, NodeId methodId, object[] inputArguments)
		{
			if (Session == null)
			{
				return new CallResult(ActionResult.Errors.SessionNotFound);
			}

			try
			{
				return new CallResult(Session.Call(objectId, methodId, inputArguments));
			}
			catch (Exception e)
			{
				return new CallResult(ActionResult.Errors.CouldNotCallOpcMethod, e.Message);
			}
		}

		public ActionResult Disconnect()
		{
			// Having no session counts as already disconnected, so repeated calls succeed.
			if (Session == null)
			{
				return new ActionResult();
			}

			try
			{
				Session.Close();
				Session.Dispose();
				return new ActionResult();
			}
			catch (Exception e)
			{
				return new ActionResult(ActionResult.Errors.CouldNotCloseOpcSession, e.Message);
			}
			finally
			{
				// Clearing Session even when Close or Dispose throws leaves the client ready for a
				// new Connect.
				Session = null;
			}
		}
	}

	/// <summary>
	/// Nodes is null whenever the error constructor was used.
	/// </summary>
	public class BrowseResult : ActionResult
	{
		public ReferenceDescriptionCollection Nodes { get; }

		public BrowseResult(ReferenceDescriptionCollection nodes) : base() { Nodes = nodes; }
		public BrowseResult(Enum error, string errorText = null) : base(error, errorText) { }
	}

	public class CallResult : ActionResult
	{
		/// <summary>
		/// Set only on success and null otherwise.
		/// </summary>
		public IList<object> OutputArguments { get; }

		public CallResult(IList<object> outputArguments) : base() { OutputArguments = outputArguments; }
		public CallResult(Enum error, string errorText = null) : base(error, errorText) { }
	}
}
