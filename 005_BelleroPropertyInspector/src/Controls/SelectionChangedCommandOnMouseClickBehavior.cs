/*
 * Lets XAML attach a command to a ComboBox that runs when its selection changes. An attached
 * property's change callback hooks or unhooks the SelectionChanged handler. The handler reads the
 * command back from the same ComboBox when the event fires, so rebinding takes effect without
 * subscribing again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.PropertyInspector.Controls
{
    public class SelectionChangedCommandOnMouseClickBehavior
    {
        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.RegisterAttached(
                "SelectionChangedCommand",
                typeof(ICommand),
                typeof(SelectionChangedCommandOnMouseClickBehavior),
                new FrameworkPropertyMetadata(OnSlectionCommandChanged));

        public static void SetSelectionChangedCommand(ComboBox comboBox, ICommand command)
        {
            comboBox.SetValue(SelectionChangedCommandProperty, command);
        }

        public static ICommand GetSelectionChangedCommand(ComboBox comboBox)
        {
            return comboBox.GetValue(SelectionChangedCommandProperty) as ICommand;
        }

        private static void OnSlectionCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first keeps a single handler when the command is replaced, and a null
            // new value leaves it detached. Setting it on anything but a ComboBox does nothing.
            if (d is ComboBox comboBox)
            {
                comboBox.SelectionChanged -= OnSelectionChanged;

                if (e.NewValue != null)
                {
                    comboBox.SelectionChanged += OnSelectionChanged;
                }
            }
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;

            // Only execute command if the mouse ws used to select an item (i.e. the ComboBox is dropped down)
            if (comboBox.IsDropDownOpen)
            {
                ICommand command = GetSelectionChangedCommand(comboBox);

                // The selection event args serve as the parameter for both CanExecute and Execute.
                if (command != null && command.CanExecute(e))
                {
                    command.Execute(e);
                }
            }
        }
    }
}
