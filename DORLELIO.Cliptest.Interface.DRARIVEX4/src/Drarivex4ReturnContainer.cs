/*
 * Extends the shared return container with a Disconnected flag, and starts each instance with an
 * OK result code until a caller overwrites it.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4;

public class Drarivex4ReturnContainer : ReturnContainer
{
    #region PROPERTIES

    public bool Disconnected { get; set; }

    #endregion PROPERTIES

    #region CONSTRUCTOR

    public Drarivex4ReturnContainer() : base(ResultCode.OK)
    {
    }

    #endregion CONSTRUCTOR
}
