using System;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>The current values of an object as it stands in an editor (a block not yet saved to its screen's script, for instance).</summary>
    public class PropertyInfoCollectionWrapper : IPropertyInfoCollection
    {
        private readonly PropertyObject _propertyObject;

        public PropertyInfoCollectionWrapper(PropertyObject propertyObject, Guid screenId)
        {
            _propertyObject = propertyObject ?? throw new ArgumentNullException(nameof(propertyObject));
            ScreenId = screenId;
        }

        /// <summary>The screen the object stands in.</summary>
        public Guid ScreenId { get; }

        public object GetValue(string propertyFullName) => _propertyObject.GetValue(propertyFullName);
    }
}
