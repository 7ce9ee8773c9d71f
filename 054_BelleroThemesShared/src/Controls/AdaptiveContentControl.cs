/*
 * Picks one of three data templates for its PART_ContentHost presenter by comparing TargetSize
 * with two thresholds, using ContentTemplate as the small one. Changes to either size template,
 * any threshold, TargetSize, ContentTemplate or ContentTemplateSelector, plus each template
 * application, all lead to ApplyViewTemplate. That method does nothing until OnApplyTemplate has
 * found the presenter, and it sets the presenter's ContentTemplate directly rather than the
 * control's own.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Shared.Helpers;

namespace Bellero.ThemesShared.Controls
{
    [TemplatePart(Name = "PART_ContentHost", Type = typeof(ContentPresenter))]
    public class AdaptiveContentControl : ContentControl
    {
        public static readonly DependencyProperty LargeContentTemplateProperty =
            DependencyProperty.Register(nameof(LargeContentTemplate), typeof(DataTemplate),
                typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(OnRequireTemplateChange));

        public static readonly DependencyProperty MediumContentTemplateProperty =
            DependencyProperty.Register(nameof(MediumContentTemplate), typeof(DataTemplate),
                typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(OnRequireTemplateChange));

        /// <summary>
        /// Sizes at or above this value get the large template; it is tested before
        /// MediumViewThreshold, so if the medium threshold is not below it the medium template is
        /// never chosen.
        /// </summary>
        public static readonly DependencyProperty LargeViewThresholdProperty =
            DependencyProperty.Register(nameof(LargeViewThreshold), typeof(double), typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(DefaultLargeViewThreshold, OnRequireTemplateChange));

        public static readonly DependencyProperty MediumViewThresholdProperty =
            DependencyProperty.Register(nameof(MediumViewThreshold), typeof(double), typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(DefaultMediumViewThreshold, OnRequireTemplateChange));

        /// <summary>
        /// Defaults to 0, below both default thresholds, so the small template shows until a size
        /// is given.
        /// </summary>
        public static readonly DependencyProperty TargetSizeProperty =
            DependencyProperty.Register(nameof(TargetSize), typeof(double), typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(DefaultTargetSize, OnRequireTemplateChange));

        const double DefaultLargeViewThreshold = 1000;
        const double DefaultMediumViewThreshold = 600;
        const double DefaultTargetSize = 0;

        ContentPresenter _contentPresenter;

        public DataTemplate LargeContentTemplate
        {
            get => GetValue(LargeContentTemplateProperty) as DataTemplate;
            set => SetValue(LargeContentTemplateProperty, value);
        }

        public DataTemplate MediumContentTemplate
        {
            get => GetValue(MediumContentTemplateProperty) as DataTemplate;
            set => SetValue(MediumContentTemplateProperty, value);
        }

        public double LargeViewThreshold
        {
            get => (double) GetValue(LargeViewThresholdProperty);
            set => SetValue(LargeViewThresholdProperty, value);
        }

        public double MediumViewThreshold
        {
            get => (double) GetValue(MediumViewThresholdProperty);
            set => SetValue(MediumViewThresholdProperty, value);
        }

        public double TargetSize
        {
            get => (double) GetValue(TargetSizeProperty);
            set => SetValue(TargetSizeProperty, value);
        }

        /// <summary>
        /// Points default style lookup at this type, so a theme style keyed to
        /// AdaptiveContentControl rather than ContentControl supplies the template.
        /// </summary>
        static AdaptiveContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AdaptiveContentControl),
                new FrameworkPropertyMetadata(typeof(AdaptiveContentControl)));
        }

        protected override void OnContentTemplateChanged(DataTemplate oldContentTemplate,
            DataTemplate newContentTemplate)
        {
            base.OnContentTemplateChanged(oldContentTemplate, newContentTemplate);
            ApplyViewTemplate();
        }

        protected override void OnContentTemplateSelectorChanged(DataTemplateSelector oldContentTemplateSelector,
            DataTemplateSelector newContentTemplateSelector)
        {
            ApplyViewTemplate();

            base.OnContentTemplateSelectorChanged(oldContentTemplateSelector, newContentTemplateSelector);
        }

        static void OnRequireTemplateChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adaptiveContentControl = (AdaptiveContentControl) d;

            adaptiveContentControl.ApplyViewTemplate();
        }

        public override void OnApplyTemplate()
        {
            // Stays null when the template has no ContentPresenter named PART_ContentHost, which
            // turns template switching off.
            _contentPresenter = GetTemplateChild("PART_ContentHost") as ContentPresenter;

            base.OnApplyTemplate();

            // Property changes made before this point returned early, so selection runs again once
            // the presenter exists.
            ApplyViewTemplate();
        }

        private void ApplyViewTemplate()
        {
            if (_contentPresenter == null)
            {
                return;
            }

            var largeTemplate = LargeContentTemplate;
            var mediumTemplate = MediumContentTemplate;
            var smallTemplate = ContentTemplate;

            // Fallbacks give every slot a template when any is set: large prefers medium then
            // small, medium prefers small then large, small prefers medium then large. With only
            // LargeContentTemplate set, medium takes it on the second line and small copies medium
            // on the third.
            largeTemplate ??= mediumTemplate ?? smallTemplate;
            mediumTemplate ??= smallTemplate ?? largeTemplate;
            smallTemplate ??= mediumTemplate ?? largeTemplate;

            var effectiveSize = TargetSize;

            // NaN and negative sizes count as 0, landing in the small branch unless a threshold is
            // 0 or below.
            if (DoubleUtil.IsNaN(effectiveSize) || effectiveSize < 0)
            {
                effectiveSize = 0;
            }

            // Example with default thresholds: 1200 picks large, 800 picks medium, 600 also picks
            // medium because the comparisons are inclusive, and 599 picks small.
            if (effectiveSize >= LargeViewThreshold)
            {
                _contentPresenter.ContentTemplate = largeTemplate;

                return;
            }

            if (effectiveSize >= MediumViewThreshold)
            {
                _contentPresenter.ContentTemplate = mediumTemplate;

                return;
            }

            _contentPresenter.ContentTemplate = smallTemplate;
        }
    }
}
