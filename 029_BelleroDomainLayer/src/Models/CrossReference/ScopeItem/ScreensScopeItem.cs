/*
 * Narrows the all-screens base to ScreenFolder, which the base widens to include GlobalObject
 * screens, so every screen and global object matches but content does not.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ScreensScopeItem : BaseAllScreenContentScopeItem
    {
        public ScreensScopeItem(IReferenceItemFactory referenceItemFactory,
            TargetScope scopeType)
            : base(referenceItemFactory, scopeType)
        {
        }

        protected override string ScreenType
        {
            get { return ScreenDesignItemType.ScreenFolder.ToString(); }
        }
    }
}
