// Written for the build (missing from the first commit): the message members the GUIs (010) read, from their callers.
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes.Messages
{
    [Serializable]
    public partial class TestUpdate
    {
        public Guid TestId { get; set; }
        public TestStatus TestStatus { get; set; }
        /// <summary>
        /// Starts as an empty list, so a freshly built update can be enumerated without a null
        /// check.
        /// </summary>
        public List<Clip> Clips { get; set; } = new List<Clip>();
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class SyncMessage
    {
        /// <summary>
        /// Stamped with the UTC time when the message object is constructed, not when it is sent.
        /// </summary>
        public DateTime SyncTimestamp { get; set; } = DateTime.UtcNow;
    }

    public partial class LicenseMessage
    {
        public bool Demo { get; set; }
        public DateTime DemoValidUntil { get; set; }
        public bool LicenseTolerated { get; set; }
        public DateTime LicenseToleratedUntil { get; set; }
        /// <summary>
        /// Licensed and current ViewClient counts travel side by side, so a receiver can compare
        /// the two numbers directly.
        /// </summary>
        public int ViewClientLicensedCount { get; set; }
        public int ViewClientCurrentCount { get; set; }
        public bool MasterDataExtensionIsLicensed { get; set; }
        public bool IsEventingLicensed { get; set; }
        public bool IsDashboardsLicensed { get; set; }
    }
}
