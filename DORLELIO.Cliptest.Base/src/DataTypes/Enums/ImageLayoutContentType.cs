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
    // names used by the MasterData editor's clip positioning (039)
    Empty = None, LEDNumber = Led, ClipName = Description, ClipIndex = Group,
}
