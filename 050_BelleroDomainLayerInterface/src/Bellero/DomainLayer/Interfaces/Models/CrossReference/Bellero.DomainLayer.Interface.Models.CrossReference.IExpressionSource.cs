/*
 * Defines a contract exposing one readable and writable Expression string.
 */
namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
	public interface IExpressionSourceItem
	{
		string Expression { get; set; }
	}
}
