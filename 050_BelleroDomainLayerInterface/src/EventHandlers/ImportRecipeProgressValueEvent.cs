/*
 * Event carrying a plain int progress value as EventArgs.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ImportRecipeProgressValueEvent : EventSubscriber<int>
    {
        public ImportRecipeProgressValueEvent(int progress) : base(progress)
        {
        }
    }
}
