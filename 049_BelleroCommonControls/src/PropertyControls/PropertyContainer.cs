/*
 * Declares the same shape as ColumnSelectionContainer: a lookless control styled by a type-keyed
 * default style, with null-default Caption, Content and Summary dependency properties and an
 * attached bool IsExpanded. The two classes register separate IsExpanded properties, so a value
 * set through one class is not visible through the other's accessors.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.CommonControls.PropertyControls
{
    public class PropertyContainer : Control
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(object), typeof(PropertyContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(PropertyContainer), new PropertyMetadata(null));

        public static readonly DependencyProperty SummaryProperty =
            DependencyProperty.Register("Summary", typeof(object), typeof(PropertyContainer), new PropertyMetadata(null));

        /// <summary>
        /// With no metadata, elements that were never set report false.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
           DependencyProperty.RegisterAttached("IsExpanded", typeof(bool), typeof(PropertyContainer));

        static PropertyContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyContainer), new FrameworkPropertyMetadata(typeof(PropertyContainer)));
        }

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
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

        /// <summary>
        /// The caller passes the element that carries the attached value, not this control, and
        /// null throws.
        /// </summary>
        public static bool GetIsExpanded(UIElement element)
        {
            return (bool)element.GetValue(IsExpandedProperty);
        }

        public static void SetIsExpanded(UIElement element, bool value)
        {
            element.SetValue(IsExpandedProperty, value);
        }
    }
}
