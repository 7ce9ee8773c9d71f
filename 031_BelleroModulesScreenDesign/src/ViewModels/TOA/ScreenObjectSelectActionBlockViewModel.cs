/*
 * Binds the screen-object selection action block to the name-change and object-deleted event
 * types, and adds nothing beyond its constructor.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class ScreenObjectSelectActionBlockViewModel:
        PropertyObjectSelectActionBlockViewModel<PropertyObjectNameChanged,ScreenServiceObjectDeletedArgs>
    {
        public ScreenObjectSelectActionBlockViewModel(AbstractToken token) : base(token)
        {
        }
    }
}
