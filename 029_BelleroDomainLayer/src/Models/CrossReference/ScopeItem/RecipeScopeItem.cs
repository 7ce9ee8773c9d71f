/*
 * Matches bindings whose target property belongs to a recipe control or an ingredient, and asks
 * the injected factory for the reference item. Input that is not a BindingSource, a hidden or
 * non-bindable target, or any other owner returns null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class RecipeScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        public RecipeScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType
        {
            get { return TargetScope.Recipe; }
        }

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            var source = bindingSource as BindingSource;

            if (source == null)
            {
                return null;
            }

            var property = source.TargetProperty as IBindableProperty;

            if (property == null || property.Hidden)
            {
                return null;
            }

            var root = property.GetPropertyObject();

            // Recipe controls are tested first, and only they get the converter overload keyed by
            // the property's full name and the converter element name. Ingredients always use the
            // property form.
            if (root is IRecipeControl)
                return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<IRecipeControl>((IRecipeControl) root, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem<IRecipeControl>((IRecipeControl)root, property);

            // A null owner or an owner of any other type fails both is-tests and returns null.
            return root is IIngredient ? _referenceItemFactory.GetReferenceItem<IIngredient>((IIngredient)root, property) : null;
        }
    }
}
