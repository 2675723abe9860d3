using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.SOLVIVIA
{
    /// <summary>
    /// Workplace handler of this interface: the processor handles the tests itself, so an update has nothing to send.
    /// </summary>
    public class SolviviaWorkplaceHandler : WorkplaceHandler
    {
        public SolviviaWorkplaceHandler(string clientId, ClientSettings settings) : base(clientId, settings)
        {
        }

        public override void ApplyInterfaceSettings(SettingsBase settings) { }

        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            error = string.Empty;
            disconnected = false;
            return true;
        }
    }
}
