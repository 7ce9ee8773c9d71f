/*
 * User control with no setup beyond its designer layout.
 */
using System.Windows.Forms;
using JaldeMex;
using JaldeMex.SymbolSharing;

namespace SymbolsDisplay
{
	public partial class LinkParameters : UserControl
	{
		public LinkParameters()
		{
			InitializeComponent();
		}
	}
}
