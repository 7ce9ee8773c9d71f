using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;
using JaldeMex;
using System.Drawing;

namespace SymbolsDisplay
{
	/// <inheritdoc />
	public class DataTypesGroupInfo : BaseInfo
	{
		#region Construction / Destruction

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="TheDataType">the considered data type</param>
		/// <param name="WithTargetInfoDisplayLanguage">the target language for string information egilbe for the items</param>
		public DataTypesGroupInfo(DataTypeListItem TheDataType, string WithTargetInfoDisplayLanguage):base(WithTargetInfoDisplayLanguage)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// ref to the displayed item
			_DisplayedItem = TheDataType as DataTypesGroup;

			// set specific field layout
			UIItemName.ForeColor = ZallanexColors.SEGreenLevel3;

		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Get and set the item for which data are displayed
		/// </summary>
		public DataTypeListItem DataTypeGroup
		{
			get
			{
				return _DisplayedItem;
			}

			// Detach must run before the field is replaced, or the handlers would stay attached to
			// the old item and keep updating this panel.
			set
			{
				// unlink from existing item
				DetachEvents();

				// set the item
				_DisplayedItem = value as DataTypesGroup;

				// initialize the UI
				InitializeUI();

				// attach to the new item
				AttachEvents();

				// refresh target display UI
				UpdateDisplay();
			}
		}

		#endregion

		#region Protected Methods

		/// <inheritdoc />
		protected override void LocalizeUI()
		{
			// The comment editor starts in the target display language given at construction.
			UIComment.InitialLanguage = TargetInfoDisplayLanguage;
		}

		/// <inheritdoc />
		protected override void UpdateDisplay()
		{
			// ID
			WhenIDChanged(null);

			// name
			WhenNameChanged(null);

			// comment
			WhenCommentChanged(null);
			
			// origin
			WhenOriginChanged(null);
		}

		/// <inheritdoc />
		protected override void InitializeUI()
		{
			// Edit rights follow the read-only flag of the link the item is attached to, and are
			// re-evaluated each time a new item is set.
			bool _ElementCouldBeEdited = !_DisplayedItem.AttachedToLink.ReadOnly;
			// ID
			UIID.ReadOnly = true;

			// The ID is never editable here, whatever the link state.
			UIID.Text = _DisplayedItem.ID;
			// name
			UIName.ReadOnly = !_ElementCouldBeEdited;
			
			// comment
			UIComment.ReadOnly = !_ElementCouldBeEdited;
			UIComment.Comment = _DisplayedItem.Comment;
			
			// origin
			UIOrigin.Origin = _DisplayedItem.Origin;
			UIOrigin.ReadOnly = !_ElementCouldBeEdited;
		}

		/// <inheritdoc />
		protected override void AttachEvents()
		{
			if (_DisplayedItem != null)
			{
				// attach each field to dedicated links
				_DisplayedItem.OnNameChanged += WhenNameChanged;
				// The ID has no change event, so the ID field is only refreshed by InitializeUI
				// and UpdateDisplay.
				_DisplayedItem.OnCommentChanged += WhenCommentChanged;
				_DisplayedItem.OnOriginChanged += WhenOriginChanged;
			}
		}

		/// <inheritdoc />
		protected override void DetachEvents()
		{
			if (_DisplayedItem != null)
			{
				// detach each field to dedicated links
				_DisplayedItem.OnNameChanged -= WhenNameChanged;
				// This must mirror AttachEvents handler for handler, so no subscription outlives
				// the displayed item.
				_DisplayedItem.OnCommentChanged -= WhenCommentChanged;
				_DisplayedItem.OnOriginChanged -= WhenOriginChanged;
			}
		}

		/// <inheritdoc />
		protected override void AttachToUI()
		{
			// attach to events related to update of the displayed elements
			UIName.OnValueChanged += UIName_OnValueChanged;
			UIName.OnEditCancelled += UIName_OnEditCancelled;

			// Origin changes are written to the item at once, with no validation step as for the
			// name.
			UIOrigin.OnOriginModified += UIOrigin_OnOriginModified;
		}

