using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace SymbolsDisplay
{
	/// <summary>
	/// Panel wrapping a two-entry drop-down list whose selection maps to a bool: index 1 means
	/// block mode and index 0 means not. When the user picks an entry that changes the value, Text
	/// takes that entry's text and OnBlockModeChanged is raised with null event arguments.
	/// </summary>
	public class BlockModeSelector : Panel
	{
		bool _BlockMode = false;

		ComboBox _Combo;

		public BlockModeSelector()
		{
			_Combo = new ComboBox();
			_Combo.Dock = DockStyle.Fill;
			Controls.Add(_Combo);
			if (!DesignMode)
			{
				_Combo.Items.Add("Not Continuus");
				_Combo.Items.Add("Block");
			}
			_Combo.SelectedIndex = 0;
			_Combo.DropDownStyle = ComboBoxStyle.DropDownList;
			_Combo.FlatStyle = FlatStyle.Flat;
			_Combo.SelectedIndexChanged += new System.EventHandler(_Combo_SelectedIndexChanged);
			Text = _Combo.SelectedItem.ToString();
		}

		public bool BlockMode
		{
			get
			{
				return _BlockMode;
			}
			set
			{ 
				// The field is updated before SelectedIndex changes. As a result, the change
				// handler then sees no difference, and setting BlockMode from code raises no
				// OnBlockModeChanged.
				if (_BlockMode != value)
				{
					_BlockMode = value;
					if (_BlockMode == true)
						_Combo.SelectedIndex = 1;
					else
						_Combo.SelectedIndex = 0;
				}
			}
		}

		private void _Combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool blockmode = _BlockMode;
			if (_Combo.SelectedIndex == 1)
				_BlockMode = true;
			else
				_BlockMode = false;
			if (blockmode != _BlockMode)
			{
				Text = _Combo.SelectedItem.ToString();
				if (OnBlockModeChanged != null)
					OnBlockModeChanged(this, null);
			}
		}

		public event EventHandler OnBlockModeChanged;

	}
}
