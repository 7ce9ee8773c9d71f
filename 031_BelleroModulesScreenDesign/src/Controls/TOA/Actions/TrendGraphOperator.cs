/*
 * Draws a 580 by 40 block joined to blocks above and below through top and bottom connectors, with
 * no parameter slots. Two Visibility dependency properties, both Hidden by default, are exposed
 * for binding. The static constructor builds and freezes the background and foreground brushes
 * shared by all instances.
 */
using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 傾向演算を表すブロックコントロール
    /// </summary>
    public sealed class TrendGraphOperator : AbstractBlock
    {
        /// <summary>
        /// Defaults to Visibility.Hidden, which keeps the element's layout space reserved, unlike
        /// Collapsed.
        /// </summary>
        public static readonly DependencyProperty DataPointVisibilityProperty;

        public static readonly DependencyProperty FrequencyVisibilityProperty;

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        static TrendGraphOperator()
        {
            DataPointVisibilityProperty = DependencyProperty.Register("DataPointVisibility", typeof(Visibility), typeof(TrendGraphOperator), new PropertyMetadata(Visibility.Hidden));

            FrequencyVisibilityProperty = DependencyProperty.Register("FrequencyVisibility", typeof(Visibility), typeof(TrendGraphOperator), new PropertyMetadata(Visibility.Hidden));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TrendGraphOperator), new FrameworkPropertyMetadata(typeof(TrendGraphOperator)));

            // The local variables share the static fields' names, so the fields are assigned
            // through the type name after freezing. CanFreeze is checked first because Freeze
            // throws on a brush that cannot be frozen.
            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));

            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            TrendGraphOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);

            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            TrendGraphOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// TrendGraphOperator の新しい instance を作成する constructor
        /// </summary>
        public TrendGraphOperator()
        {
            // Uses the same top and bottom connector points as AssignmentOperator. The bottom
            // connector sits at the fixed 40-pixel height.
            AddConnector(new Connector(ConnectAreaId.Top, isPlus: false, point: new Point(20, 0)));

            AddConnector(new Connector(ConnectAreaId.Bottom, isPlus: true, point: new Point(20, 40)));

            Fill = BackgroundBrush;

            Foreground = ForegroundBrush;

            // The size is set once here. Unlike the value blocks, this class does not override
            // CalcWidth or CalcHeight.
            Width = 580; Height = 40;
        }

        public Visibility DataPointVisibility
        {
            get { return (Visibility)GetValue(DataPointVisibilityProperty); }
            set { SetValue(DataPointVisibilityProperty, value); }
        }

        public Visibility FrequencyVisibility
        {
            get { return (Visibility)GetValue(FrequencyVisibilityProperty); }
            set { SetValue(FrequencyVisibilityProperty, value); }
        }

        /// <summary>
        /// 背景ブラシ
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// ブロックの背景に描画する識別図柄のブラシ
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }
    }
}
