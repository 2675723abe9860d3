namespace DORLELIO.PrintProcessor.Base.DataTypes.Enums
{
    /// <summary>
    /// Values are implicit and consecutive from Default = 0, so inserting or reordering a member
    /// renumbers every member after it.
    /// </summary>
    public enum PrinterType : int
    {
        /// <summary>
        /// Default printer
        /// </summary>
        Default = 0,

        /// <summary>
        /// Win32 printer
        /// </summary>
        Win32,

        /// <summary>
        /// Repository printer
        /// </summary>
        Repository,

        /// <summary>
        /// CUPS printer
        /// </summary>
        Cups,

        /// <summary>
        /// Postscript File Printer
        /// </summary>
        PostscriptFile,

        /// <summary>
        /// Output to html file
        /// </summary>
        HtmlFile,

        /// <summary>
        /// Output pdf file
        /// </summary>
        PdfFile,

        /// <summary>
        /// Post Script Printer
        /// </summary>
        PostscriptPrinter,

        TextPrinter,

        /// <summary>
        /// String Text File
        /// </summary>
        TextFile,

        /// <summary>
        /// Each ePrinterType_ member shares its value with the plain-named alias below it, and the
        /// next member continues from there: ImageBmp = 10, ImageGif = 11, up to ZPLFile = 19 and
        /// Invalid = 20. Either name parses, but ToString may return either one.
        /// </summary>
        ePrinterType_ImageBmp,

        ImageBmp = ePrinterType_ImageBmp,

        ePrinterType_ImageGif,

        ImageGif = ePrinterType_ImageGif,

        ePrinterType_ImageJpg,

        ImageJpg = ePrinterType_ImageJpg,

        ePrinterType_ImagePcx,

        ImagePcx = ePrinterType_ImagePcx,

        ePrinterType_ImagePng,

        ImagePng = ePrinterType_ImagePng,

        ePrinterType_ImageTga,

        ImageTga = ePrinterType_ImageTga,

        ePrinterType_ImageTifSingle,

        ImageTifSingle = ePrinterType_ImageTifSingle,

        ePrinterType_ImageTifMultiPage,

        ImageTifMultiPage = ePrinterType_ImageTifMultiPage,

        ePrinterType_ZPLPrinter,

        ZPLPrinter = ePrinterType_ZPLPrinter,

        ePrinterType_ZPLFile,

        ZPLFile = ePrinterType_ZPLFile,

        /// <summary>
        /// Anything else
        /// </summary>
        Invalid
    }
}
