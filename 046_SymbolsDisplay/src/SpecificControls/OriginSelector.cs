/*
 * Shows a symbol's origin in a clickable label and lets the user edit it. Clicking toggles between
 * UDEF and DEFINED_BY_SYSTEM and raises OnOriginModified. DisplayText then picks the caption and
 * color for the current origin, and hides the label when it is read-only with a UDEF origin. Text
 * can only be written from inside DisplayText, which raises a guard flag around its writes.
 * ReadOnly also drives Enabled, the border and the background color, which contrasts with the
 * parent's color when editable and matches it when read-only.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
   public class OriginSelector : System.Windows.Forms.Label
   {
      private bool _ReadOnly = false;
      private bool _InternalSetText = false;

      private OriginType _Origin;
      private int _DefaultWidth = 120;
      public OriginSelector():base()
      {
         this.TextAlign = ContentAlignment.MiddleRight;
         this.Anchor = AnchorStyles.Top | AnchorStyles.Right;
         this.AutoSize = false;
         this.Width = _DefaultWidth;
         this.Height = 24;
         this.DisplayText();
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool ReadOnly
      {
         get
         {
            return _ReadOnly;
         }
         set
         {
            _ReadOnly = value;
            // A disabled label receives no clicks, so read-only mode blocks toggling here as well
            // as through the check in OnClick.
            this.Enabled = !_ReadOnly;
            this.DisplayText();
            if (_ReadOnly)
               this.BorderStyle = BorderStyle.None;
            else
               this.BorderStyle = BorderStyle.FixedSingle;
            SetBackgroundColor();
         }
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public OriginType Origin
      {
         get
         {
            return _Origin;
         }
         set
         {
            _Origin = value;
            DisplayText();
         }
      }

      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override Color ForeColor
      {
         get
         {
            return base.ForeColor;
         }
         set
         {
            base.ForeColor = value;
         }
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override ContentAlignment TextAlign
      {
         get
         {
            return base.TextAlign;
         }
         set
         {
            base.TextAlign = value;
         }
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override AnchorStyles Anchor
      {
         get
         {
            return base.Anchor;
         }
         set
         {
            base.Anchor = value;
         }
      }
      /// <summary>
      /// Any Text assignment from outside DisplayText throws InvalidOperationException; the Hidden
      /// serialization attribute keeps the designer from writing a Text assignment into generated
      /// code that would then throw.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override string Text
      {
         get
         {
            return base.Text;
         }
         set
         {
            if (_InternalSetText == false)
               throw new InvalidOperationException();
            base.Text = value;
         }
      }
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public override bool AutoSize
      {
         get
         {
            return base.AutoSize;
         }
         set
         {
            base.AutoSize = value;
         }
      }
      public event EventHandler OnOriginModified;
      protected override void OnClick(System.EventArgs e)
      {
         if (!_ReadOnly)
         {
            // Any origin other than UDEF, including GENERATED, goes to UDEF, so GENERATED cannot
            // be reached by clicking: GENERATED goes to UDEF, then DEFINED_BY_SYSTEM, then back to
            // UDEF.
            if (_Origin == OriginType.UDEF)
               _Origin = OriginType.DEFINED_BY_SYSTEM;
            else
               _Origin = OriginType.UDEF;
            DisplayText();
            if (OnOriginModified != null)
               OnOriginModified(this, null);
         }
         base.OnClick(e);
      }
      protected override void OnParentBackColorChanged(EventArgs e)
      {
         SetBackgroundColor();
         base.OnParentBackColorChanged(e);
      }

      private void SetBackgroundColor()
      {
         if (!_ReadOnly)
         {
            // Editable: white on an ultra-light-grey parent, otherwise ultra-light grey, so the
            // field stands out; read-only: the parent's own color, and nothing changes when there
            // is no parent.
            if (this.Parent != null && this.Parent.BackColor == JaldeMex.ZallanexColors.SEUltraLightGrey)
               this.BackColor = Color.White;
            else
               this.BackColor = JaldeMex.ZallanexColors.SEUltraLightGrey;
         }
         else if (this.Parent != null)
            this.BackColor = this.Parent.BackColor;
      }
      private void DisplayText()
      {
         if (!this.DesignMode)
            this.Visible = !_ReadOnly || (_ReadOnly && _Origin != OriginType.UDEF);
         else
            return;
         _InternalSetText = true;
         switch (_Origin)
         {
            case OriginType.DEFINED_BY_SYSTEM:
               this.Text = SymbolsDisplay.Properties.Resources.DefinedBySystemItem;
               this.ForeColor = JaldeMex.ZallanexColors.SEGreenLevel3;
               break;
            case OriginType.GENERATED:
               this.Text = SymbolsDisplay.Properties.Resources.GeneratedItem;
               this.ForeColor = JaldeMex.ZallanexColors.SEOptionText;
               break;
            // Covers UDEF and any other value not listed above; when read-only it shows no text,
            // matching the hidden state set at the top.
            default:
               if (!_ReadOnly)
                  this.Text = SymbolsDisplay.Properties.Resources.UserDefinedItem;
               else
                  this.Text = string.Empty;
               this.ForeColor = JaldeMex.ZallanexColors.SEText;
               break;
         }
         _InternalSetText = false;
      }
   }
}
