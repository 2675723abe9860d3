using Microsoft.AspNetCore.Components.Web;

namespace DORLELIO.Cliptest.Web.Data
{
    /// <summary>
    /// Passes the mouse events of a page's SVG on to the Draggable items that follow them.
    /// </summary>
    public class MouseService : IMouseService
    {
        public event EventHandler<MouseEventArgs> OnMove;
        public event EventHandler<MouseEventArgs> OnUp;
        public event EventHandler<MouseEventArgs> OnLeave;

        public void FireMove(object obj, MouseEventArgs evt) => OnMove?.Invoke(obj, evt);
        public void FireUp(object obj, MouseEventArgs evt) => OnUp?.Invoke(obj, evt);
        public void FireLeave(object obj, MouseEventArgs evt) => OnLeave?.Invoke(obj, evt);
    }
}
