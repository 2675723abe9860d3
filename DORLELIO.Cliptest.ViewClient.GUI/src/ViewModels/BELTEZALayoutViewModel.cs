/*
 * Returns a new, empty BELTEZA settings object as this layout's saved settings. Disposal only sets
 * a flag, because no resources are released.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class BELTEZALayoutViewModel : LayoutViewModelBase
    {
        public override LayoutSettingsBase SaveSettings()
        {
            var beltezaSettings = new BELTEZALayoutSettings();

            return beltezaSettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                }

                // The flag is set even when not disposing, so later calls do nothing.
                _disposed = true;
            }
        }
    }
}
