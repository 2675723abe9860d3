namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// None is zero and therefore the default member.
/// </summary>
public enum ImageLayoutContentType
{
    None,
    Led,
    Description,
    Group,
    Name,
    // names used by the GUIs (010)
    LED = Led, ClipGroupName = Group,
}
