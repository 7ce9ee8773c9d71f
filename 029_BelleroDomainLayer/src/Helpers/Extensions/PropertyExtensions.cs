using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Bellero.Infrastructure.Helpers;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Property extensions used to modify objects that implement the
    /// IProperty interface.
    /// </summary>
    public static class PropertyExtensions
    {
        #region Public Methods

        /// <summary>
        /// Adjust the properties to defaults.
        /// </summary>
        /// <param name="self">The self.</param>
        public static void AdjustPropertiesToDefaults(this IPropertyObject self)
        {
            // Each default sits at the same position as the live property, so adjusting is a
            // recursive walk of both trees side by side.
            self.AdjustPropertiesToDefaults(self.Properties, self.Properties.Defaults);
        }

        /// <summary>
        /// Returns an enumerable collection of the property ancestors, in reverse order counting from Soft key down.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns>
        /// An enumerable collection of Properties.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> Ancestors(this IProperty origin)
        {
            // The check sits in this plain method rather than in the iterator, so a null throws at
            // call time and not at first enumeration.
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            // The result is lazy: parents are read while enumerating, so later re-parenting
            // changes what is yielded. Order runs from the nearest parent up to the root.
            return AncestorsCore(origin, false);
        }

        /// <summary>
        /// Returns an enumerable collection of the property ancestors, in reverse order counting from Soft key down, including
        /// property given as parameter. 
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns>
        /// An enumerable collection of Properties.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> AncestorsAndSelf(this IProperty origin)
        {
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            return AncestorsCore(origin, true);
        }

        /// <summary>
        /// Ancestorses the and self safe.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> AncestorsAndSelfSafe(this IProperty origin)
        {
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            // Unlike AncestorsAndSelf, the chain is copied into a list now, so later tree changes
            // do not affect the result.
            var result = new List<IProperty> { origin };
            AncestorsSafeCore(origin, result);
            return result;
        }

        /// <summary>
        /// Returns an enumerable collection of the property ancestors, in reverse order counting from Soft key down.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns>
        /// An enumerable collection of Properties.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> AncestorsSafe(this IProperty origin)
        {
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            // The list holds the chain as it was at call time, from the nearest parent up to the
            // root; a root property gives an empty list.
            var result = new List<IProperty>();
            AncestorsSafeCore(origin, result);
            return result;
        }

        /// <summary>
        /// Defaults the of.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Property args is null</exception>
        public static IProperty DefaultOf(this IPropertyObject propertyObject, IProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("Property args is null");
            }

            // Defaults are looked up by dotted full name, so a property only matches a default at
            // the same path. A null propertyObject is not checked here.
            return propertyObject.Properties.GetDefaultProperty(property.GetFullName());
        }

        /// <summary>
        /// Gets the property object default properties.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns>Returns a collection of default properties for target device.</returns>
        public static IEnumerable<IProperty> DefaultProperties(this IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return null;
            }

            // Global defaults come first. Union drops entries equal to an earlier one. A null
            // Defaults counts as empty, but GlobalDefaults is used as is.
            return propertyObject.Properties.GlobalDefaults.Union(propertyObject.Properties.Defaults ?? new List<IProperty>());
        }

        /// <summary>
        /// Descendantses the and self safe.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> DescendantsAndSelfSafe(this IProperty origin)
        {
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            // Pre-order, depth first: origin, then each child followed by its whole subtree.
            var result = new List<IProperty> { origin };
            DescendantsSafeCore(origin, result);
            return result;
        }

        /// <summary>
        /// Descendantses the safe.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static IEnumerable<IProperty> DescendantsSafe(this IProperty origin)
        {
            if (origin == null)
            {
                throw new ArgumentNullException();
            }

            // Origin itself is left out; a leaf gives an empty list.
            var result = new List<IProperty>();
            DescendantsSafeCore(origin, result);
            return result;
        }

        /// <summary>
        /// Enumerates the default properties.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns></returns>
        public static IEnumerable<IProperty> EnumerateDefaultProperties(this IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return null;
            }

            // Each default property is flattened into itself plus all its descendants.
            return DefaultProperties(propertyObject).ToEnumerate();
        }

        /// <summary>
        /// Enumerates the properties.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns></returns>
        public static IEnumerable<IProperty> EnumerateProperties(this IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return null;
            }

            // Flattens each top-level property with its descendants, so nested properties are
            // visited too.
            return propertyObject.Properties.ToEnumerate();
        }

        /// <summary>
        /// Fonts the type initialize value.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public static IPropertyValue FontTypeInitializeValue(this IProperty property)
        {
            var fontType = DomainServiceLocator.Default.Resolve<IApplicationEnvService>()
                ?.GetFontTypeByApplicationLanguage(ResourceHelper.GetApplicationLanguage());

            // The font type is formatted with the invariant culture, so the stored resource text
            // does not depend on the current culture.
            return (DomainServiceLocator.Default.Resolve<IDomainLayer>()?.ResourceService).SetResource(property, fontType.Value.ToString(CultureInfo.InvariantCulture), "FontType");
        }

        /// <summary>
        /// Gets the full name of the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public static string GetFullName(this IProperty property)
        {
            // Names are joined from the root down, e.g. parent "A" and child "B" give "A.B".
            return FindParent(property);
        }

        /// <summary>
        /// Root property object
        /// </summary>
        /// <param name="propObject">Property object</param>
        /// <returns>Root of property object</returns>
        public static IPropertyObject Root(this IPropertyObject propObject)
        {
            // The last element is the top-most object; an empty sequence gives null.
            return propObject.AncestorsAndSelf().LastOrDefault();
        }

        /// <summary>
        /// Root Screen
        /// </summary>
        /// <param name="propObject">Property object</param>
        /// <returns>Screen</returns>
        public static IScreen RootScreen(this IPropertyObject propObject)
        {
            // Gives null when the root is not a screen.
            return propObject.Root() as IScreen;
        }

        /// <summary>
        /// Synchronizes the given properties.
        /// </summary>
        /// <param name="propertyObjects">The property objects.</param>
        public static void Synchronize(this IEnumerable<IPropertyObject> propertyObjects)
        {
            foreach (var propertyObject in propertyObjects)
            {
                Synchronize(propertyObject);
            }
        }

        /// <summary>
        /// Synchronizes the given properties.
        /// </summary>
        /// <param name="propertyObject">The property objects.</param>
        public static void Synchronize(this IPropertyObject propertyObject)
        {
            // Only data-bound bindable properties are synchronized, nested ones included, because
            // EnumerateProperties flattens the tree.
            foreach (var p in propertyObject.EnumerateProperties().OfType<IBindableProperty>().Where(p => p.IsDataBound))
            {
                p.Synchronize();
            }
        }

        /// <summary>
        /// Background synchonization properties with data binding only
        /// </summary>
        /// <param name="propertyObjects">Property objects collection</param>
        public static void SynchronizeProperty(this IEnumerable<IProperty> propertyObjects)
        {
            // A null collection does nothing.
            if (propertyObjects == null)
            {
                return;
            }

            foreach (var p in propertyObjects.ToEnumerate().OfType<IBindableProperty>().Where(p => p.IsDataBound))
            {
                p?.Synchronize();
            }
        }

        /// <summary>
        /// Adjusts the properties to defaults.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="defaults">The defaults.</param>
        private static void AdjustPropertiesToDefaults(this IPropertyObject self, IPropertyCollectionCore properties, IEnumerable<IProperty> defaults)
        {
            // A subtree with no matching default gets a null defaults list and is left untouched.
            if (properties == null || defaults == null)
            {
                return;
            }

            properties.ForEach(p =>
            {
                // A property with children holds either a list of collection values or a single
                // one. Each is adjusted against the children of the same-named default.
                if (p.Children.Any())
                {
                    var contents = p.Value is IListProperty listProperty ? listProperty.Contents : new List<IPropertyCollectionValue> { p.Value as IPropertyCollectionValue };
                    var childProperties = defaults.FirstOrDefault(d => d.Name.Equals(p.Name))?.Children;
                    foreach (var content in contents)
                    {
                        self.AdjustPropertiesToDefaults(content, childProperties);
                    }
                }
                else
                {
                    // Only leaves still marked as default follow the default value; values the
                    // user changed (IsDefault false) are kept.
                    if (p.Value is IValueContainer && p.IsDefault)
                    {
                        var clonemgr = self.DefaultOf(p);
                        if (clonemgr != null && !clonemgr.Value.IsSame(p.Value))
                        {
                            // The clone is assigned rather than the default's own value instance.
                            p.Value = clonemgr.Value.Clone();
                        }
                    }
                }
            });

            // ToList takes a snapshot before removing, so the collection is not changed while it
            // is being enumerated. Names compare case-sensitively.
            properties.Where(p => !defaults.Any(d => d.Name.Equals(p.Name))).ToList().ForEach(x => properties.Remove(x));
            // Missing defaults are added only after the removals. Because each clone is added
            // before the next default is tested, a name that appears twice in defaults is added
            // once.
            defaults.Where(d => !properties.Any(p => p.Name.Equals(d.Name))).ForEach(x =>
            {
                var clone = x.Clone();
                // The whole cloned subtree is marked default, so later adjustments keep it in step
                // with the defaults.
                clone.DescendantsAndSelfSafe().ForEach(c => c.IsDefault = true);
                properties.Add(clone);
            });
        }

        /// <summary>
        /// Returns an enumerable collection of the property ancestors, in reverse order counting from Soft key down.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="withSelf">if set to <c>true</c> [with self].</param>
        /// <returns>
        /// An enumerable collection of Properties.
        /// </returns>
        private static IEnumerable<IProperty> AncestorsCore(IProperty origin, bool withSelf)
        {
            if (withSelf)
            {
                yield return origin;
            }

            var parentProperty = origin.Parent;
            while (parentProperty != null)
            {
                yield return parentProperty;
                parentProperty = parentProperty.Parent;
            }
        }

        /// <summary>
        /// Ancestorses the safe core.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="result">The result.</param>
        private static void AncestorsSafeCore(IProperty origin, IList<IProperty> result)
        {
            // Walks up until a property has no parent; the root itself is added last.
            for (var parentProperty = origin.Parent; parentProperty != null; parentProperty = parentProperty.Parent)
            {
                result.Add(parentProperty);
            }
        }

        /// <summary>
        /// Finds the parent.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>Returns the property name prefixed by the names of its parents, separated by dots.</returns>
        private static string FindParent(IProperty root)
        {
            // The recursion depth equals the nesting depth of the property.
            return root.Parent != null ? FindParent(root.Parent) + "." + root.Name : root.Name;
        }

        /// <summary>
        /// Returns an enumerator that iterates through descendant properties, in Depth-First fashion.
        /// </summary>
        /// <param name="origin">The origin.</param>
        /// <param name="result">The result.</param>
        private static void DescendantsSafeCore(IProperty origin, IList<IProperty> result)
        {
            // Null Children counts as none, and null entries are skipped together with their
            // subtrees.
            if (origin.Children != null)
            {
                foreach (var prop in origin.Children)
                {
                    if (prop != null)
                    {
                        result.Add(prop);

                        DescendantsSafeCore(prop, result);
                    }
                }
            }
        }

        /// <summary>
        /// Enumerates the properties.
        /// </summary>
        /// <param name="props">The props.</param>
        /// <returns>Enumerates the given properties together with their descendants.</returns>
        private static IEnumerable<IProperty> ToEnumerate(this IEnumerable<IProperty> props)
        {
            // Lazy; a null input yields an empty sequence.
            if (props != null)
            {
                foreach (var x in props)
                {
                    foreach (var prop in x.DescendantsAndSelfSafe())
                    {
                        yield return prop;
                    }
                }
            }
        }
        #endregion
    }
}
