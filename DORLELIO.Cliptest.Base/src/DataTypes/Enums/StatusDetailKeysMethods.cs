using System.Runtime.CompilerServices;

using DORLELIO.Cliptest.Base.DataTypes.Messages;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public static class StatusDetailKeysMethods
{
    #region Public methods

    /// <summary>
    /// Gets the value associationed with a <see cref="StatusDetailKeys"/>.
    /// </summary>
    /// <param name="sdk"><see cref="StatusDetailKeys"/>.</param>
    /// <param name="statusMessage"><see cref="ServiceStatusMessage"/>.</param>
    /// <param name="clientId">Optional client Id.</param>
    /// <returns>Value.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(this StatusDetailKeys sdk, ServiceStatusMessage statusMessage, string clientId = "")
    {
        // Any exception, such as a null message list, yields an empty string, while a missing key
        // yields null, so callers can tell failure from no match.
        try
        {
            //Execution stops at the first match
            if (!string.IsNullOrEmpty(clientId))
            {
                //Looks for StatusDetailKeys into the status messages of the client
                var sendRcv = statusMessage.
                    StatusMessages.
                    Where(sm => sm.Description == StatusMessageDescriptions.Client && sm.Name == clientId).
                    SelectMany(sm => sm.StatusDetails).
                    FirstOrDefault(sd => sd.Key == sdk);

                // Null when the client has no such key; there is no fallback to other messages.
                return sendRcv?.Value;
            }
            else
            {
                //Looks for StatusDetailKeys into all status messages
                var send = statusMessage.
                    StatusMessages.
                    SelectMany(sm => sm.StatusDetails).
                    FirstOrDefault(sd => sd.Key == sdk);

                // The first match in message order wins, so duplicate keys across messages resolve
                // to the earliest.
                return send?.Value;
            }
        }
        catch
        {
            return "";
        }
    }

    #endregion
}
