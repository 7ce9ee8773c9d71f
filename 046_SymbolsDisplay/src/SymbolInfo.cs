/*
 * A WinForms user control that shows one Symbol's properties for viewing and editing: ID, name,
 * comment, origin, data type, signature, access, address, unit, range, modification rate, string
 * length or bits, and a data state extension. Assigning the Symbol property runs the cycle: detach
 * from the old symbol, bind the controls, subscribe to the new symbol's change events, then
 * refresh every field. Symbol events call the When... methods, which copy a symbol value into a
 * control. Control events wired in AttachToUI write the control value back into the symbol, which
 * then raises its own change event. Layout resumption happens through CompleteDisplay on the first
 * InitializeUI call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;
using JaldeMex.SymbolSharing.DataExtension;
using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
	public class SymbolInfo : BaseInfo
	{
		// Data type kinds above this value are complex (user defined) types
		private const int LastStandardDataTypeKind = 22;

		/// <summary>
		/// The symbol being shown. AttachEvents and DetachEvents skip their work when it is null,
		/// and Dispose sets it to null.
		/// </summary>
		private Symbol _DisplayedItem;
		private System.Windows.Forms.Label UIItemName;
        private JaldeMex.SETextBox UIName;
		private JaldeMex.SELabel seLabel2;
		private JaldeMex.SELabel seLabel3;
		private JaldeMex.SELabel seLabel4;
        private JaldeMex.SELabel seLabel5;
        private SymbolsDisplay.SpecificControls.CommentEditor UIComment;
        private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;
        private JaldeMex.SELabel UISynchronousLabel;
		private JaldeMex.SELabel seLabel6;
		private JaldeMex.SELabel seLabel7;
		private JaldeMex.SELabel seLabel8;
		private JaldeMex.SELabel seLabelUnit;
		private JaldeMex.SELabel seLabel9;
		private JaldeMex.SETextBox UIID;
		private JaldeMex.SETextBox UISignature;
        private SynchronousSelector UISynchronous;
		private SymbolsDisplay.SpecificControls.AccessModeSelector UIAccessMode;
        private JaldeMex.SELabel seLabel10;
		private JaldeMex.SETextBox UIInternalType;
        private SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
        private JaldeMex.SELabel UIStringLengthLabel;
        /// <summary>
        /// Designer container that owns the tooltip and the access mode selector; Dispose releases
        /// it only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel UICommonInfoPanel;
        private SymbolsDisplay.SpecificControls.AddressSelector UIAddress;
        private SymbolsDisplay.SpecificControls.UnitDisplay UIUnit;
		private System.Windows.Forms.ToolTip UINameToolTip;
		private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private SymbolsDisplay.SpecificControls.RangeListView UIRange;
        private System.Windows.Forms.Splitter splitter2;
		/// <summary>
		/// Set by CompleteDisplay so its layout calls run on the first InitializeUI only.
		/// </summary>
		private bool _DisplayCompleted = false;
		private DataTypeComboBox UIDataTypeName;
        private SymbolsDisplay.SpecificControls.ValueModificationRateEditor UIValueModificationRateEditor;
		private SEButton UIExtension;
        private DataStateExtensionDisplay UIDataStateExtensionDisplay;

		public SymbolInfo(Symbol TheSymbol, string WithTargetInfoDisplayLanguage) : base(WithTargetInfoDisplayLanguage)
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// The constructor only stores the symbol and sets colours; in this class, controls are
			// bound and events subscribed through the Symbol setter.
			_DisplayedItem=TheSymbol;
			UINameToolTip.ForeColor = ZallanexColors.SEGreen;

			UIItemName.ForeColor = ZallanexColors.SEGreenLevel3;
		}

        #region Properties
        public Symbol Symbol
		{
			get
			{
				return (_DisplayedItem);
			}
			set
			{
				// The order matters: detaching first stops the old symbol from updating this
				// control and releases the editors bound to its objects. InitializeUI binds the
				// controls before AttachEvents subscribes, and UpdateDisplay then fills every
				// field. The value must be non-null, because InitializeUI reads its
				// AttachedToLink.
				DetachEvents();
				_DisplayedItem = value;
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}
		}
        #endregion

        #region Base class virtual implementation

        protected override void LocalizeUI()
		{
			// The target language is passed only to the comment editor.
			UIComment.InitialLanguage = TargetInfoDisplayLanguage;
		}

		protected override void UpdateDisplay()
		{
			// Each handler ignores its argument and reads from _DisplayedItem, so passing null is
			// enough to force a full refresh.
			WhenIDChanged(null);
			WhenNameChanged(null);
			WhenCommentChanged(null);
			WhenSignatureChanged(null);
			WhenSupportsSynchronousChanged(null);
			WhenSynchronousChanged(null);
			WhenOriginChanged(null);
			WhenBitsDefinitionChanged(null);
			WhenStringLengthChanged(null);
			WhenAccessChanged(null);
			WhenUnitChanged(null);
			WhenRangeDefinitionChanged(null);
            
            // The type handler runs after the bits and length values have been pushed into the
            // shared editor.
            WhenTypeNameChanged(null);
		}

		protected override void InitializeUI()
		{
			// Every editor's read-only state follows the link's ReadOnly flag; the ID box stays
			// read-only in all cases.
			bool EditableItem = !_DisplayedItem.AttachedToLink.ReadOnly;

            UIID.ReadOnly = true;
            UIName.ReadOnly = !EditableItem;

			UIComment.ReadOnly = !EditableItem;
			UIComment.InitialLanguage = TargetInfoDisplayLanguage;
			UIComment.Comment = _DisplayedItem.Comment;

			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !EditableItem;

			UIDataTypeName.Link= _DisplayedItem.AttachedToLink;
			UIDataTypeName.ReadOnly = !EditableItem;

			// The synchronous selector is disabled rather than made read-only.
			UISynchronous.Enabled = EditableItem;
			UIAccessMode.ReadOnly = !EditableItem;

			UIAddress.Address = _DisplayedItem.Address;
			UIAddress.ReadOnly = !EditableItem;

			UIUnit.ReadOnly = !EditableItem;
            UIRange.ReadOnly = !EditableItem;
			
			UIValueModificationRateEditor.ReadOnly = !EditableItem;
			UIValueModificationRateEditor.ModificationRate = _DisplayedItem.ValueModificationRate;

			UIStringLengthOrBitsDefinition.ReadOnly = !EditableItem;

			// Data state extension
	        UIExtension.Visible = ((_DisplayedItem.ItemExtension!=null) && 
				((_DisplayedItem.ItemExtension.SupportedExtension & DataExtensionType.RemoteControl)>0));

			// The extension display receives ItemExtension even when the RemoteControl button
			// above is hidden; DetachEvents later resets it to null.
			UIDataStateExtensionDisplay.ReadOnly = !EditableItem;
			UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;

			// Only the first call does any work; later symbol assignments find _DisplayCompleted
			// already set.
			CompleteDisplay();
		}

        /// <summary>
        /// Both the data type event and the data type kind event go to WhenTypeNameChanged. Either
        /// one changes the type text and the mode of the length or bits editor. There is no ID
        /// event here, so UIID refreshes only through UpdateDisplay.
        /// </summary>
        protected override void AttachEvents()
        {
            if (_DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged+=new ItemCommonPropertiesEventHandler(WhenNameChanged);
                _DisplayedItem.OnCommentChanged += new ItemCommonPropertiesEventHandler(WhenCommentChanged);
                _DisplayedItem.OnSignatureChanged += new ItemCommonPropertiesEventHandler(WhenSignatureChanged);
				_DisplayedItem.OnSynchronousChanged += new SymbolsListItemEventHandler(WhenSynchronousChanged);
                _DisplayedItem.OnOriginChanged += new ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSupportsSynchronousChanged += new SymbolsListItemEventHandler(WhenSupportsSynchronousChanged);

				_DisplayedItem.OnSymbolDataTypeChanged += new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnUserVisibleTypeNameChanged += new SymbolsListItemEventHandler(WhenUserVisibleTypeNameChanged);
				_DisplayedItem.OnDataTypeKindChanged += new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnAccessModeChanged+=new SymbolsListItemEventHandler(WhenAccessChanged);
				_DisplayedItem.OnUnitChanged+=new SymbolsListItemEventHandler(WhenUnitChanged);
				_DisplayedItem.OnBitsDefinitionChanged+=new SymbolsListItemEventHandler(WhenBitsDefinitionChanged);
				_DisplayedItem.OnStringLengthChanged+=new SymbolsListItemEventHandler(WhenStringLengthChanged);
				_DisplayedItem.OnSymbolRangeDefinitionChanged+=new SymbolsListItemEventHandler(WhenRangeDefinitionChanged);
				_DisplayedItem.OnValueModificationRateChanged+=new SymbolsListItemEventHandler(WhenValueModificationRateChanged);
            }
        }

        /// <summary>
        /// Each -= builds a new delegate, but C# removes a delegate with the same target and
        /// method, so this undoes exactly what AttachEvents added.
        /// </summary>
        protected override void DetachEvents()
        {
            if (_DisplayedItem != null)
            {
				// Layout stays suspended while the controls are cleared and resumes at the end of
				// this block.
				SuspendLayout();
                _DisplayedItem.OnNameChanged -= new ItemCommonPropertiesEventHandler(WhenNameChanged);
				_DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler(WhenCommentChanged);
				_DisplayedItem.OnSignatureChanged -= new ItemCommonPropertiesEventHandler(WhenSignatureChanged);
                _DisplayedItem.OnOriginChanged -= new ItemCommonPropertiesEventHandler(WhenOriginChanged);
				_DisplayedItem.OnSynchronousChanged -= new SymbolsListItemEventHandler(WhenSynchronousChanged);
				_DisplayedItem.OnSupportsSynchronousChanged -= new SymbolsListItemEventHandler(WhenSupportsSynchronousChanged);

				_DisplayedItem.OnSymbolDataTypeChanged -= new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnDataTypeKindChanged -= new SymbolsListItemEventHandler(WhenTypeNameChanged);
				_DisplayedItem.OnUserVisibleTypeNameChanged -= new SymbolsListItemEventHandler(WhenUserVisibleTypeNameChanged);
				_DisplayedItem.OnAccessModeChanged -= new SymbolsListItemEventHandler(WhenAccessChanged);
				_DisplayedItem.OnUnitChanged -= new SymbolsListItemEventHandler(WhenUnitChanged);
				_DisplayedItem.OnBitsDefinitionChanged -= new SymbolsListItemEventHandler(WhenBitsDefinitionChanged);
				_DisplayedItem.OnStringLengthChanged -= new SymbolsListItemEventHandler(WhenStringLengthChanged);
				_DisplayedItem.OnSymbolRangeDefinitionChanged -= new SymbolsListItemEventHandler(WhenRangeDefinitionChanged);
				_DisplayedItem.OnValueModificationRateChanged -= new SymbolsListItemEventHandler(WhenValueModificationRateChanged);

								
				// Don't update object anymore..
				UIComment.Comment=null;
				UIAddress.Address=null;
				UIStringLengthOrBitsDefinition.BitsDefinition = null;
				UIValueModificationRateEditor.ModificationRate = null;
				UIDataStateExtensionDisplay.DataStateExtension = null;
				// UIOrigin, UIUnit and UIRange are not cleared here; InitializeUI and
				// UpdateDisplay overwrite them with the next symbol's values.
				ResumeLayout();
			}
        }

		/// <summary>
		/// This is the control-to-symbol direction. Each handler writes one value into
		/// _DisplayedItem, and the symbol's own event then refreshes the display. The two cancel
		/// handlers reload text from the symbol instead.
		/// </summary>
		protected override void AttachToUI()
		{
			UIName.OnValueChanged+=new EventHandler(UIName_OnValueChanged);
			UIName.OnEditCancelled+=new EventHandler(UIName_OnEditCancelled);
			UIOrigin.OnOriginModified+=new EventHandler(UIOrigin_OnOriginModified);
			UISynchronous.OnSynchronousChanged+=new EventHandler(UISynchronous_OnSynchronousChanged);
			UIAccessMode.OnAccessModeChanged+=new EventHandler(UIAccess_OnAccessModeChanged);
			UISignature.OnValueChanged+=new EventHandler(UISignature_OnValueChanged);
            UISignature.OnEditCancelled += new EventHandler(UISignature_OnEditCancelled);
			UIUnit.OnUnitCreatedOrDeleted+=new EventHandler(WhenUnitCreatedOrDeleted);
			UIDataTypeName.OnSelectionChanged+=new EventHandler(WhenUIDataTypeNameSelectionChanged);
			UIDataTypeName.OnCrossLinkDisplayRequested+=new EventHandler(WhenDataTypeNameCrossLinkDisplayRequested);
			UIStringLengthOrBitsDefinition.OnStringLengthChanged+=new EventHandler(UIStringLengthOrBitsDefinition_StringLengthChanged);
		}

		private void UIName_OnValueChanged(object sender, EventArgs e)
		{            
			// A rejected name never reaches the symbol. The user sees an error box owned by the
			// top-level window, and the box is reset to the current name.
			if (Utilities.IsItemNameIECCompatible(UIName.Text))
			{
				_DisplayedItem.Name = UIName.Text;
			}
			else
			{
				MessageBox.Show(this.TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);				
				UIName.Text=_DisplayedItem.Name;
			}
		}
		private void UIName_OnEditCancelled(object sender, EventArgs e)
		{
			// Reloads the symbol's name and also refreshes the full-name tooltip.
			WhenNameChanged(null);
		}
		private void UISynchronous_OnSynchronousChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Synchronous = UISynchronous.Synchronous;
		}
		private void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Access = UIAccessMode.AccessMode;
		}
		private void UISignature_OnValueChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Signature = UISignature.Text;
		}
        private void UISignature_OnEditCancelled(object sender, EventArgs e)
        {
            WhenSignatureChanged(null);
        }
		private void UIOrigin_OnOriginModified(object sender, EventArgs e)
		{
			_DisplayedItem.Origin = UIOrigin.Origin;
		}
		private void WhenUnitCreatedOrDeleted(object sender, EventArgs e)
		{
			// The unit control reports creation or deletion through AssociatedUnit. Assigning it
			// to the symbol raises OnUnitChanged, which redisplays the unit.
			_DisplayedItem.Unit = UIUnit.AssociatedUnit;
		}
		private void WhenDataTypeNameCrossLinkDisplayRequested(object sender, EventArgs e)
		{
			// Expects the attached type's ReferenceTag to be a TreeNode. Selecting that node moves
			// its tree's selection to the type definition.
			TreeNode TheTN = _DisplayedItem.AttachedType.ReferenceTag as TreeNode;
			TheTN.TreeView.SelectedNode = TheTN;
		}
		private void WhenUIDataTypeNameSelectionChanged(object sender, EventArgs e)
		{
			// The numeric kind decides the path. A kind of 23 is above LastStandardDataTypeKind
			// (22), so the combo's complex type becomes AttachedType. A kind of 22 or lower is
			// stored directly as DataTypeKind.
			if ((int)UIDataTypeName.Kind > LastStandardDataTypeKind)
			{
				_DisplayedItem.AttachedType = UIDataTypeName.ComplexDataType;
			}
			else
			{
				_DisplayedItem.DataTypeKind = UIDataTypeName.Kind;
			}
		}
		private void UIStringLengthOrBitsDefinition_StringLengthChanged(object sender, EventArgs e)
		{
			_DisplayedItem.StringLength = UIStringLengthOrBitsDefinition.StringLength;
		}
        #endregion

        #region Events management
        /// <summary>
        /// Called only from UpdateDisplay.
        /// </summary>
        private void WhenIDChanged(IItemCommonProperties TheItem)
        {
            UIID.Text = _DisplayedItem.ID;
        }

        private void WhenNameChanged(IItemCommonProperties TheItem)
        {
			UIName.Text=_DisplayedItem.Name;
			// The text box shows the short Name, while the tooltip shows FullName.
			UINameToolTip.SetToolTip(UIName, _DisplayedItem.FullName);
        }

		private void WhenCommentChanged(IItemCommonProperties TheItem)
        {
			UIComment.UpdateValue();
        }

        private void WhenSignatureChanged(IItemCommonProperties TheItem)
        {
			// A null signature leaves the text box as it was.
			if (_DisplayedItem.Signature!=null)
			{
				UISignature.Text = _DisplayedItem.Signature.ToString();
			}
        }

        private void WhenOriginChanged(IItemCommonProperties TheDataType)
        {
			UIOrigin.Origin = _DisplayedItem.Origin;
        }

		/// <summary>
		/// The user-visible name is refreshed first. DataTypeKind is then given to the length or
		/// bits editor before its Visible and DisplayMode are read. This way, the label matches the
		/// editor's state for the new kind.
		/// </summary>
		private void WhenTypeNameChanged(IItemCommonProperties TheItem)
		{
			WhenUserVisibleTypeNameChanged(null);

			UIInternalType.Text=_DisplayedItem.DataTypeKind.ToString();
			UIDataTypeName.Kind= _DisplayedItem.DataTypeKind;
			UIDataTypeName.ComplexDataType=_DisplayedItem.AttachedType;

			UIStringLengthOrBitsDefinition.DataTypeKind=_DisplayedItem.DataTypeKind;

			UIStringLengthLabel.Visible= UIStringLengthOrBitsDefinition.Visible;

			// The label reads "Length:" for string length and "Bits:" for bit definitions. It is
			// blank for NoDisplay and any other mode.
			switch (UIStringLengthOrBitsDefinition.DisplayMode)
			{
				case BitDefinitionOrLengthEditor.DisplayModeType.StringLength:
					UIStringLengthLabel.Text="Length:";
					break;
				case BitDefinitionOrLengthEditor.DisplayModeType.BitsDefinition:
					UIStringLengthLabel.Text="Bits:";
					break;
				case BitDefinitionOrLengthEditor.DisplayModeType.NoDisplay:
				default:
					UIStringLengthLabel.Text="";
					break;

			}
		}
		private void WhenUserVisibleTypeNameChanged(IItemCommonProperties TheItem)
		{
			UIDataTypeName.UserVisibleType = _DisplayedItem.UserVisibleTypeName;
		}
		private void WhenAccessChanged(IItemCommonProperties TheItem)
		{
			UIAccessMode.AccessMode = _DisplayedItem.Access;
			// The selector also shows whether the symbol has local access, taken from
			// AsLocalAccess.
			UIAccessMode.LocalAccessIndicator = _DisplayedItem.AsLocalAccess;
		}
		private void WhenBitsDefinitionChanged(IItemCommonProperties TheItem)
		{
			UIStringLengthOrBitsDefinition.BitsDefinition=_DisplayedItem.BitsDefinition;
		}
		private void WhenStringLengthChanged(IItemCommonProperties TheItem)
		{
			UIStringLengthOrBitsDefinition.StringLength=_DisplayedItem.StringLength;
		}
		private void WhenUnitChanged(IItemCommonProperties TheItem)
		{
			UIUnit.AssociatedUnit = _DisplayedItem.Unit;
			// The unit control is told to redraw after its unit is replaced.
			UIUnit.UpdateDisplay();
		}

		private void WhenSynchronousChanged(IItemCommonProperties TheItem)
		{
			UISynchronous.Synchronous = _DisplayedItem.Synchronous;
		}
		private void WhenSupportsSynchronousChanged(IItemCommonProperties TheItem)
		{
			// The selector and its label are shown or hidden together, depending on whether the
			// symbol supports the synchronous property.
			UISynchronous.Visible = _DisplayedItem.SupportsSynchronousProperty;
			UISynchronousLabel.Visible = _DisplayedItem.SupportsSynchronousProperty;
		}
		private void WhenRangeDefinitionChanged(IItemCommonProperties TheItem)
		{
			// This is the only change handler that checks for a missing symbol before using it.
			if(_DisplayedItem==null)
			{
				return;				
			}
				
			UIRange.Ranges = _DisplayedItem.RangeDefinition;
			UIRange.UpdateDisplay();
		}

        private void WhenValueModificationRateChanged(IItemCommonProperties TheItem)
		{
            // The editor was given the symbol's ValueModificationRate in InitializeUI; this only
            // asks it to refresh.
            UIValueModificationRateEditor.UpdateValue();
		}

		/// <summary>
		/// The button is visible only when the extension carries the RemoteControl flag, so the
		/// extension is cast to IRemoteControlExtension. After GoToSourceDefinition, a Failed
		/// result shows LastActionErrorMessage. IssueSent sets the button meaning to Altert. Every
		/// other result, Failed included, sets it back to Action.
		/// </summary>
		private void UIExtension_Click(object sender, EventArgs e)
		{
			var ItemExt = _DisplayedItem.ItemExtension as IRemoteControlExtension;

			var Resul = ItemExt.GoToSourceDefinition();

			if (Resul == RemoteControlExtensionActionResult.Failed)
			{
				MessageBox.Show(ItemExt.LastActionErrorMessage);
			}

			if (Resul == RemoteControlExtensionActionResult.IssueSent)
			{
				UIExtension.ButtonMeaning = SEMeans.Altert;
			}
			else
			{
				UIExtension.ButtonMeaning = SEMeans.Action;
			}

		}
       #endregion


        #region Constructor/Destructor
        /// <summary>
        /// DetachEvents runs whether or not disposing is true, as long as a symbol is still set.
        /// _DisplayedItem is cleared only after base.Dispose, so later attach or detach calls do
        /// nothing.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			if (_DisplayedItem != null)
			{
				DetachEvents();
			}

			base.Dispose( disposing );

			_DisplayedItem = null;
		}
		#endregion

		#region designer generated
		/// <summary>
		/// Controls added last to this.Controls dock first. UICommonInfoPanel therefore sits at the
		/// top, followed by splitter2, panel4 and panel2, and panel3 fills the rest with the range
		/// list.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.UIItemName = new System.Windows.Forms.Label();
			this.UIName = new JaldeMex.SETextBox();
			this.seLabel2 = new JaldeMex.SELabel();
			this.seLabel4 = new JaldeMex.SELabel();
			this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
			this.UISynchronousLabel = new JaldeMex.SELabel();
			this.seLabel6 = new JaldeMex.SELabel();
			this.seLabel7 = new JaldeMex.SELabel();
			this.seLabelUnit = new JaldeMex.SELabel();
			this.seLabel9 = new JaldeMex.SELabel();
			this.UIInternalType = new JaldeMex.SETextBox();
			this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
			this.UIStringLengthLabel = new JaldeMex.SELabel();
			this.UIID = new JaldeMex.SETextBox();
			this.UICommonInfoPanel = new System.Windows.Forms.Panel();
			this.UIExtension = new JaldeMex.SEButton();
			this.seLabel5 = new JaldeMex.SELabel();
			this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
			this.seLabel8 = new JaldeMex.SELabel();
			this.UISignature = new JaldeMex.SETextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.seLabel10 = new JaldeMex.SELabel();
			this.UIValueModificationRateEditor = new SymbolsDisplay.SpecificControls.ValueModificationRateEditor();
			this.UISynchronous = new SynchronousSelector();
			this.UIUnit = new SymbolsDisplay.SpecificControls.UnitDisplay();
			this.UIAddress = new SymbolsDisplay.SpecificControls.AddressSelector();
			this.UIAccessMode = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
			this.panel3 = new System.Windows.Forms.Panel();
			this.seLabel3 = new JaldeMex.SELabel();
			this.UIRange = new SymbolsDisplay.SpecificControls.RangeListView();
			this.panel4 = new System.Windows.Forms.Panel();
			this.UIDataTypeName = new DataTypeComboBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.UINameToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.UIDataStateExtensionDisplay = new DataStateExtensionDisplay();
			this.UICommonInfoPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// UIItemName
			// 
			this.UIItemName.AutoSize = true;
			this.UIItemName.Location = new System.Drawing.Point(0, 0);
			this.UIItemName.Name = "UIItemName";
			this.UIItemName.Size = new System.Drawing.Size(41, 13);
			this.UIItemName.TabIndex = 0;
			this.UIItemName.Text = "Symbol";
			this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = Color.FromArgb(0,0,0);
			// 
			// UIName
			// 
			this.UIName.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.UIName.BorderStyle = BorderStyle.FixedSingle;
			this.UIName.Location = new System.Drawing.Point(103, 53);
			this.UIName.Name = "UIName";
			this.UIName.ReadOnly=true;
			this.UIName.Size = new System.Drawing.Size(466, 20);
            this.UIName.TabIndex = 1;
			// 
			// seLabel2
			// 
			this.seLabel2.AutoSize = true;
			this.seLabel2.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel2.Location = new System.Drawing.Point(19, 55);
			this.seLabel2.Name = "seLabel2";
			this.seLabel2.Size = new System.Drawing.Size(78, 13);
			this.seLabel2.TabIndex = 2;
			this.seLabel2.Text = "Symbol Name :";
			this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//  
			// seLabel4 
			//  
			this.seLabel4.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel4.Location = new System.Drawing.Point(12, 79);
			this.seLabel4.Name = "seLabel4"; 
			this.seLabel4.Size = new System.Drawing.Size(85, 17); 
			this.seLabel4.TabIndex = 13; 
			this.seLabel4.Text = "Comment :"; 
			this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight; 
			// 
			// UIComment 
			// 
			this.UIComment.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIComment.Location = new System.Drawing.Point(103, 79);
			this.UIComment.Name = "UIComment";
			this.UIComment.Size = new System.Drawing.Size(466, 61);
			this.UIComment.TabIndex = 12;
			// 
			// UISynchronousLabel
			// 
			this.UISynchronousLabel.ForeColor = Color.FromArgb(0, 0, 0);
			this.UISynchronousLabel.Location = new System.Drawing.Point(237, 7);
			this.UISynchronousLabel.Name = "UISynchronousLabel";
			this.UISynchronousLabel.Size = new System.Drawing.Size(78, 19);
			this.UISynchronousLabel.TabIndex = 15;
			this.UISynchronousLabel.Text = "Synchronous :";
			this.UISynchronousLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel6
			// 
			this.seLabel6.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel6.Location = new System.Drawing.Point(19, 32);
			this.seLabel6.Name = "seLabel6";
			this.seLabel6.Size = new System.Drawing.Size(78, 25);
			this.seLabel6.TabIndex = 17;
			this.seLabel6.Text = "Type :";
			this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel7
			// 
			this.seLabel7.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel7.Location = new System.Drawing.Point(19, 7);
			this.seLabel7.Name = "seLabel7";
			this.seLabel7.Size = new System.Drawing.Size(78, 20);
			this.seLabel7.TabIndex = 19;
			this.seLabel7.Text = "Access :";
			this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabelUnit
			// 
			this.seLabelUnit.ForeColor = Color.FromArgb(0,0,0);
			this.seLabelUnit.Location = new System.Drawing.Point(19, 59);
			this.seLabelUnit.Name = "seLabelUnit";
			this.seLabelUnit.Size = new System.Drawing.Size(78, 14);
			this.seLabelUnit.TabIndex = 21;
			this.seLabelUnit.Text = "Unit :";
			this.seLabelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// seLabel9
			// 
			this.seLabel9.ForeColor = Color.FromArgb(0,0,0);
			this.seLabel9.Location = new System.Drawing.Point(6, 32);
			this.seLabel9.Name = "seLabel9";
			this.seLabel9.Size = new System.Drawing.Size(88, 20);
			this.seLabel9.TabIndex = 23;
			this.seLabel9.Text = "Address :";
			this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIInternalType
			// 
			this.UIInternalType.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.UIInternalType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.UIInternalType.Location = new System.Drawing.Point(429, 32);
			this.UIInternalType.Name = "UIInternalType";
			this.UIInternalType.ReadOnly=true;
			this.UIInternalType.Size = new System.Drawing.Size(140, 13);
			this.UIInternalType.TabIndex = 25;
			// 
			// UIStringLengthOrBitsDefinition
			// 
			this.UIStringLengthOrBitsDefinition.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(103, 63);
			this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
			this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(320, 20);
			this.UIStringLengthOrBitsDefinition.TabIndex = 28;
			// 
			// UIStringLengthLabel
			// 
			this.UIStringLengthLabel.ForeColor =Color.FromArgb(0,0,0);
			this.UIStringLengthLabel.Location = new System.Drawing.Point(5, 65);
			this.UIStringLengthLabel.Name = "UIStringLengthLabel";
			this.UIStringLengthLabel.Size = new System.Drawing.Size(95, 18);
			this.UIStringLengthLabel.TabIndex = 29;
			this.UIStringLengthLabel.Text = "String Length :";
			this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIID
			// 
			this.UIID.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIID.Location = new System.Drawing.Point(103, 27);
			this.UIID.Name = "UIID";
			this.UIID.Size = new System.Drawing.Size(466, 20);
			this.UIID.TabIndex = 31;
			// 
			// UICommonInfoPanel
			// 
			this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
			this.UICommonInfoPanel.Controls.Add(this.UIExtension);
			this.UICommonInfoPanel.Controls.Add(this.seLabel5);
			this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
			this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
			this.UICommonInfoPanel.Controls.Add(this.seLabel4);
			this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(575, 146);
			this.UICommonInfoPanel.TabIndex = 32;
			// 
			// UIExtension
			// 
			this.UIExtension.BackColor =Color.FromArgb(79, 166, 0);
			this.UIExtension.ButtonMeaning = SEMeans.Action;
			this.UIExtension.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIExtension.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UIExtension.ForeColor = System.Drawing.Color.FromArgb(255,255,255);
			this.UIExtension.Location = new System.Drawing.Point(103, 0);
			this.UIExtension.Margin = new System.Windows.Forms.Padding(0);
			this.UIExtension.Name = "UIExtension";
			this.UIExtension.Size = new System.Drawing.Size(117, 20);
			this.UIExtension.TabIndex = 37;
			this.UIExtension.Text = "Display in Source";
			this.UIExtension.UseVisualStyleBackColor = false;
            this.UIExtension.Click += new System.EventHandler(this.UIExtension_Click);
			// 
			// seLabel5
			// 
			this.seLabel5.AutoSize = true;
			this.seLabel5.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel5.Location = new System.Drawing.Point(73, 29);
			this.seLabel5.Name = "seLabel5";
			this.seLabel5.Size = new System.Drawing.Size(24, 13);
			this.seLabel5.TabIndex = 39;
			this.seLabel5.Text = "ID :";
			this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIOrigin
			// 
			this.UIOrigin.Location = new System.Drawing.Point(449, 0);
			this.UIOrigin.Name = "UIOrigin";
			this.UIOrigin.Size = new System.Drawing.Size(120, 24);
			this.UIOrigin.TabIndex = 32;
			// 
			// seLabel8
			// 
			this.seLabel8.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel8.Location = new System.Drawing.Point(19, 6);
			this.seLabel8.Name = "seLabel8";
			this.seLabel8.Size = new System.Drawing.Size(78, 20);
			this.seLabel8.TabIndex = 38;
			this.seLabel8.Text = "Signature :";
			this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UISignature
			// 
			this.UISignature.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UISignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UISignature.Location = new System.Drawing.Point(103, 6);
			this.UISignature.Name = "UISignature";
			this.UISignature.ReadOnly=true;
			this.UISignature.Size = new System.Drawing.Size(466, 20);
			this.UISignature.TabIndex = 37;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.seLabel10);
			this.panel2.Controls.Add(this.UIValueModificationRateEditor);
			this.panel2.Controls.Add(this.UISynchronous);
			this.panel2.Controls.Add(this.UISynchronousLabel);
			this.panel2.Controls.Add(this.UIUnit);
			this.panel2.Controls.Add(this.seLabel7);
			this.panel2.Controls.Add(this.UIAddress);
			this.panel2.Controls.Add(this.UIAccessMode);
			this.panel2.Controls.Add(this.seLabelUnit);
			this.panel2.Controls.Add(this.seLabel9);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 244);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(575, 87);
			this.panel2.TabIndex = 36;
			// 
			// seLabel10
			// 
			this.seLabel10.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel10.Location = new System.Drawing.Point(426, 7);
			this.seLabel10.Name = "seLabel10";
			this.seLabel10.Size = new System.Drawing.Size(48, 19);
			this.seLabel10.TabIndex = 35;
			this.seLabel10.Text = "Rate :";
			this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIValueModificationRateEditor
			// 
			this.UIValueModificationRateEditor.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIValueModificationRateEditor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIValueModificationRateEditor.Enabled = false;
			this.UIValueModificationRateEditor.Location = new System.Drawing.Point(480, 7);
			this.UIValueModificationRateEditor.Name = "UIValueModificationRateEditor";
			this.UIValueModificationRateEditor.Size = new System.Drawing.Size(89, 20);
			this.UIValueModificationRateEditor.TabIndex = 30;
			// 
			// UISynchronous
			// 
			this.UISynchronous.Location = new System.Drawing.Point(321, 6);
			this.UISynchronous.Name = "UISynchronous";
			this.UISynchronous.Size = new System.Drawing.Size(102, 21);
			this.UISynchronous.Synchronous=false;
			this.UISynchronous.TabIndex = 30;
			this.UISynchronous.Text = "No";
			// 
			// UIUnit
			// 
			this.UIUnit.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIUnit.Location = new System.Drawing.Point(103, 58);
			this.UIUnit.Name = "UIUnit";
			this.UIUnit.Size = new System.Drawing.Size(466, 22);
			this.UIUnit.TabIndex = 34;
			// 
			// UIAddress
			// 
			this.UIAddress.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIAddress.Location = new System.Drawing.Point(100, 32);
			this.UIAddress.Name = "UIAddress";
			this.UIAddress.Size = new System.Drawing.Size(469, 20);
			this.UIAddress.TabIndex = 33;
			// 
			// UIAccessMode
			// 
			this.UIAccessMode.Location = new System.Drawing.Point(103, 6);
			this.UIAccessMode.Name = "UIAccessMode";
			this.UIAccessMode.ReadOnly=true;
			this.UIAccessMode.Size = new System.Drawing.Size(128, 20);
			this.UIAccessMode.TabIndex = 20;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.seLabel3);
			this.panel3.Controls.Add(this.UIRange);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 331);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(575, 125);
			this.panel3.TabIndex = 37;
			// 
			// seLabel3
			// 
			this.seLabel3.ForeColor = Color.FromArgb(0, 0, 0);
			this.seLabel3.Location = new System.Drawing.Point(19, 3);
			this.seLabel3.Name = "seLabel3";
			this.seLabel3.Size = new System.Drawing.Size(78, 24);
			this.seLabel3.TabIndex = 36;
			this.seLabel3.Text = "Range : ";
			this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UIRange
			// 
			this.UIRange.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.UIRange.Location = new System.Drawing.Point(103, 3);
			this.UIRange.Name = "UIRange";
			this.UIRange.Size = new System.Drawing.Size(466, 119);
			this.UIRange.TabIndex = 35;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.UIDataTypeName);
			this.panel4.Controls.Add(this.seLabel8);
			this.panel4.Controls.Add(this.UIInternalType);
			this.panel4.Controls.Add(this.UISignature);
			this.panel4.Controls.Add(this.seLabel6);
			this.panel4.Controls.Add(this.UIStringLengthOrBitsDefinition);
			this.panel4.Controls.Add(this.UIStringLengthLabel);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 149);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(575, 95);
			this.panel4.TabIndex = 39;
			// 
			// UIDataTypeName
			// 
			this.UIDataTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIDataTypeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIDataTypeName.Cursor = System.Windows.Forms.Cursors.Hand;
			this.UIDataTypeName.Location = new System.Drawing.Point(103, 32);
			this.UIDataTypeName.Name = "UIDataTypeName";
			this.UIDataTypeName.Size = new System.Drawing.Size(320, 25);
			this.UIDataTypeName.TabIndex = 26;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 146);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(575, 3);
			this.splitter2.TabIndex = 40;
			this.splitter2.TabStop = false;
            // 
            // UIDataStateExtensionDisplay
            // 
            this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
            this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
            this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
            this.UIDataStateExtensionDisplay.TabIndex = 40;
			// 
			// SymbolInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSize = true;
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.UICommonInfoPanel);
			this.Name = "SymbolInfo";
			this.Size = new System.Drawing.Size(575, 456);
			this.UICommonInfoPanel.ResumeLayout(false);
			this.UICommonInfoPanel.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void CompleteDisplay()
		{
			// InitializeComponent already resumed these layouts; this repeat runs once per control.
			if (_DisplayCompleted==false)
			{
				_DisplayCompleted=true;
				UICommonInfoPanel.ResumeLayout(false);
				UICommonInfoPanel.PerformLayout();
				panel2.ResumeLayout(false);
				panel3.ResumeLayout(false);
				panel4.ResumeLayout(false);
				panel4.PerformLayout();
				this.ResumeLayout(false);
			}
		}
	}
}
