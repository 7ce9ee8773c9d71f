using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	/// <summary>
	/// Will display the flat list of subitems contained in a complex data type.
	/// One will pass in the TheDataType property the data type that one wants to see the subitems.
	/// </summary>
	public partial class FlatListOfSubItems : Form
	{
		/// <summary>
		/// Will define the DataType that one wants to flat
		/// </summary>
		private DataTypeBase _TheDataType;

		private ComplexDataTypeFlattenor _ComplexDataTypeFlattenor;

		public FlatListOfSubItems()
		{
			InitializeComponent();
			
			_ComplexDataTypeFlattenor = new ComplexDataTypeFlattenor();
			// The flattenor is handed the list box's own item collection, so the list box shows
			// whatever the flattenor puts there. Wire it before TheDataType is assigned.
			_ComplexDataTypeFlattenor.FlatList = FlatList.Items;

			UIDisplayWithIntermediateLevels.Checked = _ComplexDataTypeFlattenor.WithIntermediateLevels;
		}

		/// <summary>
		/// Will define the DataType that one wants to flat
		/// </summary>
		public DataTypeBase TheDataType
		{
			get { return _TheDataType; }
			set 
			{ 
				_TheDataType = value;
				// value must not be null: its Name is read before the flattenor sees it.
				Text = "Flat View Of " + _TheDataType.Name;

				_ComplexDataTypeFlattenor.DataTypeToFlat = _TheDataType;
			}
		}

		private void UIDisplayWithIntermediateLevels_CheckedChanged(object sender, EventArgs e)
		{
			_ComplexDataTypeFlattenor.WithIntermediateLevels = UIDisplayWithIntermediateLevels.Checked;
		}
	}
}
