using System;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
	partial class BasicDataTypeComboBox
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_Combo = new SEComboBox();
			_Combo.Dock = System.Windows.Forms.DockStyle.Fill;
			Controls.Add(_Combo);

			if(!DesignMode)
			{
				foreach(DataTypeKind TheKind in Enum.GetValues(typeof(DataTypeKind)))
				{
					if((int)TheKind > 0 && TheKind < DataTypeKind.LastBasicType && !_Combo.Items.Contains(TheKind.ToString()))
						_Combo.Items.Add(TheKind.ToString());
				}
			}

			_Combo.SelectedIndexChanged += new EventHandler(_Combo_SelectedIndexChanged);
			_Combo.SelectedIndex = 0;
			_Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			_Combo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;

			Text = _Combo.SelectedItem.ToString();
		}
	}
}
