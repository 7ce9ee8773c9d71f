namespace Bellero.Infrastructure.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;

    /// <summary>
    /// Base of the behaviors of editable combo boxes that offer only the items matching the typed text;
    /// the subclass tells which items match.
    /// </summary>
    public abstract class SearchableComboBoxBehavior : Behavior<ComboBox>
    {
        /// <summary>Whether <paramref name="item"/> matches the text typed into the combo box.</summary>
        protected abstract bool CompareResult(object item, string searchString);

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
            AssociatedObject.Items.Filter = null;
            base.OnDetaching();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var comboBox = AssociatedObject;

            // Choosing an item writes its text into the box: the whole list is offered again.
            if (comboBox.SelectedItem != null)
            {
                comboBox.Items.Filter = null;
                return;
            }

            var searchString = comboBox.Text ?? string.Empty;
            comboBox.Items.Filter = item => CompareResult(item, searchString);
            comboBox.IsDropDownOpen = comboBox.IsKeyboardFocusWithin;
        }
    }
}
