/*
 * Turns a text message into an ApplicationLimitWarning and hands it to the injected target
 * service, which raises its limit-reached event with it; nothing else is kept.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.EventHandlers;

namespace Bellero.DomainLayer.Services
{
    public class ApplicationLimitMessageService
    {
        private readonly ITargetService _targetService;

        public ApplicationLimitMessageService(ITargetService targetService)
        {
            _targetService = targetService;

        }
        
        public void ShowMessage(string message)
        {
            _targetService.RaiseLimitReachedEvent(new ApplicationLimitWarning(message));
        }
    }
}
