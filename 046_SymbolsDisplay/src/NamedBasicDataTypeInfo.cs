/*
 * Shows one NamedBasicDataType in a WinForms user control and keeps the two in step in both
 * directions. Setting DataType unhooks the old item, fills the child controls from the new one,
 * and locks or unlocks them from the item's link. It then hooks the model's change events and
 * pulls every value once through UpdateDisplay. Model events go to the When... handlers, and each
 * copies one property back into its control. UI events wired in AttachToUI write edited values
 * into the item; Dispose unhooks from the item before dropping it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using JaldeMex.SymbolSharing;
using SymbolsDisplay.Properties;
using SymbolsDisplay.SpecificControls;

namespace SymbolsDisplay
{
    /// 
    /// Control used to display/edit the NamedBasicDataType properties
    /// Inherits from BaseInfo
    /// 
    public class NamedBasicDataTypeInfo: BaseInfo
    {
        /// <summary>
        /// Item currently shown; every When... and UI handler reads or writes through it, so it
        /// must be set before any of them runs. The constructor stores it without subscribing to
        /// its events; only the DataType setter attaches them.
        /// </summary>
        NamedBasicDataType _DisplayedItem = null;

        /// 
        /// Constructor used to create a NamedBasicDataTypeInfo Control
        /// 
        /// Named Basic Data Type to display on the Data Info Control
        /// Target Language to display information to
        public NamedBasicDataTypeInfo(NamedBasicDataType TheDataType, string WithTargetInfoDisplayLanguage)
            : base(WithTargetInfoDisplayLanguage)
        {
            // Designer controls must exist before the field and colour assignments below and
            // before any handler touches them.
            InitializeComponent();

            // Stored directly, so InitializeUI, AttachEvents and UpdateDisplay do not run here;
            // the controls keep designer defaults until DataType is assigned.
            _DisplayedItem = TheDataType;
            
            UIItemName.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
        }

        /// 
        /// The Displayed Data Type
        /// 
        public NamedBasicDataType DataType
        {
            get { return _DisplayedItem; }
            set
            {
                // Detaching first still sees the previous item in the field, so its events stop
                // reaching this control; DetachEvents also clears the comment, bits and extension
                // editors.
                DetachEvents();
                _DisplayedItem = value;
                // InitializeUI reads the new item's AttachedToLink, so the assigned value must be
                // non-null.
                InitializeUI();
                AttachEvents();
                // Runs after attaching, so the controls show current values even if no change
                // event ever fires.
                UpdateDisplay();
            }
        }

        /// 
        /// Localize the displayed UI strings
        /// 
        override protected void LocalizeUI()
        {
            // Only the comment editor receives the target language; the other labels keep their
            // designer text.
            UIComment.InitialLanguage = this.TargetInfoDisplayLanguage;
        }

        /// 
        /// Update Info Display
        /// 
        override protected void UpdateDisplay()
        {
            // Each handler ignores its argument and rereads _DisplayedItem, so passing null pulls
            // every property once. ID and signature have no model event in AttachEvents, so this
            // call is their only refresh besides a cancelled signature edit.
            WhenIDChanged(null);
            WhenNameChanged(null);
            WhenCommentChanged(null);
            WhenOriginChanged(null);
            WhenSignatureChanged(null);
            WhenSynchronousChanged(null);
            WhenAccessChanged(null);
            WhenUnitChanged(null);
            WhenExternDataSizeChanged(null);
            // Called before the bits and length handlers, so the shared editor already has its
            // data type kind when they fill it.
            WhenOverridenTypeChanged(null);
            WhenBitsDefinitionChanged(null);
            WhenStringLengthChanged(null);
            WhenRangeDefinitionChanged(null);
        }

        /// 
        /// Initialize UI
        /// 
        override protected void InitializeUI()
        {
            // One flag drives every editable control: when the item's link is read-only all edit
            // controls lock, and the ID box is locked in every case.
            bool IsLinkIsNotReadOnly = !(_DisplayedItem.AttachedToLink.ReadOnly);

            UIID.Text = _DisplayedItem.ID;
            // ID has no UI handler and is written only from the model.
            UIID.ReadOnly = true;
            UIName.ReadOnly = !IsLinkIsNotReadOnly;

            UIComment.ReadOnly = !IsLinkIsNotReadOnly;
            UIComment.Comment = _DisplayedItem.Comment;

            UIOrigin.Origin = _DisplayedItem.Origin;
            UIOrigin.ReadOnly = !IsLinkIsNotReadOnly;

            // The synchronous selector is disabled rather than made read-only, the only control in
            // this method handled that way.
            UISynchronous.Enabled = IsLinkIsNotReadOnly;
            UISignature.ReadOnly = !IsLinkIsNotReadOnly;

            UIAccessMode.ReadOnly = !IsLinkIsNotReadOnly;
            UIUnit.ReadOnly = !IsLinkIsNotReadOnly;

            UIOverridenType.ReadOnly = !IsLinkIsNotReadOnly;
            UIRange.ReadOnly = !IsLinkIsNotReadOnly;

            UIExternDataSize.ReadOnly = !IsLinkIsNotReadOnly;

            UIStringLengthOrBitsDefinition.ReadOnly = !IsLinkIsNotReadOnly;

            UIDataStateExtensionDisplay.ReadOnly = !IsLinkIsNotReadOnly;
            // DetachEvents sets this back to null, so it has to be reassigned for each new item.
            UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;
        }

        /// 
        /// Attach to the DataType events
        /// 
        override protected void AttachEvents()
        {
            // Removal in DetachEvents relies on delegate equality: a new delegate for the same
            // method on this instance removes the one added here, so both lists must name the same
            // eleven handlers.
            if (_DisplayedItem != null)
            {
                _DisplayedItem.OnNameChanged               += new ItemCommonPropertiesEventHandler(WhenNameChanged);
                _DisplayedItem.OnCommentChanged            += new ItemCommonPropertiesEventHandler(WhenCommentChanged);
                _DisplayedItem.OnOriginChanged             += new ItemCommonPropertiesEventHandler(WhenOriginChanged);
                _DisplayedItem.OnOverridenTypeChanged      += new DataTypeEventHandler(WhenOverridenTypeChanged);
                _DisplayedItem.OnBitsDefinitionChanged     += new DataTypeEventHandler(WhenBitsDefinitionChanged);
                _DisplayedItem.OnStringLengthChanged       += new DataTypeEventHandler(WhenStringLengthChanged);
                _DisplayedItem.OnRangeDefinitionChanged    += new DataTypeEventHandler(WhenRangeDefinitionChanged);
                _DisplayedItem.OnSynchronousChanged        += new DataTypeEventHandler(WhenSynchronousChanged);
                _DisplayedItem.OnAccessModeChanged         += new DataTypeEventHandler(WhenAccessChanged);
                _DisplayedItem.OnUnitChanged               += new DataTypeEventHandler(WhenUnitChanged);
                _DisplayedItem.OnExternDataSizeChanged     += new DataTypeEventHandler(WhenExternDataSizeChanged);
            }
        }

        /// 
        /// Detach from the DataTypeEvents
        /// 
        override protected void DetachEvents()
        {
            // Called from the DataType setter and from Dispose; does nothing once the field is
            // null, which is why Dispose clears the field only afterwards.
            if (_DisplayedItem != null)
            {
                // Removes the same eleven handlers AttachEvents adds, in a different order; order
                // does not matter for removal.
                _DisplayedItem.OnOverridenTypeChanged -= new DataTypeEventHandler(WhenOverridenTypeChanged);
                _DisplayedItem.OnBitsDefinitionChanged -= new DataTypeEventHandler(WhenBitsDefinitionChanged);
                _DisplayedItem.OnStringLengthChanged -= new DataTypeEventHandler(WhenStringLengthChanged);
                _DisplayedItem.OnRangeDefinitionChanged -= new DataTypeEventHandler(WhenRangeDefinitionChanged);

                _DisplayedItem.OnNameChanged -= new ItemCommonPropertiesEventHandler(WhenNameChanged);
                _DisplayedItem.OnCommentChanged -= new ItemCommonPropertiesEventHandler(WhenCommentChanged);
                _DisplayedItem.OnOriginChanged -= new ItemCommonPropertiesEventHandler(WhenOriginChanged);

                _DisplayedItem.OnSynchronousChanged -= new DataTypeEventHandler(WhenSynchronousChanged);
                _DisplayedItem.OnAccessModeChanged -= new DataTypeEventHandler(WhenAccessChanged);
                _DisplayedItem.OnUnitChanged -= new DataTypeEventHandler(WhenUnitChanged);
                _DisplayedItem.OnExternDataSizeChanged -= new DataTypeEventHandler(WhenExternDataSizeChanged);

                // Clears the editors that were handed objects from the old item, so they stop
                // showing it after the switch.
                UIComment.Comment = null;
                UIStringLengthOrBitsDefinition.BitsDefinition = null;
                UIDataStateExtensionDisplay.DataStateExtension = null;
            }
        }

        /// 
        /// Attach to the UI Components's events
        /// 
        override protected void AttachToUI()
        {
            // UI-to-model wiring; each handler writes a control's value into _DisplayedItem, so an
            // item must be set before these fire. Comment, range, ID and extension controls get no
            // handler here.
            UIName.OnValueChanged += new EventHandler(UIName_OnValueChanged);
            UIName.OnEditCancelled += new EventHandler(UIName_OnEditCancelled);

            UIOrigin.OnOriginModified += new EventHandler(UIOrigin_OnOriginModified);

            UISynchronous.OnSynchronousChanged += new EventHandler(UISynchronous_OnSynchronousChanged);

            UIAccessMode.OnAccessModeChanged += new EventHandler(UIAccess_OnAccessModeChanged);

            UISignature.OnValueChanged += new EventHandler(UISignature_OnValueChanged);
            UISignature.OnEditCancelled += new EventHandler(UISignature_OnEditCancelled);

            UIUnit.OnUnitCreatedOrDeleted  += new EventHandler(UIUnitCreatedOrDeleted);

            UIOverridenType.OnDataTypeKindChanged += new EventHandler(UIOverridenTypeChanged);

            UIExternDataSize.OnValueChanged += new EventHandler(UIExternalSize_OnValueChanged);
            UIExternDataSize.OnEditCancelled += new EventHandler(UIExternDataSize_OnEditCancelled);

            UIStringLengthOrBitsDefinition.OnStringLengthChanged += new EventHandler(UIStringLengthOrBitsDefinition_StringLengthChanged);
        }

        #region Connected To _DisplayedItem and Update the UI From It
        /// 
        /// Handle when the ID changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which ID has changed
        void WhenIDChanged(IItemCommonProperties TheItem)
        {
            // Refreshed only through UpdateDisplay, since no ID event is attached.
            this.UIID.Text = _DisplayedItem.ID;
        }

        /// 
        /// Handle when the name changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which name has changed
        void WhenNameChanged(IItemCommonProperties TheItem)
        {
            // Also used to restore the box after a rejected or cancelled name edit.
            UIName.Text = _DisplayedItem.Name;
        }

        /// 
        /// Handle when the comment changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which comment has changed
        void WhenCommentChanged(IItemCommonProperties TheItem)
        {
            // The comment editor already received the item's Comment in InitializeUI, so it is
            // only asked to reread its value.
            UIComment.UpdateValue();
        }

        /// 
        /// Handle when the origin changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which origin has changed
        void WhenOriginChanged(IItemCommonProperties TheDataType)
        {
            UIOrigin.Origin = _DisplayedItem.Origin;
        }

        /// 
        /// Handle when the signature changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which signature has changed
        void WhenSignatureChanged(IItemCommonProperties TheDataType)
        {
            // A null signature shows as an empty box; otherwise its ToString text is shown.
            if (null != _DisplayedItem.Signature) UISignature.Text = _DisplayedItem.Signature.ToString();
            else UISignature.Text = "";
        }

        /// 
        /// Handle when the external data size changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which external data size has changed
        void WhenExternDataSizeChanged(IItemCommonProperties TheItem)
        {
            // Formatted with ToString; UIExternalSize_OnValueChanged parses it back with
            // int.TryParse.
            UIExternDataSize.Text = _DisplayedItem.ExternDataSize.ToString();
        }

        /// 
        /// Handle when the overriden type changes on the NamedBasicDataType
        /// 
        /// IItemCommonProperties which overriden type has changed
        void WhenOverridenTypeChanged(IItemCommonProperties TheItem)
        {
            // The kind goes both to the combo box text and to the shared editor, which chooses its
            // display mode from it; the label beside the editor then follows that mode.
            UIOverridenType.Text = _DisplayedItem.OverridenType.ToString();
            UIStringLengthOrBitsDefinition.DataTypeKind = _DisplayedItem.OverridenType;

            // The label copies the editor's visibility so the two show or hide together.
            UIStringLengthLabel.Visible = UIStringLengthOrBitsDefinition.Visible;
            // StringLength mode gives "Length:", BitsDefinition gives "Bits:", and any other mode
            // leaves the label blank.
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
        }

        /// 
        /// Handle when the range definition changes on the data type
        /// 
        /// IItemCommonProperties which range definition has changed
        void WhenRangeDefinitionChanged(IItemCommonProperties TheItem)
        {
            // Returns without touching UIRange when no item is set.
            if (_DisplayedItem == null) return;
            // Setting Ranges is followed by an explicit UpdateDisplay to redraw the list.
            UIRange.Ranges = _DisplayedItem.RangeDefinition;
            UIRange.UpdateDisplay();
        }

        /// 
        /// Hanlde when the unit changes on the data type
        /// 
        void WhenUnitChanged(DataTypeListItem TheItem)
        {
            // The unit control is given the unit and then told to redraw.
            UIUnit.AssociatedUnit = _DisplayedItem.Unit;
            UIUnit.UpdateDisplay();
        }

        /// 
        /// Hanlde when the synchronous flag changes on the data type
        /// 
        void WhenSynchronousChanged(DataTypeListItem TheItem)
        {
            // Shows "Yes" or "No" from the item's flag.
            UISynchronous.Text = (_DisplayedItem.Synchronous ? "Yes" : "No");
        }

        /// 
        /// Hanlde when the access mode changes on the data type
        /// 
        void WhenAccessChanged(DataTypeListItem TheItem)
        {
            UIAccessMode.AccessMode = _DisplayedItem.Access;
        }

        /// 
        /// Handle when the bits definition changes on the NamedBasicDataType
        /// 
        void WhenBitsDefinitionChanged(DataTypeBase TheItem)
        {
            // Bits definition and string length share one editor; which one it displays depends on
            // the kind set in WhenOverridenTypeChanged.
            UIStringLengthOrBitsDefinition.BitsDefinition = _DisplayedItem.BitsDefinition;
        }

        /// 
        /// Handle when the string length changes on the NamedBasicDataType
        /// 
        void WhenStringLengthChanged(DataTypeListItem TheItem)
        {
            UIStringLengthOrBitsDefinition.StringLength = _DisplayedItem.StringLength;
        }
        #endregion

        /// 
        /// Clean up any resources being used.
        /// 
        /// true if managed resources should be disposed; otherwise, false.
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on explicit disposal, not from a finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_DisplayedItem != null)
            {
                // Unhooking stops the item from calling back into this control after disposal.
                DetachEvents(); 
            }

            base.Dispose(disposing);

            // Cleared last; any later DetachEvents or AttachEvents call then does nothing.
            _DisplayedItem = null;
        }

        #region Component Designer generated code
        /// 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.seLabel5 = new JaldeMex.SELabel();
            this.seLabel6 = new JaldeMex.SELabel();
            this.seLabelUnit = new JaldeMex.SELabel();
            this.UIUnit = new SymbolsDisplay.SpecificControls.UnitDisplay();
            this.UIStringLengthLabel = new JaldeMex.SELabel();
            this.UIStringLengthOrBitsDefinition = new SymbolsDisplay.SpecificControls.BitDefinitionOrLengthEditor();
            this.UICommonInfoPanel = new System.Windows.Forms.Panel();
            this.seLabel9 = new JaldeMex.SELabel();
            this.UIItemName = new System.Windows.Forms.Label();
            this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
            this.UIID = new JaldeMex.SETextBox();
            this.UIName = new JaldeMex.SETextBox();
            this.seLabel2 = new JaldeMex.SELabel();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel4 = new JaldeMex.SELabel();
            this.UIExternDataSize = new JaldeMex.SETextBox();
            this.seLabel7 = new JaldeMex.SELabel();
            this.seLabel8 = new JaldeMex.SELabel();
            this.UIAccessMode = new SymbolsDisplay.SpecificControls.AccessModeSelector(this.components);
            this.UISignature = new JaldeMex.SETextBox();
            this.UISynchronous = new SynchronousSelector();
            this.UINamedBasicTypeSpecificPropertiesPanel = new System.Windows.Forms.Panel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.UIRange = new SymbolsDisplay.SpecificControls.RangeListView();
            this.UIOverridenType = new SymbolsDisplay.SpecificControls.BasicDataTypeComboBox(this.components);
            this.UIOverridenTypeLabel = new JaldeMex.SELabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.UIDataStateExtensionDisplay = new SymbolsDisplay.DataStateExtensionDisplay();
            this.UICommonInfoPanel.SuspendLayout();
            this.UINamedBasicTypeSpecificPropertiesPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // seLabel5
            // 
            this.seLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel5.Location = new System.Drawing.Point(252, 40);
            this.seLabel5.Name = "seLabel5";
            this.seLabel5.Size = new System.Drawing.Size(78, 14);
            this.seLabel5.TabIndex = 22;
            this.seLabel5.Text = "Synchronous :";
            this.seLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel6
            // 
            this.seLabel6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel6.Location = new System.Drawing.Point(17, 40);
            this.seLabel6.Name = "seLabel6";
            this.seLabel6.Size = new System.Drawing.Size(78, 14);
            this.seLabel6.TabIndex = 24;
            this.seLabel6.Text = "Access:";
            this.seLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabelUnit
            // 
            this.seLabelUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabelUnit.Location = new System.Drawing.Point(17, 64);
            this.seLabelUnit.Name = "seLabelUnit";
            this.seLabelUnit.Size = new System.Drawing.Size(78, 14);
            this.seLabelUnit.TabIndex = 28;
            this.seLabelUnit.Text = "Unit:";
            this.seLabelUnit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIUnit
            // 
            this.UIUnit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIUnit.Location = new System.Drawing.Point(103, 63);
            this.UIUnit.Name = "UIUnit";
            this.UIUnit.Size = new System.Drawing.Size(497, 20);
            this.UIUnit.TabIndex = 27;
            // 
            // UIStringLengthLabel
            // 
            this.UIStringLengthLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIStringLengthLabel.Location = new System.Drawing.Point(19, 34);
            this.UIStringLengthLabel.Name = "UIStringLengthLabel";
            this.UIStringLengthLabel.Size = new System.Drawing.Size(79, 19);
            this.UIStringLengthLabel.TabIndex = 38;
            this.UIStringLengthLabel.Text = "Length :";
            this.UIStringLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIStringLengthOrBitsDefinition
            // 
            this.UIStringLengthOrBitsDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIStringLengthOrBitsDefinition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIStringLengthOrBitsDefinition.Location = new System.Drawing.Point(103, 33);
            this.UIStringLengthOrBitsDefinition.Name = "UIStringLengthOrBitsDefinition";
            this.UIStringLengthOrBitsDefinition.Size = new System.Drawing.Size(497, 20);
            this.UIStringLengthOrBitsDefinition.TabIndex = 37;
            // 
            // UICommonInfoPanel
            // 
            this.UICommonInfoPanel.Controls.Add(this.UIDataStateExtensionDisplay);
            this.UICommonInfoPanel.Controls.Add(this.seLabel9);
            this.UICommonInfoPanel.Controls.Add(this.UIItemName);
            this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
            this.UICommonInfoPanel.Controls.Add(this.UIID);
            this.UICommonInfoPanel.Controls.Add(this.UIName);
            this.UICommonInfoPanel.Controls.Add(this.seLabel2);
            this.UICommonInfoPanel.Controls.Add(this.UIComment);
            this.UICommonInfoPanel.Controls.Add(this.seLabel4);
            this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.UICommonInfoPanel.Name = "UICommonInfoPanel";
            this.UICommonInfoPanel.Size = new System.Drawing.Size(605, 146);
            this.UICommonInfoPanel.TabIndex = 41;
            // 
            // seLabel9
            // 
            this.seLabel9.AutoSize = true;
            this.seLabel9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel9.Location = new System.Drawing.Point(71, 29);
            this.seLabel9.Name = "seLabel9";
            this.seLabel9.Size = new System.Drawing.Size(24, 13);
            this.seLabel9.TabIndex = 45;
            this.seLabel9.Text = "ID :";
            this.seLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIItemName
            // 
            this.UIItemName.AutoSize = true;
            this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIItemName.Location = new System.Drawing.Point(1, 0);
            this.UIItemName.Name = "UIItemName";
            this.UIItemName.Size = new System.Drawing.Size(70, 13);
            this.UIItemName.TabIndex = 33;
            this.UIItemName.Text = "Named Basic";
            // 
            // UIOrigin
            // 
            this.UIOrigin.Location = new System.Drawing.Point(480, 0);
            this.UIOrigin.Name = "UIOrigin";
            this.UIOrigin.Size = new System.Drawing.Size(120, 24);
            this.UIOrigin.TabIndex = 44;
            // 
            // UIID
            // 
            this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIID.Location = new System.Drawing.Point(103, 27);
            this.UIID.Name = "UIID";
            this.UIID.Size = new System.Drawing.Size(497, 20);
            this.UIID.TabIndex = 35;
            // 
            // UIName
            // 
            this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(103, 53);
            this.UIName.Name = "UIName";
            this.UIName.ReadOnly = true;
            this.UIName.Size = new System.Drawing.Size(497, 20);
            this.UIName.TabIndex = 36;
            // 
            // seLabel2
            // 
            this.seLabel2.AutoSize = true;
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(4, 55);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(94, 13);
            this.seLabel2.TabIndex = 37;
            this.seLabel2.Text = "Data Type Name :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIComment.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UIComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIComment.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIComment.Location = new System.Drawing.Point(103, 79);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(497, 61);
            this.UIComment.TabIndex = 38;
            // 
            // seLabel4
            // 
            this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel4.Location = new System.Drawing.Point(20, 79);
            this.seLabel4.Name = "seLabel4";
            this.seLabel4.Size = new System.Drawing.Size(78, 14);
            this.seLabel4.TabIndex = 39;
            this.seLabel4.Text = "Comment :";
            this.seLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIExternDataSize
            // 
            this.UIExternDataSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIExternDataSize.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIExternDataSize.Location = new System.Drawing.Point(103, 89);
            this.UIExternDataSize.Name = "UIExternDataSize";
            this.UIExternDataSize.ReadOnly = true;
            this.UIExternDataSize.Size = new System.Drawing.Size(497, 20);
            this.UIExternDataSize.TabIndex = 42;
            // 
            // seLabel7
            // 
            this.seLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel7.Location = new System.Drawing.Point(17, 90);
            this.seLabel7.Name = "seLabel7";
            this.seLabel7.Size = new System.Drawing.Size(78, 14);
            this.seLabel7.TabIndex = 43;
            this.seLabel7.Text = "External Size :";
            this.seLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel8
            // 
            this.seLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel8.Location = new System.Drawing.Point(19, 11);
            this.seLabel8.Name = "seLabel8";
            this.seLabel8.Size = new System.Drawing.Size(78, 19);
            this.seLabel8.TabIndex = 41;
            this.seLabel8.Text = "Signature :";
            this.seLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIAccessMode
            // 
            this.UIAccessMode.Location = new System.Drawing.Point(101, 36);
            this.UIAccessMode.Name = "UIAccessMode";
            this.UIAccessMode.ReadOnly = true;
            this.UIAccessMode.Size = new System.Drawing.Size(131, 20);
            this.UIAccessMode.TabIndex = 40;
            // 
            // UISignature
            // 
            this.UISignature.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UISignature.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UISignature.Location = new System.Drawing.Point(103, 10);
            this.UISignature.Name = "UISignature";
            this.UISignature.ReadOnly = true;
            this.UISignature.Size = new System.Drawing.Size(497, 20);
            this.UISignature.TabIndex = 40;
            // 
            // UISynchronous
            // 
            this.UISynchronous.Location = new System.Drawing.Point(336, 36);
            this.UISynchronous.Name = "UISynchronous";
            this.UISynchronous.Size = new System.Drawing.Size(121, 21);
            this.UISynchronous.Synchronous = false;
            this.UISynchronous.TabIndex = 39;
            this.UISynchronous.Text = "No";
            // 
            // UINamedBasicTypeSpecificPropertiesPanel
            // 
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.seLabel3);
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.UIRange);
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.UIOverridenType);
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.UIOverridenTypeLabel);
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.UIStringLengthOrBitsDefinition);
            this.UINamedBasicTypeSpecificPropertiesPanel.Controls.Add(this.UIStringLengthLabel);
            this.UINamedBasicTypeSpecificPropertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UINamedBasicTypeSpecificPropertiesPanel.Location = new System.Drawing.Point(0, 266);
            this.UINamedBasicTypeSpecificPropertiesPanel.Name = "UINamedBasicTypeSpecificPropertiesPanel";
            this.UINamedBasicTypeSpecificPropertiesPanel.Size = new System.Drawing.Size(605, 153);
            this.UINamedBasicTypeSpecificPropertiesPanel.TabIndex = 43;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(20, 83);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(78, 14);
            this.seLabel3.TabIndex = 37;
            this.seLabel3.Text = "Range : ";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UIRange
            // 
            this.UIRange.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIRange.Location = new System.Drawing.Point(103, 59);
            this.UIRange.Name = "UIRange";
            this.UIRange.Size = new System.Drawing.Size(497, 91);
            this.UIRange.TabIndex = 33;
            // 
            // UIOverridenType
            // 
            this.UIOverridenType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIOverridenType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIOverridenType.Location = new System.Drawing.Point(103, 7);
            this.UIOverridenType.Name = "UIOverridenType";
            this.UIOverridenType.ReadOnly = false;
            this.UIOverridenType.Size = new System.Drawing.Size(497, 20);
            this.UIOverridenType.TabIndex = 31;
            // 
            // UIOverridenTypeLabel
            // 
            this.UIOverridenTypeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.UIOverridenTypeLabel.Location = new System.Drawing.Point(7, 8);
            this.UIOverridenTypeLabel.Name = "UIOverridenTypeLabel";
            this.UIOverridenTypeLabel.Size = new System.Drawing.Size(91, 19);
            this.UIOverridenTypeLabel.TabIndex = 32;
            this.UIOverridenTypeLabel.Text = "Overriden Type:";
            this.UIOverridenTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.seLabel8);
            this.panel2.Controls.Add(this.seLabel5);
            this.panel2.Controls.Add(this.UIExternDataSize);
            this.panel2.Controls.Add(this.seLabel6);
            this.panel2.Controls.Add(this.seLabel7);
            this.panel2.Controls.Add(this.UIUnit);
            this.panel2.Controls.Add(this.seLabelUnit);
            this.panel2.Controls.Add(this.UIAccessMode);
            this.panel2.Controls.Add(this.UISignature);
            this.panel2.Controls.Add(this.UISynchronous);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 146);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(605, 120);
            this.panel2.TabIndex = 46;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 266);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(605, 3);
            this.splitter1.TabIndex = 47;
            this.splitter1.TabStop = false;
            // 
            // UIDataStateExtensionDisplay
            // 
            this.UIDataStateExtensionDisplay.Location = new System.Drawing.Point(4, 17);
            this.UIDataStateExtensionDisplay.Name = "UIDataStateExtensionDisplay";
            this.UIDataStateExtensionDisplay.Size = new System.Drawing.Size(30, 30);
            this.UIDataStateExtensionDisplay.TabIndex = 46;
            // 
            // NamedBasicDataTypeInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.UINamedBasicTypeSpecificPropertiesPanel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.UICommonInfoPanel);
            this.Name = "NamedBasicDataTypeInfo";
            this.Size = new System.Drawing.Size(605, 419);
            this.UICommonInfoPanel.ResumeLayout(false);
            this.UICommonInfoPanel.PerformLayout();
            this.UINamedBasicTypeSpecificPropertiesPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event from UI that require actions on the _DisplayedItem
        /// 
        /// Handle the validation in the name text box
        /// 
        void UIName_OnValueChanged(object sender, EventArgs e)
        {
            // Valid name: written to the item, whose name event then refreshes the box. Invalid:
            // an error dialog appears and the box is reset to the item's current name, so the
            // rejected text never reaches the model.
            if (JaldeMex.SymbolSharing.Utility.Utilities.IsItemNameIECCompatible(UIName.Text))
            {
                _DisplayedItem.Name = UIName.Text;
            }
            else
            {
                MessageBox.Show(this.TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);
                UIName.Text = _DisplayedItem.Name;
            }
        }

        /// 
        /// When the validation has been cancelled, restore the label from the type
        /// 
        void UIName_OnEditCancelled(object sender, EventArgs e)
        {
            // Cancelling reloads the name from the item, discarding the typed text.
            WhenNameChanged(null);
        }

        /// 
        /// Handle when the overriden type is changed on the UI
        /// 
        void UIOverridenTypeChanged(object sender, EventArgs e)
        {
            // If the item raises its overriden-type event, WhenOverridenTypeChanged then updates
            // the shared editor's mode and the label.
            _DisplayedItem.OverridenType = UIOverridenType.Kind;
        }
        #endregion
        
        /// 
        /// Handle when the string length is changed on the ui
        /// 
        void UIStringLengthOrBitsDefinition_StringLengthChanged(object sender, EventArgs e)
        {
            // Only string length is written back from the shared editor; no handler for bits
            // definition is attached in AttachToUI.
            _DisplayedItem.StringLength = UIStringLengthOrBitsDefinition.StringLength;
        }

        private void UIOrigin_OnOriginModified(object sender, System.EventArgs e)
        {
            // Copies the selector's origin into the item.
            _DisplayedItem.Origin = UIOrigin.Origin;
        }

        void UIUnitCreatedOrDeleted(object sender, System.EventArgs e)
        {
            // Fires when a unit is created or deleted in the unit control; that control's current
            // AssociatedUnit becomes the item's unit.
            _DisplayedItem.Unit = UIUnit.AssociatedUnit;
        }

        private void UISynchronous_OnSynchronousChanged(object sender, System.EventArgs e)
        {
            // Copies the selector's flag into the item.
            _DisplayedItem.Synchronous = UISynchronous.Synchronous;
        }

        private void UIAccess_OnAccessModeChanged(object sender, System.EventArgs e)
        {
            // Copies the selected access mode into the item.
            _DisplayedItem.Access = UIAccessMode.AccessMode;
        }

        void UISignature_OnValueChanged(object sender, System.EventArgs e)
        {
            // The text is assigned to the item as typed; WhenSignatureChanged shows it back
            // through ToString.
            _DisplayedItem.Signature = UISignature.Text;
        }

        void UISignature_OnEditCancelled(object sender, System.EventArgs e)
        {
            WhenSignatureChanged(null);
        }

        void UIExternalSize_OnValueChanged(object sender, System.EventArgs e)
        {
            // Example: "12" is stored and returns early; "0" is also accepted; "-3" parses but
            // shows the positive message; "abc" fails TryParse. Both failure paths fall through
            // and reload the stored size into the box.
            int value;
            if (int.TryParse(UIExternDataSize.Text, out value))
            {
                if (value < 0)
                {
                    MessageBox.Show("External Data Size must be a Positive");
                }
                else
                {
                    _DisplayedItem.ExternDataSize = value;
                    return;
                }
            }
            else
            {
                MessageBox.Show("External Data Size must be a Int");
            }
            this.WhenExternDataSizeChanged(null);
        }

        void UIExternDataSize_OnEditCancelled(object sender, System.EventArgs e)
        {
            // Cancel restores the text from the item's stored size.
            this.WhenExternDataSizeChanged(null);
        }

        #region Control Declarations
        /// <summary>
        /// Child controls created and laid out in InitializeComponent.
        /// </summary>
        JaldeMex.SELabel seLabel5;
        JaldeMex.SELabel seLabel6;
        JaldeMex.SELabel seLabelUnit;
        Label UIItemName;
        JaldeMex.SELabel seLabel7;
        JaldeMex.SELabel seLabel8;
        JaldeMex.SELabel UIStringLengthLabel;
        JaldeMex.SELabel UIOverridenTypeLabel;
        JaldeMex.SELabel seLabel3;
        Panel UICommonInfoPanel;
        JaldeMex.SELabel seLabel4;
        JaldeMex.SELabel seLabel2;
        JaldeMex.SELabel seLabel9;
        Panel UINamedBasicTypeSpecificPropertiesPanel;
        Panel panel2;
        Splitter splitter1;
        
        JaldeMex.SETextBox UIName;
        JaldeMex.SETextBox UIID;
        JaldeMex.SETextBox UIExternDataSize;
        JaldeMex.SETextBox UISignature;
        
        DataStateExtensionDisplay UIDataStateExtensionDisplay;
        
        /// <summary>
        /// Container passed to the access mode and overriden type controls, disposed in Dispose.
        /// </summary>
        System.ComponentModel.IContainer components;
        
        CommentEditor UIComment;
        /// <summary>
        /// One editor serves both string length and bits definition, switched by the data type
        /// kind.
        /// </summary>
        BitDefinitionOrLengthEditor UIStringLengthOrBitsDefinition;
        RangeListView UIRange;
        
        BasicDataTypeComboBox UIOverridenType;
        SynchronousSelector UISynchronous;
        AccessModeSelector UIAccessMode;
        OriginSelector UIOrigin;

        UnitDisplay UIUnit;
        #endregion
    }
}
