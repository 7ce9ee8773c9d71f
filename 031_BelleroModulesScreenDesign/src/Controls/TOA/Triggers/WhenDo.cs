/*
 * Defines the top-level event block as a plain AbstractBlock rather than a trigger block. It adds
 * no connectors, reports IsBlock as false and paints itself with its own fixed brushes.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    /// <summary>
    /// ビルダーのトップレベルに設置するイベントブロック
    /// </summary>
    public sealed class WhenDo : AbstractBlock
    {
        #region Dependency Property

        /// <summary>
        /// イベントトリガー部分のサイズ
        /// </summary>
        public static readonly DependencyProperty TriggerSizeProperty =
            DependencyProperty.Register(
                nameof( TriggerSize ),
                typeof( double ),
                typeof( WhenDo ),
                new PropertyMetadata( (double)baseWidth ) );

        #endregion


        #region Field

        /// <summary>
        /// Also the default of TriggerSize, so the trigger area starts as wide as the block, 40.
        /// </summary>
        private const int baseWidth = 40;

        /// <summary>
        /// Static, so every WhenDo instance shares the same brush objects.
        /// </summary>
        private static readonly Brush backgroundBrush =
            new SolidColorBrush( Color.FromRgb( 244, 135, 4 ) );

        private static readonly Brush foregroundBrush = new SolidColorBrush( Colors.White );

        #endregion

        static WhenDo()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( WhenDo ), new FrameworkPropertyMetadata( typeof( WhenDo ) ) );
        }

        /// <summary>
        /// constructor
        /// </summary>
        public WhenDo()
        {
            Width = baseWidth;
            Height = 100;
            // BackgroundBrush and ForegroundBrush are overridden below, so these calls return this
            // class's static brushes, not the base class's.
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        #region Property

        /// <summary>
        /// 貼り付けができるブロックかを返す
        /// </summary>
        public override bool IsBlock => false;

        /// <summary>
        /// イベントトリガー部分のサイズ
        /// </summary>
        public double TriggerSize
        {
            // TriggerSize is only stored; nothing in this class changes Width when it is set.
            get { return (double)GetValue( TriggerSizeProperty ); }
            set { SetValue( TriggerSizeProperty, value ); }
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion
    }
}
