// Written for the build: the DRARIVEX workplace handler went missing with the processor; DrarivexAccess takes one
// (its Workplace, and the State it sets). Nothing in this part creates one.
using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    public abstract class DrarivexWorkplaceHandler : WorkplaceHandler
    {
        protected DrarivexWorkplaceHandler(string clientId, Base.ClientSettings.ClientSettings settings) : base(clientId, settings)
        {
        }
    }
}
