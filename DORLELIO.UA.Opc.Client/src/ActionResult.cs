/*
 * Extends the base action result with OPC-client error codes, and its constructors pass an error
 * and optional text to the base class.
 */
using Opc.Ua;
using System;

namespace DORLELIO.UA.Opc.Client
{
	public class ActionResult : DORLELIO.UA.ActionResult
	{
		public enum Errors
		{
				None = 0,
			/// <summary>
			/// Codes count down from the offset, so UnknownClientError is -11001 and
			/// CouldNotCloseOpcSession is -11012, while None stays 0.
			/// </summary>
			UnknownClientError = ActionResult.ErrorCode_Offset - 1,
			OpcApplicationConfigurationNotFound = ActionResult.ErrorCode_Offset - 2,
			OpcApplicationConfigurationFileNotFound = ActionResult.ErrorCode_Offset - 3,
			CouldNotLoadOpcApplicationConfiguration = ActionResult.ErrorCode_Offset - 4,
			OpcBrowserNotFound = ActionResult.ErrorCode_Offset - 5,
			SessionNotFound = ActionResult.ErrorCode_Offset - 6,
			CouldNotCreateOpcEndpoint = ActionResult.ErrorCode_Offset - 7,
			CouldNotCreateOpcSession = ActionResult.ErrorCode_Offset - 8,
			CouldNotCreateOpcBrowser = ActionResult.ErrorCode_Offset - 9,
			CouldNotBrowseOpcNode = ActionResult.ErrorCode_Offset - 10,
			CouldNotCallOpcMethod = ActionResult.ErrorCode_Offset - 11,
			CouldNotCloseOpcSession = ActionResult.ErrorCode_Offset - 12
		}
		
		public const int ErrorCode_Offset = -11000;
		
		/// <summary>
		/// With no arguments, the result carries Errors.None and no text.
		/// </summary>
		public ActionResult() : base(Errors.None, null) { }
		public ActionResult(Enum error, string errorText = null) : base(error, errorText) { }
		public ActionResult(int errorCode, string errorText = null) : base(errorCode, errorText) { }
	}
}
