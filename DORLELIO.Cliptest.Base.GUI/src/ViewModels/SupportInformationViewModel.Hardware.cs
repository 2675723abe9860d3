// Written for the build (missing from the first commit): the hardware lines of the support information.
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public partial class SupportInformationViewModel
    {
        private string _cpuInfo => $"{Environment.ProcessorCount} x {RuntimeInformation.ProcessArchitecture}";
        private string _memoryInfo => $"{GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)} MB";
        private string _graphicsInfo => $"Render tier {RenderCapability.Tier >> 16}";
        private string _osInfo => RuntimeInformation.OSDescription;
    }
}
