/*
 * A Windows Forms user control that edits one enumeration value in place. Setting Value fills the
 * name, value and comment boxes, and edits in those boxes are written straight back to that same
 * object. A name the object rejects is put back in the box, while value text is first converted
 * using the BaseOfType kind and any failure is shown in a message box. Cancelling an edit reloads
 * the box from the object, and the OK button raises OnClose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay.SpecificControls
{
	public class EnumerationValueEditor : UserControl
	{
		private JaldeMex.SEButton UIOK;
		private JaldeMex.SETextBox UIName;
		private JaldeMex.SETextBox UIValue;
		private CommentEditor UIComment;
		private JaldeMex.SELabel seLabel1;
        private JaldeMex.SELabel seLabel2;
        private JaldeMex.SELabel seLabel3;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		private ValueOfEnumerationDataType _Value;
		/// <summary>
		/// True only while the Value setter rebuilds the display, so the change handlers ignore
		/// text the control writes itself instead of writing it back into the object.
		/// </summary>
		private bool _InternalChange = false;

		public EnumerationValueEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			UIComment.ReadOnly = false;
		}

		/// <summary>
		/// The value of enum to be edited.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ValueOfEnumerationDataType Value
		{
			get { return _Value; }
			set 
			{ 
				_InternalChange = true;
				_Value = value;
				BuildDisplay();
				_InternalChange = false;
			}
		}

		public DataTypeKind BaseOfType { get; set; }
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InitialLanguage
		{
			get 
			{
				return UIComment.InitialLanguage;
			}
			set 
			{
				UIComment.InitialLanguage = value;
			}
		}

		/// <summary>
		/// Refreshes only the comment editor; the name and value boxes change only when Value is
		/// set again.
		/// </summary>
		public void UpdateDisplay() 
		{
			UIComment.UpdateValue();
		}

		private void BuildDisplay()
		{
			if (_Value != null) 
			{
				UIName.Text = _Value.Name;
				UIValue.Text = _Value.Value.ToString();

				UIComment.Comment = _Value.Description;
			}
			else
			{
				UIName.Text = "";
				UIValue.Text = "";
				UIComment.Comment = null;

			}
		}

		#region Events

		public event EventHandler OnClose;

		#endregion

		private void UIOK_Click(object sender, System.EventArgs e)
		{
			// With no subscriber the click does nothing, and the event arguments are passed as
			// null.
			if (OnClose != null)
				OnClose(this, null);
		}

		private void UIName_OnValueChanged(object sender, EventArgs e)
		{
			if (_InternalChange) return;

			if (_Value != null)
			{
				try
				{
					_Value.Name = UIName.Text;
				}
				catch
				{
					// If the name setter throws, the stored name is put back so the box and the
					// object agree.
					UIName.Text = _Value.Name;
				}
			}
		}

		private void UIName_OnEditCancelled(object sender, EventArgs e)
		{
			if (_Value == null) return;

			UIName.Text = _Value.Name;
		}

		private void UIValue_OnValueChanged(object sender, EventArgs e)
		{
			if (_InternalChange) return;

			try 
			{
				// The same text can convert or fail depending on BaseOfType; on failure the object
				// keeps its old value while the box keeps the typed text.
				object newValue = Utilities.MakeValueForType(UIValue.Text, BaseOfType);
				_Value.Value = newValue;
			}
			catch(Exception exc)
			{
                MessageBox.Show(this.TopLevelControl, "Action not completed: \r\n" + exc.Message, "Error", MessageBoxButtons.OK);
			}
		}

		private void UIValue_OnEditCancelled(object sender, EventArgs e)
		{
			if (_Value == null) return;

			UIValue.Text = _Value.Value.ToString();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.UIOK = new JaldeMex.SEButton();
            this.UIName = new JaldeMex.SETextBox();
            this.UIValue = new JaldeMex.SETextBox();
            this.UIComment = new SymbolsDisplay.SpecificControls.CommentEditor();
            this.seLabel1 = new JaldeMex.SELabel();
            this.seLabel2 = new JaldeMex.SELabel();
            this.seLabel3 = new JaldeMex.SELabel();
            this.SuspendLayout();
            // 
            // UIOK
            // 
            this.UIOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.UIOK.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.UIOK.ButtonMeaning = JaldeMex.SEMeans.Normal;
            this.UIOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.UIOK.Location = new System.Drawing.Point(216, 156);
            this.UIOK.Name = "UIOK";
            this.UIOK.Size = new System.Drawing.Size(75, 23);
            this.UIOK.TabIndex = 0;
            this.UIOK.Text = "OK";
            this.UIOK.UseVisualStyleBackColor = false;
            this.UIOK.Click += new System.EventHandler(this.UIOK_Click);
            // 
            // UIName
            // 
            this.UIName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIName.Location = new System.Drawing.Point(65, 20);
            this.UIName.Name = "UIName";
            this.UIName.Size = new System.Drawing.Size(226, 20);
            this.UIName.TabIndex = 1;
            this.UIName.OnValueChanged += new System.EventHandler(this.UIName_OnValueChanged);
            this.UIName.OnEditCancelled += new System.EventHandler(this.UIName_OnEditCancelled);
            // 
            // UIValue
            // 
            this.UIValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIValue.Location = new System.Drawing.Point(65, 46);
            this.UIValue.Name = "UIValue";
            this.UIValue.Size = new System.Drawing.Size(226, 20);
            this.UIValue.TabIndex = 2;
            this.UIValue.OnValueChanged += new System.EventHandler(this.UIValue_OnValueChanged);
            this.UIValue.OnEditCancelled += new System.EventHandler(this.UIValue_OnEditCancelled);
            // 
            // UIComment
            // 
            this.UIComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIComment.Location = new System.Drawing.Point(65, 73);
            this.UIComment.Name = "UIComment";
            this.UIComment.Size = new System.Drawing.Size(226, 77);
            this.UIComment.TabIndex = 3;
            // 
            // seLabel1
            // 
            this.seLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel1.Location = new System.Drawing.Point(6, 22);
            this.seLabel1.Name = "seLabel1";
            this.seLabel1.Size = new System.Drawing.Size(53, 18);
            this.seLabel1.TabIndex = 4;
            this.seLabel1.Text = "Name :";
            this.seLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel2
            // 
            this.seLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel2.Location = new System.Drawing.Point(3, 48);
            this.seLabel2.Name = "seLabel2";
            this.seLabel2.Size = new System.Drawing.Size(56, 18);
            this.seLabel2.TabIndex = 5;
            this.seLabel2.Text = "Value :";
            this.seLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // seLabel3
            // 
            this.seLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.seLabel3.Location = new System.Drawing.Point(3, 73);
            this.seLabel3.Name = "seLabel3";
            this.seLabel3.Size = new System.Drawing.Size(56, 12);
            this.seLabel3.TabIndex = 6;
            this.seLabel3.Text = "Comment :";
            this.seLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // EnumerationValueEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.seLabel3);
            this.Controls.Add(this.seLabel2);
            this.Controls.Add(this.seLabel1);
            this.Controls.Add(this.UIComment);
            this.Controls.Add(this.UIValue);
            this.Controls.Add(this.UIName);
            this.Controls.Add(this.UIOK);
            this.Name = "EnumerationValueEditor";
            this.Size = new System.Drawing.Size(294, 182);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
