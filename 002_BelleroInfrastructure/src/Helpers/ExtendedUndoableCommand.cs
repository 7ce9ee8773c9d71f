/*
 * Base for undoable commands that write one named property of an IPropertyObject. The constructor
 * fetches the Unity container from the "IocContainer" resource and resolves the binding service
 * from it. UpdateProperty turns a dotted name into an IProperty through GetPropertyByName and
 * accepts it only if the name matches that property's full path or bare name. It then chooses how
 * to write by the kind of value: a dictionary becomes a binding via GetPropertyValue, an
 * IPropertyValue is cloned, a list property gets its count set, and any other value goes through
 * the property indexer with validation. Subclasses call UpdateProperty from their undo and redo
 * overrides.
 */
namespace Bellero.Infrastructure.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.Binding;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// Extended UndoableCommand abstract class
    /// </summary>
    public abstract class ExtendedUndoableCommand : UndoableCommand
    {
        /// <summary>
        /// Stays null when no container was found, because the resolve below is guarded by the
        /// null-conditional call.
        /// </summary>
        private IBindingService mBindingService;

        private IUnityContainer mUnityContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedUndoableCommand"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        protected ExtendedUndoableCommand(IScreenFocusManager manager)
            : base(manager)
        {
            // The as cast yields null when the resource is missing or is not an IUnityContainer.
            this.mUnityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.mBindingService = this.mUnityContainer?.Resolve<IBindingService>();
        }

        /// <summary>
        /// Gets the property by name.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Returns IProperty</returns>
        protected IProperty GetPropertyByName(IPropertyObject propertyObject, string propertyName)
        {
            if (propertyObject == null || string.IsNullOrWhiteSpace(propertyName))
            {
                return null;
            }

            // Dots and semicolons both act as path separators, so "Font.Size" becomes the path
            // ["Font", "Size"] handed to GetProperty.
            propertyName = propertyName.Replace('.', ';');
            return propertyObject.Properties.GetProperty(propertyName.Split(';'));
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="propertyObject">The property object.</param>
        /// <returns>Returns IPropertyValue</returns>
        protected IPropertyValue GetPropertyValue(IDictionary<string, object> data, IPropertyObject propertyObject)
        {
            // A binding is built only when "Value" holds a dictionary that contains "BindingType".
            // Any other shape of data returns null.
            if (data.ContainsKey("Value"))
            {
                if (data["Value"] is IDictionary<string, object> valueInfo && valueInfo.ContainsKey("BindingType"))
                {
                    var bindingType = valueInfo["BindingType"] as string;

                    // The panel is the last item of AncestorsAndSelf, the topmost ancestor. It is
                    // used only if that item is an IScreen.
                    var panalInfo = this.GetPanelInfo(propertyObject);
                    if (bindingType == "GraphicObject" && panalInfo != null)
                    {
                        // For GraphicObject bindings the source's PanelId is overwritten in the
                        // caller's dictionary with the current panel's Id. ScreenDesignItemType
                        // and PanelId are added only when absent, so values already present are
                        // kept.
                        if (valueInfo["Source"] is IDictionary<string, object> source && source.ContainsKey("PanelId"))
                        {
                            source["PanelId"] = panalInfo.Id;
                            if (!valueInfo.ContainsKey("ScreenDesignItemType"))
                            {
                                valueInfo.Add("ScreenDesignItemType", panalInfo.Type);
                            }

                            if (!valueInfo.ContainsKey("PanelId"))
                            {
                                valueInfo.Add("PanelId", panalInfo.Id);
                            }
                        }
                    }

                    return this.mBindingService.Create(bindingType, valueInfo);
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the property.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="updatePropertyViewModel">if set to <c>true</c> [update property view model].</param>
        protected virtual void UpdateProperty(IPropertyObject propertyObject, string propertyName, object value, bool updatePropertyViewModel = false)
        {
            // Only the plain-value branch clears this flag. That branch writes through the indexer
            // itself, so the SetPropertyValue call at the end must not run as well.
            bool isUpdate = true;
            if (propertyObject == null || string.IsNullOrWhiteSpace(propertyName))
            {
                return;
            }

            var target = this.GetPropertyByName(propertyObject, propertyName);
            var dictionaryData = value as IDictionary<string, object>;
            var targetValue = target?.Value;
            IListProperty targetType = null;
            IPropertyValue propertyValue = null;

            if (targetValue != null)
            {
                targetType = targetValue as IListProperty;
            }

            if (target != null)
            {
                // The name may be the full path built by GetFullName, such as "Font.Size", or the
                // bare name "Size". If it matches neither, nothing is written.
                if (this.GetFullName(target) == propertyName || target?.Name == propertyName)
                {
                    if (dictionaryData != null)
                    {
                        propertyValue = this.GetPropertyValue(dictionaryData, propertyObject);
                    }
                    else if (value is IPropertyValue)
                    {
                        propertyValue = ((IPropertyValue)value).Clone();
                    }
                    else if (targetType != null)
                    {
                        if (value != null)
                        {
                            // List properties take an int item count. A null value leaves the
                            // count unchanged, and SetPropertyValue is then skipped because
                            // targetType is set.
                            targetType.Count = (int)value;
                        }
                    }
                    else if (value == null)
                    {
                        // A null value clears the property, because SetPropertyValue below is
                        // called with null.
                        propertyValue = null;
                    }
                    else
                    {
                        isUpdate = false;
                        // The value is stored under the caller's name. The object is then
                        // validated for that name if it implements IModelValidate.
                        propertyObject.Properties[propertyName] = value;
                        if (propertyObject is IModelValidate objModel)
                        {
                            objModel.Validate(propertyName);
                        }
                    }

                    if (propertyValue != null)
                    {
                        // This runs only when CheckAndClone is set and the caller asked for a
                        // view-model update. Defaults are refreshed first; if CheckAndClone
                        // returns a replacement, the default-update event is raised on the old
                        // property and the replacement becomes the target.
                        if (target.CheckAndClone != null & updatePropertyViewModel)
                        {
                            propertyObject.Properties.RefreshDefaults();
                            var property = target.CheckAndClone(target, propertyValue);
                            if (property != null)
                            {
                                if (target is IPropertyExt prop)
                                {
                                    prop.RaiseDefaultUpdateEvent(property);
                                }

                                target = property;
                            }
                        }
                    }

                    // SetPropertyValue runs for the binding, clone and null cases. It is skipped
                    // for the list-count and plain-value cases.
                    if ((targetType == null || value is IPropertyValue) && isUpdate)
                    {
                        propertyObject.SetPropertyValue(target, propertyValue);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the parent.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>Returns parent root Name</returns>
        private string FindParent(IProperty root)
        {
            string childProperties;
            // Recursion walks from the property up to its root and joins the names with dots. For
            // example, Size under Font gives "Font.Size".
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

        /// <summary>
        /// Gets the name of the full.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>Returns the Name of the full.</returns>
        private string GetFullName(IProperty property)
        {
            if (property != null)
            {
                return this.FindParent(property);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the panel information.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Returns IScreen</returns>
        private IScreen GetPanelInfo(IPropertyObject source)
        {
            return source.AncestorsAndSelf().LastOrDefault() as IScreen;
        }
    }
}
