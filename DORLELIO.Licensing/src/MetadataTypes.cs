namespace DORLELIO.Licensing
{
    /// <summary>
    /// Specifies the type of an <see cref="LicenseMetadata"/> object.
    /// </summary>
    public enum MetadataTypes
    {
        /// <summary>
        /// Specifies that the type of the metadata is the content of a license file.
        /// </summary>
        ContentType = 0,

        /// <summary>
        /// Specifies that the type of the metadata is the amount of licenses allowed to be installed.
        /// </summary>
        LicenseCount = 1,

        /// <summary>
        /// Specifies that the type is the description of the license.
        /// </summary>
        Description = 2
    }
}
