/*
 * Object-select action block for logging groups. It closes the generic base over the logging-group
 * changed and removed event types and adds no members.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class LoggingGroupSelectActionBlockViewModel
        : PropertyObjectSelectActionBlockViewModel<LoggingGroupChangedArgs, LoggingGroupsRemovedEvent>
    {
        public LoggingGroupSelectActionBlockViewModel(AbstractToken token)
            : base(token)
        {
        }
    }
}
