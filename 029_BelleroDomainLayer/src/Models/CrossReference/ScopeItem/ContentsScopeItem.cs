/*
 * Narrows the all-screens base to items whose Type is Content, so every content item matches but
 * screens and global objects do not; folder bindings still match through the base.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ContentsScopeItem : BaseAllScreenContentScopeItem
    {
        public ContentsScopeItem(IReferenceItemFactory referenceItemFactory,
            TargetScope scopeType)
            : base(referenceItemFactory, scopeType)
        {
        }

        protected override string ScreenType
        {
            get { return ScreenDesignItemType.Content.ToString(); }
        }
    }
}
