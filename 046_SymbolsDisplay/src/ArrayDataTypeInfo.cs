/*
 * Shows one ArrayDataType in a WinForms panel and keeps the two in step in both directions. Edits
 * in the controls are written straight into the item through the handlers wired in AttachToUI.
 * Change events from the item, subscribed in AttachEvents, are routed to the When* methods, which
 * re-read the item and refresh the controls. Replacing the item, whether through the DataType
 * setter or a replacement event, must run DetachEvents, then InitializeUI, AttachEvents and
 * UpdateDisplay in that order. BuildArrayUserVisibleType composes the array's user-visible name
 * from its dimensions and element type and writes it back into the item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;
using SymbolsDisplay;
using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
	public class ArrayDataTypeInfo : BaseInfo
	{
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// The single item every handler reads and writes. It becomes null when a replacement is
		/// not an ArrayDataType, and again after Dispose.
		/// </summary>
		private ArrayDataType _DisplayedItem = null;
		
		//CommonControls
		private System.Windows.Forms.Label UIItemName;
		private JaldeMex.SELabel seLabel2;
		private JaldeMex.SELabel seLabel3;
		private JaldeMex.SELabel seLabel4;
		private JaldeMex.SELabel seLabel5;
		private JaldeMex.SELabel seLabel6;
		private JaldeMex.SELabel seLabel7;
		private JaldeMex.SELabel seLabel8;
		private JaldeMex.SELabel seLabel9;
		private JaldeMex.SELabel seLabel10;
		private JaldeMex.SELabel seLabel11;
		private JaldeMex.SELabel UIStringLengthLabel;
		private System.Windows.Forms.Panel UICommonInfoPanel;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Splitter splitter1;
        private SynchronousSelector UISynchronous;
		private SymbolsDisplay.SpecificControls.AccessModeSelector UIAccess;
		private JaldeMex.SETextBox UIID;
		private JaldeMex.SETextBox UIName;
		private SymbolsDisplay.SpecificControls.CommentEditor UIComment;
		private JaldeMex.SETextBox UISignature;
		private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;

		//ArrayInfo
		private	DataTypeComboBox UIDimensionDataTypeName;
		private JaldeMex.SETextBox UIInternalType;
		private BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
		private JaldeMex.SETextBox UIUserVisibleType;
        private BlockModeSelector UIBlockMode;
		private JaldeMex.SETextBox UIExternDataSize;
		private JaldeMex.SEListBox UIDimensionList;
		private JaldeMex.SEButton UIFlatViewButton;
		private JaldeMex.SELabel seLabel12;
        private DataStateExtensionDisplay UIDataStateExtensionDisplay;
		
		public ArrayDataTypeInfo(ArrayDataType TheDataType, String WithTargetInfoDisplayLanguage):
		base(WithTargetInfoDisplayLanguage)
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();
            
            // The constructor only stores the item; filling and subscribing the controls is left
            // to the InitializeUI, AttachEvents and UpdateDisplay overrides.
            _DisplayedItem = TheDataType;

			// Set after InitializeComponent so it overrides the black foreground the designer
			// gives this label.
			UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
		}


        public DataTypeBase DataType
		{
			get
			{
				return _DisplayedItem;
			}
			set
			{
              
                // Unsubscribes from the old item first, so its events no longer call into this
                // control once the field points at the new one.
                DetachEvents();
                
				// A value that is not an ArrayDataType becomes null through the as cast.
				_DisplayedItem = value as ArrayDataType;

				// Read-only flags and bound objects must be set before the first refresh, and
				// events must be attached before UpdateDisplay so no change in between is missed.
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}
		}

		protected override void LocalizeUI()
		{
            // Hands the language from the base class to the comment editor, so it starts in that
            // language.
            UIComment.InitialLanguage = TargetInfoDisplayLanguage;
		}

		protected override void UpdateDisplay()
		{
			// Each refresh handler ignores its argument and reads from _DisplayedItem, so null is
			// passed throughout.
			WhenIDChanged(null);
			WhenNameChanged(null);
			WhenCommentChanged(null);
			WhenSignatureChanged(null);
			WhenOriginChanged(null);
			WhenSynchronousChanged(null);
			WhenAccessChanged(null);
            WhenOnExternDataSizeChanged(null);
            WhenBlockModeChanged(null);
            WhenBitsDefinitionChanged(null);
            WhenStringLengthChanged(null);
            // WhenTypeNameChanged runs before WhenUserVisibleTypeNameChanged, so the text box then
            // shows the name BuildArrayUserVisibleType has just composed.
            WhenTypeNameChanged(null);
			WhenUserVisibleTypeNameChanged(null);
			WhenNumberOfDimensionsChanged(null);
		}
		
		protected override void InitializeUI()
		{
			// One flag, taken from the item's link, drives every editable control; some controls
			// take it through ReadOnly and others through Enabled.
			bool AccessToGrantedBecauseSymbolIsNotReadOnly = ! _DisplayedItem.AttachedToLink.ReadOnly;
				

			// The ID stays read-only whatever the link allows.
			UIID.ReadOnly = true;

			UIName.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;		


			UIComment.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;
			UIComment.Comment = _DisplayedItem.Comment;

			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;
				  

			UISynchronous.Enabled = AccessToGrantedBecauseSymbolIsNotReadOnly;
				

			UISignature.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;
			UIAccess.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;
				
				
			UIExternDataSize.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;


			UIBlockMode.Enabled = AccessToGrantedBecauseSymbolIsNotReadOnly;


			//
            // Array specific
            //
            this.UIUserVisibleType.Enabled = AccessToGrantedBecauseSymbolIsNotReadOnly;
            

            // The type combo box gets the item's link, so it can look up the types that can be
            // chosen for the elements.
            UIDimensionDataTypeName.Link = _DisplayedItem.AttachedToLink;
            UIDimensionDataTypeName.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;


			UIStringLengthOrBitsDefinition.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;

            UIDataStateExtensionDisplay.ReadOnly = !AccessToGrantedBecauseSymbolIsNotReadOnly;
            UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;
		}
	   
		protected override void AttachEvents()
		{
			

			if(_DisplayedItem != null)
			{

				// Each subscription below has an exact counterpart in DetachEvents; adding an
				// event here without removing it there leaves the old item calling this control.
				_DisplayedItem.OnNameChanged += new ItemCommonPropertiesEventHandler(WhenNameChanged);

				_DisplayedItem.OnCommentChanged += new ItemCommonPropertiesEventHandler(WhenCommentChanged);

				_DisplayedItem.OnSignatureChanged += new ItemCommonPropertiesEventHandler(WhenSignatureChanged);

				_DisplayedItem.OnOriginChanged += new ItemCommonPropertiesEventHandler(WhenOriginChanged);

				_DisplayedItem.OnSynchronousChanged += new DataTypeEventHandler(WhenSynchronousChanged);

				// Both a change of attached complex type and a change of basic kind are routed to
				// the same refresh.
				_DisplayedItem.OnAttachedTypeChanged += new DataTypeEventHandler(WhenTypeNameChanged);

				_DisplayedItem.OnDataTypeKindChanged += new DataTypeEventHandler(WhenTypeNameChanged);

				_DisplayedItem.OnUserVisibleTypeNameChanged += new DataTypeEventHandler(WhenUserVisibleTypeNameChanged);

				_DisplayedItem.OnElementUserVisibleTypeNameChanged += new DataTypeEventHandler(WhenElementUserVisibleTypeNameChanged);

				_DisplayedItem.OnAccessModeChanged += new DataTypeEventHandler(WhenAccessChanged);

				_DisplayedItem.OnDataTypeReplaced +=new DataTypeReplacedEventHandler(WhenDataTypeReplaced);

				_DisplayedItem.OnExternDataSizeChanged += new DataTypeEventHandler(WhenOnExternDataSizeChanged);


                _DisplayedItem.OnBitsDefinitionChanged += new DataTypeEventHandler(WhenBitsDefinitionChanged);
                _DisplayedItem.OnStringLengthChanged += new DataTypeEventHandler(WhenStringLengthChanged);

                _DisplayedItem.OnNumberOfDimensionsChanged += new DataTypeEventHandler(WhenNumberOfDimensionsChanged);

                _DisplayedItem.OnBlockModeChanged += new DataTypeEventHandler(WhenBlockModeChanged);
			}
			
		}
	
		protected override void DetachEvents()
		{
			if(_DisplayedItem != null)
			{
				// Removal with a new delegate works because delegates compare equal when they have
				// the same target and method.
				_DisplayedItem.OnNameChanged -= new ItemCommonPropertiesEventHandler(WhenNameChanged);

				_DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler(WhenCommentChanged);

				_DisplayedItem.OnSignatureChanged -= new ItemCommonPropertiesEventHandler(WhenSignatureChanged);

				_DisplayedItem.OnOriginChanged -= new ItemCommonPropertiesEventHandler(WhenOriginChanged);

				_DisplayedItem.OnSynchronousChanged -= new DataTypeEventHandler(WhenSynchronousChanged);

				_DisplayedItem.OnAttachedTypeChanged -= new DataTypeEventHandler(WhenTypeNameChanged);

				_DisplayedItem.OnDataTypeKindChanged -= new DataTypeEventHandler(WhenTypeNameChanged);

				_DisplayedItem.OnUserVisibleTypeNameChanged -= new DataTypeEventHandler(WhenUserVisibleTypeNameChanged);

				_DisplayedItem.OnElementUserVisibleTypeNameChanged -= new DataTypeEventHandler(WhenElementUserVisibleTypeNameChanged);

				_DisplayedItem.OnAccessModeChanged -= new DataTypeEventHandler(WhenAccessChanged);

				_DisplayedItem.OnDataTypeReplaced -=new DataTypeReplacedEventHandler(WhenDataTypeReplaced);

				_DisplayedItem.OnExternDataSizeChanged -= new DataTypeEventHandler(WhenOnExternDataSizeChanged);

                _DisplayedItem.OnBitsDefinitionChanged -= new DataTypeEventHandler(WhenBitsDefinitionChanged);
                _DisplayedItem.OnStringLengthChanged -= new DataTypeEventHandler(WhenStringLengthChanged);

                _DisplayedItem.OnNumberOfDimensionsChanged -= new DataTypeEventHandler(WhenNumberOfDimensionsChanged);

                _DisplayedItem.OnBlockModeChanged -= new DataTypeEventHandler(WhenBlockModeChanged);

				// Clearing these makes the editors drop the old item's comment, bits definition
				// and extension objects before a new item is bound.
				UIComment.Comment =null;
               
				
                UIStringLengthOrBitsDefinition.BitsDefinition = null;

                UIDataStateExtensionDisplay.DataStateExtension = null;
			}

		}

		protected override void AttachToUI()
		{
			// Only control-to-item edits are wired here; the refresh in the opposite direction
			// comes from the item events in AttachEvents.
			UIName.OnValueChanged += new EventHandler(UIName_OnValueChanged);
			UIName.OnEditCancelled += new EventHandler(UIName_OnEditCancelled);
			UISynchronous.OnSynchronousChanged += new EventHandler(UISynchronous_OnSynchronousChanged);
			UIAccess.OnAccessModeChanged += new EventHandler(UIAccess_OnAccessModeChanged);
			UISignature.OnValueChanged += new EventHandler(UISignature_OnValueChanged);
			UISignature.OnEditCancelled += new EventHandler(UISignature_OnEditCancelled);
			UIOrigin.OnOriginModified += new EventHandler(UIOrigin_OnOriginModified);
			UIExternDataSize.OnValueChanged += new EventHandler(UIExternDataSize_OnValueChanged);
			UIExternDataSize.OnEditCancelled += new EventHandler(UIExternDataSize_OnEditCancelled);
            UIBlockMode.OnBlockModeChanged += new EventHandler(UIBlockMode_OnBlockModeChanged);

            UIUserVisibleType.OnValueChanged += new EventHandler(this.UIUserVisibleType_OnValueChanged);
			UIUserVisibleType.OnEditCancelled += new EventHandler(UIUserVisibleType_OnEditCancelled);
            UIDimensionDataTypeName.OnSelectionChanged += new EventHandler(this.UIDataTypeNameSelectionChanged);
            UIDimensionDataTypeName.OnCrossLinkDisplayRequested += new EventHandler(this.DataTypeNameCrossLinkDisplayRequested);
			UIStringLengthOrBitsDefinition.OnStringLengthChanged += new EventHandler(this.UIStringLengthOrBitsDefinition_StringLengthChanged);
		}

		
		private void UIFlatViewButton_Click(object sender, System.EventArgs e)
		{
			// Opens a modal dialog on the current item and returns only once it closes.
			FlatListOfSubItems FlatListDialog = new FlatListOfSubItems();

			FlatListDialog.TheDataType = this._DisplayedItem;
			FlatListDialog.ShowDialog(this);
		}


		
		private void UIName_OnValueChanged(object sender, EventArgs e)
		{
			// A name that fails the IEC check is refused with a message, and the box is reset to
			// the item's stored name.
			if(Utilities.IsItemNameIECCompatible(UIName.Text))
			{
				_DisplayedItem.Name=UIName.Text;
			}
			else
			{
				MessageBox.Show(this.TopLevelControl,"Name is not IEC61131 compliant !", "Error",MessageBoxButtons.OK);
				UIName.Text = _DisplayedItem.Name;
			}
		}

		private void UIName_OnEditCancelled(object sender, EventArgs e)
		{
			// A cancelled edit is undone by re-reading the item's current name into the box.
			WhenNameChanged(null);
		}

		private void UISynchronous_OnSynchronousChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Synchronous = UISynchronous.Synchronous;
		}

        private void UIBlockMode_OnBlockModeChanged(object sender, EventArgs e)
        {
            _DisplayedItem.IsBlockMode = UIBlockMode.BlockMode;
        }

		private void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Access = UIAccess.AccessMode;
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

		private void UIExternDataSize_OnValueChanged(object sender, EventArgs e)
		{
			// Example: "16" stores 16 and "0" stores 0, "-4" parses but is refused as negative,
			// and "abc" fails TryParse; in both refused cases the item is left unchanged.
			Int32 NewExternalDataSize = 0;
			if(Int32.TryParse(UIExternDataSize.Text,out NewExternalDataSize))
			{
				if(NewExternalDataSize < 0)
				{
					MessageBox.Show("External Data Size must be a Positive");
				}
				else
				{					
					_DisplayedItem.ExternDataSize = NewExternalDataSize;
				}
			}
			else
			{
				MessageBox.Show("External Data Size must be a Int");
			}
		}

		private void UIExternDataSize_OnEditCancelled(object sender, EventArgs e)
		{
			WhenOnExternDataSizeChanged(null);
		}
		

		private void UIUserVisibleType_OnValueChanged(object sender, EventArgs e)
		{
			this._DisplayedItem.Name = UIUserVisibleType.Text;
		}

		private void UIUserVisibleType_OnEditCancelled(object sender, EventArgs e)
		{
			WhenUserVisibleTypeNameChanged(null);
		}

		private void DataTypeNameCrossLinkDisplayRequested(object sender, EventArgs e)
		{
			// The item's attached type keeps its tree node in ReferenceTag; selecting that node
			// moves the tree view to the element type.
			TreeNode ElementNode = this._DisplayedItem.AttachedType.ReferenceTag as TreeNode;
            ElementNode.TreeView.SelectedNode = ElementNode;
		}

        private void UIDataTypeNameSelectionChanged(object sender,EventArgs e)
		{
			// Kind values above 22 are stored as an attached complex type taken from the combo
			// box; all others set the item's basic DataTypeKind.
			if ((int) this.UIDimensionDataTypeName.Kind > 22)
			{
				this._DisplayedItem.AttachedType = this.UIDimensionDataTypeName.ComplexDataType;
			}
			else
			{
				this._DisplayedItem.DataTypeKind = this.UIDimensionDataTypeName.Kind;
			}
		}
        private void UIBlockMode_CheckedChanged(object sender, EventArgs e)
        {
			if (!_DisplayedItem.AttachedToLink.ReadOnly)
			{
				this._DisplayedItem.IsBlockMode = this.UIBlockMode.BlockMode;
			}
        }

		private void UIDimensionList_MouseDoubleClick(object sender, MouseEventArgs e)
		{
            // SelectedIndex is -1 when nothing is selected, so a double-click on empty space does
            // nothing.
            if (this.UIDimensionList.SelectedIndex != -1)
            {
                // The list holds the ArrayDimension objects themselves (see BuildDimensionList),
                // so the selected item casts straight back to one.
                ArrayDimension TheDimensions = this.UIDimensionList.SelectedItem as ArrayDimension;

                TreeNode ElementNode = TheDimensions.ReferenceTag as TreeNode;

                ElementNode.TreeView.SelectedNode = ElementNode;
			}
		}

		private void UIStringLengthOrBitsDefinition_StringLengthChanged(object sender, EventArgs e)
		{
			_DisplayedItem.StringLength = UIStringLengthOrBitsDefinition.StringLength;
		}

		 
		private void WhenIDChanged(IItemCommonProperties  TheItem)
		{
			UIID.Text =_DisplayedItem.ID;
       	}

		private void WhenNameChanged(IItemCommonProperties TheItem)
		{
			this.UIName.Text=_DisplayedItem.Name; 
		}

		private void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			UIComment.UpdateValue();
		}

		private void WhenSignatureChanged(IItemCommonProperties TheDataType)
		{
			// A null signature is shown as an empty box.
			if(_DisplayedItem.Signature != null)
			{
				UISignature.Text=_DisplayedItem.Signature.ToString();
			}
			else
			{
				UISignature.Text="";
			}
		}

		private void WhenOriginChanged(IItemCommonProperties TheDataType)
		{
			UIOrigin.Origin=_DisplayedItem.Origin;
		}

		private void WhenTypeNameChanged(DataTypeListItem TheItem)
		{
			// Guards the case where the replacement left no ArrayDataType to show.
			if(_DisplayedItem == null)
			{
				return;
			}

			// The internal type box shows the kind's enum name.
			this.UIInternalType.Text = this._DisplayedItem.DataTypeKind.ToString();
            this.UIDimensionDataTypeName.Kind = this._DisplayedItem.DataTypeKind;
            this.UIDimensionDataTypeName.ComplexDataType = this._DisplayedItem.AttachedType;
            // Refreshes the element's user-visible name in the combo box, which also rebuilds the
            // array name once.
            this.WhenElementUserVisibleTypeNameChanged(null);

            // The editor is told the element kind first, so its Visible and DisplayMode are
            // current when the label reads them next.
            UIStringLengthOrBitsDefinition.DataTypeKind = this._DisplayedItem.DataTypeKind;
            UIStringLengthLabel.Visible = UIStringLengthOrBitsDefinition.Visible;
            
            // The label text follows the editor's mode: "Length:" for string length, "Bits:" for
            // bits definition, and empty for any other mode.
            switch (UIStringLengthOrBitsDefinition.DisplayMode)
            {
                case BitDefinitionOrLengthEditor.DisplayModeType.StringLength:
                    UIStringLengthLabel.Text = "Length:";
                    break;

                case BitDefinitionOrLengthEditor.DisplayModeType.BitsDefinition:
                    UIStringLengthLabel.Text = "Bits:";
                    break;

                default:
                    UIStringLengthLabel.Text = "";
                    break;
            }
         
            // Rebuilt again here so the array name reflects the new kind even when the call above
            // is the only other rebuild.
            BuildArrayUserVisibleType();
        }

		private void WhenElementUserVisibleTypeNameChanged(DataTypeBase TheDataType)
		{
            // Pushes the element type's visible name into the combo box, then recomposes the array
            // name, which ends with that element name.
            this.UIDimensionDataTypeName.UserVisibleType = this._DisplayedItem.ElementUserVisibleTypeName;
			this.BuildArrayUserVisibleType();
		}

		private void WhenUserVisibleTypeNameChanged(DataTypeListItem TheItem)
		{
			UIUserVisibleType.Text=this._DisplayedItem.UserVisibleTypeName;
		}

		private void WhenSynchronousChanged(IItemCommonProperties TheItem)
		{
			UISynchronous.Synchronous = _DisplayedItem.Synchronous;
		}
    
		private void WhenOnExternDataSizeChanged(DataTypeBase TheDataType)
		{
			UIExternDataSize.Text = this._DisplayedItem.ExternDataSize.ToString();
		}

		private void WhenAccessChanged(DataTypeListItem TheItem)
		{
			UIAccess.AccessMode = this._DisplayedItem.Access;
		}

		private void WhenBitsDefinitionChanged(IItemCommonProperties TheItem)
		{
			UIStringLengthOrBitsDefinition.BitsDefinition = _DisplayedItem.BitsDefinition;
		}

		private void WhenStringLengthChanged (IItemCommonProperties TheItem)
		{
			UIStringLengthOrBitsDefinition.StringLength = _DisplayedItem.StringLength;
		}

		private void WhenSynchronousChanged(DataTypeListItem TheItem)
		{
			UISynchronous.Synchronous = _DisplayedItem.Synchronous;
		}
		
		private void WhenNumberOfDimensionsChanged(DataTypeListItem TheItem)
		{
			// A change in dimension count changes both the list and the bracketed ranges in the
			// array name, so both are rebuilt.
			BuildDimensionList();
			BuildArrayUserVisibleType();
		}
		
		private void WhenDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
		{
			// Layout is suspended while many controls change at once and resumed before the parent
			// panel is asked to switch views.
			this.SuspendLayout();
        
			// Detaches from the replaced item while the field still refers to it.
			DetachEvents();

			// When the replacement is not an ArrayDataType this becomes null, nothing is
			// subscribed here, and the host panel shows the new type in the view of its kind.
			_DisplayedItem= ByNewDataType as ArrayDataType;

			if(_DisplayedItem != null)
			{
				// Same three-step rebind as the DataType setter.
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}

			this.ResumeLayout();

			if(_DisplayedItem == null)
				(this.Parent as SymbolsDisplay.InfoPanel).InformationToView = ByNewDataType;
		}
		
		private void WhenBlockModeChanged(DataTypeListItem TheItem)
		{
			UIBlockMode.BlockMode=_DisplayedItem.IsBlockMode;
		}

		private void BuildDimensionList()
		{
			// Cleared first so repeated rebuilds never duplicate entries.
			UIDimensionList.Items.Clear();
			foreach(ArrayDimension CurrentDimension in _DisplayedItem.Dimensions)
			{
				UIDimensionList.Items.Add(CurrentDimension);
			}
		}

		private void BuildArrayUserVisibleType()
		{
			// Read-only items keep their stored user-visible name; the composed name is only
			// written back when the link can be edited.
			if (this._DisplayedItem.AttachedToLink.ReadOnly)
				return;
			string BuildUserVisibleTypeName = "Array [";
			// loopIndex counts dimensions from 1 so a comma is added after every range except the
			// last.
			int loopIndex=1;
			foreach(ArrayDimension CurrentDimension in this._DisplayedItem.Dimensions)
			{
				{
					// Example: dimensions 0..9 and 1..3 with element name INT give "Array
					// [0..9,1..3] of INT"; with no dimensions the result is "Array [] of INT".
					string DimensionString = CurrentDimension.StartIndex.ToString() + ".." + CurrentDimension.EndIndex.ToString();
					if(loopIndex < this._DisplayedItem.Dimensions.Count)
					{
						DimensionString += ",";
					}
					loopIndex ++;
					BuildUserVisibleTypeName+=DimensionString;
				}

			}
			BuildUserVisibleTypeName +="] of " + this._DisplayedItem.ElementUserVisibleTypeName;
			// Writes the composed name into the item itself, not only into the display.
			this._DisplayedItem.UserVisibleTypeName =BuildUserVisibleTypeName;
		}

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    this.components.Dispose();
                }
            }

            // Detaching happens whatever the disposing flag is, and before base.Dispose, because
            // DetachEvents also clears values on child controls.
            if (this._DisplayedItem != null)
            {
                this.DetachEvents();
            }
            base.Dispose(disposing);
            // Cleared last so the item is not referenced after disposal.
            this._DisplayedItem=null;
        }

        #region Designer Managed Initialization

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.seLabel4 = new JaldeMex.SELabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.UIDimensionDataTypeName = new DataTypeComboBox();
            this.UIInternalType = new JaldeMex.SETextBox();
            this.seLabel7 = new JaldeMex.SELabel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
            this.UIDimensionList = new JaldeMex.SEListBox();
            this.UIStringLengthLabel = new JaldeMex.SELabel();
            this.UIFlatViewButton = new JaldeMex.SEButton();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.UIBlockMode = new BlockModeSelector();
            this.seLabel10 = new JaldeMex.SELabel();
            this.UIExternDataSize = new JaldeMex.SETextBox();
            this.seLabel11 = new JaldeMex.SELabel();
            this.UISynchronous = new SynchronousSelector();
            this.seLabel5 = new JaldeMex.SELabel();
            this.UIAccess = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.seLabel6 = new JaldeMex.SELabel();
            this.UIID = new JaldeMex.SETextBox();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel12 = new JaldeMex.SELabel();
            this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
            this.UIItemName = new System.Windows.Forms.Label();
            this.UIName = new JaldeMex.SETextBox();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel9 = new JaldeMex.SELabel();
            this.UISignature = new JaldeMex.SETextBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UIUserVisibleType = new JaldeMex.SETextBox();
            this.UIDataStateExtensionDisplay = new DataStateExtensionDisplay();
            this.panel3.SuspendLayout();
            this.UICommonInfoPanel.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel4.Location = new System.Drawing.Point(19, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(78, 14);
            this.seLabel4.TabIndex = 20;
            this.seLabel4.Text = "Comment :";
            this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.UIDimensionDataTypeName);
            this.panel3.Controls.Add(this.UIInternalType);
            this.panel3.Controls.Add(this.seLabel7);
            this.panel3.Controls.Add(this.seLabel3);
            this.panel3.Controls.Add(this.UIStringLengthOrBitsDefinition);
            this.panel3.Controls.Add(this.UIDimensionList);
            this.panel3.Controls.Add(this.UIStringLengthLabel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 268);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(576, 191);
            this.panel3.TabIndex = 48;
            // 
            // UIDimensionDataTypeName
            // 
            this.UIDimensionDataTypeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIDimensionDataTypeName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIDimensionDataTypeName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UIDimensionDataTypeName.Location = new System.Drawing.Point(103, 6);
            this.UIDimensionDataTypeName.Name = "UIDimensionDataTypeName";
            this.UIDimensionDataTypeName.Size = new System.Drawing.Size(324, 25);
            this.UIDimensionDataTypeName.TabIndex = 26;
            // 
            // UIInternalType
            // 
            this.UIInternalType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UIInternalType.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.UIInternalType.Location = new System.Drawing.Point(433, 9);
            this.UIInternalType.Name = "UIInternalType";
            this.UIInternalType.ReadOnly = true;
            this.UIInternalType.Size = new System.Drawing.Size(140, 13);
            this.UIInternalType.TabIndex = 25;
            // 
            // seLabel7
            // 
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel7.Location = new System.Drawing.Point(3, 6);
            this.seLabel7.Name = "seLabel7";
            this.seLabel7.Size = new System.Drawing.Size(94, 25);
            this.seLabel7.TabIndex = 17;
            this.seLabel7.Text = "Dimension Type :";
            this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(22, 60);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(78, 18);
            this.seLabel3.TabIndex = 41;
            this.seLabel3.Text = "Dimensions: ";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthOrBitsDefinition
            // 
            this.UIStringLengthOrBitsDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(103, 37);
            this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
            this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(467, 20);
            this.UIStringLengthOrBitsDefinition.TabIndex = 28;
            // 
            // UIDimensionList
            // 
            this.UIDimensionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIDimensionList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIDimensionList.FormattingEnabled = true;
            this.UIDimensionList.Location = new System.Drawing.Point(103, 60);
            this.UIDimensionList.Name = "UIDimensionList";
            this.UIDimensionList.ReadOnly = false;
            this.UIDimensionList.Size = new System.Drawing.Size(467, 119);
            this.UIDimensionList.TabIndex = 0;
            this.UIDimensionList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.UIDimensionList_MouseDoubleClick);
            // 
            // UIStringLengthLabel
            // 
            this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIStringLengthLabel.Location = new System.Drawing.Point(3, 39);
            this.UIStringLengthLabel.Name = "UIStringLengthLabel";
            this.UIStringLengthLabel.Size = new System.Drawing.Size(95, 18);
            this.UIStringLengthLabel.TabIndex = 29;
            this.UIStringLengthLabel.Text = "String Length :";
            this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIFlatViewButton
            // 
            this.UIFlatViewButton.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIFlatViewButton.ButtonMeaning = (JaldeMex.SEMeans)1;
            this.UIFlatViewButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIFlatViewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UIFlatViewButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIFlatViewButton.Location = new System.Drawing.Point(103, 0);
            this.UIFlatViewButton.Margin = new System.Windows.Forms.Padding(0);
            this.UIFlatViewButton.Name = "UIFlatViewButton";
            this.UIFlatViewButton.Size = new System.Drawing.Size(70, 24);
            this.UIFlatViewButton.TabIndex = 43;
            this.UIFlatViewButton.Text = "Flat View";
            this.UIFlatViewButton.UseVisualStyleBackColor = false;
            this.UIFlatViewButton.Click += new System.EventHandler(this.UIFlatViewButton_Click);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 147);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(576, 3);
            this.splitter1.TabIndex = 47;
            this.splitter1.TabStop = false;
            // 
            // UIBlockMode
            // 
            this.UIBlockMode.BlockMode = false;
            this.UIBlockMode.Location = new System.Drawing.Point(371, 58);
            this.UIBlockMode.Name = "UIBlockMode";
            this.UIBlockMode.Size = new System.Drawing.Size(99, 21);
            this.UIBlockMode.TabIndex = 49;
            this.UIBlockMode.Text = "Not Continuus";
            // 
            // seLabel10
            // 
            this.seLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel10.Location = new System.Drawing.Point(287, 61);
            this.seLabel10.Name = "seLabel10";
            this.seLabel10.Size = new System.Drawing.Size(78, 14);
            this.seLabel10.TabIndex = 48;
            this.seLabel10.Text = "Block Mode :";
            this.seLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIExternDataSize
            // 
            this.UIExternDataSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIExternDataSize.Location = new System.Drawing.Point(370, 87);
            this.UIExternDataSize.Name = "UIExternDataSize";
            this.UIExternDataSize.Size = new System.Drawing.Size(100, 20);
            this.UIExternDataSize.TabIndex = 47;
            // 
            // seLabel11
            // 
            this.seLabel11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel11.Location = new System.Drawing.Point(262, 88);
            this.seLabel11.Name = "seLabel11";
            this.seLabel11.Size = new System.Drawing.Size(103, 14);
            this.seLabel11.TabIndex = 46;
            this.seLabel11.Text = "Extern Data Size:";
            this.seLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UISynchronous
            // 
            this.UISynchronous.Location = new System.Drawing.Point(103, 58);
            this.UISynchronous.Name = "UISynchronous";
            this.UISynchronous.Size = new System.Drawing.Size(121, 21);
            this.UISynchronous.Synchronous = false;
            this.UISynchronous.TabIndex = 39;
            this.UISynchronous.Text = "No";
            // 
            // seLabel5
            // 
            this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel5.Location = new System.Drawing.Point(19, 58);
            this.seLabel5.Name = "seLabel5";
            this.seLabel5.Size = new System.Drawing.Size(78, 21);
            this.seLabel5.TabIndex = 22;
            this.seLabel5.Text = "Synchronous :";
            this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIAccess
            // 
            this.UIAccess.Location = new System.Drawing.Point(103, 85);
            this.UIAccess.Name = "UIAccess";
            this.UIAccess.ReadOnly = true;
            this.UIAccess.Size = new System.Drawing.Size(131, 20);
            this.UIAccess.TabIndex = 40;
            // 
            // seLabel6
            // 
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel6.Location = new System.Drawing.Point(19, 85);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(78, 20);
            this.seLabel6.TabIndex = 24;
            this.seLabel6.Text = "Access:";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.ReadOnly = true;
            this.UIID.Size = new System.Drawing.Size(467, 20);
            this.UIID.TabIndex = 32;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
            this.UICommonInfoPanel.Controls.Add(this.seLabel12);
            this.UICommonInfoPanel.Controls.Add(this.UIFlatViewButton);
            this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(576, 147);
            this.UICommonInfoPanel.TabIndex = 45;
            // 
            // seLabel12
            // 
            this.seLabel12.AutoSize = true;
            this.seLabel12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel12.Location = new System.Drawing.Point(76, 29);
            this.seLabel12.Name = "seLabel12";
            this.seLabel12.Size = new System.Drawing.Size(21, 13);
            this.seLabel12.TabIndex = 46;
            this.seLabel12.Text = "ID:";
            this.seLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIOrigin
            // 
            this.UIOrigin.Location = new System.Drawing.Point(453, 0);
            this.UIOrigin.Name = "UIOrigin";
            this.UIOrigin.Size = new System.Drawing.Size(120, 24);
            this.UIOrigin.TabIndex = 34;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIItemName.Location = new System.Drawing.Point(3, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(31, 13);
            this.UIItemName.TabIndex = 14;
            this.UIItemName.Text = "Array";
            // 
            // UIName
            // 
            this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(103, 53);
            this.UIName.Name = "UIName";
            this.UIName.ReadOnly = true;
            this.UIName.Size = new System.Drawing.Size(467, 20);
            this.UIName.TabIndex = 15;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(56, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(41, 13);
            this.seLabel2.TabIndex = 16;
            this.seLabel2.Text = "Name :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIComment.Location = new System.Drawing.Point(103, 79);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(467, 62);
            this.UIComment.TabIndex = 19;
            // 
            // seLabel9
            // 
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel9.Location = new System.Drawing.Point(19, 6);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(78, 19);
            this.seLabel9.TabIndex = 45;
            this.seLabel9.Text = "Signature :";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UISignature
            // 
            this.UISignature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UISignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISignature.Location = new System.Drawing.Point(103, 6);
            this.UISignature.Name = "UISignature";
            this.UISignature.ReadOnly = true;
            this.UISignature.Size = new System.Drawing.Size(467, 20);
            this.UISignature.TabIndex = 44;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.UIBlockMode);
            this.panel4.Controls.Add(this.seLabel8);
            this.panel4.Controls.Add(this.seLabel10);
            this.panel4.Controls.Add(this.seLabel9);
            this.panel4.Controls.Add(this.UIExternDataSize);
            this.panel4.Controls.Add(this.UIUserVisibleType);
            this.panel4.Controls.Add(this.seLabel11);
            this.panel4.Controls.Add(this.UISignature);
            this.panel4.Controls.Add(this.UISynchronous);
            this.panel4.Controls.Add(this.seLabel5);
            this.panel4.Controls.Add(this.seLabel6);
            this.panel4.Controls.Add(this.UIAccess);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 150);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(576, 118);
            this.panel4.TabIndex = 49;
            // 
            // seLabel8
            // 
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel8.Location = new System.Drawing.Point(2, 32);
            this.seLabel8.Name = "seLabel8";
            this.seLabel8.Size = new System.Drawing.Size(95, 20);
            this.seLabel8.TabIndex = 17;
            this.seLabel8.Text = "User Visible Type :";
            this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIUserVisibleType
            // 
            this.UIUserVisibleType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIUserVisibleType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIUserVisibleType.Location = new System.Drawing.Point(103, 32);
            this.UIUserVisibleType.Name = "UIUserVisibleType";
            this.UIUserVisibleType.ReadOnly = true;
            this.UIUserVisibleType.Size = new System.Drawing.Size(467, 20);
            this.UIUserVisibleType.TabIndex = 16;
            // 
            // UIDataStateExtensionDisplay
            // 
            this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
            this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
            this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
            this.UIDataStateExtensionDisplay.TabIndex = 47;
            // 
            // ArrayDataTypeInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "ArrayDataTypeInfo";
            this.Size = new System.Drawing.Size(576, 459);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
  }
}
