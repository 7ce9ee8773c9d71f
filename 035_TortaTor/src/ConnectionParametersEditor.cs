using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using SymbolsDisplay.Connections;

namespace TortaTor
{
	/// <summary>
	/// Shows the parameters of a link's connection in the connection parameter inspector, where
	/// the user reads and edits them.
	/// </summary>
	public class ConnectionParametersEditor : Form
	{
		private readonly ConnectionParameterInspector UIParameters = new ConnectionParameterInspector();
		private IConnectionTo _Connection;

		public ConnectionParametersEditor()
		{
			Text = "Connection Parameters";
			ClientSize = new System.Drawing.Size(450, 300);
			StartPosition = FormStartPosition.CenterParent;
			UIParameters.Dock = DockStyle.Fill;
			Controls.Add(UIParameters);
		}

		public IConnectionTo Connection
		{
			get { return _Connection; }
			set
			{
				_Connection = value;
				Text = "Connection Parameters" + (_Connection != null ? " - " + _Connection.IdentifierName : string.Empty);
				UIParameters.ParameterList = _Connection != null ? _Connection.Parameters : null;
			}
		}
	}
}
