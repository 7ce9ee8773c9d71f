namespace SymbolsDisplay
{
    using System;
    using System.Windows.Forms;
    using JaldeMex.SymbolSharing;
    using JaldeMex.SymbolSharing.Constant;
    using JaldeMex.SymbolSharing.Utility;
    using Constant = JaldeMex.SymbolSharing.Constant;
    public class FieldInfo : BaseInfo
    {
        private Field _DisplayedItem;

        private System.ComponentModel.IContainer components;

        private JaldeMex.SETextBox UIID;

        private System.Windows.Forms.Label UIItemName;

        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SELabel seLabel3;
        private JaldeMex.SELabel seLabel4;
        private JaldeMex.SELabel seLabel5;
        private JaldeMex.SELabel seLabel6;
        private JaldeMex.SELabel seLabel7;
        private JaldeMex.SELabel seLabelUnit;
        private JaldeMex.SELabel seLabel9;

        private System.Windows.Forms.Panel UICommonInfoPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;

        private System.Windows.Forms.Splitter splitter1;

        private System.Windows.Forms.ToolTip UINameToolTip;
        private SpecificControls.CommentEditor UIComment;
        private JaldeMex.SETextBox UIName;
        private JaldeMex.SETextBox UIFieldOrder;
        private JaldeMex.SELabel UIStringLengthLabel;
        private SpecificControls.BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
        private SpecificControls.AccessModeSelector UIAccess;
        private SpecificControls.UnitDisplay UIUnit;
        private DataTypeComboBox UIDataTypeName;
        private JaldeMex.SETextBox UIInternalType;
        private SpecificControls.AddressSelector UIAddress;
        private SpecificControls.RangeListView UIRange;
        private JaldeMex.SELabel seLabel8;
        private SpecificControls.OriginSelector UIOrigin;

        #region Constructor

        public FieldInfo(Field TheField, string WithTargetInfoDisplayLanguage) : base(WithTargetInfoDisplayLanguage)
        {
            this.InitializeComponent();
            this._DisplayedItem = TheField;
            this.UINameToolTip.ForeColor = JaldeMex.ZallanexColors.SEGreen;
            this.UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
        }
        #endregion

        #region Properties

        public Field Field
        {
            get
            {
                return this._DisplayedItem;
            }
            set
            {
                this.DetachEvents();
                this._DisplayedItem = value;
                this.InitializeUI();
                this.AttachEvents();
                this.UpdateDisplay();
            }
        }
        #endregion

        #region Protected overriden methods

        protected override void LocalizeUI()
        {
            this.UIComment.InitialLanguage = this.TargetInfoDisplayLanguage;
        }

        protected override void UpdateDisplay()
        {
            WhenIDChanged(null);
            WhenNameChanged(null);
            WhenCommentChanged(null);
            WhenOriginChanged(null);
            WhenBitsDefinitionChanged(null);
            WhenStringLengthChanged(null);
            WhenTypeNameChanged(null);
            WhenAccessChanged(null);
            WhenOrderChanged(null, 0);
            this.WhenAddressChanged(null);
            this.WhenRangeDefinitionChanged(null);
            WhenUnitChanged(null);
            this.WhenRangeDefinitionChanged(null);
        }

        protected override void InitializeUI()
        {  
            Boolean ItemEditable;

            ItemEditable = !_DisplayedItem.AttachedToLink.ReadOnly; 

            UIID.ReadOnly       = !ItemEditable;
            UIName.ReadOnly     = !ItemEditable;
            UIComment.ReadOnly  = !ItemEditable;
           
            
            // Comment
            UIComment.Comment = this._DisplayedItem.Comment;

            // Origin
            UIOrigin.Origin = this._DisplayedItem.Origin;
            UIOrigin.ReadOnly = !ItemEditable;

            
            // Access            
            UIAccess.ReadOnly = !ItemEditable;
            
            // Address
            UIAddress.Address = this._DisplayedItem.Address;
            UIAddress.ReadOnly = !ItemEditable;

            // Unit
            UIUnit.ReadOnly = !ItemEditable;

            // Range
            UIRange.ReadOnly = !ItemEditable;

            // Data Type
            UIDataTypeName.Link = this._DisplayedItem.AttachedToLink;
            UIDataTypeName.ReadOnly = !ItemEditable;

            // Bits Definition or Caracter number
            UIStringLengthOrBitsDefinition.ReadOnly = !ItemEditable;
        }

        protected override void AttachEvents()
        {
            if (this._DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged += WhenNameChanged;
                _DisplayedItem.OnCommentChanged += WhenCommentChanged;
                _DisplayedItem.OnOriginChanged += WhenOriginChanged;
                _DisplayedItem.OnDataTypeChanged += WhenTypeNameChanged;
                _DisplayedItem.OnDataTypeKindChanged += WhenTypeNameChanged;
               
                _DisplayedItem.OnAccessModeChanged += WhenAccessChanged;
               
                _DisplayedItem.OnFieldOrderChanged += WhenOrderChanged;
                _DisplayedItem.OnAddressChanged += WhenAddressChanged;
               
                _DisplayedItem.OnBitsDefinitionChanged += WhenBitsDefinitionChanged;
                _DisplayedItem.OnRangeDefinitionChanged += WhenRangeDefinitionChanged;
                _DisplayedItem.OnUnitChanged += WhenUnitChanged;
                _DisplayedItem.OnStringLengthChanged += WhenStringLengthChanged;                
            }
        }

        protected override void DetachEvents()
        {
            if (this._DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged -= WhenNameChanged;
                _DisplayedItem.OnCommentChanged -= WhenCommentChanged;
                _DisplayedItem.OnOriginChanged -= WhenOriginChanged;
                _DisplayedItem.OnDataTypeChanged -= WhenTypeNameChanged;
                _DisplayedItem.OnDataTypeKindChanged -= WhenTypeNameChanged;
                
                _DisplayedItem.OnAccessModeChanged -= WhenAccessChanged;
                
                _DisplayedItem.OnFieldOrderChanged -= WhenOrderChanged;
                _DisplayedItem.OnAddressChanged -= WhenAddressChanged;
               
                _DisplayedItem.OnBitsDefinitionChanged -= WhenBitsDefinitionChanged;
                _DisplayedItem.OnRangeDefinitionChanged -= WhenRangeDefinitionChanged;
                _DisplayedItem.OnUnitChanged -= WhenUnitChanged;
                _DisplayedItem.OnStringLengthChanged -= WhenStringLengthChanged;
                
                UIAddress.Address = null;
            }
        }

        protected override void AttachToUI()
        {
            UIName.OnValueChanged    += UIName_OnValueChanged;
            UIName.OnEditCancelled   += UIName_OnEditCancelled;
            UIOrigin.OnOriginModified += UIOrigin_OnOriginModified;
            UIAccess.OnAccessModeChanged += UIAccess_OnAccessModeChanged;
            UIUnit.OnUnitCreatedOrDeleted += UIUnit_CreatedOrDeleted;

            UIDataTypeName.OnSelectionChanged += UIDataTypeName_SelectionChanged;
            UIDataTypeName.OnCrossLinkDisplayRequested += UIDataTypeName_CrossLinkDisplayRequested;
            
            UIStringLengthOrBitsDefinition.OnStringLengthChanged += UIStringLengthOrBitsDefinition_StringLengthChanged;
        }

        private void UIName_OnValueChanged(object sender, EventArgs e)
        {         
            if (Utilities.IsItemNameIECCompatible(UIName.Text))
            {
                this._DisplayedItem.Name = UIName.Text;
            }
            else
            {
                MessageBox.Show(this.TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);
                UIName.Text = this._DisplayedItem.Name;
            }
        }

        private void UIName_OnEditCancelled(object sender, EventArgs e)
        {            
            WhenNameChanged(null);
        }

        private void UIOrigin_OnOriginModified(object sender, EventArgs e)
        {
            this._DisplayedItem.Origin = UIOrigin.Origin;
        }

        private void UISynchronous_OnSynchronousChanged(object sender, EventArgs e)
        {
        }

        private void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
        {         
            this._DisplayedItem.Access = UIAccess.AccessMode;
        }

        private void UIUnit_CreatedOrDeleted(object sender, EventArgs e)
        {
            this._DisplayedItem.Unit = UIUnit.AssociatedUnit;
        }

        void UIDataTypeName_CrossLinkDisplayRequested(object sender, EventArgs e)
        {
            System.Windows.Forms.TreeNode anode = ((DataTypeListItem)this._DisplayedItem.AttachedType).ReferenceTag as System.Windows.Forms.TreeNode;
            anode.TreeView.SelectedNode = anode;
        }

        private void UIDataTypeName_SelectionChanged(object sender, EventArgs e)
        {
            // If the selected DataType is a ComplexType (point to a Type or Enumerates)
            if (UIDataTypeName.Kind > Constant.DataTypeKind.ArrayOfFunctionBlock)
            {
                this._DisplayedItem.AttachedType = UIDataTypeName.ComplexDataType;
            }
            else
            {
                this._DisplayedItem.DataTypeKind = UIDataTypeName.Kind;
            }            
        }
    
        private void UIStringLengthOrBitsDefinition_StringLengthChanged(object sender, EventArgs e)
        {
            this._DisplayedItem.StringLength = this.UIStringLengthOrBitsDefinition.StringLength;
        }

        private void WhenIDChanged(IItemCommonProperties TheItem)
        {
            UIID.Text = this._DisplayedItem.ID;
        }

        private void WhenNameChanged(IItemCommonProperties TheItem)
        {
            this.UIName.Text = this._DisplayedItem.Name;
            this.UINameToolTip.SetToolTip(this.UIName, this._DisplayedItem.FullName);
        }

        private void WhenCommentChanged(IItemCommonProperties TheItem)
        {
            this.UIComment.UpdateValue();
        }

        private void WhenOriginChanged(IItemCommonProperties TheDataType)
        {
            UIOrigin.Origin = this._DisplayedItem.Origin;            
        }

        private void WhenTypeNameChanged(IItemCommonProperties TheItem)
        {            
            WhenUserVisibleTypeNameChanged(null);

            this.UIInternalType.Text = this._DisplayedItem.DataTypeKind.ToString();

            UIDataTypeName.Kind = this._DisplayedItem.DataTypeKind;
            UIDataTypeName.ComplexDataType = this._DisplayedItem.AttachedType;            
            UIDataTypeName.UnSelectableDataType = this._DisplayedItem.OwnerType;

            UIStringLengthOrBitsDefinition.DataTypeKind = this._DisplayedItem.DataTypeKind;

            UIStringLengthLabel.Visible = UIStringLengthOrBitsDefinition.Visible;
            switch (UIStringLengthOrBitsDefinition.DisplayMode)
            {
                // Length:
                case SpecificControls.BitDefinitionOrLengthEditor.DisplayModeType.StringLength:
                    this.UIStringLengthLabel.Text = "Length:";
                break;
                // Bits:
                case SpecificControls.BitDefinitionOrLengthEditor.DisplayModeType.BitsDefinition:
                    this.UIStringLengthLabel.Text = "Bits:";
                break;
                default:
                    UIStringLengthLabel.Text = "";
                    break;
            }
        }

        private void WhenUserVisibleTypeNameChanged(IItemCommonProperties TheItem)
        {
            UIDataTypeName.UserVisibleType = _DisplayedItem.UserVisibleTypeName;
        }

        private void WhenAccessChanged(IItemCommonProperties TheItem)
        {
            UIAccess.AccessMode = this._DisplayedItem.Access;
        }
        
        private void WhenBitsDefinitionChanged(IItemCommonProperties TheItem)
        {
            this.UIStringLengthOrBitsDefinition.BitsDefinition = this._DisplayedItem.BitsDefinition;
        }

        private void WhenStringLengthChanged(IItemCommonProperties TheItem)
        {
            this.UIStringLengthOrBitsDefinition.StringLength = this._DisplayedItem.StringLength;            
        }

        private void WhenUnitChanged(IItemCommonProperties TheItem)
        {
            UIUnit.AssociatedUnit = this._DisplayedItem.Unit;
            UIUnit.UpdateDisplay();
        }
        
        private void WhenSynchronousChanged(IItemCommonProperties TheItem)
        {
        }

        /// <summary>
        /// The range definition was modified, update the range editor... 
        /// </summary>
        void WhenRangeDefinitionChanged(IItemCommonProperties TheItem)
        {
            if (this._DisplayedItem == null)
            {
                return;
            }

            UIRange.Ranges = this._DisplayedItem.RangeDefinition;
            UIRange.UpdateDisplay();
        }

        private void WhenOrderChanged(Field TheField, uint PreviousOrder)
        {
            this.UIFieldOrder.Text = this._DisplayedItem.FieldOrder.ToString();
        }

        private void WhenAddressChanged(Field TheField)
        {
        }

        #endregion

        #region Special functions for this ui

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            
            if (this._DisplayedItem != null)
            {
                DetachEvents();
            }
            
            base.Dispose(disposing);

            _DisplayedItem = null;
        }

        #endregion

        #region Designer generated code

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
            this.seLabel5 = new JaldeMex.SELabel();
            this.UIFieldOrder = new JaldeMex.SETextBox();
            this.seLabel9 = new JaldeMex.SELabel();
            this.seLabelUnit = new JaldeMex.SELabel();
            this.UIStringLengthLabel = new JaldeMex.SELabel();
            this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
            this.UIAccess = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.UIUnit = new SymbolsDisplay.SpecificControls.UnitDisplay();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UIID = new JaldeMex.SETextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.UIDataTypeName = new DataTypeComboBox();
            this.UIInternalType = new JaldeMex.SETextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel3 = new System.Windows.Forms.Panel();
            this.UIAddress = new SymbolsDisplay.SpecificControls.AddressSelector();
            this.panel4 = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIRange = new SymbolsDisplay.SpecificControls.RangeListView();
            this.UINameToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.UICommonInfoPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();       
            // 
            // seLabel7
            // 
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel7.Location = new System.Drawing.Point(19, 17);
            this.seLabel7.Name = "seLabel7";
            this.seLabel7.Size = new System.Drawing.Size(78, 14);
            this.seLabel7.TabIndex = 30;
            this.seLabel7.Text = "Access:";
            this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel6
            // 
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel6.Location = new System.Drawing.Point(16, 10);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(78, 14);
            this.seLabel6.TabIndex = 29;
            this.seLabel6.Text = "Type:";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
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
            this.UIComment.Size = new System.Drawing.Size(380, 79);
            this.UIComment.TabIndex = 26;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel2.Location = new System.Drawing.Point(31, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(66, 13);
            this.seLabel2.TabIndex = 23;
            this.seLabel2.Text = "Field Name :";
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
            this.UIName.Size = new System.Drawing.Size(380, 20);
            this.UIName.TabIndex = 22;           
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.UIItemName.Location = new System.Drawing.Point(0, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(29, 13);
            this.UIItemName.TabIndex = 21;
            this.UIItemName.Text = "Field";
            // 
            // seLabel5
            // 
            this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel5.Location = new System.Drawing.Point(48, 4);
            this.seLabel5.Name = "seLabel5";
            this.seLabel5.Size = new System.Drawing.Size(50, 17);
            this.seLabel5.TabIndex = 30;
            this.seLabel5.Text = "Order:";
            this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIFieldOrder
            // 
            this.UIFieldOrder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIFieldOrder.Location = new System.Drawing.Point(104, 3);
            this.UIFieldOrder.Name = "UIFieldOrder";
            this.UIFieldOrder.ReadOnly = true;
            this.UIFieldOrder.Size = new System.Drawing.Size(158,20);
            this.UIFieldOrder.TabIndex = 31;            
            // 
            // seLabel9
            // 
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel9.Location = new System.Drawing.Point(3, 47);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(94, 15);
            this.seLabel9.TabIndex = 34;
            this.seLabel9.Text = "Address :";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabelUnit
            // 
            this.seLabelUnit.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabelUnit.Location = new System.Drawing.Point(19, 69);
            this.seLabelUnit.Name = "seLabelUnit";
            this.seLabelUnit.Size = new System.Drawing.Size(78, 14);
            this.seLabelUnit.TabIndex = 32;
            this.seLabelUnit.Text = "Unit :";
            this.seLabelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthLabel
            // 
            this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.UIStringLengthLabel.Location = new System.Drawing.Point(7, 33);
            this.UIStringLengthLabel.Name = "UIStringLengthLabel";
            this.UIStringLengthLabel.Size = new System.Drawing.Size(90, 19);
            this.UIStringLengthLabel.TabIndex = 52;
            this.UIStringLengthLabel.Text = "String Length :";
            this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthOrBitsDefinition
            // 
            this.UIStringLengthOrBitsDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(103, 34);
            this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
            this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(380, 20);
            this.UIStringLengthOrBitsDefinition.TabIndex = 51;
            // 
            // UIAccess
            // 
            this.UIAccess.Location = new System.Drawing.Point(103, 16);
            this.UIAccess.Name = "UIAccess";
            this.UIAccess.ReadOnly = true;
            this.UIAccess.Size = new System.Drawing.Size(131, 20);
            this.UIAccess.TabIndex = 53;
            // 
            // UIUnit
            // 
            this.UIUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIUnit.Location = new System.Drawing.Point(103, 68);
            this.UIUnit.Name = "UIUnit";
            this.UIUnit.Size = new System.Drawing.Size(380, 22);
            this.UIUnit.TabIndex = 54;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
            this.UICommonInfoPanel.Controls.Add(this.seLabel8);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Controls.Add(this.seLabel5);
            this.UICommonInfoPanel.Controls.Add(this.UIFieldOrder);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(489, 164);
            this.UICommonInfoPanel.TabIndex = 55;
            // 
            // UIOrigin
            // 
            this.UIOrigin.Location = new System.Drawing.Point(363, 0);
            this.UIOrigin.Name = "UIOrigin";
            this.UIOrigin.Size = new System.Drawing.Size(120, 24);
            this.UIOrigin.TabIndex = 34;
            // 
            // seLabel8
            // 
            this.seLabel8.AutoSize = true;
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel8.Location = new System.Drawing.Point(73, 29);
            this.seLabel8.Name = "seLabel8";
            this.seLabel8.Size = new System.Drawing.Size(24, 13);
            this.seLabel8.TabIndex = 33;
            this.seLabel8.Text = "ID :";
            this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.Size = new System.Drawing.Size(380, 20);
            this.UIID.TabIndex = 32;          
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.UIDataTypeName);
            this.panel2.Controls.Add(this.UIInternalType);
            this.panel2.Controls.Add(this.seLabel6);
            this.panel2.Controls.Add(this.UIStringLengthOrBitsDefinition);
            this.panel2.Controls.Add(this.UIStringLengthLabel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 164);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(489, 65);
            this.panel2.TabIndex = 56;
            // 
            // UIDataTypeName
            // 
            this.UIDataTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIDataTypeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIDataTypeName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UIDataTypeName.Location = new System.Drawing.Point(103, 3);
            this.UIDataTypeName.Name = "UIDataTypeName";
            this.UIDataTypeName.Size = new System.Drawing.Size(216, 25);
            this.UIDataTypeName.TabIndex = 54;
            // 
            // UIInternalType
            // 
            this.UIInternalType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIInternalType.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.UIInternalType.Location = new System.Drawing.Point(325, 6);
            this.UIInternalType.Name = "UIInternalType";
            this.UIInternalType.ReadOnly = true;
            this.UIInternalType.Size = new System.Drawing.Size(140, 13);
            this.UIInternalType.TabIndex = 53;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 229);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(489, 3);
            this.splitter1.TabIndex = 57;
            this.splitter1.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.UIAddress);
            this.panel3.Controls.Add(this.UIAccess);
            this.panel3.Controls.Add(this.seLabel7);
            this.panel3.Controls.Add(this.seLabelUnit);
            this.panel3.Controls.Add(this.seLabel9);
            this.panel3.Controls.Add(this.UIUnit);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 232);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(489, 101);
            this.panel3.TabIndex = 58;
            // 
            // UIAddress
            // 
            this.UIAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIAddress.Location = new System.Drawing.Point(103, 42);            
            this.UIAddress.Name = "UIAddress";
            this.UIAddress.Size = new System.Drawing.Size(380, 20);
            this.UIAddress.TabIndex = 55;            
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.seLabel3);
            this.panel4.Controls.Add(this.UIRange);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 333);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(489, 81);
            this.panel4.TabIndex = 59;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.seLabel3.Location = new System.Drawing.Point(19, 6);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(78, 14);
            this.seLabel3.TabIndex = 36;
            this.seLabel3.Text = "Range : ";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIRange
            // 
            this.UIRange.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIRange.Location = new System.Drawing.Point(103, 3);
            this.UIRange.Name = "UIRange";
            this.UIRange.Size = new System.Drawing.Size(383, 75);
            this.UIRange.TabIndex = 35;            
            // 
            // FieldInfo
            //           
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;            
            this.AutoSize = true;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "FieldInfo";
            this.Size = new System.Drawing.Size(489, 414);
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion        
    }
}
