/*
 * Holds a column header's font, name and title as settable strings.
 */
namespace Bellero.DomainLayer.Interface.Models.Language
{
	public class ColumnHeaderInformation
	{
		public string Font { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
	}
}
