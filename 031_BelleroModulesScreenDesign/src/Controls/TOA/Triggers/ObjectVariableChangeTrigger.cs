/*
 * Builds a trigger block that names one object variable to watch, holding the chosen label, the
 * candidate labels and a filter function in dependency properties. OnApplyTemplate looks up the
 * template part named targetTextBox and subscribes to its loss of keyboard focus. That loss asks
 * for an update through OnRequestUpdating unless the text box's popup is open. Dispose detaches
 * that handler, disposes the text box and clears the bindings.
 */
using Bellero.CommonControls.Texts;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    /// <summary>
    /// オブジェクト変数が変更されたときイベントトリガー
    /// </summary>
    public sealed class ObjectVariableChangeTrigger : AbstractTriggerBlock
    {
        #region Dependency Property

        /// <summary>
        /// 条件式として設定する文字列を絞り込むためのフィルタ関数プロパティ
        /// </summary>
        public static readonly DependencyProperty TargetFilterFunctionProperty =
            DependencyProperty.Register(
                nameof( TargetFilterFunction ),
                typeof( Func<string, IEnumerable<object>, IEnumerable<object>> ),
                typeof( ObjectVariableChangeTrigger ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// 条件式として設定可能な文字列一覧
        /// </summary>
        public static readonly DependencyProperty TargetItemsSourceProperty =
            DependencyProperty.Register(
                nameof( TargetItemsSource ),
                typeof( IEnumerable<object> ),
                typeof( ObjectVariableChangeTrigger ),
                new PropertyMetadata( null ) );

        /// <summary>
        /// 監視対象を指し示す文字列
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof( string ),
                typeof( ObjectVariableChangeTrigger ),
                new PropertyMetadata( string.Empty ) );

        #endregion


        #region Field

        /// <summary>
        /// Text box from the current template; this class holds its LostKeyboardFocus subscription
        /// and disposes it when the template is replaced or the block is disposed.
        /// </summary>
        private PopupTextBox targetTextBox;

        #endregion


        static ObjectVariableChangeTrigger()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( ObjectVariableChangeTrigger ), new FrameworkPropertyMetadata( typeof( ObjectVariableChangeTrigger ) ) );
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ObjectVariableChangeTrigger()
        {
            AddConnector( new Connector( ConnectAreaId.Bottom, true, new Point( 20, 40 ) ) );

            Width = 250;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        #region Property

        /// <summary>
        /// 監視対象となるオブジェクト変数ラベル
        /// </summary>
        public string Target
        {
            // Target reads and writes ValueProperty, which is registered under the name "Value",
            // so lookups by property name use Value rather than Target.
            get { return (string)GetValue( ValueProperty ); }
            set { SetValue( ValueProperty, value ); }
        }

        /// <summary>
        /// 監視対象となるオブジェクト変数ラベルを絞り込むフィルタ
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> TargetFilterFunction
        {
            // A function taking a string and a candidate sequence and returning a sequence; this
            // class only stores it.
            get { return (Func<string, IEnumerable<object>, IEnumerable<object>>)GetValue( TargetFilterFunctionProperty ); }
            set { SetValue( TargetFilterFunctionProperty, value ); }
        }

        /// <summary>
        /// 監視対象の候補となるオブジェクト変数ラベルの一覧
        /// </summary>
        public IEnumerable<string> TargetItemsSource
        {
            get { return (IEnumerable<string>)GetValue( TargetItemsSourceProperty ); }
            set { SetValue( TargetItemsSourceProperty, value ); }
        }

        #endregion

        #region Method

        /// <summary>
        /// ControlTemplate.Template プロパティの解決時に呼ばれる
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // When the template is applied again, the previous text box is unhooked and disposed
            // before the new part is fetched, so no handler stays on an old instance.
            if ( targetTextBox != null )
            {
                targetTextBox.LostKeyboardFocus -= OnTargetTextBoxLostKeyboardFocus;
                targetTextBox.Dispose();
            }
            // If the template has no part with this name, or it is not a PopupTextBox, the field
            // becomes null and no focus handler is attached.
            targetTextBox = GetTemplateChild( "targetTextBox" ) as PopupTextBox;

            if ( targetTextBox != null )
            {
                targetTextBox.LostKeyboardFocus += OnTargetTextBoxLostKeyboardFocus;
            }
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( targetTextBox != null )
                {
                    targetTextBox.LostKeyboardFocus -= OnTargetTextBoxLostKeyboardFocus;
                    targetTextBox.Dispose();
                    // Setting the field to null keeps a later OnApplyTemplate from disposing the
                    // same text box twice.
                    targetTextBox = null;
                }
                BindingOperations.ClearBinding( this, ValueProperty );
                BindingOperations.ClearBinding( this, TargetItemsSourceProperty );
                BindingOperations.ClearBinding( this, TargetFilterFunctionProperty );
            }

            base.Dispose( disposing );
        }

        private void OnTargetTextBoxLostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
        {
            // targetTextBox is not null-checked here; the handler is attached only while the field
            // holds that text box. Focus lost while its popup is open requests no update.
            if ( targetTextBox.IsPopupOpen == false )
            {
                OnRequestUpdating( EventArgs.Empty );
            }
        }

        #endregion
    }
}
