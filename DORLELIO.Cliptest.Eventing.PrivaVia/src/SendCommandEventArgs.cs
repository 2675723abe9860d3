namespace DORLELIO.Cliptest.Eventing.PrivaVia;

/// <summary>
/// System.EventArgs with string Command. Used in ActionSendCommand.
/// </summary>
public class SendCommandEventArgs : EventArgs
{
    /// <summary>
    /// Raw command text; SendCommand encodes it as ASCII between STX and ETX.
    /// </summary>
    public string Command { get; set; }

    /// <summary>
    /// Initializes a new instance of <see cref="SendCommandEventArgs"/> with properties from specific instance
    /// </summary>
    /// <param name="command">used to set property</param>
    public SendCommandEventArgs(string command)
    {
        Command = command;
    }
}
