/*
 * Uses the all-screens base with the type "AllScripts", which passes every screen type. For screen
 * tokens and unloaded data, only ScopeType and the script flag then decide whether there is a
 * match.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class ScriptScopeItem : BaseAllScreenContentScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        public ScriptScopeItem(IReferenceItemFactory referenceItemFactory, TargetScope scopeType)
            : base(referenceItemFactory, scopeType)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        protected override string ScreenType
        {
            get { return "AllScripts"; }
        }
    }
}
