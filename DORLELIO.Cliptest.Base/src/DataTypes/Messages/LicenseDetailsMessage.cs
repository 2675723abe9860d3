namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// The service's licences as the service sends them to the production interface (which may forward them to its MES).
    /// </summary>
    [Serializable]
    public partial class LicenseDetailsMessage
    {
        public List<LicenseDetail> Licenses { get; set; } = new List<LicenseDetail>();
    }

    [Serializable]
    public partial class LicenseDetail
    {
        public DateTime ActivatedAt { get; set; }
        public string ActivationKey { get; set; }
        public string ActivationKeyFormatted { get; set; }
        public string InstallationId { get; set; }
        public string InstallationIdFormatted { get; set; }
        public bool IsDemo { get; set; }
        public bool IsDongleLicense { get; set; }
        public DateTime LastStart { get; set; }
        public DateTime LastStop { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseKeyFormatted { get; set; }
        public string ModuleName { get; set; }
        public DateTime ValidUntil { get; set; }
    }
}
