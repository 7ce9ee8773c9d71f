/*
 * Settable record of one cross-reference result, linking a source item and an expression source
 * item to a feedback target item and its name.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class ReferenceItem : IReferenceItem
    {
        public IExpressionSourceItem ExpressionSourceItem { get; set; }

        public ISourceItem SourceItem { get; set; }

        public IFeedbackItem TargetItem { get; set; }

        public string TargetName { get; set; }
    }
}
