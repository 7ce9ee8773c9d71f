namespace Bellero.Modules.RecipeManagement
{
    /// <summary>A part of the recipe views that <see cref="Helpers.RecipeConcreteMediator"/> hands the messages of the others to.</summary>
    internal interface IRecipeMediatorComponent
    {
        void RecipeMessageFromMediator(object message);
    }
}
