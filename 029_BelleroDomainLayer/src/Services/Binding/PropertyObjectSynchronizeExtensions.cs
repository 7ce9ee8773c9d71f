using System.Linq;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Binding
{
    /// <summary>
    /// Brings the data bindings of a whole property object up to date.
    /// </summary>
    public static class PropertyObjectSynchronizeExtensions
    {
        /// <summary>
        /// Synchronizes every bindable property of the object (nested struct members included)
        /// through the target service, with root as the object the bindings resolve in.
        /// </summary>
        public static void Synchronize(this IPropertyObject propertyObject, ITargetService accessor, IPropertyObject root)
        {
            if (propertyObject?.Properties == null)
            {
                return;
            }

            var properties = propertyObject.Properties.SelectMany(p => p.DescendantsAndSelf(x => x.Value as IPropertyCollectionCore));
            foreach (var property in properties.OfType<IBindableBaseProperty>().ToList())
            {
                property.Synchronize(accessor, root);
            }
        }
    }
}
