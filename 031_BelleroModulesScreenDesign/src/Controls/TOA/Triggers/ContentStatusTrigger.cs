/*
 * Defines a fixed-size trigger block that holds a list of content statuses and the one currently
 * chosen, with a single bottom connector for the blocks that follow; it adds no layout or disposal
 * logic of its own, so sizing and connection behaviour come from AbstractTriggerBlock.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Collections;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    /// <summary>
    /// コンテンツステータスを監視するイベントトリガー
    /// </summary>
    public sealed class ContentStatusTrigger : AbstractTriggerBlock
    {
        #region Dependency Property

        /// <summary>
        /// トリガーするコンテンツステータスの一覧
        /// </summary>
        public static readonly DependencyProperty ConditionsProperty =
            DependencyProperty.Register(
                nameof( Conditions ),
                typeof( IEnumerable ),
                typeof( ContentStatusTrigger ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// 選択されているコンテンツステータス
        /// </summary>
        public static readonly DependencyProperty SelectedConditionProperty =
            DependencyProperty.Register(
                nameof( SelectedCondition ),
                typeof( object ),
                typeof( ContentStatusTrigger ),
                new PropertyMetadata( null ) );

        #endregion


        static ContentStatusTrigger()
        {
            // Points the default style key at this type, so WPF resolves the control template from
            // a style keyed by ContentStatusTrigger rather than by the base class.
            DefaultStyleKeyProperty.OverrideMetadata( typeof( ContentStatusTrigger ), new FrameworkPropertyMetadata( typeof( ContentStatusTrigger ) ) );
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ContentStatusTrigger()
        {
            // The bottom connector sits at y 40, the bottom edge of the 40-high block set just
            // below.
            AddConnector( new Connector( ConnectAreaId.Bottom, true, new Point( 20, 40 ) ) );

            Width = 210;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        #region Property

        /// <summary>
        /// トリガーするコンテンツステータスの一覧
        /// </summary>
        public IEnumerable Conditions
        {
            get { return (IEnumerable)GetValue( ConditionsProperty ); }
            set { SetValue( ConditionsProperty, value ); }
        }

        /// <summary>
        /// 選択されているコンテンツステータス
        /// </summary>
        public object SelectedCondition
        {
            // Untyped and not checked against Conditions, so any object, including null, can be
            // stored.
            get { return GetValue( SelectedConditionProperty ); }
            set { SetValue( SelectedConditionProperty, value ); }
        }

        #endregion
    }
}
