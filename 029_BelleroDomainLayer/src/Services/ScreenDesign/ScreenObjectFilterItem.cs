using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// Class represnets the filter item of type IPropertyObject
    /// This will get the next level list of IPropertyObject based search item
    /// </summary>
    internal class ScreenObjectFilterItem : IFilterItem
    {
        private IEnumerable<IPropertyObject> _cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenObjectFilterItem"/> class.
        /// </summary>
        /// <param name="cache">Untouched Screen object as list</param>
        public ScreenObjectFilterItem(IEnumerable<IPropertyObject> cache)
        {
            if (cache != null)
            {
                // Flattening goes one level deep: the given objects plus the direct children of
                // graphic objects.
                this._cache = this.FlattenProperties(cache);
            }
        }

        /// <summary>
        /// Gets or sets the next items for Property object
        /// Ex. Union - BasicScreen.Content(Union) . Updating the next item with property names
        /// Ex. Contents - BasicScreen.Content(Union).Item1, list of properties for selected union property
        /// </summary>
        public IEnumerable<IFilterItem> NextItems { get; set; }

        /// <summary>
        /// Implemented based on Fluent builder pattern
        /// </summary>
        /// <returns>Filtered Item</returns>
        public object GetCache()
        {
            return this._cache;
        }

        /// <summary>
        /// Gets the filter item based on seach term
        /// </summary>
        /// <param name="searchTerm">SearchTerm based on which items should be filtered</param>
        /// <returns>Filtered Items</returns>
        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            if (this._cache == null)
            {
                return new List<string>();
            }

            return this._cache.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
        }

        /// <summary>
        /// Gets the filtered item
        /// </summary>
        /// <param name="token">Search term</param>
        /// <param name="filter">Filtered item to which needs the current item</param>
        /// <returns>Returns the Cache which will be sent to other filter item</returns>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // When the previous filter is a screen filter, this cache is rebuilt from the first
            // cached screen's objects, replacing anything passed to the constructor.
            if (filter is ScreenFilterItem)
            {
                if (filter.GetCache() is IEnumerable<IScreen> cache)
                {
                    this._cache = this.FlattenProperties(cache.FirstOrDefault()?.PropertyObjects);
                }
            }

            if (this._cache == null)
            {
                // When there is no source to draw from, an empty list is returned. It is a string
                // list, which still satisfies IEnumerable<object>.
                return new List<string>();
            }

            if (!string.IsNullOrEmpty(token))
            {
                // Narrowing to the object named by the token and then flattening exposes its
                // children for the next level. Each token narrows the cache further, so calls
                // accumulate.
                this._cache = this._cache.Where(x => x.Name.Equals(token, System.StringComparison.CurrentCultureIgnoreCase));
                this._cache = this.FlattenProperties(this._cache);
            }

            return this._cache;
        }

        /// <summary>
        /// Check if the filter item is exist
        /// </summary>
        /// <param name="token">Search term</param>
        /// <param name="filter">Filtered item to which needs the current item</param>
        /// <returns>True, if next filter item is Exist</returns>
        public bool HasItem(string token, IFilterItem filter)
        {
            return this.GetItem(token, filter).Any();
        }

        /// <summary>
        /// Flattens the test screen Object once more time with child objects
        /// </summary>
        /// <remarks>This is needed because IScreen GetPropertyObjects only gets the immediate child</remarks>
        /// <param name="cache">Screen Test object</param>
        /// <returns>Flattened list of test object</returns>
        private IEnumerable<IPropertyObject> FlattenProperties(IEnumerable<IPropertyObject> cache)
        {
            if (cache == null)
            {
                return null;
            }

            var propertyObjects = new List<IPropertyObject>();
            foreach (var item in cache)
            {
                propertyObjects.Add(item);
                if (item is AbstractGraphicObjectModel propertyObj)
                {
                    // Only the immediate children are added, not grandchildren, so each call
                    // exposes one more level.
                    propertyObjects.AddRange(propertyObj.PropertyObjects);
                }
            }

            return propertyObjects;
        }
    }
}
