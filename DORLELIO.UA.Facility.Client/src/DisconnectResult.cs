/*
 * Result of FacilityClient.Disconnect; its error constructor takes the text argument without a
 * default.
 */
using System;

namespace DORLELIO.UA.Facility.Client
{
    public class DisconnectResult : ActionResult
    {
        public DisconnectResult() : base()
        {
        }

        public DisconnectResult(Enum error, string errorText) : base(error, errorText)
        {
        }
    }
}
