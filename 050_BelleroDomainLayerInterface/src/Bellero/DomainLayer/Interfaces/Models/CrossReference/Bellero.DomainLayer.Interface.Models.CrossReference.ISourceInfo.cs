/*
 * Read-only pair of strings naming a source and its property.
 */
namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
	public interface ISourceInfo
	{
		string SourceName { get; }

		string SourceProperty { get; }
	}
}
