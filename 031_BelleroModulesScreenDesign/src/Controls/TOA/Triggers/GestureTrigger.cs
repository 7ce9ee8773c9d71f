/*
 * Builds a trigger block for gesture events. Its settings are held in dependency properties: the
 * chosen gesture, hold and delay times with their visibility, and a delay switch. A right-hand
 * Parameter connector accepts one nested block. ConnectChild records a connected block against
 * that connector. UpdateLayout then reads the nested block from child index 1, the index
 * GetIndexOfChildPlaceHolder also reports, and grows the trigger's width and height around it.
 * UpdateConnectorArea keeps the bottom connector on the bottom edge after such a resize, and
 * Dispose clears the bindings on the gesture settings.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    /// <summary>
    /// ジェスチャーイベントを監視してトリガーするイベントトリガー
    /// </summary>
    public sealed class GestureTrigger : AbstractTriggerBlock
    {
        #region Dependency Property

        /// <summary>
        /// 指の移動量をタップ判定する秒数
        /// </summary>
        public static readonly DependencyProperty DelayTimeProperty =
            DependencyProperty.Register(
                nameof( DelayTime ),
                typeof( int ),
                typeof( GestureTrigger ),
                new PropertyMetadata( 10 ) );

        /// <summary>
        /// 指の移動量をタップ判定する秒数の表示可否
        /// </summary>
        public static readonly DependencyProperty DelayTimeVisibilityProperty =
            DependencyProperty.Register(
                nameof( DelayTimeVisibility ),
                typeof( Visibility ),
                typeof( GestureTrigger ),
                new PropertyMetadata( Visibility.Hidden ) );

        /// <summary>
        /// 対象のジェスチャー一覧
        /// </summary>
        public static readonly DependencyProperty GesturesProperty =
            DependencyProperty.Register(
                nameof( Gestures ),
                typeof( IEnumerable ),
                typeof( GestureTrigger ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// ホールドの判定秒数
        /// </summary>
        public static readonly DependencyProperty HoldTimeProperty =
            DependencyProperty.Register(
                nameof( HoldTime ),
                typeof( int ),
                typeof( GestureTrigger ),
                new PropertyMetadata( 1000 ) );

        /// <summary>
        /// ホールドの判定秒数の表示可否
        /// </summary>
        public static readonly DependencyProperty HoldTimeVisibilityProperty =
            DependencyProperty.Register(
                nameof( HoldTimeVisibility ),
                typeof( Visibility ),
                typeof( GestureTrigger ),
                new PropertyMetadata( Visibility.Hidden ) );

        /// <summary>
        /// 指の移動量を判定する処理を行うまでの猶予時間の有無
        /// </summary>
        public static readonly DependencyProperty IsEnableDelayProperty =
            DependencyProperty.Register(
                nameof( IsEnableDelay ),
                typeof( bool ),
                typeof( GestureTrigger ),
                new PropertyMetadata( false ) );

        /// <summary>
        /// if文の条件式のLHSとして設定したオブジェクトの横幅
        /// </summary>
        /// <remarks>0未満の値が設定された場合は条件式は入った状態だが横幅は自動で決まるようになる</remarks>
        public static readonly DependencyProperty LhsParameterWidthProperty =
            DependencyProperty.Register(
                nameof( LhsParameterWidth ),
                typeof( double ),
                typeof( GestureTrigger ),
                new PropertyMetadata( defaultLhs ) );

        /// <summary>
        /// 選択されているジェスチャー
        /// </summary>
        public static readonly DependencyProperty SelectedGestureProperty =
            DependencyProperty.Register(
                nameof( SelectedGesture ),
                typeof( object ),
                typeof( GestureTrigger ),
                new PropertyMetadata( null ) );

        #endregion


        #region Field

        /// <summary>
        /// Total width with an empty Parameter slot; it already includes defaultLhs, so the fixed
        /// part of the block is 570 - 50 = 520.
        /// </summary>
        private const double baseWidth = 570;
        /// <summary>
        /// Horizontal offset of the Parameter connector and of the nested block's left edge,
        /// measured from this block's Left.
        /// </summary>
        private const double connectPoint = 256;
        /// <summary>
        /// Width reserved for the nested LHS block when none is attached; also the default value of
        /// LhsParameterWidth.
        /// </summary>
        private const double defaultLhs = 50;

        #endregion

        static GestureTrigger()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( GestureTrigger ), new FrameworkPropertyMetadata( typeof( GestureTrigger ) ) );
        }

        /// <summary>
        /// constructor
        /// </summary>
        public GestureTrigger()
        {
            AddConnector( new Connector( ConnectAreaId.Bottom, true, new Point( 20, 40 ) ) );
            // Second connector, at x 256 and half the 40-unit height, where the nested block
            // attaches; BlockValidator.OnlyObjectVariableValidator decides which blocks may
            // connect there.
            AddConnector( new Connector( ConnectAreaId.Parameter, false, new Point( connectPoint, 20 ), BlockValidator.OnlyObjectVariableValidator ) );

            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        #region Property

        /// <summary>
        /// 指の移動量をタップ判定する秒数
        /// </summary>
        public int DelayTime
        {
            get { return (int)GetValue( DelayTimeProperty ); }
            set { SetValue( DelayTimeProperty, value ); }
        }

        /// <summary>
        /// 指の移動量をタップ判定する秒数の表示可否
        /// </summary>
        public Visibility DelayTimeVisibility
        {
            get { return (Visibility)GetValue( DelayTimeVisibilityProperty ); }
            set { SetValue( DelayTimeVisibilityProperty, value ); }
        }

        /// <summary>
        /// 対象のジェスチャー一覧
        /// </summary>
        public IEnumerable Gestures
        {
            get { return (IEnumerable)GetValue( GesturesProperty ); }
            set { SetValue( GesturesProperty, value ); }
        }

        /// <summary>
        /// ホールドの判定秒数
        /// </summary>
        public int HoldTime
        {
            get { return (int)GetValue( HoldTimeProperty ); }
            set { SetValue( HoldTimeProperty, value ); }
        }

        /// <summary>
        /// ホールドの判定秒数の表示可否
        /// </summary>
        public Visibility HoldTimeVisibility
        {
            get { return (Visibility)GetValue( HoldTimeVisibilityProperty ); }
            set { SetValue( HoldTimeVisibilityProperty, value ); }
        }

        /// <summary>
        /// 指の移動量を判定する処理を行うまでの猶予時間の有無
        /// </summary>
        public bool IsEnableDelay
        {
            get { return (bool)GetValue( IsEnableDelayProperty ); }
            set { SetValue( IsEnableDelayProperty, value ); }
        }

        /// <summary>
        /// if文の条件式のLHSとして設定したオブジェクトの横幅
        /// </summary>
        /// <remarks>0未満の値が設定された場合は条件式は入った状態だが横幅は自動で決まるようになる</remarks>
        public double LhsParameterWidth
        {
            get { return (double)GetValue( LhsParameterWidthProperty ); }
            set { SetValue( LhsParameterWidthProperty, value ); }
        }

        /// <summary>
        /// 選択されているジェスチャー
        /// </summary>
        public object SelectedGesture
        {
            get { return GetValue( SelectedGestureProperty ); }
            set { SetValue( SelectedGestureProperty, value ); }
        }

        #endregion

        #region Method

        /// <summary>
        /// 接続子の状態に合わせて子要素への参照を整理する
        /// </summary>
        /// <param name="target"></param>
        internal override void ConnectChild( AbstractBlock target )
        {
            // area is the connector on this block that GetSourceConnector matches to target; a
            // null target or no match leaves the stored references unchanged.
            var area = GetSourceConnector( target );

            if ( ( target != null ) &&
                 ( area != null ) )
            {
                // parameterに定義されている接続子ならば参照を残しておくこと
                var connector = FindConnector( ConnectAreaId.Parameter );
                // If this block has no Parameter connector, the connection is not recorded at all.
                if ( connector != null )
                {
                    AssignConnectedBlocks( area, target, connector );
                }
            }
        }

        /// <summary>
        /// Returns 1 for every area id; UpdateLayout reads the nested block from the same index,
        /// node.Children[1].
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder( ConnectAreaId areaId ) => 1;

        /// <summary>
        /// ConnectAreaの座標を実際のサイズ変更に合わせて調整する
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // サブ処理ブロックの接続位置の調整
            FindConnector( ConnectAreaId.Bottom )
                ?.UpdatePosition( new Point( 20, Height ) );
        }

        /// <summary>
        /// 必要に応じて現在のノードの描画サイズを変更する
        /// </summary>
        /// <param name="node"></param>
        internal override void UpdateLayout( BlockNode node )
        {
            // With fewer than two children there is no slot at index 1, so the method returns
            // without resetting the size and without calling base.UpdateLayout.
            if ( node.Children.Count < 2 )
            {
                return;
            }

            // ネストの参照
            var nest = node.Children[1].ToBlockNode();

            // 基本の大きさを設定
            Width = baseWidth;
            // Size is reset to the empty-slot defaults on every call, so a smaller or removed
            // nested block shrinks the trigger back; when nest or its Block is null these defaults
            // stand.
            Height = 40;
            LhsParameterWidth = defaultLhs;

            // LHSのオブジェクトの描画サイズから実際のサイズを設定
            if ( nest?.Block != null )
            {
                // Example: a nested block 120 wide and 30 high gives Width 570 - 50 + 120 = 640
                // and Height 10 + 30 = 40, leaving 5 units above and below it.
                Width = baseWidth - defaultLhs + nest.Block.CalcWidth( nest );
                Height = 10 + nest.Block.CalcHeight( nest );

                // 念のため左側の接続位置に合わせて開始位置を調整
                nest.Block.Left = Left + connectPoint;
                // Places the nested block at the Parameter connector's x offset and 5 below this
                // block's top, so it follows the trigger whenever the layout is recomputed.
                nest.Block.Top = Top + 5;

                // The cast truncates: a width of 73.6 is stored as 73, while Width above used the
                // untruncated 73.6.
                LhsParameterWidth = (int)nest.Block.CalcWidth( nest );
            }

            // base.UpdateLayout runs only after this block's size and the nested block's position
            // are final.
            base.UpdateLayout( node );
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                // Bindings are removed only when disposing is true, and before the base class
                // disposes.
                BindingOperations.ClearBinding( this, SelectedGestureProperty );
                BindingOperations.ClearBinding( this, GesturesProperty );
                BindingOperations.ClearBinding( this, HoldTimeProperty );
                BindingOperations.ClearBinding( this, HoldTimeVisibilityProperty );
                BindingOperations.ClearBinding( this, DelayTimeProperty );
                BindingOperations.ClearBinding( this, DelayTimeVisibilityProperty );
            }

            base.Dispose( disposing );
        }

        #endregion
    }
}
