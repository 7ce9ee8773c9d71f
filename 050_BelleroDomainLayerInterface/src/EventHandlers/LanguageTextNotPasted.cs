/*
 * Event whose EventArgs is a single string.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageTextNotPasted : EventSubscriber<string>
    {
        public LanguageTextNotPasted(string args) : base(args)
        {
        }
    }
}
