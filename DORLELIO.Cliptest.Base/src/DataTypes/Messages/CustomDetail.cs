namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// A free key/value pair of a status message or a production interface request.
    /// </summary>
    [Serializable]
    public partial class CustomDetail
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public CustomDetail()
        {
        }

        public CustomDetail(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public partial class ProductionInterfaceRequest
    {
        public List<CustomDetail> CustomDetails { get; set; } = new List<CustomDetail>();
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    using DORLELIO.Cliptest.Base.DataTypes.Enums;

    public partial class ProductionInterfaceRequest
    {
        /// <summary>
        /// Request whose test type is given as the interface's process status: the empty-test statuses start an empty test,
        /// every other status (the clip-test statuses, a DRARIVEX head state such as OrderComing) the clip test.
        /// </summary>
        public ProductionInterfaceRequest(string workPlace, string orderNumber, string board, string orderType, ProductionInterfaceProcessStatus processStatus, List<string> subBoards = null, string anlie = "", string steering = "")
            : this(workPlace, orderNumber, board, orderType, processStatus is >= ProductionInterfaceProcessStatus.EmptyTestStart and <= ProductionInterfaceProcessStatus.EmptyTestFinishedCompleted ? TestType.EmptyTest : TestType.ClipTest, subBoards, anlie, steering)
        {
            HeadProcessStatus = processStatus;
        }
    }
}

namespace DORLELIO.Cliptest.Base.XMLExport
{
    public partial class ExportInformation
    {
        public List<string> SubBoards { get; set; } = new List<string>();
    }
}
