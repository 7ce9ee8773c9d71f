/*
 * Narrows the id-based base to screen-design items whose Type is Content, so only the one content
 * item with the given id, with its bindings and scripts, can match.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ContentIdScopeItem : BaseScreenContentId
    {
        public ContentIdScopeItem(IReferenceItemFactory referenceItemFactory, int id,
            TargetScope scopeType)
            : base(referenceItemFactory, id, scopeType)
        {
        }

        protected override string ScreenType
        {
            get { return ScreenDesignItemType.Content.ToString(); }
        }
    }
}
