/*
 * Draws a fixed 160 by 40 block with a single connector on its left edge. Each instance offers a
 * list of four field names, and SelectedProperty and SelectedNumber hold the current choice.
 * CalcWidth and CalcHeight ignore the node and report the same size the constructor sets, so a
 * containing block lays it out as 160 by 40 whatever the node holds.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;


namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Recipeを表すブロックコントロール
    /// </summary>
    public sealed class RecipeControl : AbstractBlock
    {
        /// <summary>
        /// Registered with no default value. The constructor gives each instance its own list,
        /// because a reference-type default in metadata would be a single list shared by all
        /// instances.
        /// </summary>
        public static readonly DependencyProperty RecipeControlFieldListProperty;

        /// <summary>
        /// SelectedNumberの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty SelectedNumberProperty;

        public static readonly DependencyProperty SelectedPropertyProperty;

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        static RecipeControl()
        {
            RecipeControlFieldListProperty = DependencyProperty.Register("RecipeControlFieldList", typeof(IList<string>), typeof(RecipeControl), new PropertyMetadata());

            // The defaults are 1 and FamilyID, with no change callback. FamilyID is also the first
            // entry the constructor adds to the field list.
            SelectedNumberProperty = DependencyProperty.Register("SelectedNumber", typeof(int), typeof(RecipeControl), new PropertyMetadata(1, null));

            SelectedPropertyProperty = DependencyProperty.Register("SelectedProperty", typeof(string), typeof(RecipeControl), new PropertyMetadata("FamilyID", null));


            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RecipeControl), new FrameworkPropertyMetadata(typeof(RecipeControl)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));

            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// RecipeControlの新しいインスタンスを作成する constructor
        /// </summary>
        public RecipeControl()
        {
            // The only connector: a plus connector at the middle of the left edge. No top or
            // bottom connectors are added.
            AddConnector(new Connector(ConnectAreaId.Parameter, isPlus: true, point: new Point(0, 20)));

            Width = 160; Height = 40;

            // Assigning a new list here gives this instance its own copy, so the Add calls below
            // never affect other instances.
            RecipeControlFieldList = new List<string>();

            RecipeControlFieldList.Add("FamilyID");

            RecipeControlFieldList.Add("GroupID");

            RecipeControlFieldList.Add("RecipeID");

            RecipeControlFieldList.Add("Status");

            Fill = BackgroundBrush;

            Foreground = ForegroundBrush;
        }

        #region BindableDependencyProperties

        public IList<string> RecipeControlFieldList
        {
            get { return (IList<string>)GetValue(RecipeControlFieldListProperty); }
            set { SetValue(RecipeControlFieldListProperty, value); }
        }


        /// <summary>
        /// SelectedNumberの値を取得、設定する依存プロパティ
        /// </summary>
        public int SelectedNumber
        {
            get { return (int)GetValue(SelectedNumberProperty); }
            set { SetValue(SelectedNumberProperty, value); }
        }

        public string SelectedProperty
        {
            get { return (string)GetValue(SelectedPropertyProperty); }
            set { SetValue(SelectedPropertyProperty, value); }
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
        /// 背景上への描画に使うブラシ
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Size never depends on children, and it has to stay in step with the Width and Height set
        /// in the constructor.
        /// </summary>
        internal override double CalcHeight(BlockNode node)
        {
            return 40;
        }

        internal override double CalcWidth(BlockNode node)
        {
            return 160;
        }
    }
}
