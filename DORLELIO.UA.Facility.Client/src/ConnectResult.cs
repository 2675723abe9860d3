/*
 * Result of FacilityClient.Connect, carrying success or an error enum with optional text.
 */
using System;

namespace DORLELIO.UA.Facility.Client
{
    public class ConnectResult : ActionResult
    {
        public ConnectResult() : base()
        {
        }

        public ConnectResult(Enum error, string errorText = null) : base(error, errorText)
        {
        }
    }
}
