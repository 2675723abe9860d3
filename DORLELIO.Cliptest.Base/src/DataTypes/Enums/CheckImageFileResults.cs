/*
 * Reports the outcome of an image file check: valid, or invalid by file size or by file format.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum CheckImageFileResults : int
{
    /// <summary>
    /// Valid is 0, so a default-initialised result reads as Valid.
    /// </summary>
    [Description("Valid")] Valid,
    [Description("InvalidFileSize")] InvalidFileSize,
    [Description("InvalidFileFormat")] InvalidFileFormat,
    // names used by the MasterData editor (039)
    Correct = Valid, OK = Valid, FileSizeExceeded = InvalidFileSize, FILE_TOO_BIG = InvalidFileSize, FileDamaged = InvalidFileFormat, WRONG_FORMAT = InvalidFileFormat,
}
