// Stand-in for Xceed.Wpf.Toolkit.Primitives.InputBase (outside library, not served by NuGet): a control holding
// an editable text, its culture and whether it is read-only; the default look is a plain TextBox.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public abstract class InputBase : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(InputBase),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged, null, false, UpdateSourceTrigger.LostFocus));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(InputBase), new UIPropertyMetadata(false, OnReadOnlyChanged));

        public static readonly DependencyProperty CultureInfoProperty = DependencyProperty.Register(
            "CultureInfo", typeof(CultureInfo), typeof(InputBase), new UIPropertyMetadata(CultureInfo.CurrentCulture, OnCultureInfoChanged));

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(InputBase), new UIPropertyMetadata(null));

        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(
            "TextAlignment", typeof(TextAlignment), typeof(InputBase), new UIPropertyMetadata(TextAlignment.Left));

        protected InputBase()
        {
            // This stub builds the look in code as a bare WatermarkTextBox with no spin buttons,
            // while the library's controls take their templates from its theme styles.
            Template = CreateDefaultTemplate();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public CultureInfo CultureInfo
        {
            get => (CultureInfo)GetValue(CultureInfoProperty);
            set => SetValue(CultureInfoProperty, value);
        }

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        protected virtual void OnTextChanged(string oldValue, string newValue)
        {
        }

        protected virtual void OnReadOnlyChanged(bool oldValue, bool newValue)
        {
        }

        protected virtual void OnCultureInfoChanged(CultureInfo oldValue, CultureInfo newValue)
        {
        }

        private static void OnTextChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((InputBase)o).OnTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        private static void OnReadOnlyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((InputBase)o).OnReadOnlyChanged((bool)e.OldValue, (bool)e.NewValue);
        }

        private static void OnCultureInfoChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((InputBase)o).OnCultureInfoChanged((CultureInfo)e.OldValue, (CultureInfo)e.NewValue);
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var textBox = new FrameworkElementFactory(typeof(WatermarkTextBox), "PART_TextBox");
            textBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, new Binding(nameof(Text)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textBox.SetBinding(System.Windows.Controls.Primitives.TextBoxBase.IsReadOnlyProperty, new Binding(nameof(IsReadOnly)) { RelativeSource = RelativeSource.TemplatedParent });
            textBox.SetBinding(System.Windows.Controls.TextBox.TextAlignmentProperty, new Binding(nameof(TextAlignment)) { RelativeSource = RelativeSource.TemplatedParent });
            textBox.SetBinding(Control.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            textBox.SetBinding(Control.ForegroundProperty, new Binding(nameof(Foreground)) { RelativeSource = RelativeSource.TemplatedParent });
            textBox.SetBinding(WatermarkTextBox.WatermarkProperty, new Binding(nameof(Watermark)) { RelativeSource = RelativeSource.TemplatedParent });
            return new ControlTemplate(typeof(InputBase)) { VisualTree = textBox };
        }
    }
}
