/*
 * Offers a color choice drawn from the public static properties of System.Windows.Media.Colors,
 * read through reflection. The constructor builds ColorCollection as a sequence of those colors,
 * and OnApplyTemplate gives the template's combo box one item per property, pairing its name with
 * a SolidColorBrush. Each change of SelectedColor raises SelectedColorChanged through
 * OnSelectedColorChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Bellero.Utilities;

namespace Bellero.CommonControls.ColorControls
{
    public class ColorComboBox : Control
    {
        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// Flags for reading a public static property by name through InvokeMember.
        /// </summary>
        const BindingFlags bFlags = (BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty);
        IEnumerable<Color> _colorCollection;

        public IEnumerable<Color> ColorCollection
        {
            get { return _colorCollection; }
        }

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(
                "SelectedColor",
                typeof(Color),
                typeof(ColorComboBox),
                new PropertyMetadata(Colors.Black, OnColorChanged));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        static ColorComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ColorComboBox),
                new FrameworkPropertyMetadata(typeof(ColorComboBox)));
        }

        private ComboBox colorCombo;

        [CoverageExcludeAttribute]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var cType = typeof(System.Windows.Media.Colors);
            colorCombo = GetTemplateChild("colorCombo") as ComboBox;
            if (colorCombo != null)
            {
                // Each item is an anonymous object whose Name and ColorBrush properties the combo
                // box's item template can bind to.
                colorCombo.ItemsSource = cType.GetProperties().Select(p => new { Name = p.Name, ColorBrush = new SolidColorBrush(cType.GetColor(p.Name, bFlags)) });
            }
        }

        public ColorComboBox()
        {
            var cType = typeof(System.Windows.Media.Colors);
            // Select is deferred, so the reflection runs again each time ColorCollection is
            // enumerated.
            _colorCollection = cType.GetProperties().Select(p => cType.GetColor(p.Name, bFlags));
        }

        protected virtual void OnSelectedColorChanged()
        {
            if (SelectedColorChanged != null)
            {
                SelectedColorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// WPF calls this only when the new color differs from the old one, whether it was set
        /// directly or through a binding.
        /// </summary>
        static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ColorComboBox;
            if (control == null)
            {
                return;
            }

            control.OnSelectedColorChanged();
        }
    }

    public static class TypeExtensions
    {
        /// <summary>
        /// With a null target, InvokeMember reads the static property named by name. For example,
        /// GetColor(typeof(Colors), "Red", flags) returns Colors.Red. The cast throws if the
        /// property's value is not a Color.
        /// </summary>
        public static Color GetColor(this System.Type type, string name, BindingFlags flags)
        {
            Color col = (Color)type.InvokeMember(
            name,
            flags, 
            null,
            null,
            null, 
            CultureInfo.CurrentCulture);

            return col;
        }
    }
}
