/*
 * Sends a Reset request to one node, carrying only the header bytes from CommandMessage.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;
using System;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
	public class CommandResetMessage : CommandMessage
	{
		public CommandResetMessage(NodeAddress address) : base(address, CommandRequestCode.Reset)
		{
		}


		/// <summary>
		/// Returns an empty string, so logs show no detail for this command.
		/// </summary>
		public override string ToString()
		{
			return String.Empty;
		}
	}
}
