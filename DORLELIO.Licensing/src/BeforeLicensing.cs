namespace DORLELIO.Licensing
{
    /// <summary>
    /// define the callback function for actions before the licensing process
    /// </summary>
    /// <param name="args">data object with all the necessary data</param>
    public delegate void BeforeLicensing(ref LicenseData args);
}
