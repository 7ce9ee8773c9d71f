/*
 * Edits a single value of a range inline. A text box converts each edit to the range's value data
 * type and writes it straight into SimpleValue, and the Ok button is enabled only while the last
 * check passed. Ranges and SimpleValue must both be set before the user types, since the handlers
 * read them without null checks. Ok keeps whatever was written, while Cancel restores the value
 * captured when SimpleValue was assigned. Either button removes the editor from its associated
 * control's parent and then raises OnClose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JaldeMex;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace SymbolsDisplay.SpecificControls
{
   public class RangeSimpleValueEditor : UserControl
   {
      private RangeDefinition _Ranges;
      private SimpleValue _SimpleValue;
      private SimpleRange _SimpleRange;
      private Control _AssociatedTo;
      private object _InitialValue;
      private System.ComponentModel.IContainer components;
      private SEButton UIOk;
      private SEButton UICancel;
      private ErrorProvider UIValueErrorProvider;
      private Panel UISimpleValueView;
      private SELabel seLabel6;
      private SETextBox UISimpleValue;
      private SELabel seLabel5;
      private Panel UIButtonPanel;
      private CommentEditor UIComment;
      private bool _Creation = true;
      private bool _ValidationResult = true;
      public RangeSimpleValueEditor(Control AssociatedTo):base()
      {
         _AssociatedTo = AssociatedTo;
         this.SuspendLayout();
         InitializeComponent();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public RangeDefinition Ranges
      {
         get
         {
            return _Ranges;
         }
         set
         {
            _Ranges = value;
         }
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public SimpleValue SimpleValue
      {
         get
         {
            return _SimpleValue;
         }
         set
         {
            _SimpleValue = value;
            // Captures the value at assignment time so Cancel can put it back; the assigned
            // SimpleValue must not be null.
            _InitialValue = _SimpleValue.Value;
         }
      }
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

      public event EventHandler OnClose;

      /// <summary>
      /// Every write also sets UIOk.Enabled, so Ok follows the latest validation result.
      /// </summary>
      private bool ValidationResult
      {
         get
         {
            return _ValidationResult;
         }
         set
         {
            _ValidationResult = value;
            UIOk.Enabled = _ValidationResult;
         }
      }

      public void RemoveThisControl()
      {
         // Shrinks the parent by this editor's height plus a 10-pixel margin, e.g. a 142-pixel
         // editor takes 152 pixels off, then re-anchors the associated control to all four sides;
         // _AssociatedTo and its Parent must not be null.
         _AssociatedTo.Parent.Height = _AssociatedTo.Parent.Height - this.Height - 10;
         _AssociatedTo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         _AssociatedTo.Parent.Controls.Remove(this);
      }
      private void UICancel_Click(object sender, EventArgs e)
      {
         _SimpleValue.Value = _InitialValue;
         RemoveThisControl();
         if (OnClose != null)
            OnClose(this, null);
      }
      private void UIOk_Click(object sender, EventArgs e)
      {
         RemoveThisControl();
         if (OnClose != null)
            OnClose(this, null);
      }
      private void UISimpleValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         try
         {
            // This checks that the text converts and that the value is valid. It never cancels, so focus may leave, and
            // it writes nothing to the value. Ranges must be set before editing starts.
            object o = Utilities.MakeValueForType(this.UISimpleValue.Text, _Ranges.RangeValueDataType);
            UIValueErrorProvider.SetError(this.UISimpleValue, string.Empty);
            ValidationResult = _SimpleValue.IsValid;
         }
         catch
         {
            ValidationResult = false;
            UIValueErrorProvider.SetError(this.UISimpleValue, "Value not valid regarding dataType");
         }
      }

      private void UISimpleValue_OnValueChanged(object sender, EventArgs e)
      {
         try
         {
            object newVal = Utilities.MakeValueForType(this.UISimpleValue.Text, _Ranges.RangeValueDataType);
            UIValueErrorProvider.SetError(this.UISimpleValue, string.Empty);
            _SimpleValue.Value = newVal;
            ValidationResult = _SimpleValue.IsValid;
         }
         catch
         {
            // On a failed conversion _SimpleValue keeps the last value that did convert, and Ok
            // stays disabled until the text converts and passes IsValid.
            ValidationResult = false;
            UIValueErrorProvider.SetError(this.UISimpleValue, "Value not valid regarding dataType");
         }

      }

      /// <summary>
      /// Reverts the box to the last value written by OnValueChanged, not to the value present when
      /// editing began.
      /// </summary>
      private void UISimpleValue_OnEditCancelled(object sender, EventArgs e)
      {
         // The value is converted to its string form, whatever its runtime type.
         this.UISimpleValue.Text = Convert.ToString(_SimpleValue.Value);
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
            components.Dispose();
         base.Dispose(disposing);
      }

      /// <summary>
      /// Lays out the value text box and comment editor in a fill panel above a bottom-docked
      /// Ok/Cancel panel; the error provider is created on the components container, which Dispose
      /// releases.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.UIOk = new SEButton();
         this.UICancel = new SEButton();
         this.UIValueErrorProvider = new ErrorProvider(this.components);
         this.UIButtonPanel = new Panel();
         this.UISimpleValueView = new Panel();
         this.UIComment = new CommentEditor();
         this.seLabel6 = new SELabel();
         this.UISimpleValue = new SETextBox();
         this.seLabel5 = new SELabel();
         ((System.ComponentModel.ISupportInitialize)(this.UIValueErrorProvider)).BeginInit();
         this.UIButtonPanel.SuspendLayout();
         this.UISimpleValueView.SuspendLayout();
         this.SuspendLayout();
         // 
         // UIOk
         // 
         this.UIOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
         this.UIOk.BackColor = SystemColors.ButtonHighlight;
         this.UIOk.ButtonMeaning = SEMeans.Normal;
         this.UIOk.FlatStyle = FlatStyle.Flat;
         this.UIOk.ForeColor = SystemColors.ControlText;
         this.UIOk.Location = new Point(161, 5);
         this.UIOk.Name = "UIOk";
         this.UIOk.Size = new Size(76, 23);
         this.UIOk.TabIndex = 9;
         this.UIOk.Text = "Ok";
         this.UIOk.UseVisualStyleBackColor = false;
         this.UIOk.Click += new EventHandler(this.UIOk_Click);
         // 
         // UICancel
         // 
         this.UICancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
         this.UICancel.BackColor = SystemColors.ButtonHighlight;
         this.UICancel.ButtonMeaning = SEMeans.Normal;
         this.UICancel.FlatStyle = FlatStyle.Flat;
         this.UICancel.ForeColor = SystemColors.ControlText;
         this.UICancel.Location = new Point(243, 5);
         this.UICancel.Name = "UICancel";
         this.UICancel.Size = new Size(106, 23);
         this.UICancel.TabIndex = 9;
         this.UICancel.Text = "Cancel";
         this.UICancel.UseVisualStyleBackColor = false;
         this.UICancel.Click += new EventHandler(this.UICancel_Click);
         // 
         // UIValueErrorProvider
         // 
         this.UIValueErrorProvider.ContainerControl = this;
         // 
         // UIButtonPanel
         // 
         this.UIButtonPanel.Controls.Add(this.UIOk);
         this.UIButtonPanel.Controls.Add(this.UICancel);
         this.UIButtonPanel.Dock = DockStyle.Bottom;
         this.UIButtonPanel.Location = new Point(0, 111);
         this.UIButtonPanel.Name = "UIButtonPanel";
         this.UIButtonPanel.Size = new Size(352, 31);
         this.UIButtonPanel.TabIndex = 11;
         // 
         // UISimpleValueView
         // 
         this.UISimpleValueView.Controls.Add(this.UIComment);
         this.UISimpleValueView.Controls.Add(this.seLabel6);
         this.UISimpleValueView.Controls.Add(this.UISimpleValue);
         this.UISimpleValueView.Controls.Add(this.seLabel5);
         this.UISimpleValueView.Dock = DockStyle.Fill;
         this.UISimpleValueView.Location = new Point(0, 0);
         this.UISimpleValueView.Name = "UISimpleValueView";
         this.UISimpleValueView.Size = new Size(352, 111);
         this.UISimpleValueView.TabIndex = 13;
         // 
         // UIComment
         // 
         this.UIComment.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         this.UIComment.Location = new Point(91, 34);
         this.UIComment.Name = "UIComment";
         this.UIComment.Size = new Size(258, 71);
         this.UIComment.TabIndex = 9;
         // 
         // seLabel6
         // 
         this.seLabel6.ForeColor = Color.FromArgb(0, 0, 0);
         this.seLabel6.Location = new Point(13, 34);
         this.seLabel6.Name = "seLabel6";
         this.seLabel6.Size = new Size(72, 13);
         this.seLabel6.TabIndex = 8;
         this.seLabel6.Text = "Comment :";
         this.seLabel6.TextAlign = ContentAlignment.MiddleRight;
         // 
         // UISimpleValue
         // 
         this.UISimpleValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.UISimpleValue.BorderStyle = BorderStyle.FixedSingle;
         this.UISimpleValue.Location = new Point(91, 6);
         this.UISimpleValue.Name = "UISimpleValue";
         this.UISimpleValue.Size = new Size(258, 20);
         this.UISimpleValue.TabIndex = 6;
         this.UISimpleValue.OnValueChanged += new EventHandler(this.UISimpleValue_OnValueChanged);
         this.UISimpleValue.OnEditCancelled += new EventHandler(this.UISimpleValue_OnEditCancelled);
         this.UISimpleValue.Validating += new CancelEventHandler(this.UISimpleValue_Validating);
         // 
         // seLabel5
         // 
         this.seLabel5.AutoSize = true;
         this.seLabel5.ForeColor = Color.FromArgb(0, 0, 0);
         this.seLabel5.Location = new Point(13, 8);
         this.seLabel5.Name = "seLabel5";
         this.seLabel5.Size = new Size(72, 13);
         this.seLabel5.TabIndex = 7;
         this.seLabel5.Text = "Single Value :";
         // 
         // RangeSimpleValueEditor
         // 
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add(this.UISimpleValueView);
         this.Controls.Add(this.UIButtonPanel);
         this.Name = "RangeSimpleValueEditor";
         this.Size = new Size(352, 142);
         ((System.ComponentModel.ISupportInitialize)(this.UIValueErrorProvider)).EndInit();
         this.UIButtonPanel.ResumeLayout(false);
         this.UISimpleValueView.ResumeLayout(false);
         this.UISimpleValueView.PerformLayout();
         this.ResumeLayout(false);
      }
   }
}
