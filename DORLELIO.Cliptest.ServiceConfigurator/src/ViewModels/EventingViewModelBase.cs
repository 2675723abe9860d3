using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// Base view model for a capability or eventing type that uses an event system.
    /// </summary>
    public abstract class EventingViewModelBase : PageViewModelBase
    {
    }
}
