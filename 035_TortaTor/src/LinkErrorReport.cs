/*
 * A form whose full-size detail list gets one row per error of the given link, filled once in the
 * constructor.
 */
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace TortaTor
{
	/// <summary>
	/// Lists the errors met while the link's symbols were last read or written (its DataErrors).
	/// </summary>
	public class LinkErrorReport : Form
	{
		private readonly ListView UIErrors = new ListView();

		public LinkErrorReport(ISymbolsLink TheLink)
		{
			Text = "Update Information" + (TheLink != null ? " - " + TheLink.Name : string.Empty);
			ClientSize = new System.Drawing.Size(600, 300);
			StartPosition = FormStartPosition.CenterParent;
			UIErrors.Dock = DockStyle.Fill;
			UIErrors.View = View.Details;
			UIErrors.FullRowSelect = true;
			UIErrors.Columns.Add("Error", 160);
			UIErrors.Columns.Add("Message", 420);
			Controls.Add(UIErrors);
			// A null link still opens the form, with a title without a name and an empty list.
			if (TheLink == null) return;
			foreach (DataExchangeError Error in TheLink.DataErrors)
			{
				// Each error's code goes in the Error column and its message in Message.
				UIErrors.Items.Add(new ListViewItem(new string[] { Error.ErrorCode.ToString(), Error.Message }));
			}
		}
	}
}
