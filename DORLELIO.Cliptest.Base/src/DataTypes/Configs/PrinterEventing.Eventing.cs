using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs
{
    /// <summary>
    /// Print filter of an eventing print action (014) and of the client's print settings (002).
    /// </summary>
    public partial class PrinterEventing
    {
        public bool AuthorizedReprintOnly { get; set; }
        public EventingTestType Type { get; set; }
        public EventingTestResult Result { get; set; }
        public EventingTestStatus Status { get; set; }
        public bool ConfirmPrintout { get; set; }
        public bool IsEnabled { get; set; }
    }
}
