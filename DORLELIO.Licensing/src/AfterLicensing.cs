namespace DORLELIO.Licensing
{
    /// <summary>
    /// defines the callback function for actions after the licensing process
    /// </summary>
    /// <param name="args">data object with all the necessary information</param>
    public delegate void AfterLicensing(LicenseData args);
}
