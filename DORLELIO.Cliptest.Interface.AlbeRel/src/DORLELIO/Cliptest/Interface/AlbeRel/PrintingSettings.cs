/*
 * Defines the label-printing settings: printer, print processor and label names, plus a list of
 * nodes that each pair a bookmark with a value and test data. GetDefaults loads defaults through
 * the SettingsBase helper and logs any failure as fatal. When no nodes come back, it seeds six
 * standard nodes so a fresh configuration has a usable set.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.AlbeRel
{
    public class PrintDataNodeSetting : SettingsBase
    {
        [Setting]
        public string Bookmark { get; set; }

        [Setting]
        public string Value { get; set; }

        [Setting]
        public string TestData { get; set; }
    }

    public class PrintingSettings : SettingsBase
    {
        public PrintingSettings()
        {
            // Starts empty so the Any check in GetDefaults has a list to test on a fresh instance.
            Nodes = new List<PrintDataNodeSetting>();
        }

        [Setting("PrintProcessor01", false)]
        public string PrintProcessorName { get; set; }

        [Setting("Default", false)]
        public string LabelName { get; set; }

        [Setting("Microsoft Print to PDF", false)]
        public string PrinterName { get; set; }

        [Setting]
        public List<PrintDataNodeSetting> Nodes { get; set; }

        public static PrintingSettings GetDefaults()
        {
            // A reported failure is logged, but the returned object is still used.
            var result = GetDefaults<PrintingSettings>(out var ex);
            if (ex != null)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }
            
            // Nodes are seeded only when the list is empty; stored nodes are kept as they are and
            // are not merged with these.
            if (!result.Nodes.Any())
            {
                // Each node's Value is a bracketed name that matches its Bookmark, and TestData is
                // a sample value for it; for example, Board pairs with [Board] and BR001.
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "Operator",
                    Value = "[Operator]",
                    TestData = "Operator1"
                });
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "Result",
                    Value = "[Result]",
                    TestData = "IO"
                });
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "ResultBinary",
                    Value = "[ResultBinary]",
                    TestData = "1"
                });
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "Board",
                    Value = "[Board]",
                    TestData = "BR001"
                });
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "Order",
                    Value = "[Order]",
                    TestData = "OrderNumber1"
                });
                result.Nodes.Add(new PrintDataNodeSetting()
                {
                    Bookmark = "Workplace",
                    Value = "[Workplace]",
                    TestData = "OGC01"
                });
            }
            
            return result;
        }
    }
}
