using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex;

using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
	public partial class BasicDataTypeComboBox : UserControl
	{
		private SEComboBox _Combo;
		private DataTypeKind _Kind;

		public BasicDataTypeComboBox()
		{
			InitializeComponent();

			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

			BackColor = ZallanexColors.SEBackGround;
			ForeColor = ZallanexColors.SEText;

		}

		/// <summary>
		/// The container owns this control and disposes it along with itself.
		/// </summary>
		public BasicDataTypeComboBox(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();

			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

			BackColor = ZallanexColors.SEBackGround;
			ForeColor = ZallanexColors.SEText;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataTypeKind Kind
		{
			get { return _Kind; }
			set
			{
				// _Kind is set before SelectedIndex, so the change handler sees no change. Setting
				// Kind in code neither raises OnDataTypeKindChanged nor updates Text.
				if(_Kind != value)
				{
					_Kind = (int)value > _Combo.Items.Count ? 0 : value;
					// Entry i holds kind value i + 1, because the list is filled with kinds from 1
					// up to but excluding LastBasicType. For example, index 0 is kind 1. 0 and
					// the kinds from LastBasicType on have no entry and select nothing.
					_Combo.SelectedIndex = (int)_Kind - 1;
					_Kind = value;
				}
			}
		}

		[Category("=S= Custom")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[Category("=S= Custom")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// Simple function that allow the user to select how the control can displayed.
		/// </summary>
		public bool ReadOnly
		{
			get { return _Combo.ReadOnly; }
			set { _Combo.ReadOnly = value; }
		}

		/// <summary>
		/// Event notifying outside listeners that argument contains were updated by user.
		/// </summary>
		public event EventHandler OnDataTypeKindChanged;

		void _Combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataTypeKind OldKind = _Kind;

			_Kind = (DataTypeKind)_Combo.SelectedIndex + 1;

			if(OldKind != _Kind)
			{
				Text = _Combo.SelectedItem.ToString();

				if(OnDataTypeKindChanged != null)
					OnDataTypeKindChanged.Invoke(this, null);
			}
		}
	}
}
