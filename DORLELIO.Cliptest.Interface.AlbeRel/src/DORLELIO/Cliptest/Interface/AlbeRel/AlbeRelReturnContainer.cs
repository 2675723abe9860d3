/*
 * Extends the base return container with two connection-state flags and a separate Returncodes
 * value.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Interface.AlbeRel.Enums;

namespace DORLELIO.Cliptest.Interface.AlbeRel
{
    public class AlbeRelReturnContainer : ReturnContainer
    {
        public bool Disconnected { get; set; }

        public bool ReconnectRequired { get; set; }

        public Returncodes DrarivexReturncode { get; set; }

        /// <summary>
        /// Hands the base the default ResultCode; all three properties start false or default until
        /// a caller sets them.
        /// </summary>
        public AlbeRelReturnContainer() : base(default(ResultCode))
        {
        }
    }
}
