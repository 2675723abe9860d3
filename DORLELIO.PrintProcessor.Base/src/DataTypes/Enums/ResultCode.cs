using System.ComponentModel;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Enums
{
    public enum ResultCode : int
    {
        /// <summary>
        /// Exit Code: No Error received - printing process successfully done
        /// </summary>
        [Description("0")]
        SUCCESS,

        /// <summary>
        /// Exit Code: Any Error received
        /// </summary>
        [Description("1")]
        ERROR,

        Success = SUCCESS,
        Error = ERROR,
    }
}
