/*
 * Keeps the state for editing one simple range of a range definition, with an Ok/Cancel panel
 * under the input fields. A new range is assumed until SimpleRange is assigned, and setting
 * ValidationResult enables or disables Ok.
 */
using System.Windows.Forms;
using System.ComponentModel;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay.SpecificControls
{
	public partial class RangeSimpleRangeEditor : System.Windows.Forms.UserControl
	{
		RangeDefinition _Ranges = null;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RangeDefinition Ranges { get { return _Ranges; } set { _Ranges = value; } }

		SimpleValue _SimpleValue = null;
		SimpleRange _SimpleRange = null;
		Control _AssociatedTo = null;
		bool _EditAsSimpleValue = false;
		bool _EditAsSimpleRange = false;

		bool _Creation = true;

		string _InitialLanguage = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string InitialLanguage
		{ get { return _InitialLanguage; } set { _InitialLanguage = value; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SimpleRange SimpleRange 
		{ 
			get { return _SimpleRange; } 
			set 
			{ 
				// Only the first assignment is taken; after it, the editor is bound to that range
				// and treats the work as an edit of an existing range.
				if(! _EditAsSimpleValue && ! _EditAsSimpleRange)
				{
					_SimpleRange = value;
					_EditAsSimpleRange = true;
					_Creation = false; 
				}
			} 
		}

		bool _ValidationResult = true;
		private bool ValidationResult { get { return _ValidationResult; } set { _ValidationResult = value; UIOk.Enabled = _ValidationResult; } }

		public RangeSimpleRangeEditor()
		{
			InitializeComponent();
		}
	}
}
