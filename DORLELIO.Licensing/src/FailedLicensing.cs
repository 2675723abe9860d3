using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// define the callback function for actions in case of failling
    /// in the licensing process
    /// </summary>
    /// <param name="ex">exception object</param>
    public delegate void FailedLicensing(Exception ex);
}
