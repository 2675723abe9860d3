using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Valid is member zero and so the default value of this type.
/// </summary>
public enum CheckImageFileResults : int
{
    [Description("Valid")] Valid,
    [Description("InvalidFileSize")] InvalidFileSize,
    [Description("InvalidFileFormat")] InvalidFileFormat,
}
