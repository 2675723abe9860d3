namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>
    /// Constants for print and label identification
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Key Word to identify print and label templates
        /// </summary>
        public const string TemplateFolderName = "Templates";

        /// <summary>
        /// Key Word to identify some temporaly files
        /// </summary>
        public const string TempFolderName = "Temp";

        /// <summary>
        /// Extensions carry no leading dot, so callers add the separator themselves, e.g. name +
        /// "." + PdfFileExtension gives "name.pdf".
        /// </summary>
        public const string TFormerLabelFileExtension = "tff";
        public const string TempFileExtension = "tmp";
        public const string JpgFileExtension = "jpg";
        public const string PngFileExtension = "png";
        public const string PdfFileExtension = "pdf";
        public const string HtmlFileExtension = "html";
        public const string TxtFileExtension = "txt";

        /// <summary>
        /// These identifiers are likewise bare lower-case tokens without separators.
        /// </summary>
        public const string TFormerEpcFileIdentifier = "epc";
        public const string TFormerUserMemoryFileIdentifier = "um";
        public const string ReportFileIdentifier = "report";
    }
}
