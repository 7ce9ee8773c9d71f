/*
 * Extends SourceItem with a settable expression string for IExpressionSourceItem.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class ExpressionSourceItem : SourceItem, IExpressionSourceItem
    {
        public string Expression { get; set; }
    }
}
