/*
 * Exposes three mouse events (move, button release, leave), each delivering Blazor's
 * MouseEventArgs to subscribers.
 */
using Microsoft.AspNetCore.Components.Web;

namespace DORLELIO.Cliptest.Web.Data
{
    public interface IMouseService
    {
        event EventHandler<MouseEventArgs> OnMove;
        event EventHandler<MouseEventArgs> OnUp;
        event EventHandler<MouseEventArgs> OnLeave;
    }
}
