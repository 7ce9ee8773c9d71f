/*
 * Lets an interactivity trigger fire on any routed event. A handler is added with AddHandler to
 * the associated element, or to the element a behavior is attached to. Each raised event is passed
 * to the trigger's actions through OnEvent.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace Bellero.Infrastructure.Triggers
{
    public class RoutedEventTrigger : EventTriggerBase<DependencyObject>
    {
        public RoutedEvent RoutedEvent { get; set; }

        protected override string GetEventName() => RoutedEvent.Name;

        protected override void OnAttached()
        {
            var behavior = AssociatedObject as Behavior;
            var source = AssociatedObject as FrameworkElement;

            if (behavior != null)
            {
                // When the trigger is attached to a behavior, the event source becomes the element
                // that behavior is attached to.
                source = (behavior as IAttachedObject).AssociatedObject as FrameworkElement;
            }

            if (source == null)
            {
                throw new ArgumentException("Routed Event trigger can only be associated to framework elements");
            }

            // With no RoutedEvent set, attaching succeeds but no handler is added, so the trigger
            // never fires.
            if (RoutedEvent != null)
            {
                source.AddHandler(RoutedEvent, new RoutedEventHandler(OnRoutedEvent));
            }
        }

        private void OnRoutedEvent(object sender, RoutedEventArgs args)
        {
            OnEvent(args);
        }
    }
}
