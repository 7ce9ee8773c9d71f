using System.Linq;

using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.SharedInterfaces.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="IPropertyCollectionCore"/>.
    /// </summary>
    public static class PropertyCollectionExtensions
    {
        /// <summary>
        /// The property at a path of names: the first name is looked up in the collection, each
        /// next one in the nested collection that the previous property holds as its value.
        /// Null when a name is missing on the way or the path is empty.
        /// </summary>
        public static IProperty GetProperty(this IPropertyCollectionCore properties, params string[] path)
        {
            IProperty property = null;
            var current = properties;
            foreach (var name in path)
            {
                property = current?.FirstOrDefault(p => p.Name == name);
                if (property == null)
                {
                    return null;
                }

                current = property.Value as IPropertyCollectionCore;
            }

            return property;
        }
    }
}
