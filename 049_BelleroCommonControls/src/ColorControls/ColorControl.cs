/*
 * Wraps two IColorControl editors (InjectedColorControl and StandardColorControl) and a templated
 * ListBox of selector types behind one SelectedColor value. OnApplyTemplate finds the list, pushes
 * the current color into both editors and subscribes to their change events. A change in either
 * editor is copied back into SelectedColor. The property callback then forwards the new value to
 * the editors and raises SelectedColorChanged. Picking an entry in the list sets
 * SelectedColorSelectorType, whose callback activates the matching editor and keeps the list
 * selection aligned with the property.
 */
namespace Bellero.CommonControls.ColorControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Bellero.CommonControls.Interface;

    public class ColorControl : Control
    {
        public static readonly DependencyProperty InjectedColorControlProperty;
        public static readonly DependencyProperty SelectedColorProperty;
        public static readonly DependencyProperty SelectedColorSelectorTypeProperty;
        public static readonly DependencyProperty StandardColorControlProperty;
        public static readonly DependencyProperty ListCollectionProperty;

        /// <summary>
        /// Stays null until a template with a part named "colorSelectorTypeList" is applied; the
        /// property callbacks check it before touching the list.
        /// </summary>
        private ListBox colorSelectorTypeList;

        static ColorControl()
        {
            InjectedColorControlProperty = DependencyProperty.Register(
                "InjectedColorControl",
                typeof(IColorControl),
                typeof(ColorControl), new PropertyMetadata(null));

            // The default ColorElement (black) is created once in the static constructor, so every
            // instance that never sets SelectedColor shares that one object.
            SelectedColorProperty = DependencyProperty.Register(
                "SelectedColor",
                typeof(ColorElement),
                typeof(ColorControl),
                new PropertyMetadata(new ColorElement(System.Windows.Media.Colors.Black), OnSelectedColorChanged));

            SelectedColorSelectorTypeProperty = DependencyProperty.Register(
                "SelectedColorSelectorType",
                typeof(ColorSelectorType),
                typeof(ColorControl), new PropertyMetadata(OnSelectedColorSelectorTypeChanged));

            StandardColorControlProperty = DependencyProperty.Register(
                "StandardColorControl",
                typeof(IColorControl),
                typeof(ColorControl), new PropertyMetadata(null));

            // When set, these items replace the enum values as the list's items, and
            // OnApplyTemplate then skips deriving the selector type from the color.
            ListCollectionProperty = DependencyProperty.Register(
                "ListCollection",
                typeof(List<object>),
                typeof(ColorControl), new PropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorControl), new FrameworkPropertyMetadata(typeof(ColorControl)));
        }

        public event EventHandler SelectedColorChanged;

        public IColorControl InjectedColorControl
        {
            get { return GetValue(InjectedColorControlProperty) as IColorControl; }
            set { SetValue(InjectedColorControlProperty, value); }
        }

        public List<object> ListCollection
        {
            get { return GetValue(ListCollectionProperty) as List<object>; }
            set { SetValue(ListCollectionProperty, value); }
        }

        public ColorElement SelectedColor
        {
            get { return (ColorElement)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorSelectorType SelectedColorSelectorType
        {
            get { return (ColorSelectorType)GetValue(SelectedColorSelectorTypeProperty); }
            set { SetValue(SelectedColorSelectorTypeProperty, value); }
        }

        public IColorControl StandardColorControl
        {
            get { return GetValue(StandardColorControlProperty) as IColorControl; }
            set { SetValue(StandardColorControlProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            colorSelectorTypeList = GetTemplateChild("colorSelectorTypeList") as ListBox;

            if (InjectedColorControl != null)
            {
                // The editors get the current color before the handlers are attached, so this
                // initial push does not echo back through them.
                InjectedColorControl.SelectedColor = SelectedColor;
                // Detaching before attaching leaves exactly one subscription per editor when the
                // template is applied more than once.
                InjectedColorControl.SelectedColorChanged -= OnInjectedColorControlSelectedColorChanged;
                InjectedColorControl.SelectedColorChanged += OnInjectedColorControlSelectedColorChanged;
            }

            if (StandardColorControl != null)
            {
                StandardColorControl.SelectedColor = SelectedColor;
                StandardColorControl.SelectedColorChanged -= OnStandardColorControlSelectedColorChanged;
                StandardColorControl.SelectedColorChanged += OnStandardColorControlSelectedColorChanged;
            }

            if (colorSelectorTypeList != null)
            {
                colorSelectorTypeList.ItemsSource = Source;

                // The selector type is derived from the color only when the list shows the default
                // enum values.
                if (ListCollection == null)
                {
                    ValidateSelectedColorSelectorType();
                }

                // Setting the selection before the handler is attached keeps this assignment from
                // writing back into SelectedColorSelectorType through
                // OnColorSelectorTypeSelectionChanged.
                colorSelectorTypeList.SelectedItem = SelectedColorSelectorType;
                colorSelectorTypeList.SelectionChanged -= OnColorSelectorTypeSelectionChanged;
                colorSelectorTypeList.SelectionChanged += OnColorSelectorTypeSelectionChanged;
            }
        }

        /// <summary>
        /// Falls back to every ColorSelectorType value, boxed as object, when ListCollection is
        /// null.
        /// </summary>
        public IEnumerable<object> Source => ListCollection ?? Enum.GetValues(typeof(ColorSelectorType)).Cast<object>();

        private static void OnSelectedColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ColorControl colorControl = obj as ColorControl;

            if (colorControl == null)
            {
                return;
            }

            // A null color forces the template to be applied and raises the event, without pushing
            // anything to the editors.
            if (e.NewValue == null)
            {
                colorControl.ApplyTemplate();
                colorControl.SelectedColorChanged?.Invoke(colorControl, EventArgs.Empty);

                return;
            }

            var selectedColor = e.NewValue as ColorElement;

            if (selectedColor == null)
            {
                return;
            }

            // Until the template has supplied the list and both editors are set, a new color is
            // stored without notifying them and without raising SelectedColorChanged.
            if (colorControl.InjectedColorControl == null || colorControl.StandardColorControl == null || colorControl.colorSelectorTypeList == null)
            {
                return;
            }

            // The inequality checks stop the loop: an editor reporting this same value back
            // reaches a handler whose own check then skips setting SelectedColor again.
            if (colorControl.InjectedColorControl.SelectedColor != selectedColor)
            {
                colorControl.InjectedColorControl.SelectedColor = selectedColor;
            }

            if (colorControl.StandardColorControl.SelectedColor != selectedColor)
            {
                colorControl.StandardColorControl.SelectedColor = selectedColor;
            }

            colorControl.SelectedColorChanged?.Invoke(colorControl, EventArgs.Empty);
        }

        private static void OnSelectedColorSelectorTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ColorControl colorControl = obj as ColorControl;

            if (colorControl == null)
            {
                return;
            }

            // Only ID and RGB have cases; any other value changes no editor and no list selection.
            switch ((ColorSelectorType)e.NewValue)
            {
                case ColorSelectorType.ID:
                    colorControl.InjectedColorControl?.ActivateControl();
                    // Realigns the list in case the type was set from code rather than by the user
                    // picking an item.
                    colorControl.ResetColorSelectorList();
                    break;

                case ColorSelectorType.RGB:
                    colorControl.StandardColorControl?.ActivateControl();
                    colorControl.ResetColorSelectorList();
                    break;
            }
        }

        private void OnColorSelectorTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The nullable cast yields null for list items that are not ColorSelectorType values,
            // such as custom ListCollection entries, and those are ignored.
            var selectedType = colorSelectorTypeList.SelectedItem as ColorSelectorType?;

            if (selectedType.HasValue)
            {
                SelectedColorSelectorType = selectedType.Value;
            }
        }

        private void OnInjectedColorControlSelectedColorChanged(object sender, EventArgs e)
        {
            // Copies only real differences, so the round trip through OnSelectedColorChanged ends
            // after one pass.
            if (SelectedColor != InjectedColorControl.SelectedColor)
            {
                SelectedColor = InjectedColorControl.SelectedColor;
            }
        }

        private void OnStandardColorControlSelectedColorChanged(object sender, EventArgs e)
        {
            if (SelectedColor != StandardColorControl.SelectedColor)
            {
                SelectedColor = StandardColorControl.SelectedColor;
            }
        }

        private void ValidateSelectedColorSelectorType()
        {
            // An indirect color selects ID; a null or direct color selects RGB. The assignment
            // also runs the property callback, which activates the matching editor.
            if (SelectedColor != null && SelectedColor.IsIndirect)
            {
                SelectedColorSelectorType = ColorSelectorType.ID;
            }
            else
            {
                SelectedColorSelectorType = ColorSelectorType.RGB;
            }

            // Runs before the SelectionChanged handler is attached in OnApplyTemplate, so this
            // selection does not feed back into the property.
            colorSelectorTypeList.SelectedItem = SelectedColorSelectorType;
        }

        private void ResetColorSelectorList()
        {
            if (colorSelectorTypeList == null)
            {
                return;
            }

            // Equals compares the boxed enum by value; skipping an unchanged selection avoids
            // raising SelectionChanged again.
            if (!Equals(colorSelectorTypeList.SelectedItem, SelectedColorSelectorType))
            {
                colorSelectorTypeList.SelectedItem = SelectedColorSelectorType;
            }
        }
    }
}
