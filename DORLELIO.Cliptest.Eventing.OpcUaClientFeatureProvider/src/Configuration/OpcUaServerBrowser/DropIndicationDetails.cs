/*
 * Holds the state of a drag-and-drop indication: the dragged item, the item under the pointer, the
 * drop position relative to it, and a drop index. Three properties raise change notifications
 * through ViewModelBase only when their value changes; DropIndex is a plain property and notifies
 * no one.
 */
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
	public class DropIndicationDetails : ViewModelBase
	{
	    private object currentDraggedItem;

	    private DropPosition currentDropPosition;

	    private object currentDraggedOverItem;

	    public object CurrentDraggedOverItem
	    {
	        get
	        {
	            return this.currentDraggedOverItem;
	        }

	        set
	        {
	            // Values are typed as object, so != compares references. A distinct but equal
	            // object still raises a notification.
	            if (this.currentDraggedOverItem != value)
	            {
	                this.currentDraggedOverItem = value;
	                this.OnPropertyChanged("CurrentDraggedOverItem");
	            }
	        }
	    }

	    public int DropIndex { get; set; }

	    public DropPosition CurrentDropPosition
	    {
	        get
	        {
	            return this.currentDropPosition;
	        }

	        set
	        {
	            if (this.currentDropPosition != value)
	            {
	                this.currentDropPosition = value;
	                this.OnPropertyChanged("CurrentDropPosition");
	            }
	        }
	    }

	    public object CurrentDraggedItem
	    {
	        get
	        {
	            return this.currentDraggedItem;
	        }

	        set
	        {
	            if (this.currentDraggedItem != value)
	            {
	                this.currentDraggedItem = value;
	                this.OnPropertyChanged("CurrentDraggedItem");
	            }
	        }
	    }
	}
}
