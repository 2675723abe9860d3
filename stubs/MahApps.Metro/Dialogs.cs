// Stand-in for MahApps.Metro (compile-only): the metro dialog types of MahApps.Metro.Controls.Dialogs the parts use.
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public abstract class BaseMetroDialog : ContentControl { }

    /// <summary>Nothing shows metro dialogs here, so a window never has a current one.</summary>
    public static class DialogManager
    {
        public static Task<TDialog> GetCurrentDialogAsync<TDialog>(this MetroWindow window) where TDialog : BaseMetroDialog =>
            Task.FromResult<TDialog>(null);

        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog) => Task.CompletedTask;
    }
}
