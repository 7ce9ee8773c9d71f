using System.Collections.Generic;
using System.Linq;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The object this one is placed in (the screen or group of a graphic object); null for a top object.</summary>
        public PropertyObject Parent { get; set; }

        /// <summary>The objects placed in this one, in their order.</summary>
        public IList<PropertyObject> Children { get; set; } = new List<PropertyObject>();

        /// <summary>The objects below this one that <see cref="EnumerateSelfAndAllChildren"/> walks.</summary>
        protected virtual IEnumerable<PropertyObject> ChildObjects => Children;

        /// <summary>Writes the property <paramref name="fullName"/> ("Location.Left").</summary>
        public void SetValue(string fullName, object value) => PropertyPath.SetValue(this, fullName, value);

        /// <summary>This object, then every object below it, depth first.</summary>
        public IEnumerable<PropertyObject> EnumerateSelfAndAllChildren() =>
            new[] { this }.Concat(ChildObjects.SelectMany(child => child.EnumerateSelfAndAllChildren()));
    }
}
