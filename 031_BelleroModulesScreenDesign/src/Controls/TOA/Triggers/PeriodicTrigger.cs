/*
 * Defines a fixed-size trigger block for a repeating event, holding an integer interval, an
 * integer for the selected unit and the list of available units, with one bottom connector for the
 * following blocks; it adds no layout or disposal logic, so those come from AbstractTriggerBlock.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Collections;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    /// <summary>
    /// 定周期イベントトリガー
    /// </summary>
    public sealed class PeriodicTrigger : AbstractTriggerBlock
    {
        #region Dependency Property

        /// <summary>
        /// 実行間隔
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register(
                nameof( Interval ),
                typeof( int ),
                typeof( PeriodicTrigger ),
                new PropertyMetadata( 0 ) );

        /// <summary>
        /// 選択されている単位
        /// </summary>
        public static readonly DependencyProperty SelectedUnitProperty =
            DependencyProperty.Register(
                nameof( SelectedUnit ),
                typeof( int ),
                typeof( PeriodicTrigger ),
                new PropertyMetadata( 0 ) );

        /// <summary>
        /// 単位一覧
        /// </summary>
        public static readonly DependencyProperty UnitsProperty =
            DependencyProperty.Register(
                nameof( Units ),
                typeof( IEnumerable ),
                typeof( PeriodicTrigger ),
                new PropertyMetadata( null ) );

        #endregion


        static PeriodicTrigger()
        {
            // Lets WPF find the control template in a style keyed by PeriodicTrigger rather than
            // by the base class.
            DefaultStyleKeyProperty.OverrideMetadata( typeof( PeriodicTrigger ), new FrameworkPropertyMetadata( typeof( PeriodicTrigger ) ) );
        }

        /// <summary>
        /// constructor
        /// </summary>
        public PeriodicTrigger()
        {
            // The bottom connector at y 40 matches the block height set below.
            AddConnector( new Connector( ConnectAreaId.Bottom, true, new Point( 20, 40 ) ) );

            Width = 250;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        #region Property

        /// <summary>
        /// 実行間隔
        /// </summary>
        public int Interval
        {
            // Defaults to 0 and has no coercion or validation, so zero or negative intervals are
            // stored as given.
            get { return (int)GetValue( IntervalProperty ); }
            set { SetValue( IntervalProperty, value ); }
        }

        /// <summary>
        /// 選択されている単位
        /// </summary>
        public int SelectedUnit
        {
            // An int rather than an item of Units; nothing here ties its value to a position or
            // entry in Units.
            get { return (int)GetValue( SelectedUnitProperty ); }
            set { SetValue( SelectedUnitProperty, value ); }
        }

        /// <summary>
        /// 単位一覧
        /// </summary>
        public IEnumerable Units
        {
            // Untyped sequence, null by default; its items are not checked.
            get { return (IEnumerable)GetValue( UnitsProperty ); }
            set { SetValue( UnitsProperty, value ); }
        }

        #endregion
    }
}
