/*
 * A scanner message settings view model with no state of its own: Save returns
 * ScannerMessageConfiguration.GetDefaults() on every call, and Update has an empty body, so the
 * scanner passed to Update has no effect on what Save returns.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class ScannerMessageConfigurationViewModel : ViewModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScannerMessageConfigurationViewModel() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScannerMessageConfiguration Save()
        {
            return ScannerMessageConfiguration.GetDefaults();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(ScannerMessageConfiguration scanner)
        {
        }
    }
}
