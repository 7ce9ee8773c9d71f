/*
 * Shows one array sub-symbol in a Windows Forms panel: its ID, name, comment, data type, access
 * mode, address, unit, and string length or bit definition. Changes raised by the symbol flow into
 * the controls through the handlers subscribed in AttachEvents. User edits to access mode and unit
 * flow back into the symbol through the handlers wired in AttachToUI. Replacing the symbol through
 * the ArraySubSymbol property runs a fixed sequence: detach, store, set up controls, attach, then
 * refresh every field. Whether fields can be edited follows the ReadOnly flag of the symbol's
 * attached link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex;
using JaldeMex.SymbolSharing;

using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
    public class ArraySubSymbolInfo : BaseInfo
    {
        /// <summary>
        /// Symbol currently shown; Dispose sets it to null. Attach, detach and dispose test it for
        /// null, but the change handlers read it without a test, so they must only run while a
        /// symbol is set.
        /// </summary>
        private JaldeMex.SymbolSharing.ArraySubSymbol _DisplayedItem;

        #region Control Initialization
        private IContainer components;
        private JaldeMex.SELabel seLabel7;
        private JaldeMex.SELabel seLabel6;
        private JaldeMex.SELabel seLabel4;
        private JaldeMex.SELabel seLabel2;
        private System.Windows.Forms.Label UIItemName;
        private JaldeMex.SELabel seLabel9;
        private JaldeMex.SELabel seLabel8;
        private JaldeMex.SELabel UIStringLengthLabel;
        private System.Windows.Forms.Panel UICommonInfoPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private JaldeMex.SETextBox UIName;
        private CommentEditor UIComment;
        private AccessModeSelector UIAccessMode;
        private DataTypeComboBox UIDataTypeName;
        private JaldeMex.SETextBox UIInternalType;
        private BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
        private UnitDisplay UIUnit;
        private JaldeMex.SELabel seLabel3;
        private SETextBox UIID;
        private Splitter splitter1;
        private AddressSelector UIAddress;
        #endregion Control Initialization

        #region Standard Initialization
        /// <summary>
        /// Here the symbol is only stored. Within this class, the ArraySubSymbol setter is what
        /// wires events and fills the controls.
        /// </summary>
        public ArraySubSymbolInfo(JaldeMex.SymbolSharing.ArraySubSymbol TheArraySubSymbol,
                         string WithTargetInfoDisplayLanguage)
            : base(WithTargetInfoDisplayLanguage)
        {
            InitializeComponent();
            _DisplayedItem = TheArraySubSymbol;
            UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
        }

        public ArraySubSymbol ArraySubSymbol
        {
            get { return _DisplayedItem; }

            // Detaching first stops the old symbol from updating these controls and clears the
            // controls' references into it. InitializeUI runs before AttachEvents so bound values
            // are in place. UpdateDisplay comes last because no event fires for values the new
            // symbol already holds.
            set
            {
                DetachEvents();
                _DisplayedItem = value;
                InitializeUI();
                AttachEvents();
                UpdateDisplay();
            }
        }
        #endregion Standard Initialization

        #region Display "language" management
        protected override void LocalizeUI()
        {
            // Only the comment editor receives the display language here.
            UIComment.InitialLanguage = TargetInfoDisplayLanguage;
        }
        #endregion Display "language" management

        #region UI Management

        protected override void UpdateDisplay()
        {
            // Each handler ignores its argument and reads _DisplayedItem, so null is passed. The
            // comment is not refreshed here; InitializeUI assigns it directly.
            WhenIDChanged(null);
            WhenNameChanged(null);
            WhenTypeNameChanged(null);
            WhenAccessChanged(null);
            WhenRangeDefinitionChanged(null);
            WhenUnitChanged(null);
            WhenBitsDefinitionChanged(null);
            WhenStringLengthChanged(null);
        }

        protected override void InitializeUI()
        {
            // Example: if the link is ReadOnly, IsReadWrite is false, and name, comment, access,
            // address and unit all become read-only.
            bool IsReadWrite = !_DisplayedItem.AttachedToLink.ReadOnly;

            UIID.ReadOnly = true;  // ID cannot be changed in User interface

            UIName.ReadOnly = !IsReadWrite;
            UIComment.ReadOnly = !IsReadWrite;

            UIComment.Comment = _DisplayedItem.Comment;
            UIDataTypeName.Link = _DisplayedItem.AttachedToLink;
            UIComment.ReadOnly = !IsReadWrite;
            UIAccessMode.ReadOnly = !IsReadWrite;
            UIAddress.Address = _DisplayedItem.Address;
            UIAddress.ReadOnly = !IsReadWrite;
            UIUnit.ReadOnly = !IsReadWrite;

            // In this class the type and the length/bits are shown but never editable, whatever
            // the link's flag says.
            UIDataTypeName.ReadOnly = true;
            UIStringLengthOrBitsDefinition.ReadOnly = true;
        }

        protected override void AttachEvents()
        {
            if (_DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged += WhenNameChanged;
                _DisplayedItem.OnCommentChanged += WhenCommentChanged;

                _DisplayedItem.OnSymbolDataTypeChanged += WhenTypeNameChanged;
                // Data type changes and kind changes share one handler because it redraws every
                // type-related control.
                _DisplayedItem.OnDataTypeKindChanged += WhenTypeNameChanged;
                _DisplayedItem.OnAccessModeChanged += WhenAccessChanged;
                _DisplayedItem.OnBitsDefinitionChanged += WhenBitsDefinitionChanged;
                _DisplayedItem.OnSymbolRangeDefinitionChanged += WhenRangeDefinitionChanged;
                _DisplayedItem.OnUnitChanged += WhenUnitChanged;
                _DisplayedItem.OnStringLengthChanged += WhenStringLengthChanged;
            }
        }

        protected override void DetachEvents()
        {
            if (_DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged -= WhenNameChanged;
                _DisplayedItem.OnCommentChanged -= WhenCommentChanged;

                _DisplayedItem.OnSymbolDataTypeChanged -= WhenTypeNameChanged;
                _DisplayedItem.OnDataTypeKindChanged -= WhenTypeNameChanged;
                _DisplayedItem.OnAccessModeChanged -= WhenAccessChanged;
                _DisplayedItem.OnBitsDefinitionChanged -= WhenBitsDefinitionChanged;
                _DisplayedItem.OnSymbolRangeDefinitionChanged -= WhenRangeDefinitionChanged;
                _DisplayedItem.OnUnitChanged -= WhenUnitChanged;
                _DisplayedItem.OnStringLengthChanged -= WhenStringLengthChanged;

                // These elements are pointing to internal members of the item being removed, break the chain
                UIComment.Comment = null;
                UIAddress.Address = null;
                UIStringLengthOrBitsDefinition.BitsDefinition = null;
            }
        }

        /// <summary>
        /// These handlers run the opposite way from AttachEvents: they write control values back
        /// into the displayed symbol.
        /// </summary>
        protected override void AttachToUI()
        {
            UIAccessMode.OnAccessModeChanged += UIAccess_OnAccessModeChanged;
            UIUnit.OnUnitCreatedOrDeleted += WhenUnitCreatedOrDeleted;
            UIDataTypeName.OnCrossLinkDisplayRequested += WhenDataTypeNameCrossLinkDisplayRequested;
        }
        #endregion UI Management

        #region Event management

        private void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
        {
            _DisplayedItem.Access = UIAccessMode.AccessMode;
        }

        private void WhenUnitCreatedOrDeleted(object sender, EventArgs e)
        {
            _DisplayedItem.Unit = UIUnit.AssociatedUnit;
        }

        private void WhenDataTypeNameCrossLinkDisplayRequested(object sender, EventArgs e)
        {
            // Requires the attached type's ReferenceTag to be a TreeNode placed in a TreeView.
            // Selecting that node moves the tree to the data type's entry.
            TreeNode DataTypeNode = _DisplayedItem.AttachedType.ReferenceTag as TreeNode;
            DataTypeNode.TreeView.SelectedNode = DataTypeNode;
        }

        private void WhenIDChanged(IItemCommonProperties TheItem)
        {
            UIID.Text = _DisplayedItem.ID;
        }

        private void WhenNameChanged(IItemCommonProperties TheItem)
        {
            UIName.Text = _DisplayedItem.Name;
        }

        private void WhenCommentChanged(IItemCommonProperties TheItem)
        {
            UIComment.UpdateValue();
        }

        private void WhenTypeNameChanged(IItemCommonProperties TheItem)
        {
            // The editor's DataTypeKind is set before its Visible and DisplayMode are read below,
            // because the label takes its state from the editor.
            WhenUserVisibleTypeNameChanged(null);

            UIInternalType.Text = _DisplayedItem.DataTypeKind.ToString();
            UIDataTypeName.Kind = _DisplayedItem.DataTypeKind;
            UIDataTypeName.ComplexDataType = _DisplayedItem.AttachedType;
            UIStringLengthOrBitsDefinition.DataTypeKind = _DisplayedItem.DataTypeKind;

            // The label mirrors the editor. For example, a DisplayMode of StringLength gives
            // "Length:" and BitsDefinition gives "Bits:". Any other mode gives an empty label.
            UIStringLengthLabel.Visible = UIStringLengthOrBitsDefinition.Visible;
            switch (UIStringLengthOrBitsDefinition.DisplayMode)
            {
                case BitDefinitionOrLengthEditor.DisplayModeType.StringLength: UIStringLengthLabel.Text = "Length:"; break;
                case BitDefinitionOrLengthEditor.DisplayModeType.BitsDefinition: UIStringLengthLabel.Text = "Bits:"; break;
                default: UIStringLengthLabel.Text = ""; break;
            }
        }

        private void WhenUserVisibleTypeNameChanged(IItemCommonProperties TheItem)
        {
            UIDataTypeName.UserVisibleType = _DisplayedItem.UserVisibleTypeName;
        }

        private void WhenAccessChanged(IItemCommonProperties TheItem)
        {
            UIAccessMode.AccessMode = _DisplayedItem.Access;
            // The access value and the local access indicator are pushed as a pair, so the
            // selector always reflects both.
            UIAccessMode.LocalAccessIndicator = _DisplayedItem.AsLocalAccess;
        }

        private void WhenUnitChanged(IItemCommonProperties TheItem)
        {
            // UpdateDisplay is called explicitly after the unit is assigned, so the control
            // redraws for the new unit.
            UIUnit.AssociatedUnit = _DisplayedItem.Unit;
            UIUnit.UpdateDisplay();
        }

        private void WhenBitsDefinitionChanged(IItemCommonProperties TheItem)
        {
            UIStringLengthOrBitsDefinition.BitsDefinition = _DisplayedItem.BitsDefinition;
        }

        private void WhenStringLengthChanged(IItemCommonProperties TheItem)
        {
            UIStringLengthOrBitsDefinition.StringLength = _DisplayedItem.StringLength;
        }

        /// <summary>
        /// Range changes are subscribed to but leave the display unchanged.
        /// </summary>
        private void WhenRangeDefinitionChanged(IItemCommonProperties TheItem)
        {
        }

        #endregion Event management

        #region Dispose
        /// <summary>
        /// Unsubscribing here keeps the symbol's events from holding this control after it is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            // This runs whether or not disposing is true. It also clears the comment, address and
            // bits references in the child controls.
            if (_DisplayedItem != null) DetachEvents();

            base.Dispose(disposing);
            _DisplayedItem = null;
        }
        #endregion Dispose

        #region Windows Forms Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.seLabel7 = new JaldeMex.SELabel();
            this.seLabel6 = new JaldeMex.SELabel();
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIName = new JaldeMex.SETextBox();
            this.UIItemName = new System.Windows.Forms.Label();
            this.seLabel9 = new JaldeMex.SELabel();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UIStringLengthLabel = new JaldeMex.SELabel();
            this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
            this.UIAccessMode = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIID = new JaldeMex.SETextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.UIDataTypeName = new SymbolsDisplay.DataTypeComboBox();
            this.UIInternalType = new JaldeMex.SETextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.UIAddress = new SymbolsDisplay.SpecificControls.AddressSelector();
            this.UIUnit = new SymbolsDisplay.SpecificControls.UnitDisplay();
            this.UICommonInfoPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel7
            // 
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel7.Location = new System.Drawing.Point(13, 3);
            this.seLabel7.Name = "seLabel7";
            this.seLabel7.Size = new System.Drawing.Size(78, 14);
            this.seLabel7.TabIndex = 30;
            this.seLabel7.Text = "Access:";
            this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel6
            // 
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel6.Location = new System.Drawing.Point(16, 5);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(78, 25);
            this.seLabel6.TabIndex = 29;
            this.seLabel6.Text = "Type:";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel4.Location = new System.Drawing.Point(41, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(56, 14);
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
            this.UIComment.Size = new System.Drawing.Size(485, 57);
            this.UIComment.TabIndex = 26;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel2.Location = new System.Drawing.Point(4, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(93, 13);
            this.seLabel2.TabIndex = 23;
            this.seLabel2.Text = "Dimension Name :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIName
            // 
            this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(103, 53);
            this.UIName.Name = "UIName";
            this.UIName.ReadOnly = true;
            this.UIName.Size = new System.Drawing.Size(485, 20);
            this.UIName.TabIndex = 22;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.UIItemName.Location = new System.Drawing.Point(0, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(56, 13);
            this.UIItemName.TabIndex = 21;
            this.UIItemName.Text = "Dimension";
            // 
            // seLabel9
            // 
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel9.Location = new System.Drawing.Point(10, 29);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(84, 20);
            this.seLabel9.TabIndex = 34;
            this.seLabel9.Text = "Address:";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel8
            // 
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel8.Location = new System.Drawing.Point(15, 55);
            this.seLabel8.Name = "seLabel8";
            this.seLabel8.Size = new System.Drawing.Size(75, 22);
            this.seLabel8.TabIndex = 32;
            this.seLabel8.Text = "Unit :";
            this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthLabel
            // 
            this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.UIStringLengthLabel.Location = new System.Drawing.Point(0, 36);
            this.UIStringLengthLabel.Name = "UIStringLengthLabel";
            this.UIStringLengthLabel.Size = new System.Drawing.Size(94, 20);
            this.UIStringLengthLabel.TabIndex = 54;
            this.UIStringLengthLabel.Text = "Length :";
            this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthOrBitsDefinition
            // 
            this.UIStringLengthOrBitsDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(100, 36);
            this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
            this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(488, 20);
            this.UIStringLengthOrBitsDefinition.TabIndex = 53;
            // 
            // UIAccessMode
            // 
            this.UIAccessMode.Location = new System.Drawing.Point(97, 3);
            this.UIAccessMode.Name = "UIAccessMode";
            this.UIAccessMode.ReadOnly = true;
            this.UIAccessMode.Size = new System.Drawing.Size(131, 20);
            this.UIAccessMode.TabIndex = 55;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.seLabel3);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(591, 147);
            this.UICommonInfoPanel.TabIndex = 56;
            // 
            // seLabel3
            // 
            this.seLabel3.AutoSize = true;
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel3.Location = new System.Drawing.Point(73, 29);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(24, 13);
            this.seLabel3.TabIndex = 29;
            this.seLabel3.Text = "ID :";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.ReadOnly = true;
            this.UIID.Size = new System.Drawing.Size(485, 20);
            this.UIID.TabIndex = 28;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 147);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(591, 3);
            this.splitter1.TabIndex = 57;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.UIDataTypeName);
            this.panel2.Controls.Add(this.UIInternalType);
            this.panel2.Controls.Add(this.seLabel6);
            this.panel2.Controls.Add(this.UIStringLengthOrBitsDefinition);
            this.panel2.Controls.Add(this.UIStringLengthLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 150);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(591, 77);
            this.panel2.TabIndex = 58;
            // 
            // UIDataTypeName
            // 
            this.UIDataTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIDataTypeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIDataTypeName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UIDataTypeName.Location = new System.Drawing.Point(100, 5);
            this.UIDataTypeName.Name = "UIDataTypeName";
            this.UIDataTypeName.Size = new System.Drawing.Size(339, 25);
            this.UIDataTypeName.TabIndex = 31;
            // 
            // UIInternalType
            // 
            this.UIInternalType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIInternalType.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.UIInternalType.Location = new System.Drawing.Point(445, 6);
            this.UIInternalType.Name = "UIInternalType";
            this.UIInternalType.ReadOnly = true;
            this.UIInternalType.Size = new System.Drawing.Size(143, 13);
            this.UIInternalType.TabIndex = 30;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.UIAddress);
            this.panel3.Controls.Add(this.UIUnit);
            this.panel3.Controls.Add(this.UIAccessMode);
            this.panel3.Controls.Add(this.seLabel7);
            this.panel3.Controls.Add(this.seLabel9);
            this.panel3.Controls.Add(this.seLabel8);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 227);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(591, 320);
            this.panel3.TabIndex = 59;
            // 
            // UIAddress
            // 
            this.UIAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIAddress.Location = new System.Drawing.Point(100, 29);
            this.UIAddress.Name = "UIAddress";
            this.UIAddress.Size = new System.Drawing.Size(488, 20);
            this.UIAddress.TabIndex = 57;
            // 
            // UIUnit
            // 
            this.UIUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIUnit.Location = new System.Drawing.Point(96, 55);
            this.UIUnit.Name = "UIUnit";
            this.UIUnit.Size = new System.Drawing.Size(492, 22);
            this.UIUnit.TabIndex = 56;
            // 
            // ArraySubSymbolInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "ArraySubSymbolInfo";
            this.Size = new System.Drawing.Size(591, 547);
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
