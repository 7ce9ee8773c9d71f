/*
 * A WinForms panel that shows one array dimension's ID, comment, order, size, start index and
 * user-visible type name, and lets the size and start index be edited. Assigning the
 * ArrayDimension property detaches the model's change events from the old item, resets read-only
 * state and the comment, re-attaches events and refreshes every field. Model events push new
 * values into the text boxes. Edits to the start-index and size boxes are parsed and written back
 * to the model, and text that doesn't parse is overwritten with the model's current value.
 */
using System;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;
using SymbolsDisplay;
using JaldeMex;

namespace SymbolsDisplay
{
    public class ArrayDimensionInfo : BaseInfo
    {
        #region Internal fields

        /// <summary>
        /// The item on display; set by the constructor, replaced by the ArrayDimension setter and
        /// cleared by Dispose. Every handler except WhenOrderChanged dereferences it without a null
        /// check.
        /// </summary>
        private ArrayDimension _DisplayedItem = null;
        /// <summary>
        /// Prefix put before the order number; it stays empty until LocalizeUI runs. For an order
        /// of 2 the box shows this text followed by "2".
        /// </summary>
        private string _DimensionInfoLabelText = "";
        #endregion Internal fields

        private System.ComponentModel.IContainer components;
        private JaldeMex.SELabel seLabel4;
        private SpecificControls.CommentEditor UIComment;
        private Label UIItemName;
        private JaldeMex.SELabel seLabel10;
        private JaldeMex.SETextBox UISize;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SETextBox UIStartIndex;
        private Panel UICommonInfoPanel;
        private Splitter splitter1;
        private Panel panel2;
        private JaldeMex.SETextBox UIDimensionOrder;
        private JaldeMex.SELabel seLabel1;
        private JaldeMex.SELabel seLabel3;
        private JaldeMex.SETextBox UIUserVisibleType;
        private JaldeMex.SELabel seLabel5;
        private JaldeMex.SETextBox UIID;

        #region Constructors

        /// <summary>
        /// Only stores the item and colours the name label. It does not call AttachEvents,
        /// InitializeUI or UpdateDisplay itself.
        /// </summary>
        public ArrayDimensionInfo(ArrayDimension TheArrayDimension, string WithTargetInfoDisplayLanguage) : base (WithTargetInfoDisplayLanguage)
        {
            InitializeComponent();

            _DisplayedItem = TheArrayDimension;
            UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
        }
        #endregion Constructors

        #region Public methods

        public JaldeMex.SymbolSharing.ArrayDimension ArrayDimension
        {
            get
            {
                return (_DisplayedItem);
            }
            set 
            { 
                // Detaching first stops the previous item from updating this control once it is
                // replaced.
                DetachEvents();

                _DisplayedItem = value;

                // InitializeUI reads _DisplayedItem.BelongsTo.AttachedToLink, so the new value and
                // that chain must be non-null here.
                InitializeUI();

                AttachEvents();

                UpdateDisplay();
            }
        }
        #endregion Public methods

        #region Protected methods

        protected override void LocalizeUI()
        {
            _DimensionInfoLabelText = Properties.Resources.ArrayDimesionInfo_Order;

            UIComment.InitialLanguage = TargetInfoDisplayLanguage;
        }

        protected override void UpdateDisplay()
        {
            // Each handler ignores its argument and reads _DisplayedItem, so null is enough to
            // force a refresh.
            WhenIDChanged(null);
            WhenCommentChanged(null);
            WhenOrderChanged(null);
            WhenDimensionSizeChanged(null);
            WhenDimensionStartIndexChanged(null);
            WhenUserVisibleTypeNameChanged(null);
        }

        protected override void InitializeUI()
        {
            // Editability follows the ReadOnly flag of the link that owns the dimension. The order
            // and user-visible type boxes are not touched here and keep the read-only setting from
            // InitializeComponent.
            Boolean DisplayedItemIsNotReadOnly = !_DisplayedItem.BelongsTo.AttachedToLink.ReadOnly;

            UIID.ReadOnly = !DisplayedItemIsNotReadOnly;
            UIStartIndex.ReadOnly = !DisplayedItemIsNotReadOnly;
            UISize.ReadOnly = !DisplayedItemIsNotReadOnly;
            UIComment.ReadOnly = !DisplayedItemIsNotReadOnly;

            #region Init item name controls
            UIComment.Comment = _DisplayedItem.Comment;

            #endregion Init item name controls
        }


