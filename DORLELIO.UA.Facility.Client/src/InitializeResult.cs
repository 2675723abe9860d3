/*
 * Result of FacilityClient's two initialization methods, holding success or an error enum with
 * optional text.
 */
using System;

namespace DORLELIO.UA.Facility.Client
{
    public class InitializeResult : ActionResult
    {
        public InitializeResult() : base()
        {
        }

        public InitializeResult(Enum error, string errorText = null) : base(error, errorText)
        {
        }
    }
}
