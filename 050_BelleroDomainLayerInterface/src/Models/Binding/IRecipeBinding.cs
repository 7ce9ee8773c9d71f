/*
 * A binding that is also a property value, tagged with its recipe object kind.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    public interface IRecipeBinding : IBinding, IPropertyValue
    {
        RecipeBindingType RecipeBindObjectTypeData { get; set; }
    }
}
