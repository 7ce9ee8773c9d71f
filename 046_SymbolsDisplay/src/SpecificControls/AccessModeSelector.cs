/*
 * Hosts a flat drop-down list of six access-mode captions and maps the selected index straight
 * onto the AccessMode enum, so the item order must match the enum's numeric values. The AccessMode
 * property and the combo's change handler both keep _AccessMode in step with the selection.
 * OnAccessModeChanged is raised only from the handler, and only when the index moves to a value
 * _AccessMode does not yet hold. LocalAccessIndicator toggles a square "$" label docked left of
 * the combo.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using JaldeMex.SymbolSharing;
using JaldeMex;

namespace SymbolsDisplay.SpecificControls
{
   public class AccessModeSelector : UserControl
   {
      private SEComboBox _Combo;
      private AccessMode _AccessMode;
      private bool _LocalAccessIndicator = false;
      private System.ComponentModel.IContainer components;
      public AccessModeSelector()
      {
         InitializeComponent();
      }
      public AccessModeSelector(System.ComponentModel.IContainer container)
      {
         container.Add(this);
         InitializeComponent();
      }


      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public AccessMode AccessMode
      {
         get
         {
            return _AccessMode;
         }
         set
         {
            if (_AccessMode != value)
            {
               _AccessMode = value;
               // _AccessMode is stored before SelectedIndex is set, so the change handler that
               // this triggers finds no difference and raises no OnAccessModeChanged; only
               // selections made in the combo itself notify listeners.
               _Combo.SelectedIndex = ((int)_AccessMode);
            }
         }
      }
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool LocalAccessIndicator
      {
         get
         {
            return _LocalAccessIndicator;
         }
         set
         {
            // Example: on a new control the field is already false, so setting false passes only
            // through the second test, and that call adds the first "$" label.
            if (_LocalAccessIndicator != value || (!value && !this.Controls.ContainsKey("$")))
            {
               _LocalAccessIndicator = value;
               DisplayLocalAccessIndicator();
            }
         }
      }
      public bool ReadOnly
      {
         get
         {
            return _Combo.ReadOnly;
         }
         set
         {
            _Combo.ReadOnly = value;
         }
      }

      public event EventHandler OnAccessModeChanged;

      private void _Combo_SelectedIndexChanged(object sender, EventArgs e)
      {
         AccessMode oldAccessMode = _AccessMode;
         // Inverse of the cast in the AccessMode setter: index 3 ("ReadOnly" in the list) becomes
         // (AccessMode)3.
         _AccessMode = (AccessMode)_Combo.SelectedIndex;
         if (oldAccessMode != _AccessMode)
         {
            this.Text = _Combo.SelectedItem.ToString();
            if (OnAccessModeChanged != null)
               OnAccessModeChanged(this, null);
         }
      }
      private void DisplayLocalAccessIndicator()
      {
         // The "$" label exists only while the indicator is false. It is added or removed only
         // when the value changes, or when false is set and the label is not there yet, so it
         // never duplicates.
         if (_LocalAccessIndicator)
         {
            if (this.Controls.ContainsKey("$"))
               this.Controls.RemoveByKey("$");
         }
         else
         {
            Label l = new Label();
            // The label is square, sized from the control's current height, and docked left so the
            // Fill-docked combo takes the remaining width.
            l.Width = this.Height;
            l.Height = this.Height;
            l.Dock = DockStyle.Left;
            l.Name = "$";
            l.Text = "$";
            this.Controls.Add(l);
         }
      }
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
            components.Dispose();
         base.Dispose(disposing);
      }
      private void InitializeComponent()
      {
         _Combo = new SEComboBox();
         _Combo.Dock = DockStyle.Fill;
         this.Controls.Add(_Combo);
         if (!this.DesignMode)
         {
            _Combo.Items.Add("Not Specified");
            _Combo.Items.Add("No Access");
            _Combo.Items.Add("Constant");
            _Combo.Items.Add("ReadOnly");
            _Combo.Items.Add("ReadWrite");
            _Combo.Items.Add("WriteOnly");
         }
         _Combo.SelectedIndex = 0;
         _Combo.DropDownStyle = ComboBoxStyle.DropDownList;
         _Combo.FlatStyle = FlatStyle.Flat;
         _Combo.SelectedIndexChanged += new EventHandler(_Combo_SelectedIndexChanged);
         this.Text = _Combo.SelectedItem.ToString();
      }
   }
}
