/*
 * Shows one structure data type in a user control and keeps the controls and the model in step in
 * both directions. Assigning DataType unhooks the previous item, sets each control's read-only or
 * enabled state from the item's link, hooks the new item's events and refreshes every control.
 * After that, each model event refreshes only its own control, while the UI handlers wired in
 * AttachToUI write user edits back to the item. The field list box mirrors the item's Fields
 * collection by position, with each field's FieldOrder used as its list index. When the item is
 * replaced, the control unhooks itself and passes the new type to its parent InfoPanel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
{
	public partial class StructureDataTypeInfo : BaseInfo
	{
		/// <summary>
		/// The structure on display. The handlers below read it without a null check, so it must be
		/// set whenever its events are attached.
		/// </summary>
		private StructureDataType _DisplayedItem;

		public StructureDataTypeInfo(StructureDataType TheDataType, string WithTargetInfoDisplayLanguage)
			: base(WithTargetInfoDisplayLanguage)
		{
			// The constructor stores the item but neither subscribes to its events nor fills the
			// controls; the DataType setter does both.
			InitializeComponent();
			_DisplayedItem = TheDataType;
			UIItemName.ForeColor = ZallanexColors.SEGreenLevel3;
		}

		#region Initialization

		public DataTypeBase DataType
		{
			get { return _DisplayedItem; }
			set
			{
				// Runs while _DisplayedItem still holds the old item, so the handlers are removed
				// from that item before the swap.
				DetachEvents();
				// A value that is not a StructureDataType becomes null here.
				_DisplayedItem = value as StructureDataType;
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}
		}

		protected override void LocalizeUI()
		{
			this.UIComment.InitialLanguage = TargetInfoDisplayLanguage;
		}

		protected override void UpdateDisplay()
		{
			// Passing null works because each When handler ignores its argument and reads
			// _DisplayedItem directly.
			WhenIDChanged(null);
			WhenNameChanged(null);
			WhenCommentChanged(null);
			WhenSignatureChanged(null);
			WhenOriginChanged(null);
			WhenSynchronousChanged(null);
			WhenAccessChanged(null);
			WhenOnExternDataSizeChanged(null);
			WhenBlockModeChanged(null);
			PopulateFields();
		}

		protected override void InitializeUI()
		{
			// A single flag taken from the link's ReadOnly drives every control: a read-only link
			// makes the text boxes read-only and disables the two selectors.
			bool valueAccess = !_DisplayedItem.AttachedToLink.ReadOnly;
			UIID.ReadOnly = !valueAccess;
			UIName.ReadOnly = !valueAccess;
			UIComment.ReadOnly = !valueAccess;
			UIComment.Comment = _DisplayedItem.Comment;
			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !valueAccess;
			UISynchronous.Enabled = valueAccess;
			UIAccess.ReadOnly = !valueAccess;
			UIExternDataSize.ReadOnly = !valueAccess;
			UISignature.ReadOnly = !valueAccess;
			UIBlockMode.Enabled = valueAccess;
			UIDataStateExtensionDisplay.ReadOnly = !valueAccess;
			UIDataStateExtensionDisplay.DataStateExtension = _DisplayedItem.ItemExtension;
		}

		protected override void AttachEvents()
		{
			if (_DisplayedItem != null)
			{
				_DisplayedItem.OnNameChanged += WhenNameChanged;
				_DisplayedItem.OnCommentChanged += WhenCommentChanged;
				_DisplayedItem.OnSignatureChanged += WhenSignatureChanged;
				_DisplayedItem.OnOriginChanged += WhenOriginChanged;
				_DisplayedItem.OnSynchronousChanged += WhenSynchronousChanged;
				_DisplayedItem.OnAccessModeChanged += WhenAccessChanged;
				_DisplayedItem.OnDataTypeReplaced += WhenDataTypeReplaced;
				_DisplayedItem.OnExternDataSizeChanged += WhenOnExternDataSizeChanged;
				_DisplayedItem.OnBlockModeChanged += WhenBlockModeChanged;

				_DisplayedItem.Fields.OnElementAdded += Fields_OnElementAdded;
				_DisplayedItem.Fields.OnElementChanged += Fields_OnElementChanged;
				_DisplayedItem.Fields.OnElementRemoving += Fields_OnElementRemoving;
				_DisplayedItem.Fields.OnFieldMoved += Fields_OnFieldMoved;
			}
		}

		protected override void DetachEvents()
		{
			if (_DisplayedItem != null)
			{
				_DisplayedItem.OnNameChanged -= WhenNameChanged;
				_DisplayedItem.OnCommentChanged -= WhenCommentChanged;
				_DisplayedItem.OnSignatureChanged -= WhenSignatureChanged;
				_DisplayedItem.OnOriginChanged -= WhenOriginChanged;
				_DisplayedItem.OnSynchronousChanged -= WhenSynchronousChanged;
				_DisplayedItem.OnAccessModeChanged -= WhenAccessChanged;
				_DisplayedItem.OnDataTypeReplaced -= WhenDataTypeReplaced;
				_DisplayedItem.OnExternDataSizeChanged -= WhenOnExternDataSizeChanged;
				_DisplayedItem.OnBlockModeChanged -= WhenBlockModeChanged;

				_DisplayedItem.Fields.OnElementAdded -= Fields_OnElementAdded;
				_DisplayedItem.Fields.OnElementChanged -= Fields_OnElementChanged;
				_DisplayedItem.Fields.OnElementRemoving -= Fields_OnElementRemoving;
				_DisplayedItem.Fields.OnFieldMoved -= Fields_OnFieldMoved;

				// Clears what the comment editor and extension display hold, so they no longer
				// refer to the item being detached.
				UIComment.Comment = null;
				UIDataStateExtensionDisplay.DataStateExtension = null;
			}
		}

		protected override void AttachToUI()
		{
			UIName.OnValueChanged += UIName_OnValueChanged;
			UIName.OnEditCancelled += UIName_OnEditCancelled;
			UISynchronous.OnSynchronousChanged += UISynchronous_OnSynchronousChanged;
			UIAccess.OnAccessModeChanged += UIAccess_OnAccessModeChanged;
			UISignature.OnValueChanged += UISignature_OnValueChanged;
			UISignature.OnEditCancelled += UISignature_OnEditCancelled;
			UIOrigin.OnOriginModified += UIOrigin_OnOriginModified;
			UIExternDataSize.OnValueChanged += UIExternDataSize_OnValueChanged;
			UIExternDataSize.OnEditCancelled += UIExternDataSize_OnEditCancelled;
			UIBlockMode.OnBlockModeChanged += UIBlockMode_OnBlockModeChanged;
		}
		#endregion

		#region UI event management
		void UIName_OnValueChanged(object sender, EventArgs e)
		{
			// The name is stored only if it passes the IEC check. Otherwise a message is shown and
			// the box reverts to the stored name.
			if (Utilities.IsItemNameIECCompatible(UIName.Text))
				_DisplayedItem.Name = UIName.Text;
			else
			{
				MessageBox.Show(TopLevelControl, @"Name is not IEC61131 compliant !", @"Error", MessageBoxButtons.OK);
				UIName.Text = _DisplayedItem.Name;
			}
		}

		void UIName_OnEditCancelled(object sender, EventArgs e)
		{
			// Cancelling an edit restores the stored name by re-running the model-to-UI refresh.
			WhenNameChanged(null);
		}

		void UISynchronous_OnSynchronousChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Synchronous = UISynchronous.Synchronous;
		}

		void UIBlockMode_OnBlockModeChanged(object sender, EventArgs e)
		{
			_DisplayedItem.IsBlockMode= UIBlockMode.BlockMode;
		}

		void UIAccess_OnAccessModeChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Access = UIAccess.AccessMode;
		}

		void UIOrigin_OnOriginModified(object sender, EventArgs e)
		{
			_DisplayedItem.Origin = UIOrigin.Origin;
		}

		void UISignature_OnValueChanged(object sender, EventArgs e)
		{
			_DisplayedItem.Signature = UISignature.Text;
		}

		void UISignature_OnEditCancelled(object sender, EventArgs e)
		{
			WhenSignatureChanged(null);
		}

		void UIExternDataSize_OnValueChanged(object sender, EventArgs e)
		{
			int value;
			// For example, "12" stores 12 and "0" stores 0. "-3" parses but fails the sign test,
			// and "abc" fails TryParse. In both rejected cases the box keeps the typed text.
			if (int.TryParse(UIExternDataSize.Text, out value))
				if (value >= 0) _DisplayedItem.ExternDataSize = value;
				else MessageBox.Show(@"External Data Size must be a Positive");
			else
				MessageBox.Show(@"External Data Size must be a Int");
		}

		void UIExternDataSize_OnEditCancelled(object sender, EventArgs e)
		{
			WhenOnExternDataSizeChanged(null);
		}

		void WhenIDChanged(IItemCommonProperties TheItem)
		{
			UIID.Text = _DisplayedItem.ID;
		}

		void WhenNameChanged(IItemCommonProperties TheItem)
		{
			UIName.Text = _DisplayedItem.Name;
		}

		void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			UIComment.UpdateValue();
		}

		void WhenOriginChanged(IItemCommonProperties TheDataType)
		{
			UIOrigin.Origin = _DisplayedItem.Origin;
		}

		void WhenSignatureChanged(IItemCommonProperties TheDataType)
		{
			// A null signature is shown as an empty box.
			if (_DisplayedItem.Signature != null)
				UISignature.Text = _DisplayedItem.Signature.ToString();
			else
				UISignature.Text = "";
		}

		void WhenDataTypeReplaced(DataTypeBase CurrentDataType, DataTypeBase ByNewDataType)
		{
			// Detaching first stops the replaced item from calling back into this control. The new
			// type then goes to the parent InfoPanel through InformationToView.
			DetachEvents();
			var panel = Parent as InfoPanel;
			panel.InformationToView = ByNewDataType;
		}

		void WhenSynchronousChanged(IItemCommonProperties TheItem)
		{
			UISynchronous.Synchronous = _DisplayedItem.Synchronous;
		}

		void WhenOnExternDataSizeChanged(DataTypeBase TheDataType)
		{
			UIExternDataSize.Text = _DisplayedItem.ExternDataSize.ToString();
		}

		void WhenAccessChanged(IItemCommonProperties TheItem)
		{
			string accessText;
			// Any value outside the four named modes is shown as "Not Specified".
			switch (_DisplayedItem.Access)
			{
				case AccessMode.NoAccess: accessText = "No Access"; break;
				case AccessMode.ReadOnly: accessText = "Read Only"; break;
				case AccessMode.ReadWrite: accessText = "Read Write"; break;
				case AccessMode.WriteOnly: accessText = "Write Only"; break;
				default: accessText = "Not Specified"; break;
			}
			UIAccess.Text = accessText;
		}

		void WhenBlockModeChanged(DataTypeBase TheDataType)
		{
			UIBlockMode.BlockMode = _DisplayedItem.IsBlockMode;
		}
		#endregion

		#region Fields management
		void PopulateFields()
		{
			// Rebuilds the list by reusing the add handler. Because each field is inserted at its
			// FieldOrder, fields must come out in ascending order with no gaps; orders 0, 1, 2
			// insert at 0, 1, 2.
			UIFieldList.Items.Clear();
			foreach (Field item in _DisplayedItem.Fields) Fields_OnElementAdded(item);
		}

		void Fields_OnElementAdded(Field TheField)
		{
			// ListBox Insert throws if FieldOrder is larger than the current item count.
			UIFieldList.Items.Insert((int)TheField.FieldOrder, TheField);
		}

		void Fields_OnElementChanged(Field TheField)
		{
			// Replaces the entry at that index so the list shows the field's current text.
			UIFieldList.Items[(int)TheField.FieldOrder] = TheField;
		}

		void Fields_OnElementRemoving(Field TheField)
		{
			// Uses FieldOrder as the index, so it depends on that value still matching the field's
			// list position when the event fires.
			UIFieldList.Items.RemoveAt((int)TheField.FieldOrder);
		}

		void Fields_OnFieldMoved(FieldList FromList, uint PreviousOrder, uint NewOrder)
		{
			// Example: moving A from 0 to 2 in [A, B, C] first gives [B, C]. FromList[2] is then
			// read and inserted at 2, giving [B, C, A]; this works only because the model list
			// already holds A at its new position.
			UIFieldList.Items.RemoveAt((int)PreviousOrder);
			Field item = FromList[(int)NewOrder];
			UIFieldList.Items.Insert((int)NewOrder, item);
		}
		#endregion

		private void UIFlatViewButton_Click(object sender, EventArgs e)
		{
			// Opens a modal dialog for this structure; ShowDialog blocks until the dialog closes.
			FlatListOfSubItems subItems = new FlatListOfSubItems() { TheDataType = this._DisplayedItem };
			subItems.ShowDialog(this);
		}

		#region Designer Section

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// Unhooks from the model so the item's events stop holding this control. The field is
			// cleared only after base disposal has run.
			if (_DisplayedItem != null) DetachEvents();
			base.Dispose(disposing);
			_DisplayedItem = null;
		}

		#endregion
	}
}