        /// <summary>
        /// ID and user-visible type name have no subscription here, so they refresh only through
        /// UpdateDisplay.
        /// </summary>
        protected override void AttachEvents()
        {
            if (_DisplayedItem != null)
            {
                _DisplayedItem.OnCommentChanged += new ItemCommonPropertiesEventHandler(WhenCommentChanged);
                _DisplayedItem.OnOrderChanged += new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenOrderChanged);
                _DisplayedItem.OnSizeChanged += new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenDimensionSizeChanged);
                _DisplayedItem.OnStartIndexChanged += new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenDimensionStartIndexChanged);
            }
        }

        protected override void DetachEvents()
        {
            if (_DisplayedItem != null)
            {
                // Removing a freshly built delegate works because delegate removal matches on
                // target and method, not on instance.
                _DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler(WhenCommentChanged);
                _DisplayedItem.OnOrderChanged -= new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenOrderChanged);
                _DisplayedItem.OnSizeChanged -= new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenDimensionSizeChanged);
                _DisplayedItem.OnStartIndexChanged -= new JaldeMex.SymbolSharing.ArrayDimentionEventHandler(WhenDimensionStartIndexChanged);
            }
        }

        /// <summary>
        /// Only the start-index and size boxes write back to the model; the comment, ID and order
        /// are not wired here.
        /// </summary>
        protected override void AttachToUI()
        {
            UIStartIndex.OnValueChanged += UIStartIndex_OnValueChanged;
            UISize.OnValueChanged += UISize_OnValueChanged;
        }

        private void UIStartIndex_OnValueChanged(object sender, EventArgs e)
        {
            Int32 IntegerValue;
            // "12" sets StartIndex to 12. Empty text, "abc" or a number outside the Int32 range
            // fails to parse, and the box is rewritten with the model's current start index.
            if (Int32.TryParse(UIStartIndex.Text, out IntegerValue))
            {
                _DisplayedItem.StartIndex = IntegerValue;
            }
            else
            {
                WhenDimensionStartIndexChanged(null);
            }
        }

        private void UISize_OnValueChanged(object sender, EventArgs e)
        {
            Int32 IntegerValue;
            // Same parse-or-restore rule as the start index, applied to Size.
            if (Int32.TryParse(UISize.Text, out IntegerValue))
            {
                _DisplayedItem.Size = IntegerValue;
            }
            else
            {
                WhenDimensionSizeChanged(null);
            }
        }

        private void WhenIDChanged(IItemCommonProperties TheItem)
        {
            UIID.Text = _DisplayedItem.ID;
        }

        private void WhenCommentChanged(IItemCommonProperties TheDimension)
        {
            UIComment.UpdateValue();
        }

        private void WhenDimensionStartIndexChanged(IItemCommonProperties TheDimension)
        {
            UIStartIndex.Text = _DisplayedItem.StartIndex.ToString();
        }

        private void WhenOrderChanged(IItemCommonProperties TheDimension)
        {
            // The one handler that tolerates a missing item.
            if (_DisplayedItem == null) return;

            UIDimensionOrder.Text = _DimensionInfoLabelText + _DisplayedItem.Order.ToString();
        }

        private void WhenDimensionSizeChanged(IItemCommonProperties TheDimension)
        {
            UISize.Text = _DisplayedItem.Size.ToString();
        }

        private void WhenUserVisibleTypeNameChanged(IItemCommonProperties TheDimension)
        {
            UIUserVisibleType.Text = _DisplayedItem.UserVisibleTypeName;
        }

        
        /// <summary>
        /// Model events are detached before base disposal so the model keeps no delegates pointing
        /// at this control. The reference is then cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_DisplayedItem != null)
            {
                DetachEvents();
            }
            base.Dispose(disposing);

            _DisplayedItem = null;
        }

        #region Windows.Forms generated code

        /// <summary>
        /// Lays out a top-docked panel for ID, order and comment, a splitter below it, and a fill
        /// panel for the user-visible type, start index and size.
        /// </summary>
        private void InitializeComponent()
        {
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.UIItemName = new System.Windows.Forms.Label();
            this.seLabel10 = new JaldeMex.SELabel();
            this.UISize = new JaldeMex.SETextBox();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIStartIndex = new JaldeMex.SETextBox();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel5 = new JaldeMex.SELabel();
            this.UIID = new JaldeMex.SETextBox();
            this.UIDimensionOrder = new JaldeMex.SETextBox();
            this.seLabel1 = new JaldeMex.SELabel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIUserVisibleType = new JaldeMex.SETextBox();
            this.UICommonInfoPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel4.Location = new System.Drawing.Point(19, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(78, 14);
            this.seLabel4.TabIndex = 27;
            this.seLabel4.Text = "Comment :";
            this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIComment.Location = new System.Drawing.Point(103, 79);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(456, 82);
            this.UIComment.TabIndex = 26;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIItemName.Location = new System.Drawing.Point(3, 2);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(83, 13);
            this.UIItemName.TabIndex = 21;
            this.UIItemName.Text = "Array Dimension";
            // 
            // seLabel10
            // 
            this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel10.Location = new System.Drawing.Point(12, 59);
            this.seLabel10.Name = "seLabel10";
            this.seLabel10.Size = new System.Drawing.Size(129, 20);
            this.seLabel10.TabIndex = 44;
            this.seLabel10.Text = "Size :";
            this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UISize
            // 
            this.UISize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UISize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISize.Location = new System.Drawing.Point(147, 59);
            this.UISize.Name = "UISize";
            this.UISize.ReadOnly = true;
            this.UISize.Size = new System.Drawing.Size(412, 20);
            this.UISize.TabIndex = 43;
            // 
            // seLabel2
            // 
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(9, 34);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(132, 19);
            this.seLabel2.TabIndex = 46;
            this.seLabel2.Text = "Start Index:";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStartIndex
            // 
            this.UIStartIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIStartIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStartIndex.Location = new System.Drawing.Point(147, 33);
            this.UIStartIndex.Name = "UIStartIndex";
            this.UIStartIndex.ReadOnly = true;
            this.UIStartIndex.Size = new System.Drawing.Size(412, 20);
            this.UIStartIndex.TabIndex = 45;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.seLabel5);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Controls.Add(this.UIDimensionOrder);
            this.UICommonInfoPanel.Controls.Add(this.seLabel1);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(562, 167);
            this.UICommonInfoPanel.TabIndex = 50;
            // 
            // seLabel5
            // 
            this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel5.Location = new System.Drawing.Point(13, 28);
            this.seLabel5.Name = "seLabel5";
            this.seLabel5.Size = new System.Drawing.Size(84, 19);
            this.seLabel5.TabIndex = 48;
            this.seLabel5.Text = "ID:";
            this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.ReadOnly = true;
            this.UIID.Size = new System.Drawing.Size(456, 20);
            this.UIID.TabIndex = 47;
            // 
            // UIDimensionOrder
            // 
            this.UIDimensionOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIDimensionOrder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIDimensionOrder.Location = new System.Drawing.Point(103, 53);
            this.UIDimensionOrder.Name = "UIDimensionOrder";
            this.UIDimensionOrder.ReadOnly = true;
            this.UIDimensionOrder.Size = new System.Drawing.Size(456, 20);
            this.UIDimensionOrder.TabIndex = 45;
            // 
            // seLabel1
            // 
            this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel1.Location = new System.Drawing.Point(13, 54);
            this.seLabel1.Name = "seLabel1";
            this.seLabel1.Size = new System.Drawing.Size(84, 19);
            this.seLabel1.TabIndex = 46;
            this.seLabel1.Text = "Order:";
            this.seLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 167);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(562, 3);
            this.splitter1.TabIndex = 51;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.seLabel3);
            this.panel2.Controls.Add(this.UIUserVisibleType);
            this.panel2.Controls.Add(this.UISize);
            this.panel2.Controls.Add(this.seLabel10);
            this.panel2.Controls.Add(this.UIStartIndex);
            this.panel2.Controls.Add(this.seLabel2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 170);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(562, 389);
            this.panel2.TabIndex = 52;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(9, 6);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(132, 19);
            this.seLabel3.TabIndex = 48;
            this.seLabel3.Text = "User Visible Type :";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIUserVisibleType
            // 
            this.UIUserVisibleType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIUserVisibleType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIUserVisibleType.Location = new System.Drawing.Point(147, 7);
            this.UIUserVisibleType.Name = "UIUserVisibleType";
            this.UIUserVisibleType.ReadOnly = true;
            this.UIUserVisibleType.Size = new System.Drawing.Size(412, 20);
            this.UIUserVisibleType.TabIndex = 47;
            // 
            // ArrayDimensionInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "ArrayDimensionInfo";
            this.Size = new System.Drawing.Size(562, 559);
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Windows.Forms generated code
        #endregion Protected methods
    }
}
