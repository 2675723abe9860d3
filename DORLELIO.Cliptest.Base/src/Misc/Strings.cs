using System.Globalization;

namespace DORLELIO.Cliptest.Base.Misc
{
    /// <summary>
    /// Texts of the Base library.
    /// </summary>
    public static class Strings
    {
        public static CultureInfo Culture { get; set; }

        public const string CommentToken = DataTypes.Constants.MasterDataCommentToken;
        public const string FilesIEnumerableEmpty = "No master data files found.";
        public const string NONE_SELECTED = "No files selected.";
        public const string CantLoadExtensions = "Extensions could not be loaded";
        public const string UncategorizedSuccess = "Success";
    }

    /// <summary>
    /// Master data file constants.
    /// </summary>
    public static class MD
    {
        public const string COMMENT_TOKEN = DataTypes.Constants.MasterDataCommentToken;
        public const string EXT = DataTypes.Constants.MasterDataCoordinatesHeader;
        public const string EXT_MOD = DataTypes.Constants.MasterDataModulesHeader;
    }

    /// <summary>
    /// Hidden strings of the protected build. Nothing is decoded: each index answers a neutral placeholder.
    /// </summary>
    public static class EncryptedStrings
    {
        public static string Get(int index) => $"EncryptedString#{index}";
    }

    /// <summary>
    /// Hidden string table of the protected build. Nothing is decoded: each index answers a neutral placeholder.
    /// </summary>
    public static class PachingHelpers
    {
        public static readonly Placeholders Pachings = new Placeholders();

        public class Placeholders
        {
            public string this[int index] => $"Paching#{index}";
        }
    }
}
