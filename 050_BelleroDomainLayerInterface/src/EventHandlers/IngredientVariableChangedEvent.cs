/*
 * Event whose EventArgs is a single string, the given ingredient.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class IngredientVariableChangedEvent : EventSubscriber<string>
    {
        public IngredientVariableChangedEvent(string ingredient) : base(ingredient)
        {
        }
    }
}
