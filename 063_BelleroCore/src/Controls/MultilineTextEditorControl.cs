using System.Windows;
using System.Windows.Controls;

namespace Bellero.Core.Controls
{
    /// <summary>A text box that takes several lines (Enter starts a new one); <see cref="Message"/> tells the user so, as its tool tip.</summary>
    public class MultilineTextEditorControl : TextBox
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(Message), typeof(string), typeof(MultilineTextEditorControl), new PropertyMetadata(null, (d, e) => ((MultilineTextEditorControl)d).ToolTip = e.NewValue));

        public MultilineTextEditorControl()
        {
            AcceptsReturn = true;
            TextWrapping = TextWrapping.Wrap;
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }
    }
}
