// Stand-in for Microsoft.Xaml.Behaviors.Wpf and System.Windows.Interactivity (compile-only): Behavior<T> as the parts use it.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : Microsoft.Xaml.Behaviors.Behavior<T> where T : DependencyObject { }
}

// A namespace that the parts import but use nothing from.
namespace Microsoft.Xaml.Behaviors.Layout { internal static class NamespaceAnchor { } }
