/*
 * A lookless control that gets its visual tree from the default style keyed to its own type and
 * exposes three object-typed dependency properties (Caption, Content, Summary), each defaulting to
 * null. It also defines an attached bool IsExpanded, read and written on any UIElement through the
 * static GetIsExpanded and SetIsExpanded accessors rather than through an instance property.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.CommonControls.PropertyControls
{
    public class ColumnSelectionContainer : Control
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(object), typeof(ColumnSelectionContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ColumnSelectionContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty SummaryProperty =
            DependencyProperty.Register("Summary", typeof(object), typeof(ColumnSelectionContainer), new PropertyMetadata(null));

        /// <summary>
        /// Registered without metadata, so a bool value type defaults to false on every element
        /// where it has not been set.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
           DependencyProperty.RegisterAttached("IsExpanded", typeof(bool), typeof(ColumnSelectionContainer));

        static ColumnSelectionContainer()
        {
            // Points WPF at a style keyed by this type instead of the inherited Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColumnSelectionContainer), new FrameworkPropertyMetadata(typeof(ColumnSelectionContainer)));
        }

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public static bool GetIsExpanded(UIElement element)
        {
            // Unboxing cannot fail because the property type is bool, but a null element throws
            // NullReferenceException.
            return (bool)element.GetValue(IsExpandedProperty);
        }

        public static void SetIsExpanded(UIElement element, bool value)
        {
            element.SetValue(IsExpandedProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public object Summary
        {
            get => GetValue(SummaryProperty);
            set => SetValue(SummaryProperty, value);
        }
    }
}
