using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// A node of a binding selector's tree of objects: the project object it shows, its children as nodes, and
    /// whether the tree shows it opened and chosen.
    /// </summary>
    public class SelectableObject : BindableBase
    {
        private bool _isExpanded;
        private bool _isSelected;

        public SelectableObject(PropertyObject propertyObject)
        {
            Object = propertyObject;
            Children = (propertyObject?.Children ?? new List<PropertyObject>()).Select(child => new SelectableObject(child)).ToList();
        }

        public PropertyObject Object { get; }

        public string Name => Object?.Name;

        public IList<SelectableObject> Children { get; }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
