/*
 * Printer and output targets identified by number, from spooler and file outputs through image
 * formats to ZPL, with Invalid after the last usable value.
 */
namespace DORLELIO.Cliptest.Printing
{
    public enum PrinterTypes
    {
        Default = 0,
        Win32 = 1,
        Repository = 2,
        Cups = 3,
        PostscriptFile = 4,
        HtmlFile = 5,
        PdfFile = 6,
        PostscriptPrinter = 7,
        TextPrinter = 8,
        TextFile = 9,
        /// <summary>
        /// Each ePrinterType_ name is an alias holding the same value as the plain name after it,
        /// so both compare equal and stand for one value.
        /// </summary>
        ePrinterType_ImageBmp = 10,
        ImageBmp = 10,
        ePrinterType_ImageGif = 11,
        ImageGif = 11,
        ePrinterType_ImageJpg = 12,
        ImageJpg = 12,
        ePrinterType_ImagePcx = 13,
        ImagePcx = 13,
        ePrinterType_ImagePng = 14,
        ImagePng = 14,
        ePrinterType_ImageTga = 15,
        ImageTga = 15,
        ePrinterType_ImageTifSingle = 16,
        ImageTifSingle = 16,
        ePrinterType_ImageTifMultiPage = 17,
        ImageTifMultiPage = 17,
        ePrinterType_ZPLPrinter = 18,
        ZPLPrinter = 18,
        ePrinterType_ZPLFile = 19,
        ZPLFile = 19,
        Invalid = 20,
    }
}
