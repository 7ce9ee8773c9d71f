/*
 * Undoes and redoes a change to a property that holds a resource, handled by resource type. The
 * command keeps its own old value, new value and target property, and gives the base class an
 * empty property name. Each undo or redo finds the object, builds the dotted path of the target,
 * hands the value to the resource service for Image or FontType, and then writes it through
 * UpdateProperty.
 */
namespace Bellero.Infrastructure.Helpers
{
    using Bellero.DomainLayer.Interface.Models.Resource;
    using Bellero.DomainLayer.Interface.Services.Resource;
    using Bellero.SharedInterfaces.Interfaces;

    public class ResourceUpdatePropertyCommand : CommonUpdatePropertyCommand
    {
        public const string FontType = "FontType";
        public const string Image = "Image";

        private readonly IResourceService _resourceService;
        /// <summary>
        /// Only "Image" or "FontType" lead to a resource-service call; any other type only runs
        /// UpdateProperty.
        /// </summary>
        private readonly string _resourceType;
        private readonly object newValue;
        private readonly object oldValue;
        private IProperty target;

        public ResourceUpdatePropertyCommand(IResourceService resourceService, IPropertyObject obj, IProperty target, object oldValue, object newValue, IScreenFocusManager manager, string resourceType)
            : base(obj, target, string.Empty, oldValue, newValue, manager)
        {
            this.target = target;
            this.oldValue = oldValue;
            this.newValue = newValue;
            this._resourceService = resourceService;
            this._resourceType = resourceType;
        }

        public string GetFullName(IProperty property)
        {
            return this.FindParent(property);
        }

        protected override void ConcreteRedo()
        {
            this.UpdatePropertyValue(this.newValue);
        }

        protected override void ConcreteUndo()
        {
            this.UpdatePropertyValue(this.oldValue);
        }

        private string FindParent(IProperty root)
        {
            string childProperties;
            if (root.Parent != null)
            {
                childProperties = this.FindParent(root.Parent) + "." + root.Name;
            }
            else
            {
                childProperties = root.Name;
            }

            return childProperties;
        }

        private void UpdatePropertyValue(object value)
        {
            // With the base name empty, the value passed here does not decide which object is
            // found; the lookup uses the object's Id.
            var prop = this.GetTargetObject(this.oldValue);
            var propertyName = this.GetFullName(this.target);
            var property = this.GetPropertyByName(prop, propertyName);

            if (this._resourceType == Image)
            {
                // The service receives the save dictionary of the IResourceValue, or null when the
                // value is not one.
                this._resourceService.SetResource(property, (value as IResourceValue)?.GetSaveDictionary(), Image);
            }
            else if (this._resourceType == FontType)
            {
                // Font types require an IResourceValue-free IValueContainer value, and its Data is
                // passed as a string.
                this._resourceService.SetResource(property, ((IValueContainer)value).Data.ToString(), this._resourceType);
            }

            // Whatever the resource type, the value is also written to the property through the
            // base path with a view-model update.
            this.UpdateProperty(this.PropertyObject, propertyName, value, true);
        }

        public delegate void CustomAction(object value, IProperty property, IPropertyObject propertyObject = null);
    }
}
