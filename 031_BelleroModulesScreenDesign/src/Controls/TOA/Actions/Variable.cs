/*
 * Draws a 180 by 40 block with one connector on its left edge, and exposes a string Value plus
 * ItemsSource and FilterFunction for bindings to supply. The static baseWidth feeds both the
 * constructor's Width and CalcWidth, so the width a containing block computes matches the drawn
 * width. Dispose clears the bindings on all three properties before the base class runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 変数を表すブロックコントロール
    /// </summary>
    public sealed class Variable : AbstractBlock
    {
        /// <summary>
        /// FilterFunction の依存プロパティ
        /// </summary>
        public static readonly DependencyProperty FilterFunctionProperty;

        /// <summary>
        /// ItemsSourceの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty;

        /// <summary>
        /// Valueの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        private static double baseWidth;

        static Variable()
        {
            // Takes a string and a sequence and returns a sequence. It is registered with no
            // default, so it stays null until it is set or bound.
            FilterFunctionProperty = DependencyProperty.Register("FilterFunction", typeof(Func<string, IEnumerable<object>, IEnumerable<object>>), typeof(Variable), new PropertyMetadata());

            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(Variable), new PropertyMetadata());

            // Defaults to an empty string rather than null, so the getter's cast never yields null
            // unless null is assigned.
            ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(Variable), new PropertyMetadata(string.Empty));

            // The constructor and CalcWidth both read this value, which keeps the drawn width and
            // the reported width equal.
            baseWidth = 180d;

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Variable), new FrameworkPropertyMetadata(typeof(Variable)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));

            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);

            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Variable の新しいインスタンスを作成する constructor
        /// </summary>
        public Variable()
        {
            // One plus connector at the middle of the left edge, as in RecipeControl, with no top
            // or bottom connectors.
            AddConnector(new Connector(ConnectAreaId.Parameter, isPlus: true, point: new Point(0, 20)));

            Width = Variable.baseWidth; Height = 40;

            Fill = BackgroundBrush;

            Foreground = ForegroundBrush;
        }

        #region BindableDependencyProperties

        /// <summary>
        /// FilterFunction プロパティを取得、設定します
        /// </summary>
        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunction
        {
            get { return (Func<string, IEnumerable<object>, IEnumerable<object>>)GetValue(FilterFunctionProperty); }
            set { SetValue(FilterFunctionProperty, value); }
        }

        /// <summary>
        /// ItemsSourceの値を取得、設定する依存プロパティ
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// 変数ブロックの値を取得、設定する依存プロパティ
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion

        /// <summary>
        /// 背景ブラシ
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// ブロックの前面へ描画するブラシ
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// The height is fixed whatever the node holds, matching the 40 set in the constructor.
        /// </summary>
        internal override double CalcHeight(BlockNode node)
        {
            return 40;
        }

        /// <summary>
        /// For example, inside AssignmentOperator's inner slot this 180 makes the holder 320 + 180
        /// = 500 wide and sets its CanvasWidth to 180.
        /// </summary>
        internal override double CalcWidth(BlockNode node)
        {
            return Variable.baseWidth;
        }

        /// <summary>
        /// アンマネージドリソースの解放を行う
        /// </summary>
        /// <param name="disposing">マネージ・アンマネージドリソースを解放するときは true、アンマネージドのみの場合は false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches all three bindable properties from their sources before the base class
                // disposes the rest.
                BindingOperations.ClearBinding(this, Variable.ValueProperty);

                BindingOperations.ClearBinding(this, Variable.ItemsSourceProperty);

                BindingOperations.ClearBinding(this, Variable.FilterFunctionProperty);
            }

            base.Dispose(disposing);
        }
    }
}
