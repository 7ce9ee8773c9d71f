/*
 * Groups one reference's expression source, source item, feedback target and target name as
 * settable properties.
 */
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
	public interface IReferenceItem
	{
		IExpressionSourceItem ExpressionSourceItem { get; set; }

		ISourceItem SourceItem { get; set; }

		IFeedbackItem TargetItem { get; set; }

		string TargetName { get; set; }
	}
}
