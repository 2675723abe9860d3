/*
 * Handles client registration for a workplace, plus the error and request events raised by the
 * production interface, routing each one to the matching ClientProcessor in _clientProcessors.
 * Registration checks the settings, that the client exists and who owns the workplace, and after
 * initialization it may evict an idle processor that holds the same workplace. It then registers
 * automatic-controlling clients with the production server and can push a variant list. Interface
 * requests are serialized on _syncRoot with a bounded wait, and the failure paths after a request
 * is read reset the process status at the interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime
{
	public partial class Processor : IDisposable
	{
		/// <summary>
		/// Register client
		/// </summary>
		/// <param name="clientId">Id of client</param>
		/// <param name="clientType">Type of client</param>
		/// <param name="clientSettings">Settings of client</param>
		/// <param name="message">Output showing potential issues</param>
		/// <returns>false if new connection cannot be accepted</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool RegisterClient(string clientId, ClientType clientType, ClientSettings clientSettings, out string message)
		{
			// Null settings are rejected before any lookup, because later steps read
			// clientSettings.Processing and clientSettings.ScannerMessageConfiguration.
			if (clientSettings == null)
			{
				string registrationWithoutConfigurationMessage = ProtectedStrings.Instance.GetString(11230);
				message = registrationWithoutConfigurationMessage;
				Logger.Log(LogLevels.Error, registrationWithoutConfigurationMessage);
				return false;
			}

			// Registration does not create a processor: the client must already be present in
			// _clientProcessors, and an unknown id fails with a message.
			ClientProcessor clientProcessor = this._clientProcessors.FirstOrDefault(clientProcessor1 => clientProcessor1.ClientId == clientId);
			if (clientProcessor == null)
			{
				string unknownClientMessage = ProtectedStrings.Instance.GetString(11286) + clientId + ProtectedStrings.Instance.GetString(11324);
				message = unknownClientMessage;
				Logger.Log(LogLevels.Error, unknownClientMessage);
				return false;
			}

			// Looks only for a different client that owns the requested workplace, so a client
			// re-registering its own workplace is not a conflict.
			ClientProcessor registeredProcessor = this._clientProcessors.FirstOrDefault(clientProcessor1 => clientProcessor1.ClientId != clientId && clientProcessor1.Workplace == clientSettings.Processing.Workplace);
			if (registeredProcessor != null)
			{
				string clientProcessorAlreadyRegistredMessage = ProtectedStrings.Instance.GetString(11376) + clientSettings.Processing.Workplace + ProtectedStrings.Instance.GetString(11400) + registeredProcessor.ClientId;
				// Before InitComplete a workplace conflict is rejected outright, without trying to
				// evict the other holder.
				if (!InitComplete)
				{
					message = clientProcessorAlreadyRegistredMessage;
					Logger.Log(LogLevels.Warn, clientProcessorAlreadyRegistredMessage);
					return false;
				}
				// After initialization the other holder is evicted only when it is idle, meaning
				// zero sessions and no registered variants. For example, a holder with
				// SessionCount 1 keeps the workplace and this registration fails, while one with 0
				// sessions and no variants is cleared and registration continues.
				if (registeredProcessor.SessionCount == 0 && !this.HaveClientRegistratedVariantsByClientID(registeredProcessor.ClientId))
				{
					Logger.Log(LogLevels.Debug, $"{ProtectedStrings.Instance.GetString(11452)}{registeredProcessor.ClientId}{ProtectedStrings.Instance.GetString(11484)}{clientSettings.Processing.Workplace}{ProtectedStrings.Instance.GetString(11526)}{clientId}");
					this.ClearClientByClientControlSettings(registeredProcessor);
				}
				else
				{
					// In the busy-holder case, an extra reason text is appended to the conflict
					// message.
					clientProcessorAlreadyRegistredMessage = clientProcessorAlreadyRegistredMessage + ProtectedStrings.Instance.GetString(11576);
					message = clientProcessorAlreadyRegistredMessage;
					Logger.Log(LogLevels.Warn, clientProcessorAlreadyRegistredMessage);
					return false;
				}
			}

			// Only AUTOMATIC_CONTROLLING clients are registered with the production server, and
			// the null-conditional call does nothing when no server is set.
			if (clientType == ClientType.AUTOMATIC_CONTROLLING)
			{
				this._productionServer?.RegisterClient(clientProcessor.ClientId, clientSettings);
			}

			// The variant list is fetched and sent only if at least one required scanner message
			// setting is enabled. A null or empty list sends nothing.
			if (clientSettings.ScannerMessageConfiguration.Required.Any(scannerMessageSetting => scannerMessageSetting.Enabled))
			{
				List<Variant> variants = this._productionServer?.GetVariants(clientId)?.ToList();
				if (variants != null && variants.Any())
				{
					clientProcessor.SendDataToClient(ProcessActions.VARIANT_LIST, Helper.Serialize(new VariantList { Variants = variants }, false));
				}
			}

			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Handle errors from PC interface
		/// </summary>
		/// <param name="sender">Sender of event</param>
		/// <param name="e">Event arguments</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void productionServer_Error(object sender, ProductionInterfaceErrorEventArgs e)
		{
			// Null arguments are only logged, because no client can be addressed.
			if (e == null)
			{
				Logger.Log(LogLevels.Error, ProtectedStrings.Instance.GetString(11738));
				return;
			}

			// An error without a client id is broadcast to every processor in _clientProcessors.
			if (string.IsNullOrEmpty(e.ClientId))
			{
				this._clientProcessors.ForEach(clientProcessor1 => clientProcessor1.SendClientMessage(ResultCode.ERROR, e.Message, ProcessActions.PC_INTERFACE_ERROR_RECEIVED));
				return;
			}

			// An error for a client id that has no processor is only logged and reaches no client.
			ClientProcessor clientProcessor = this._clientProcessors.FirstOrDefault(clientProcessor1 => clientProcessor1.ClientId == e.ClientId);
			if (clientProcessor == null)
			{
				Logger.Log(LogLevels.Error, ProtectedStrings.Instance.GetString(11870) + e.ClientId + ProtectedStrings.Instance.GetString(12008));
				return;
			}
			clientProcessor.SendClientMessage(ResultCode.ERROR, e.Message, ProcessActions.PC_INTERFACE_ERROR_RECEIVED);
		}

		/// <summary>
		/// Handle requests from PC interface
		/// </summary>
		/// <param name="sender">Sender of event</param>
		/// <param name="e">Event arguments</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void productionServer_Request(object sender, ProductionInterfaceRequestEventArgs e)
		{
			// The null-conditional covers both null arguments and a null Request.
			if (e?.Request == null)
			{
				Logger.Log(LogLevels.Error, ProtectedStrings.Instance.GetString(11738));
				return;
			}

			// The interfaces build their requests with the workplace only: the client is found by its id or its workplace.
			ClientProcessor clientProcessor = this._clientProcessors.FirstOrDefault(clientProcessor1 => clientProcessor1.ClientId == e.Request.ClientID || clientProcessor1.Workplace == e.Request.WorkPlace);
			// A null board is normalized to an empty string before it is passed to
			// ResetProcessStatus.
			string board = !string.IsNullOrEmpty(e.Request.Board) ? e.Request.Board : string.Empty;

			// Any process status other than the two start requests maps to TestType.Unknown.
			TestType product;
			switch (e.Request.ProcessStatus)
			{
				case TestType.ClipTest:
					product = TestType.ClipTest;
					break;
				case TestType.EmptyTest:
					product = TestType.EmptyTest;
					break;
				default:
					product = TestType.Unknown;
					break;
			}

			// When no client matches, the interface status is reset with the mapped test type
			// before logging, without taking the lock.
			if (clientProcessor == null)
			{
				this._productionServer?.ResetProcessStatus(e.Request.WorkPlace, product, board);
				Logger.Log(LogLevels.Error, ProtectedStrings.Instance.GetString(12024) + e.Request.WorkPlace + ProtectedStrings.Instance.GetString(12008));
				return;
			}

			// The wait is bounded by the configured timeout. On timeout the status is reset with
			// TestType.Unknown instead of the requested test type.
			if (!Monitor.TryEnter(this._syncRoot, this._productionRequestTimeout))
			{
				Logger.Log(LogLevels.Error, $"{ProtectedStrings.Instance.GetString(12290)}{e.Request.ProcessStatus}");
				this._productionServer?.ResetProcessStatus(e.Request.WorkPlace, TestType.Unknown, board);
				return;
			}

			try
			{
				// A client that still has registered variants refuses the new request, and the
				// status is reset with the requested type.
				if (this.HaveClientRegistratedVariantsByClientID(clientProcessor.ClientId))
				{
					Logger.Log(LogLevels.Warn, ProtectedStrings.Instance.GetString(12214) + clientProcessor.ClientId + ProtectedStrings.Instance.GetString(12232));
					this._productionServer?.ResetProcessStatus(e.Request.WorkPlace, product, board);
					return;
				}

				// Chooses the operator in order of precedence: the request's operator, then the
				// client's current operator, then empty. For example, a request with an empty
				// Operator and a client Operator "A" gives "A".
				string operatorString;
				if (!string.IsNullOrEmpty(e.Request?.Operator))
				{
					operatorString = e.Request?.Operator;
				}
				else if (!string.IsNullOrEmpty(clientProcessor.Operator))
				{
					operatorString = clientProcessor.Operator;
				}
				else
				{
					operatorString = string.Empty;
				}

				// An OK result is only logged: the client gets no message and the status is not
				// reset.
				ReturnContainer container = this.HandleRequest(clientProcessor.ClientId, e, operatorString);
				if (container.Result == ResultCode.OK)
				{
					Logger.Log(LogLevels.Info, ProtectedStrings.Instance.GetString(12162) + clientProcessor.ClientId);
					return;
				}

				// On a non-OK result the error is logged, sent to the client as
				// PC_INTERFACE_REQUEST, and the interface status is reset.
				Logger.Log(LogLevels.Error, container.Message);
				clientProcessor.SendClientMessage(container.Result, container.Message, ProcessActions.PC_INTERFACE_REQUEST);
				this._productionServer?.ResetProcessStatus(e.Request.WorkPlace, product, board);
			}
			finally
			{
				// The exit sits in finally so that early returns and exceptions from HandleRequest
				// release _syncRoot; otherwise later requests would time out. A failed TryEnter
				// returns before the try block, so Exit runs only when the lock is held.
				Monitor.Exit(this._syncRoot);
			}
		}
	}
}
