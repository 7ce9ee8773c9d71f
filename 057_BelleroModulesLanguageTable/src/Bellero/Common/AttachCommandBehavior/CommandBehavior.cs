/*
 * Lets XAML run a command when a named event fires. Each public attached property passes its new
 * value on to one CommandBehaviorBinding per element, which is created on first use and kept in
 * the private Behavior property. Because every change goes through that stored binding, Command
 * and CommandParameter may be set before or after Event. Changing Event swaps in a new binding
 * that keeps the command and parameter and is hooked to the new event.
 */
using System.Windows;
using System.Windows.Input;

namespace Bellero.Common.AttachCommandBehavior
{
    /// <summary>
    /// Attached properties that run a command when an event of the element fires: Event names the event, Command is
    /// run with CommandParameter. Each element keeps one <see cref="CommandBehaviorBinding"/> that does the work.
    /// </summary>
    public static class CommandBehavior
    {
        /// <summary>
        /// Private, so only this class reads or replaces an element's binding.
        /// </summary>
        private static readonly DependencyProperty BehaviorProperty = DependencyProperty.RegisterAttached(
            "Behavior", typeof(CommandBehaviorBinding), typeof(CommandBehavior), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(CommandBehavior), new FrameworkPropertyMetadata(null, OnCommandChanged));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(CommandBehavior), new FrameworkPropertyMetadata(null, OnCommandParameterChanged));

        /// <summary>
        /// The default is an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty EventProperty = DependencyProperty.RegisterAttached(
            "Event", typeof(string), typeof(CommandBehavior), new FrameworkPropertyMetadata(string.Empty, OnEventChanged));

        public static ICommand GetCommand(DependencyObject d) => (ICommand)d.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject d, ICommand value) => d.SetValue(CommandProperty, value);

        public static object GetCommandParameter(DependencyObject d) => d.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(DependencyObject d, object value) => d.SetValue(CommandParameterProperty, value);

        public static string GetEvent(DependencyObject d) => (string)d.GetValue(EventProperty);

        public static void SetEvent(DependencyObject d, string value) => d.SetValue(EventProperty, value);

        /// <summary>
        /// Creates and stores a binding the first time any of the properties changes on an element,
        /// so every later change reaches that same object.
        /// </summary>
        private static CommandBehaviorBinding FetchOrCreateBinding(DependencyObject d)
        {
            var binding = (CommandBehaviorBinding)d.GetValue(BehaviorProperty);
            if (binding == null)
            {
                binding = new CommandBehaviorBinding();
                d.SetValue(BehaviorProperty, binding);
            }

            return binding;
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            FetchOrCreateBinding(d).Command = (ICommand)e.NewValue;

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            FetchOrCreateBinding(d).CommandParameter = e.NewValue;

        /// <summary>A new event name unhooks the handler of the former event and hooks the new one.</summary>
        private static void OnEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var binding = FetchOrCreateBinding(d);
            // A binding that already has an event and owner is hooked up, so it is disposed to
            // unhook the old handler and is replaced rather than bound twice.
            if (binding.Event != null && binding.Owner != null)
            {
                binding.Dispose();
                // The command and parameter are copied over, so values set before the event
                // changed are kept.
                var renewed = new CommandBehaviorBinding { CommandParameter = binding.CommandParameter };
                if (binding.Command != null)
                {
                    renewed.Command = binding.Command;
                }

                d.SetValue(BehaviorProperty, renewed);
                binding = renewed;
            }

            // For example, changing Event from MouseDoubleClick to Loaded disposes the first
            // binding, copies its command into a new one, and hooks that binding to Loaded.
            binding.BindEvent(d, (string)e.NewValue);
        }
    }
}
