/*
 * Carries a request result plus a Disconnected flag; new instances start as success and callers
 * downgrade them on failure.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Interface.Ceres
{
    public class CeresReturnContainer : ReturnContainer
    {
        public bool Disconnected { get; set; }

        public CeresReturnContainer() : base(ResultCode.Success)
        {

        }

    } //end class
}
