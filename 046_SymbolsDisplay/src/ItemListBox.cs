/*
 * Lists item IDs as text lines, resolving each one through OnLink into its name and full name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using System.Drawing.Design;
using JaldeMex;

namespace SymbolsDisplay
{
	public partial class ItemListBox : UserControl
	{
		public ItemListBox()
		{
			InitializeComponent();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISymbolsLink OnLink { get; set; }

		public void Clear()
		{
			UIList.Items.Clear();
		}

		public void AddItemID(string WithID)
		{
			// OnLink must be set before adding, otherwise InvalidOperationException is thrown. An
			// ID that does not resolve is still listed, marked as not found.
			if (OnLink == null)
				throw new InvalidOperationException("Link is not set");
			IItemCommonProperties Found = OnLink.GetItemByID(WithID);
			if (Found == null)
				UIList.Items.Add(WithID + " : Item not found");
			else
				UIList.Items.Add(WithID + " : " + Found.Name + " | " + Found.FullName);
		}

	}
}