		#region Events handler

		/// <summary>
		/// Event handler raised when value of group name is changed
		/// </summary>
		/// <param name="sender">the object that raise the event</param>
		/// <param name="e">Argument of the raised event.</param>
		private void UIName_OnValueChanged(object sender, EventArgs e)
		{
			// Only a name passing the IEC 61131 check reaches the item, so the item never holds a
			// non-compliant name typed here.
			if (Utilities.IsItemNameIECCompatible(UIName.Text))
			{
				_DisplayedItem.Name = UIName.Text;
			}
			else
			{
				MessageBox.Show(TopLevelControl, "Name is not IEC61131 compliant !", "Error", MessageBoxButtons.OK);
				// A rejected entry is overwritten with the item's current name, so the field and
				// the item stay in sync.
				UIName.Text = _DisplayedItem.Name;
			}
		}

		/// <summary>
		/// Event handler raised when modification of group name is cancelled
		/// </summary>
		/// <param name="sender">the object that raise the event</param>
		/// <param name="e">Argument of the raised event.</param>
		private void UIName_OnEditCancelled(object sender, EventArgs e)
		{
			// A cancelled edit is discarded by reloading the name from the item.
			WhenNameChanged(null);
		}

		/// <summary>
		/// Event handler raised when origin is modified by user.
		/// </summary>
		/// <param name="sender">the object that raise the event</param>
		/// <param name="e">Argument of the raised event.</param>
		private void UIOrigin_OnOriginModified(object sender, EventArgs e)
		{
			// update target attribute
			_DisplayedItem.Origin = UIOrigin.Origin;
		}

		/// <summary>
		/// Refresh UI when ID is changed
		/// </summary>
		/// <param name="TheItem">the item which have changed</param>
		private void WhenIDChanged(IItemCommonProperties TheItem)
		{
			UIID.Text = _DisplayedItem.ID;
		}

		/// <summary>
		/// Refresh UI when name is changed
		/// </summary>
		/// <param name="TheItem">the item which have changed</param>
		private void WhenNameChanged(IItemCommonProperties TheItem)
		{
			UIName.Text = _DisplayedItem.Name;
		}

		/// <summary>
		/// Refresh UI when comment is changed
		/// </summary>
		/// <param name="TheItem">the item which have changed</param>
		private void WhenCommentChanged(IItemCommonProperties TheItem)
		{
			// The comment editor refreshes itself rather than being given _DisplayedItem.Comment.
			UIComment.UpdateValue();
		}

		/// <summary>
		/// Refresh UI when origin is changed
		/// </summary>
		/// <param name="TheItem">the item which have changed</param>
		private void WhenOriginChanged(IItemCommonProperties TheItem)
		{
			UIOrigin.Origin = _DisplayedItem.Origin;
		}

		#endregion
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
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

			// detach events
			if (_DisplayedItem != null)
			{
				// Handlers are removed before the control is disposed, so item events cannot reach
				// a disposed panel.
				DetachEvents();
			}

			base.Dispose( disposing );

			// The reference is cleared only after detaching, since DetachEvents needs it to
			// unsubscribe.
			_DisplayedItem = null;
		}
		#endregion

		#region Component Designer generated code
		private JaldeMex.SELabel seLabel4;
		private SymbolsDisplay.SpecificControls.CommentEditor UIComment;
		private JaldeMex.SETextBox UIID;
		private JaldeMex.SELabel seLabel2;
		private JaldeMex.SETextBox UIName;
		private System.Windows.Forms.Label UIItemName;
		private SymbolsDisplay.SpecificControls.OriginSelector UIOrigin;

