// Stand-in for Telerik UI for Blazor: DialogFactory, cascaded by TelerikRootComponent; ConfirmAsync shows a dialog
// and completes with the user's answer.
namespace Telerik.Blazor.Components
{
    /// <summary>
    /// ConfirmAsync queues a dialog and signals the change; Close removes it and completes its
    /// pending answer.
    /// </summary>
    public class DialogFactory
    {
        internal record Dialog(string Text, string Title, TaskCompletionSource<bool> Answer);

        private readonly List<Dialog> open = new();
        private readonly Func<Task> changed;

        internal DialogFactory(Func<Task> changed) => this.changed = changed;

        public Task<bool> ConfirmAsync(string text, string title = null)
        {
            var dialog = new Dialog(text, title, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously));
            lock (open) open.Add(dialog);
            changed();
            return dialog.Answer.Task;
        }

        internal List<Dialog> Open()
        {
            lock (open) return open.ToList();
        }

        internal void Close(Dialog dialog, bool answer)
        {
            lock (open) open.Remove(dialog);
            dialog.Answer.TrySetResult(answer);
        }
    }
}
