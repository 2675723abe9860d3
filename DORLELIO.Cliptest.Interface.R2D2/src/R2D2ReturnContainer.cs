/*
 * Result of an R2D2 update: it starts as ResultCode.OK, and the handler sets Disconnected when a
 * call fails.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Interface.R2D2
{
    public class R2D2ReturnContainer : Base.DataTypes.ReturnContainer
    {
        public bool Disconnected { get; set; } = false;
        public R2D2ReturnContainer() : base(ResultCode.OK)
        {
        }

    }
}
