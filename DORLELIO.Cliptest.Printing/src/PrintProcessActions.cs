/*
 * Request kinds for the print processor, grouped by numeric range: printing, output conversions,
 * and queries for printers, labels, logs and settings.
 */
namespace DORLELIO.Cliptest.Printing
{
    public enum PrintProcessActions
    {
        PrintDocument = 1,
        PrintDocumentToPDF = 10,
        PrintDocumentToText = 11,
        GetListOfAllAvialablePrinter = 100,
        GetListOfAllAvialableLabels = 101,
        GetLastLogFile = 102,
        GetApplicationSettings = 110,
    }
}
