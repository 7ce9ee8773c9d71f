/*
 * Column choices for ingredients: ComparedValue or Different.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    internal enum IngredientColumn
    {
        ComparedValue,
        Different
    }
}
