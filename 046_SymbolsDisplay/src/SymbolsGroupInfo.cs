/*
 * Shows one symbols group in a two-column table and keeps it in step both ways: the group's name
 * and comment events refresh the boxes, and user edits are written back to the group. Setting
 * Group detaches the handlers from the previous group before attaching them to the new one, so the
 * panel stops following the old group. A name is written only when the IEC check passes. A comment
 * is written when focus leaves its box, in the display language given to the base.
 */
using System;
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay
{
	/// <summary>
	/// Details of a symbols group: its ID, name (IEC 61131 checked) and comment, editable while the
	/// link is not read-only.
	/// </summary>
	public class SymbolsGroupInfo : BaseInfo
	{
		private SymbolsGroup _DisplayedItem;
		private readonly Label UIItemName = new Label();
		private readonly SETextBox UIID = new SETextBox();
		private readonly SETextBox UIName = new SETextBox();
		private readonly TextBox UIComment = new TextBox();

		public SymbolsGroupInfo(SymbolsGroup TheGroup, string WithTargetInfoDisplayLanguage) : base(WithTargetInfoDisplayLanguage)
		{
			TableLayoutPanel Layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
			Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			UIItemName.Text = "Symbols Group";
			UIItemName.ForeColor = ZallanexColors.SEGreenLevel3;
			UIItemName.AutoSize = true;
			Layout.Controls.Add(UIItemName, 0, 0);
			Layout.SetColumnSpan(UIItemName, 2);
			// Row 0 holds the caption spanning both columns, so the editor rows start at 1.
			AddRow(Layout, "ID", UIID, 1);
			AddRow(Layout, "Name", UIName, 2);
			AddRow(Layout, "Comment", UIComment, 3);
			UIComment.Multiline = true;
			UIComment.Height = 60;
			Controls.Add(Layout);
			UIName.OnValueChanged += UIName_OnValueChanged;
			// Cancelling a name edit puts the group's current name back into the box;
			// WhenNameChanged ignores its argument, so null is enough.
			UIName.OnEditCancelled += (s, e) => WhenNameChanged(null);
			UIComment.Leave += UIComment_Leave;
			// Assigning through the property after the handlers are wired runs the full setup,
			// including the first display, for the initial group.
			Group = TheGroup;
		}

		private static void AddRow(TableLayoutPanel Layout, string Caption, Control Editor, int Row)
		{
			Layout.Controls.Add(new Label { Text = Caption, AutoSize = true }, 0, Row);
			Editor.Dock = DockStyle.Fill;
			Layout.Controls.Add(Editor, 1, Row);
		}

		public SymbolsGroup Group
		{
			get { return _DisplayedItem; }
			set
			{
				DetachEvents();
				_DisplayedItem = value;
				// With a null group the handlers stay detached and the boxes keep whatever text
				// they last showed.
				if (_DisplayedItem == null) return;
				InitializeUI();
				AttachEvents();
				UpdateDisplay();
			}
		}

		protected override void InitializeUI()
		{
			// The ID box is always read-only; name and comment follow the link's read-only flag,
			// read again each time a group is set.
			bool Editable = !_DisplayedItem.AttachedToLink.ReadOnly;
			UIID.ReadOnly = true;
			UIName.ReadOnly = !Editable;
			UIComment.ReadOnly = !Editable;
		}

		protected override void UpdateDisplay()
		{
			UIID.Text = _DisplayedItem.ID;
			WhenNameChanged(null);
			WhenCommentChanged(null);
		}

		protected override void AttachEvents()
		{
			if (_DisplayedItem == null) return;
			_DisplayedItem.OnNameChanged += WhenNameChanged;
			_DisplayedItem.OnCommentChanged += WhenCommentChanged;
		}

		protected override void DetachEvents()
		{
			if (_DisplayedItem == null) return;
			_DisplayedItem.OnNameChanged -= WhenNameChanged;
			_DisplayedItem.OnCommentChanged -= WhenCommentChanged;
		}

		private void WhenNameChanged(IItemCommonProperties TheItem)
		{
			UIName.Text = _DisplayedItem.Name;
		}

		private void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			// A comment with no text for the display language is shown as an empty box rather than
			// null.
			UIComment.Text = _DisplayedItem.Comment.GetString(TargetInfoDisplayLanguage) ?? string.Empty;
		}

		private void UIName_OnValueChanged(object sender, EventArgs e)
		{
			if (Utilities.IsItemNameIECCompatible(UIName.Text))
			{
				_DisplayedItem.Name = UIName.Text;
			}
			else
			{
				// A rejected name leaves the group unchanged and resets the box to the group's
				// current name.
				MessageBox.Show(TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);
				UIName.Text = _DisplayedItem.Name;
			}
		}

		private void UIComment_Leave(object sender, EventArgs e)
		{
			// The comment is saved only when focus leaves the box, not on each keystroke.
			if (!UIComment.ReadOnly) _DisplayedItem.Comment.SetString(UIComment.Text, TargetInfoDisplayLanguage);
		}

		protected override void Dispose(bool disposing)
		{
			// Removing the handlers on explicit disposal keeps the group's events from reaching a
			// disposed panel.
			if (disposing) DetachEvents();
			base.Dispose(disposing);
		}
	}
}
