namespace DORLELIO.PrintProcessor.Base.DataTypes.Enums
{
    public enum ProcessActions
    {
        /// <summary>
        /// Processes an print action
        /// </summary>
        PrintDocument = 1,

        /// <summary>
        /// Processes an convert action
        /// </summary>
        PrintDocumentToPDF = 10,

        /// <summary>
        /// Processes an convert action to text
        /// </summary>
        PrintDocumentToText = 11,

        /// <summary>
        /// Gets all avaliable Printer
        /// </summary>
        GetListOfAllAvialablePrinter = 100,

        /// <summary>
        /// Gets all avaliable Labels
        /// </summary>
        GetListOfAllAvialableLabels = 101,

        /// <summary>
        /// Gets last LogMessages
        /// </summary>
        GetLastLogFile = 102,

        /// <summary>
        /// Gets current executable application settings
        /// </summary>
        GetApplicationSettings = 110,

        Print = PrintDocument,
        CreatePdf = PrintDocumentToPDF,
        GetListOfAllAvialablePrinters = GetListOfAllAvialablePrinter,
    }
}
