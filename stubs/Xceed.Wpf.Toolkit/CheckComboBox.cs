// Stand-in for Xceed.Wpf.Toolkit.CheckComboBox (outside library, not served by NuGet): a drop-down list of tick boxes;
// its text lists the ticked items.
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class CheckComboBox : Primitives.Selector
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(CheckComboBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(CheckComboBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty DelimiterProperty = DependencyProperty.Register(
            "Delimiter", typeof(string), typeof(CheckComboBox), new PropertyMetadata(","));

        public CheckComboBox()
        {
            // As a local value, this template outranks any Template that a style sets. The library
            // control gets its look from its theme style, so a style can replace it there.
            Template = CreateDefaultTemplate();
        }

        /// <summary>The ticked items, joined by <see cref="Delimiter"/>.</summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => (bool)GetValue(IsDropDownOpenProperty);
            set => SetValue(IsDropDownOpenProperty, value);
        }

        public string Delimiter
        {
            get => (string)GetValue(DelimiterProperty);
            set => SetValue(DelimiterProperty, value);
        }

        protected override void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.OnSelectedItemsChanged(sender, e);
            // Each item's own ToString is joined here; the library control uses the item's display
            // value, so DisplayMemberPath is ignored in this stub.
            Text = string.Join(Delimiter, SelectedItems.Cast<object>());
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            var root = new FrameworkElementFactory(typeof(Grid));
            var toggle = new FrameworkElementFactory(typeof(ToggleButton));
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(IsDropDownOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            toggle.SetBinding(ContentControl.ContentProperty, new Binding(nameof(Text)) { RelativeSource = RelativeSource.TemplatedParent });
            toggle.SetValue(HorizontalContentAlignmentProperty, HorizontalAlignment.Left);
            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsDropDownOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.SetValue(Popup.StaysOpenProperty, false);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            var scroll = new FrameworkElementFactory(typeof(ScrollViewer));
            scroll.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            border.AppendChild(scroll);
            popup.AppendChild(border);
            root.AppendChild(toggle);
            root.AppendChild(popup);
            return new ControlTemplate(typeof(CheckComboBox)) { VisualTree = root };
        }
    }
}
