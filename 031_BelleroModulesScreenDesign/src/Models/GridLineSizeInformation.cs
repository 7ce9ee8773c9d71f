/*
 * A mutable wrapper around a single integer, exposed as Value and stored in _size.
 */
namespace Bellero.Modules.ScreenDesign.Models
{ 
	public class GridLineSizeInformation
	{
		private int _size; 
		public int Value
		{ 
			get { return _size; }
			set { _size = value; }
		}
	}
}
