/*
 * A mutable pair of a Name and a boolean Value stored in _isLine, with no validation on either.
 */
namespace Bellero.Modules.ScreenDesign.Models
{
	public class GridLineTypeInformation
	{
		private bool _isLine;
		private string _name;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public bool Value
		{
			get { return _isLine; }
			set { _isLine = value; }
		}
	}
}
