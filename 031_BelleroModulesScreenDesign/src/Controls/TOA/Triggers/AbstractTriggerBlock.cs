/*
 * Gives every trigger block a fixed orange fill, white text and an optional comment editor taken
 * from the control template. Setting IsCommentAdded shows or hides the toggle button and in turn
 * sets IsCommentOpen. The IsCommentOpen callback sizes and shows or hides the editor, and shifts
 * the block by 100 when it sits near the top so the editor has room. Both callbacks run only on a
 * real value change, and the editor methods do nothing until OnApplyTemplate has found the
 * template parts. UpdateLayout also places a WhenDo found as the node's first child beside the
 * trigger, stretching it over the blocks chained below.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    using Models;
    using ViewModels;
    using ViewModels.TOA;

    /// <summary>
    /// Represents a abstract trigger block.
    /// </summary>
    public abstract class AbstractTriggerBlock : AbstractBlock
    {
        #region Fields

        /// <summary>
        /// The default of 500 matches _commentWidth. A value of zero or below makes the editor fall
        /// back to 500 when it is sized.
        /// </summary>
        public static readonly DependencyProperty CommentWidthProperty = DependencyProperty.Register(
            "CommentWidth",
            typeof(double),
            typeof(AbstractTriggerBlock),
                new FrameworkPropertyMetadata(500d, new PropertyChangedCallback(AbstractTriggerBlock.CommentWidthCallback)));

        /// <summary>
        /// Changing this runs ShowComment or HideComment, which in turn set IsCommentOpen.
        /// </summary>
        public static readonly DependencyProperty IsCommentAddedProperty = DependencyProperty.Register(
            "IsCommentAdded",
            typeof(bool),
            typeof(AbstractTriggerBlock),
                new FrameworkPropertyMetadata(false, new PropertyChangedCallback(AbstractTriggerBlock.IsCommentAddedCallback)));

        /// <summary>
        /// Changing this opens or closes the editor. UpdateConnectorArea also reads it to push the
        /// bottom connector below the editor.
        /// </summary>
        public static readonly DependencyProperty IsCommentOpenProperty = DependencyProperty.Register(
            "IsCommentOpen",
            typeof(bool),
            typeof(AbstractTriggerBlock),
                new FrameworkPropertyMetadata(false, new PropertyChangedCallback(AbstractTriggerBlock.IsCommentOpenChangedCallback)));

        /// <summary>
        /// The vertical shift applied when the comment opens or closes. HideComment also reuses it
        /// as the comment width.
        /// </summary>
        private const double TextBlockSize = 100d;
        /// <summary>
        /// Shared static brushes returned by BackgroundBrush and ForegroundBrush. The subclasses
        /// assign them to Fill and Foreground in their constructors.
        /// </summary>
        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(244, 135, 4));
        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// The fixed editor height of 90, which is also added to the bottom connector's y position
        /// while the comment is open.
        /// </summary>
        private readonly double _commentHeight;
        private readonly double _commentWidth;
        /// <summary>
        /// Both template parts stay null until OnApplyTemplate finds them by name, so every method
        /// that uses them checks for null first.
        /// </summary>
        private TextBox _commentTextBox;
        private ToggleButton _toggleButton;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTriggerBlock"/> class.
        /// </summary>
        protected AbstractTriggerBlock()
            : base()
        {
            this._commentHeight = 90d;
            this._commentWidth = 500d;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the width of comment block
        /// </summary>
        public double CommentWidth
        {
            get
            {
                return (double)GetValue(CommentWidthProperty);
            }
            set
            {
                SetValue(CommentWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a whether comment is added to the block.
        /// </summary>
        public bool IsCommentAdded
        {
            get
            {
                return (bool)GetValue(IsCommentAddedProperty);
            }
            set
            {
                SetValue(IsCommentAddedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a whether comment block is open.
        /// </summary>
        public bool IsCommentOpen
        {
            get
            {
                return (bool)GetValue(IsCommentOpenProperty);
            }
            set
            {
                SetValue(IsCommentOpenProperty, value);
            }
        }

        /// <summary>
        /// Gets the abstract block is trigger or not.
        /// </summary>
        public override bool IsTrigger
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the specified background brush of block. 
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get
            {
                return AbstractTriggerBlock.backgroundBrush;
            }
        }

        /// <summary>
        /// Gets the foreground brush.
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get
            {
                return AbstractTriggerBlock.foregroundBrush;
            }
        }

        #endregion Properties

        #region Methods

        #region CommentWidth property

        private static void CommentWidthCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion CommentWidth property

        #region IsCommentAdded property

        /// <summary>
        /// Called when [is comment added callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void IsCommentAddedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF passes the object whose property changed; the cast skips any other
            // DependencyObject.
            var self = d as AbstractTriggerBlock;
            if (self != null)
            {
                if (self.IsCommentAdded)
                {
                    self.ShowComment();
                }
                else
                {
                    self.HideComment();
                }
            }
        }

        #endregion IsCommentAdded property

        #region IsCommentOpen property

        /// <summary>
        /// Called when [is comment open changed callback].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void IsCommentOpenChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as AbstractTriggerBlock;
            if (self != null)
            {
                if (self.IsCommentOpen)
                {
                    self.OpenCommentBlock();
                }
                else
                {
                    self.CloseCommentBlock();
                }
            }
        }

        #endregion IsCommentOpen property

        /// <summary>
        /// Walks the chain of blocks linked through BottomConnectedBlock, starting below target,
        /// and adds margin to each block's Top, recursing once per block. For example, with margin
        /// 100, blocks below at Top 140 and 200 move to 240 and 300. A null target or a null node
        /// stops the walk; node is not otherwise used.
        /// </summary>
        public static void ArrangeChildBlocks(AbstractBlock target, BlockNode node, double margin)
        {
            var nextConnectedBlock = target?.BottomConnectedBlock;
            if (nextConnectedBlock != null && node != null)
            {
                nextConnectedBlock.Top += margin;
                ArrangeChildBlocks(nextConnectedBlock, node, margin);
            }
        }

        /// <summary>
        /// Closes this comment block.
        /// </summary>
        public void CloseCommentBlock()
        {
            // Before the template is applied there is no editor, so closing does nothing and the
            // block does not move.
            if (this._commentTextBox == null)
            {
                return;
            }

            this._commentTextBox.Visibility = Visibility.Hidden;
            // Moves the block back up only when Top exceeds 100, so Top stays above zero. For
            // example, a block opened from Top 40 sits at 140 and returns to 40 here.
            if (Top > TextBlockSize)
            {
                var closedTarget = new Point(Left, Top - TextBlockSize);
                this.MoveBlock(closedTarget);
                this.MoveBlock(closedTarget);
                // Signals that moving has finished once the block reaches its new position.
                this.OnFinishMoving(new EventArgs());
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code
        /// or internal processes (such as a rebuilding layout pass) call
        /// System.Windows.Controls.Control.ApplyTemplate(). In simplest terms, this means the
        /// method is called just before a UI element displays in an application.
        /// For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The editor is looked up only once, so later template applications keep the first
            // editor found.
            if (this._commentTextBox == null)
            {
                this._commentTextBox = GetTemplateChild("COMMENT_TEXT_EDITOR") as TextBox;
            }

            if (this._commentTextBox != null)
            {
                // If IsCommentOpen became true before the template was applied, OpenCommentBlock
                // returned early with no editor, so the editor is sized here instead.
                if (this.IsCommentOpen)
                {
                    var selfViewModel = DataContext as AbstractBlockViewModel;
                    if (selfViewModel != null)
                    {
                        // The size changes are made while the view model token's SuppressStack is
                        // true, and the flag is reset to false afterwards. This happens only when
                        // the DataContext is an AbstractBlockViewModel.
                        selfViewModel.Token.SuppressStack = true;
                        this._commentTextBox.Height = this._commentHeight;
                        this._commentTextBox.Width = this.CommentWidth <= 0 ? this._commentWidth : this.CommentWidth;
                        selfViewModel.Token.SuppressStack = false;
                    }
                }
            }

            // The click handler is attached only when the button is first found, so it is never
            // subscribed twice.
            if (this._toggleButton == null)
            {
                this._toggleButton = GetTemplateChild("COMMENT_TOGGLE_BUTTON") as ToggleButton;
                if (this._toggleButton != null)
                {
                    this._toggleButton.Click += new RoutedEventHandler(this.ToggleButtonChecked);
                    // The button is shown only when a comment exists. It is Collapsed here,
                    // whereas HideComment sets it to Hidden.
                    this._toggleButton.Visibility = this.IsCommentAdded ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shows, sizes and focuses the editor, then moves the block down by 100 when Top is below
        /// 100. For example, Top 40 becomes 140, while a block at Top 150 stays where it is.
        /// </summary>
        public void OpenCommentBlock()
        {
            if (this._commentTextBox == null)
            {
                return;
            }

            this._commentTextBox.Visibility = Visibility.Visible;
            this._commentTextBox.Height = this._commentHeight;
            this._commentTextBox.Width = this.CommentWidth <= 0 ? this._commentWidth : this.CommentWidth;
            this._commentTextBox.Focus();

            if (Top < TextBlockSize)
            {
                var openTarget = new Point(Left, Top + TextBlockSize);
                this.MoveBlock(openTarget);
                this.MoveBlock(openTarget);
                this.OnFinishMoving(new EventArgs());
            }
        }

        /// <summary>
        /// Hides the toggle button and closes the comment. IsCommentOpen is reset only when the
        /// button exists, but CommentWidth is reset to 100 in every case.
        /// </summary>
        internal void HideComment()
        {
            if (this._toggleButton != null)
            {
                this._toggleButton.Visibility = Visibility.Hidden;
                this.IsCommentOpen = false;
            }

            CommentWidth = TextBlockSize;
        }

        /// <summary>
        /// Showing the button also sets IsCommentOpen, whose callback opens the editor. Without a
        /// button nothing changes.
        /// </summary>
        internal void ShowComment()
        {
            if (this._toggleButton != null)
            {
                this._toggleButton.Visibility = Visibility.Visible;
                this.IsCommentOpen = true;
            }
        }

        /// <summary>
        /// Places the bottom connector 90 lower while the comment is open. For example, Height 40
        /// gives (20, 130) when open and (20, 40) when closed. A missing bottom connector is
        /// ignored.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            var bottomConnector = FindConnector(ConnectAreaId.Bottom);
            if (bottomConnector == null)
            {
                return;
            }

            bottomConnector.UpdatePosition(this.IsCommentOpen ? new Point(20, this.Height + this._commentHeight) : new Point(20, this.Height));
        }

        /// <summary>
        /// Runs the base layout first. Then, if the first child node holds a WhenDo, it sizes the
        /// WhenDo to cover the trigger, every block chained below and 50 more, and places it level
        /// with the trigger and to its left. For example, Height 40 with chained blocks of 60 and
        /// 80 gives a WhenDo Height of 40 + 140 + 50 = 230. Last, a block with an open comment and
        /// Top below 100 moves down 100, without the finish-moving signal that OpenCommentBlock
        /// raises.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);
            if (node.Children.Count == 0)
            {
                return;
            }

            var condition = node.Children[0].ToBlockNode();
            if (condition == null)
            {
                return;
            }

            var whenDo = condition.Block as WhenDo;
            // The chain heights are looked up from RootNode rather than from the node parameter.
            double bottomChildrenHeight = GetBottomChildrenHeight(this, this.RootNode);
            if (whenDo != null)
            {
                whenDo.TriggerSize = Height;
                whenDo.Height = Height + bottomChildrenHeight + 50d;
                // Subtracting the WhenDo's own computed width makes its right edge meet the
                // trigger's left edge.
                whenDo.Left = Left - whenDo.CalcWidth(condition);
                whenDo.Top = Top;
            }

            if (IsCommentOpen && Top < TextBlockSize)
            {
                var openTarget = new Point(Left, Top + TextBlockSize);
                MoveBlock(openTarget);
                MoveBlock(openTarget);
            }
        }

        /// <summary>
        /// Gets the height of all children of specified node.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="node">The node.</param>
        /// <returns>The height of children.</returns>
        private static double GetBottomChildrenHeight(AbstractBlock target, BlockNode node)
        {
            var height = 0d;
            var nextConnectedBlock = target?.BottomConnectedBlock;
            if (nextConnectedBlock == null || node == null)
                return height;

            // Each chained block's own node is found before measuring. The recursion sums
            // CalcHeight down the chain and returns 0 once nothing is connected below.
            var child = node.FindNodeFromBlock(nextConnectedBlock);
            height = nextConnectedBlock.CalcHeight(child) + GetBottomChildrenHeight(nextConnectedBlock, node);
            return height;
        }

        /// <summary>
        /// Toggles the button checked for displaying comment.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ToggleButtonChecked(object sender, RoutedEventArgs e)
        {
            // The button does nothing until the editor exists. Otherwise, flipping IsCommentOpen
            // opens or closes the editor through its callback.
            if (this._commentTextBox != null)
            {
                this.IsCommentOpen = !this.IsCommentOpen;
            }
        }

        #endregion Methods
    }
}
