/*
 * Shows one field sub symbol in a Windows Forms panel and, when its link is writable, lets the
 * user edit its name, comment, origin, access mode, address, range and modification rate. Data
 * flows both ways: handlers wired in AttachToUI copy control values into the item, and handlers
 * wired in AttachEvents copy item values back into the controls. The FieldSubSymbol setter swaps
 * items by detaching from the old one, rebinding the controls, attaching to the new one and
 * refreshing everything through UpdateDisplay. Each item handler ignores its argument and reads
 * _DisplayedItem, so the same methods serve both single event refreshes and the full refresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
	/// <summary>
	/// Displays the information of a field sub symbol.
	/// </summary>
	public class FieldSubSymbolInfo : BaseInfo
	{
		/// <summary>
		/// The dataitem which is displayed.
		/// </summary>
		FieldSubSymbol _DisplayedItem;

		private SELabel seLabel7;
		private SELabel seLabel6;
		private SELabel seLabel4;
		/// <summary>
		/// Receives the item's comment object in InitializeUI and redraws it through UpdateValue;
		/// its display language is set in LocalizeUI.
		/// </summary>
		private CommentEditor UIComment;
		private JaldeMex.SETextBox UIID;
		private JaldeMex.SELabel seLabel2;
		private JaldeMex.SETextBox UIName;
		private System.Windows.Forms.Label UIItemName;
		private JaldeMex.SELabel seLabel9;
		private JaldeMex.SELabel seLabelUnit;
		private SymbolsDisplay.SpecificControls.AccessModeSelector UIAccessMode;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel UICommonInfoPanel;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Shared row: it holds the string length for string kinds and the start bit and bit count
		/// for union and bitstring kinds. WhenTypeNameChanged switches its label text to match.
		/// </summary>
		private JaldeMex.SETextBox UIStringLength;
		private JaldeMex.SELabel UIStringLengthLabel;
		private System.Windows.Forms.Panel panel3;
		private SymbolsDisplay.SpecificControls.UnitDisplay UIUnit;
		private SymbolsDisplay.SpecificControls.AddressSelector UIAddress;
		private System.Windows.Forms.Panel panel4;
		private JaldeMex.SELabel seLabel3;
		private SymbolsDisplay.SpecificControls.RangeListView UIRange;
		private DataTypeComboBox UIDataTypeName;
		private System.Windows.Forms.ToolTip UINameToolTip;
		private SETextBox UIInternalType;
		private SELabel seLabel10;
		private ValueModificationRateEditor UIValueModificationRateEditor;
		private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;
		private JaldeMex.SELabel seLabel5;

		/// <summary>
		/// The basic constructor.
		/// </summary>
		/// <param name="TheFieldSubSymbol">The DataItem to examine</param>
		/// <param name="WithTargetInfoDisplayLanguage">The language in which the target specific info shall be displayed</param>
		public FieldSubSymbolInfo(FieldSubSymbol TheFieldSubSymbol, string WithTargetInfoDisplayLanguage) : base(WithTargetInfoDisplayLanguage)
		{
			// The controls exist only after InitializeComponent, so the colours below must be set
			// after it. The constructor only stores the item; it does not bind controls or
			// subscribe to item events.
			InitializeComponent();
			_DisplayedItem = TheFieldSubSymbol;
			UINameToolTip.ForeColor = JaldeMex.ZallanexColors.SEGreen;
			UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
		}

		/// <summary>
		/// The DataItem which is displayed.
		/// </summary>
		public FieldSubSymbol FieldSubSymbol
		{
			get
			{
				return _DisplayedItem;
			}
			set
			{
				// Detaching comes first because once _DisplayedItem is replaced DetachEvents can
				// no longer reach the old item, which would keep calling these handlers and make
				// them refresh from the new item. DetachEvents also clears the address control.
				DetachEvents();
				_DisplayedItem = value;
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}
		}

		protected override void LocalizeUI()
		{
			// Passes the display language held by the base class on to the comment editor.
			UIComment.InitialLanguage = TargetInfoDisplayLanguage;
		}


		/// <summary>
		/// Update the displayed values, not the events.
		/// </summary>
		protected override void UpdateDisplay()
		{
			// Each handler gets null because none reads its argument. WhenTypeNameChanged runs
			// before the bits and length handlers so the shared row's label and visibility are
			// settled before they fill its text. This is the only place the ID is refreshed, since
			// no item event is tied to WhenIDChanged.
			WhenIDChanged(null);
			WhenNameChanged(null);
			WhenCommentChanged(null);
			WhenOriginChanged(null);
			WhenSynchronousChanged(null);
			WhenTypeNameChanged(null);
			WhenAccessChanged(null);
			WhenRangeDefinitionChanged(null);
			WhenUnitChanged(null);
			WhenBitsDefinitionChanged(null);
			WhenStringLengthChanged(null);
		}

		/// <summary>
		/// Initialize the different fields and the editable UI elements.
		/// </summary>
		protected override void InitializeUI()
		{
			// Editability follows the link: a read-only link makes every editable control below
			// read-only. ID, data type and unit are read-only in both cases.
			bool WithFullAccess = !_DisplayedItem.AttachedToLink.ReadOnly;

			UIID.ReadOnly = true;
			UIName.ReadOnly = !WithFullAccess;
			UIDataTypeName.Link = _DisplayedItem.AttachedToLink ;
			UIDataTypeName.ReadOnly = true ;
			UIComment.ReadOnly = !WithFullAccess;
			UIComment.Comment = _DisplayedItem.Comment;
			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !WithFullAccess ;
			UIAccessMode.ReadOnly = !WithFullAccess;
			UIAddress.Address = _DisplayedItem.Address;
			UIAddress.ReadOnly = !WithFullAccess;
			UIUnit.ReadOnly = true;
			UIRange.ReadOnly = !WithFullAccess;
			UIValueModificationRateEditor.ReadOnly = !WithFullAccess;
			UIValueModificationRateEditor.ModificationRate = _DisplayedItem.ValueModificationRate ;
		}

		protected override void AttachEvents()
		{
			if (_DisplayedItem != null)
			{
				// OnSymbolDataTypeChanged and OnDataTypeKindChanged both route to
				// WhenTypeNameChanged, which also refreshes the user-visible type name. Each +=
				// here needs a matching -= in DetachEvents, or the item keeps holding this control
				// and calling it after a swap.
				_DisplayedItem.OnNameChanged +=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenNameChanged);
				_DisplayedItem.OnCommentChanged +=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenCommentChanged);
				_DisplayedItem.OnOriginChanged +=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSymbolDataTypeChanged +=new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnUserVisibleTypeNameChanged +=new SymbolsListItemEventHandler(WhenUserVisibleTypeNameChanged);
				_DisplayedItem.OnDataTypeKindChanged +=new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnAccessModeChanged +=new SymbolsListItemEventHandler(WhenAccessChanged);
				_DisplayedItem.OnUnitChanged +=new SymbolsListItemEventHandler(WhenUnitChanged);
				_DisplayedItem.OnBitsDefinitionChanged +=new SymbolsListItemEventHandler(WhenBitsDefinitionChanged);
				_DisplayedItem.OnStringLengthChanged +=new SymbolsListItemEventHandler(WhenStringLengthChanged);
				_DisplayedItem.OnSymbolRangeDefinitionChanged +=new SymbolsListItemEventHandler(WhenRangeDefinitionChanged);
			}
		}

		protected override void DetachEvents()
		{
			if (_DisplayedItem != null)
			{
				_DisplayedItem.OnNameChanged -=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenNameChanged);
				_DisplayedItem.OnCommentChanged -=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenCommentChanged);
				_DisplayedItem.OnOriginChanged -=new JaldeMex.SymbolSharing.ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSymbolDataTypeChanged -=new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnDataTypeKindChanged -=new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnUserVisibleTypeNameChanged -=new SymbolsListItemEventHandler(WhenUserVisibleTypeNameChanged);
				_DisplayedItem.OnAccessModeChanged -=new SymbolsListItemEventHandler(WhenAccessChanged);
				_DisplayedItem.OnUnitChanged -=new SymbolsListItemEventHandler(WhenUnitChanged);
				_DisplayedItem.OnBitsDefinitionChanged -=new SymbolsListItemEventHandler(WhenBitsDefinitionChanged);
				_DisplayedItem.OnStringLengthChanged -=new SymbolsListItemEventHandler(WhenStringLengthChanged);
				_DisplayedItem.OnSymbolRangeDefinitionChanged -=new SymbolsListItemEventHandler(WhenRangeDefinitionChanged);
				// Drops the address control's hold on the outgoing item; InitializeUI sets it
				// again for the next item.
				UIAddress.Address = null;
			}
		}

		/// <summary>
		/// Attach specific UI element events.
		/// </summary>
		protected override void AttachToUI()
		{
			// These handlers carry edits from the controls into the item, the opposite direction
			// to AttachEvents. The name is written on Validated, so it is committed when the
			// textbox validates rather than on every keystroke.
			UIAccessMode.OnAccessModeChanged +=new System.EventHandler(UIAccess_OnAccessModeChanged);
			UIName.Validated +=new System.EventHandler(UIName_Validated);
			UIOrigin.OnOriginModified +=new System.EventHandler(UIOrigin_OnOriginModified);
			UIUnit.OnUnitCreatedOrDeleted +=new System.EventHandler(WhenUnitCreatedOrDeleted);
			UIDataTypeName.OnSelectionChanged +=new EventHandler(WhenUIDataTypeNameSelectionChanged);
			UIDataTypeName.OnCrossLinkDisplayRequested +=new EventHandler(WhenDataTypeNameCrossLinkDisplayRequested);
		}

		private void UISynchronous_OnSynchronousChanged(object sender, System.EventArgs e)
		{
		}

		private void UIAccess_OnAccessModeChanged(object sender, System.EventArgs e)
		{
			_DisplayedItem.Access = UIAccessMode.AccessMode;
		}
		
		private void UIName_Validated(object sender, System.EventArgs e)
		{
			_DisplayedItem.Name = UIName.Text;
		}


		private void UIOrigin_OnOriginModified(object sender, System.EventArgs e)
		{
			_DisplayedItem.Origin = UIOrigin.Origin;
		}

		private void WhenIDChanged(IItemCommonProperties TheItem)
		{
			UIID.Text = _DisplayedItem.ID;
		}

		private void WhenNameChanged(IItemCommonProperties TheItem)
		{
			UIName.Text = _DisplayedItem.Name;
			// The box shows the short Name and the tooltip shows FullName.
			UINameToolTip.SetToolTip(UIName, _DisplayedItem.FullName) ;
		}

		private void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			UIComment.UpdateValue() ;
		}

		private void WhenOriginChanged(IItemCommonProperties TheDataType)
		{
			UIOrigin.Origin = _DisplayedItem.Origin;
		}

		private void WhenTypeNameChanged(IItemCommonProperties TheItem)
		{
			// The kind decides the shared row: string and wide string label it "Length:", union
			// and bitstring label it "Bits:", and other kinds hide it. Its text is written by
			// WhenStringLengthChanged and WhenBitsDefinitionChanged.
			WhenUserVisibleTypeNameChanged(null);
			UIInternalType.Text = _DisplayedItem.DataTypeKind.ToString();
			UIDataTypeName.Kind = _DisplayedItem.DataTypeKind;
			UIDataTypeName.ComplexDataType = _DisplayedItem.AttachedType ;
			if (_DisplayedItem.DataTypeKind == DataTypeKind.dkString || _DisplayedItem.DataTypeKind == DataTypeKind.dkWString )
			{
				UIStringLengthLabel.Text = "Length:";
				UIStringLengthLabel.Visible = true;
				UIStringLength.Visible = true ;
			}
			else if( _DisplayedItem.DataTypeKind == DataTypeKind.dkUnion || _DisplayedItem.DataTypeKind == DataTypeKind.dkBitstring)
			{
				UIStringLengthLabel.Text = "Bits:";
				UIStringLengthLabel.Visible = true ;
				UIStringLength.Visible = true ;
			}
			else
			{
				UIStringLengthLabel.Visible = false ;
				UIStringLength.Visible = false ;
			}
		}

		private void WhenUnitCreatedOrDeleted(object sender, EventArgs e)
		{
			// Writes the unit created or deleted through the unit control back into the item, even
			// though the control's own field is read-only.
			_DisplayedItem.Unit = UIUnit.AssociatedUnit ;
		}

		private void WhenDataTypeNameCrossLinkDisplayRequested(object sender, EventArgs e)
		{
			// The complex type's ReferenceTag is read as a tree node, and that node becomes the
			// selection of its own TreeView.
			TreeNode Node = _DisplayedItem.AttachedType.ReferenceTag as TreeNode ;
			Node.TreeView.SelectedNode = Node ;
		}

		private void WhenUIDataTypeNameSelectionChanged(object sender, EventArgs e)
		{
			// Compares by enum value: kinds at or below dkEnum are stored as a plain kind; higher
			// kinds carry a complex type, so the selected type object is stored instead.
			if( UIDataTypeName.Kind <= DataTypeKind.dkEnum )
				_DisplayedItem.DataTypeKind = UIDataTypeName.Kind ;
			else
				_DisplayedItem.AttachedType = UIDataTypeName.ComplexDataType ;
		}

		private void WhenUserVisibleTypeNameChanged(IItemCommonProperties TheItem)
		{
			UIDataTypeName.UserVisibleType = _DisplayedItem.UserVisibleTypeName;
		}

		private void WhenAccessChanged(IItemCommonProperties TheItem)
		{
			// Sets both the access mode and the indicator fed by the item's AsLocalAccess.
			UIAccessMode.AccessMode = _DisplayedItem.Access;
			UIAccessMode.LocalAccessIndicator = _DisplayedItem.AsLocalAccess;
		}

		private void WhenBitsDefinitionChanged(IItemCommonProperties TheItem)
		{
			string SomeText ;
			BitsManagement Bits = _DisplayedItem.BitsDefinition;
			// Example: StartBit 3 and Length 8 give "StartBit: 3 Length:8". With no bits
			// definition the text is empty.
			if( Bits != null)
				SomeText = "StartBit: " + Bits.StartBit.ToString() + " Length:" + Bits.Length.ToString() ;
			else
				SomeText = "" ;
			// Only union and bitstring kinds show bits in the shared row. For string kinds the row
			// holds the length, so its text is left alone here.
			if( _DisplayedItem.DataTypeKind == DataTypeKind.dkBitstring || _DisplayedItem.DataTypeKind == DataTypeKind.dkUnion)
			{
				UIStringLength.Text = SomeText ;
			}
		}

		private void WhenUnitChanged(IItemCommonProperties TheItem)
		{
			UIUnit.AssociatedUnit = _DisplayedItem.Unit;
			// The unit is assigned first so the control's refresh draws the new unit.
			UIUnit.UpdateDisplay();
		}

		private void WhenSynchronousChanged(IItemCommonProperties TheItem)
		{
		}

		private void WhenRangeDefinitionChanged(IItemCommonProperties TheItem)
		{
			// This guard lets the handler run with no item bound; the other handlers have no such
			// check.
			if( _DisplayedItem == null )
				return ;
			UIRange.Ranges = _DisplayedItem.RangeDefinition ;
			UIRange.UpdateDisplay();
		}

		/// <summary>
		/// Keeps the extra row shown for string, wide string, union and bitstring kinds, and writes
		/// the length as text for string kinds, for example 32 gives "32".
		/// </summary>
		private void WhenStringLengthChanged(IItemCommonProperties TheItem)
		{
			bool IsStringType = _DisplayedItem.DataTypeKind == DataTypeKind.dkString || _DisplayedItem.DataTypeKind == DataTypeKind.dkWString ;
			bool ShowsRow = IsStringType || _DisplayedItem.DataTypeKind == DataTypeKind.dkUnion || _DisplayedItem.DataTypeKind == DataTypeKind.dkBitstring ;
			UIStringLength.Visible = ShowsRow ;
			UIStringLengthLabel.Visible = ShowsRow ;
			if( IsStringType )
				UIStringLength.Text = _DisplayedItem.StringLength.ToString();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Events are detached whether or not disposing is true, so the item stops holding and
			// calling this control. The field is cleared only after base.Dispose, because
			// DetachEvents reads it.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			// Remove the events
			if (_DisplayedItem != null)
			{
				DetachEvents();
			}
			base.Dispose( disposing );
			_DisplayedItem = null;
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.seLabel7 = new JaldeMex.SELabel();
			this.seLabel6 = new JaldeMex.SELabel();
			this.seLabel4 = new JaldeMex.SELabel();
			this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
			this.UIID = new JaldeMex.SETextBox();
			this.seLabel2 = new JaldeMex.SELabel();
			this.UIName = new JaldeMex.SETextBox();
			this.UIItemName = new System.Windows.Forms.Label();
			this.seLabel9 = new JaldeMex.SELabel();
			this.seLabelUnit = new JaldeMex.SELabel();
			this.UIAccessMode = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
			this.UICommonInfoPanel = new System.Windows.Forms.Panel();
			this.seLabel5 = new JaldeMex.SELabel();
			this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.UIDataTypeName = new SymbolsDisplay.DataTypeComboBox();
			this.UIInternalType = new JaldeMex.SETextBox();
			this.UIStringLength = new JaldeMex.SETextBox();
			this.UIStringLengthLabel = new JaldeMex.SELabel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.seLabel10 = new JaldeMex.SELabel();
			this.UIValueModificationRateEditor = new SymbolsDisplay.SpecificControls.ValueModificationRateEditor();
			this.UIUnit = new SymbolsDisplay.SpecificControls.UnitDisplay();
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
			this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel7.Location = new System.Drawing.Point(17, 11);
			this.seLabel7.Name = "seLabel7";
			this.seLabel7.Size = new System.Drawing.Size(78, 20);
			this.seLabel7.TabIndex = 30;
			this.seLabel7.Text = "Access:";
			this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel6
			// 
			this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel6.Location = new System.Drawing.Point(16, 18);
			this.seLabel6.Name = "seLabel6";
			this.seLabel6.Size = new System.Drawing.Size(78, 22);
			this.seLabel6.TabIndex = 29;
			this.seLabel6.Text = "Type:";
			this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel4
			// 
			this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel4.Location = new System.Drawing.Point(19, 79);
			this.seLabel4.Name = "seLabel4";
			this.seLabel4.Size = new System.Drawing.Size(78, 14);
			this.seLabel4.TabIndex = 27;
			this.seLabel4.Text = "Comment :";
			this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIComment
			// 
			this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIComment.Location = new System.Drawing.Point(103, 79);
			this.UIComment.Name = "UIComment";
			this.UIComment.Size = new System.Drawing.Size(518, 71);
			this.UIComment.TabIndex = 26;
			// 
			// UIID
			// 
			this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIID.Location = new System.Drawing.Point(103, 27);
			this.UIID.Name = "UIID";
			this.UIID.Size = new System.Drawing.Size(518, 20);
			this.UIID.TabIndex = 24;
			// 
			// seLabel2
			// 
			this.seLabel2.AutoSize = true;
			this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel2.Location = new System.Drawing.Point(31, 55);
			this.seLabel2.Name = "seLabel2";
			this.seLabel2.Size = new System.Drawing.Size(66, 13);
			this.seLabel2.TabIndex = 23;
			this.seLabel2.Text = "Field Name :";
			this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIName
			// 
			this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIName.Location = new System.Drawing.Point(103, 53);
			this.UIName.Name = "UIName";
			this.UIName.ReadOnly = true;
			this.UIName.Size = new System.Drawing.Size(518, 20);
			this.UIName.TabIndex = 22;
			// 
			// UIItemName
			// 
			this.UIItemName.AutoSize = true;
			this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.UIItemName.Location = new System.Drawing.Point(0, 0);
			this.UIItemName.Name = "UIItemName";
			this.UIItemName.Size = new System.Drawing.Size(88, 13);
			this.UIItemName.TabIndex = 21;
			this.UIItemName.Text = "Field Sub Symbol";
			// 
			// seLabel9
			// 
			this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel9.Location = new System.Drawing.Point(3, 39);
			this.seLabel9.Name = "seLabel9";
			this.seLabel9.Size = new System.Drawing.Size(91, 20);
			this.seLabel9.TabIndex = 34;
			this.seLabel9.Text = "Address :";
			this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabelUnit
			// 
			this.seLabelUnit.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabelUnit.Location = new System.Drawing.Point(16, 65);
			this.seLabelUnit.Name = "seLabelUnit";
			this.seLabelUnit.Size = new System.Drawing.Size(78, 22);
			this.seLabelUnit.TabIndex = 32;
			this.seLabelUnit.Text = "Unit :";
			this.seLabelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIAccessMode
			// 
			this.UIAccessMode.Location = new System.Drawing.Point(103, 11);
			this.UIAccessMode.Name = "UIAccessMode";
			this.UIAccessMode.ReadOnly = true;
			this.UIAccessMode.Size = new System.Drawing.Size(128, 20);
			this.UIAccessMode.TabIndex = 51;
			// 
			// UICommonInfoPanel
			// 
			this.UICommonInfoPanel.Controls.Add(this.seLabel5);
			this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
			this.UICommonInfoPanel.Controls.Add(this.UIName);
			this.UICommonInfoPanel.Controls.Add(this.seLabel2);
			this.UICommonInfoPanel.Controls.Add(this.UIID);
			this.UICommonInfoPanel.Controls.Add(this.UIComment);
			this.UICommonInfoPanel.Controls.Add(this.seLabel4);
			this.UICommonInfoPanel.Controls.Add(this.UIItemName);
			this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.UICommonInfoPanel.Name = "UICommonInfoPanel";
			this.UICommonInfoPanel.Size = new System.Drawing.Size(624, 156);
			this.UICommonInfoPanel.TabIndex = 52;
			// 
			// seLabel5
			// 
			this.seLabel5.AutoSize = true;
			this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel5.Location = new System.Drawing.Point(31, 29);
			this.seLabel5.Name = "seLabel5";
			this.seLabel5.Size = new System.Drawing.Size(21, 13);
			this.seLabel5.TabIndex = 34;
			this.seLabel5.Text = "ID:";
			this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIOrigin
			// 
			this.UIOrigin.Location = new System.Drawing.Point(501, 0);
			this.UIOrigin.Name = "UIOrigin";
			this.UIOrigin.Size = new System.Drawing.Size(120, 24);
			this.UIOrigin.TabIndex = 33;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 156);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(624, 3);
			this.splitter1.TabIndex = 53;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.UIDataTypeName);
			this.panel2.Controls.Add(this.UIInternalType);
			this.panel2.Controls.Add(this.UIStringLength);
			this.panel2.Controls.Add(this.UIStringLengthLabel);
			this.panel2.Controls.Add(this.seLabel6);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 159);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(624, 80);
			this.panel2.TabIndex = 54;
			// 
			// UIDataTypeName
			// 
			this.UIDataTypeName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIDataTypeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIDataTypeName.Cursor = System.Windows.Forms.Cursors.Hand ;
			this.UIDataTypeName.Location = new System.Drawing.Point(103, 15);
			this.UIDataTypeName.Name = "UIDataTypeName";
			this.UIDataTypeName.Size = new System.Drawing.Size(345, 25);
			this.UIDataTypeName.TabIndex = 52;
			// 
			// UIInternalType
			// 
			this.UIInternalType.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.UIInternalType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.UIInternalType.Location = new System.Drawing.Point(454, 18);
			this.UIInternalType.Name = "UIInternalType";
			this.UIInternalType.ReadOnly = true;
			this.UIInternalType.Size = new System.Drawing.Size(140, 13);
			this.UIInternalType.TabIndex = 51;
			// 
			// UIStringLength
			// 
			this.UIStringLength.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIStringLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIStringLength.Location = new System.Drawing.Point(103, 46);
			this.UIStringLength.Name = "UIStringLength";
			this.UIStringLength.ReadOnly = true;
			this.UIStringLength.Size = new System.Drawing.Size(345, 20);
			this.UIStringLength.TabIndex = 53;
			// 
			// UIStringLengthLabel
			// 
			this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.UIStringLengthLabel.Location = new System.Drawing.Point(6, 46);
			this.UIStringLengthLabel.Name = "UIStringLengthLabel";
			this.UIStringLengthLabel.Size = new System.Drawing.Size(89, 18);
			this.UIStringLengthLabel.TabIndex = 54;
			this.UIStringLengthLabel.Text = "String Length :";
			this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.seLabel10);
			this.panel3.Controls.Add(this.UIValueModificationRateEditor);
			this.panel3.Controls.Add(this.UIUnit);
			this.panel3.Controls.Add(this.UIAddress);
			this.panel3.Controls.Add(this.UIAccessMode);
			this.panel3.Controls.Add(this.seLabel7);
			this.panel3.Controls.Add(this.seLabel9);
			this.panel3.Controls.Add(this.seLabelUnit);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 239);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(624, 100);
			this.panel3.TabIndex = 55;
			// 
			// seLabel10
			// 
			this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel10.Location = new System.Drawing.Point(415, 12);
			this.seLabel10.Name = "seLabel10";
			this.seLabel10.Size = new System.Drawing.Size(48, 20);
			this.seLabel10.TabIndex = 55;
			this.seLabel10.Text = "Rate :";
			this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIValueModificationRateEditor
			// 
			this.UIValueModificationRateEditor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIValueModificationRateEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIValueModificationRateEditor.Enabled = false;
			this.UIValueModificationRateEditor.Location = new System.Drawing.Point(468, 12);
			this.UIValueModificationRateEditor.Name = "UIValueModificationRateEditor";
			this.UIValueModificationRateEditor.Size = new System.Drawing.Size(149, 20);
			this.UIValueModificationRateEditor.TabIndex = 54;
			// 
			// UIUnit
			// 
			this.UIUnit.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIUnit.Location = new System.Drawing.Point(103, 65);
			this.UIUnit.Name = "UIUnit";
			this.UIUnit.Size = new System.Drawing.Size(514, 22);
			this.UIUnit.TabIndex = 53;
			// 
			// UIAddress
			// 
			this.UIAddress.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIAddress.Location = new System.Drawing.Point(103, 39);
			this.UIAddress.Name = "UIAddress";
			this.UIAddress.Size = new System.Drawing.Size(514, 20);
			this.UIAddress.TabIndex = 52;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.seLabel3);
			this.panel4.Controls.Add(this.UIRange);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 339);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(624, 189);
			this.panel4.TabIndex = 56;
			// 
			// seLabel3
			// 
			this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.seLabel3.Location = new System.Drawing.Point(16, 3);
			this.seLabel3.Name = "seLabel3";
			this.seLabel3.Size = new System.Drawing.Size(78, 23);
			this.seLabel3.TabIndex = 36;
			this.seLabel3.Text = "Range : ";
			this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIRange
			// 
			this.UIRange.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UIRange.Location = new System.Drawing.Point(103, 3);
			this.UIRange.Name = "UIRange";
			this.UIRange.Size = new System.Drawing.Size(514, 183);
			this.UIRange.TabIndex = 35;
			// 
			// FieldSubSymbolInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.UICommonInfoPanel);
			this.Name = "FieldSubSymbolInfo";
			this.Size = new System.Drawing.Size(624, 528);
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
