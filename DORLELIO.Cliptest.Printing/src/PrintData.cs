/*
 * Plain data holder for one print request: label, copy count, printer name and type, and an XML
 * payload.
 */
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Printing
{
    public class PrintData
    {
        #region Properties

        public string LabelName { get; set; }

        public int PrintCopies { get; set; }

        public string PrinterName { get; set; }

        public PrinterTypes PrinterType { get; set; }

        public XElement PSData { get; set; }

        #endregion

    }
}
