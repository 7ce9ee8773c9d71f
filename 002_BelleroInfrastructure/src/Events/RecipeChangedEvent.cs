/*
 * Prism event whose payload is an IRecipeUniverseItem instance.
 */
using Bellero.Infrastructure.Interfaces.Recipes;
using Microsoft.Practices.Prism.PubSubEvents;


namespace Bellero.Infrastructure.Events
{
    public class RecipeChangedEvent : PubSubEvent<IRecipeUniverseItem> { }
}
