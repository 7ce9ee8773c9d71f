/*
 * Narrows the id-based base to ScreenFolder items, and with this type the base also accepts
 * GlobalObject screens. One screen or global object with the given id matches.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ScreenIdScopeItem : BaseScreenContentId
    {
        public ScreenIdScopeItem(IReferenceItemFactory referenceItemFactory, int id,
            TargetScope scopeType)
            : base(referenceItemFactory, id, scopeType)
        {
        }

        protected override string ScreenType
        {
            get { return ScreenDesignItemType.ScreenFolder.ToString(); }
        }
    }
}