		private JaldeMex.SELabel seLabel3;
		private System.Windows.Forms.Panel UICommonInfoPanel;
		private System.Windows.Forms.Splitter splitter1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.seLabel4 = new JaldeMex.SELabel();
			this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
			this.UIID = new JaldeMex.SETextBox();
			this.seLabel2 = new JaldeMex.SELabel();
			this.UIName = new JaldeMex.SETextBox();
			this.UIItemName = new System.Windows.Forms.Label();
			this.UIOrigin = new SymbolsDisplay.SpecificControls.OriginSelector();
			this.seLabel3 = new JaldeMex.SELabel();
			this.UICommonInfoPanel = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.UICommonInfoPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// seLabel4
			// 
			this.seLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel4.Location = new System.Drawing.Point(19, 79);
			this.seLabel4.Name = "seLabel4";
			this.seLabel4.Size = new System.Drawing.Size(78, 14);
			this.seLabel4.TabIndex = 18;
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
			this.UIComment.Size = new System.Drawing.Size(362, 60);
			this.UIComment.TabIndex = 17;
			// 
			// UIID
			// 
			this.UIID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.UIID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.UIID.Location = new System.Drawing.Point(103, 27);
			this.UIID.Name = "UIID";
			this.UIID.ReadOnly = true;
			this.UIID.Size = new System.Drawing.Size(362, 20);
			this.UIID.TabIndex = 15;
			// 
			// seLabel2
			// 
			this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel2.Location = new System.Drawing.Point(19, 53);
			this.seLabel2.Name = "seLabel2";
			this.seLabel2.Size = new System.Drawing.Size(78, 17);
			this.seLabel2.TabIndex = 14;
			this.seLabel2.Text = "Group Name :";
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
			this.UIName.Size = new System.Drawing.Size(362, 20);
			this.UIName.TabIndex = 13;
			// 
			// UIItemName
			// 
			this.UIItemName.AutoSize = true;
			this.UIItemName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.UIItemName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.UIItemName.Location = new System.Drawing.Point(-3, 0);
			this.UIItemName.Name = "UIItemName";
			this.UIItemName.Size = new System.Drawing.Size(106, 13);
			this.UIItemName.TabIndex = 12;
			this.UIItemName.Text = "Group of Data Types";
			// 
			// UIOrigin
			// 
			this.UIOrigin.Location = new System.Drawing.Point(345, 0);
			this.UIOrigin.Name = "UIOrigin";
			this.UIOrigin.Size = new System.Drawing.Size(120, 24);
			this.UIOrigin.TabIndex = 19;
			// 
			// seLabel3
			// 
			this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.seLabel3.Location = new System.Drawing.Point(22, 29);
			this.seLabel3.Name = "seLabel3";
			this.seLabel3.Size = new System.Drawing.Size(75, 13);
			this.seLabel3.TabIndex = 20;
			this.seLabel3.Text = "ID :";
			this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UICommonInfoPanel
			// 
			this.UICommonInfoPanel.Controls.Add(this.UIOrigin);
			this.UICommonInfoPanel.Controls.Add(this.UIItemName);
			this.UICommonInfoPanel.Controls.Add(this.seLabel3);
			this.UICommonInfoPanel.Controls.Add(this.UIName);
			this.UICommonInfoPanel.Controls.Add(this.seLabel2);
			this.UICommonInfoPanel.Controls.Add(this.seLabel4);
			this.UICommonInfoPanel.Controls.Add(this.UIID);
			this.UICommonInfoPanel.Controls.Add(this.UIComment);
			this.UICommonInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.UICommonInfoPanel.Location = new System.Drawing.Point(0, 0);
			this.UICommonInfoPanel.Name = "UICommonInfoPanel";
			this.UICommonInfoPanel.Size = new System.Drawing.Size(468, 153);
			this.UICommonInfoPanel.TabIndex = 21;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 153);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(468, 3);
			this.splitter1.TabIndex = 22;
			this.splitter1.TabStop = false;
			// 
			// DataTypesGroupInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.UICommonInfoPanel);
			this.Name = "DataTypesGroupInfo";
			this.Size = new System.Drawing.Size(468, 417);
			this.UICommonInfoPanel.ResumeLayout(false);
			this.UICommonInfoPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		// ref to the displayed item
		private DataTypesGroup _DisplayedItem;
	}
}
