/*
 * Relays property-change notifications from WPF's PropertyChangedEventManager to a callback given
 * at construction, passing on only the changed property's name.
 */
namespace Bellero.DomainLayer.Services
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    public class PropertyChangedWeakEventListener : IWeakEventListener
    {
        private Action<string> raisePropertyChangedAction;

        public PropertyChangedWeakEventListener(Action<string> raisePropertyChangedAction)
        {
            this.raisePropertyChangedAction = raisePropertyChangedAction;
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning false tells the weak event system that this listener did not handle events
            // from any other manager.
            if (typeof(PropertyChangedEventManager) != managerType)
                return false;

            PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
            if (args == null)
                return false;

            // For example, a change to "Name" calls the callback with "Name".
            this.raisePropertyChangedAction(args.PropertyName);
            return true;
        }
    }
}
