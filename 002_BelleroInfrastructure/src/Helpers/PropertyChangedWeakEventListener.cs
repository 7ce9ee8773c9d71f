/*
 * Relays property changes delivered by PropertyChangedEventManager to a callback taking the
 * property name, so a source can notify a listener through the weak event system.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
    public class PropertyChangedWeakEventListener : IWeakEventListener
    {
        private readonly Action<string> raisePropertyChangedAction;

        public PropertyChangedWeakEventListener(Action<string> raisePropertyChangedAction)
        {
            this.raisePropertyChangedAction = raisePropertyChangedAction;
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Events from any other manager, or with other argument types, are reported as
            // unhandled.
            if (typeof(PropertyChangedEventManager) != managerType) return false;

            if (!(e is PropertyChangedEventArgs args))
                return false;

            raisePropertyChangedAction(args.PropertyName);
            return true;
        }
    }
}
