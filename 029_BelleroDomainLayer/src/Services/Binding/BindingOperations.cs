/*
 * Walks a property-object tree and asks the binding of every data-bound bindable property to
 * synchronize itself. The overloads narrow step by step, from object tree to property to binding,
 * and the last one only calls Synchronize on the binding, so the target service and template are
 * passed along without being read.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services.Binding;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Helpers;
using Bellero.Logging;
using Bellero.ScriptServices;
using Bellero.Utilities;


namespace Bellero.DomainLayer.Services.Binding
{
    public static class BindingOperations
    {
        public static void Synchronize(IPropertyObject root, ITargetService service, IPropertyObject template)
        {
            // A null root is a no-op.
            if (root is null) return;

            // The root's own properties are visited too, not just those of its descendants.
            foreach (var propObj in root.DescendantsAndSelf())
            {
                propObj.EnumerateProperties().OfType<IBindableProperty>()
                    .Where(p => p.IsDataBound)
                    .ForEach(p => Synchronize(p, service, template));
            }
        }

        public static void Synchronize(IPropertyObject root, ITargetService service)
        {
            Synchronize(root, service, root);
        }
        
        public static void Synchronize(IBindableProperty property, ITargetService service, IPropertyObject template)
        {
            // A null property yields a null binding, which the next overload skips.
            Synchronize(property?.Binding, service, template);
        }

        public static void Synchronize(IBinding binding, ITargetService service, IPropertyObject template)
        {
            binding?.Synchronize();
        }

    }
}
