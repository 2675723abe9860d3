/*
 * Carries, in an event, whether the service is now licensed; the value is fixed at construction.
 */
using System;

namespace DORLELIO.PrintProcessor.Base.Events
{
    public class LicenseChangedEventArgs : EventArgs
    {
        public LicenseChangedEventArgs(bool isServiceLicensed)
        {
            IsServiceLicensed = isServiceLicensed;
        }

        public bool IsServiceLicensed { get; }
    }
}
