/*
 * Extends ReturnContainer with a Disconnected flag, which starts false until a caller sets it.
 */
#region using

using DORLELIO.Cliptest.Base.DataTypes;

#endregion using

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA
{
    public class NonJitReturnContainer : ReturnContainer
    {
        #region Construction
        /// <summary>
        /// Every new instance begins with the NoData result code passed to the base constructor.
        /// </summary>
        public NonJitReturnContainer() : base(Base.DataTypes.Enums.ResultCode.NoData) { }
        #endregion Construction

        public bool Disconnected { get; set; } = false;


    }
}
