/*
 * Builds the property inspector's metadata for a property object by asking the injected property
 * factory to read a named table from the object's script. For category metadata, the "Location"
 * category's children are then merged with the location sub-properties the object actually has,
 * each getting binding flags and a resource key from a static name-to-key map. For system objects,
 * an editable flag is then pushed recursively into every metadata node. The static map is filled
 * once, before any instance method runs.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenDesignPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        #region Fields

        private const string COLUMNPROPERTY = "Column";
        private const string COLUMNSPANPROPERTY = "ColumnSpan";
        private const string DOCKPROPERTY = "Dock";
        private const string LEFTPROPERTY = "Left";
        private const string LOCATIONPROPERTY = "Location";
        private const string RIGHTPROPERTY = "Right";
        private const string ROWPROPERTY = "Row";
        private const string ROWSPANPROPERTY = "RowSpan";
        private const string TOPPROPERTY = "Top";
        /// <summary>
        /// Maps location sub-property names to resource keys and is read by
        /// GetPropertySpecificBindingInfo; the dictionary uses the default case-sensitive key
        /// comparer.
        /// </summary>
        private static Dictionary<string, string> LocationItems;
        private readonly IPropertyFactory propertyFactory;

        #endregion Fields

        #region Constructors

        static ScreenDesignPropertyInspectorMetadataFactory()
        {
            // Add throws on a duplicate key, so each name may appear only once here.
            LocationItems = new Dictionary<string, string>();
            LocationItems.Add(LEFTPROPERTY, "PI_LEFT");
            LocationItems.Add(RIGHTPROPERTY, "PI_RIGHT");
            LocationItems.Add(ROWPROPERTY, "PI_ROW");
            LocationItems.Add(TOPPROPERTY, "PI_TOP");
            LocationItems.Add(ROWSPANPROPERTY, "PI_ROWSPAN");
            LocationItems.Add(COLUMNPROPERTY, "PI_COLUMNS");
            LocationItems.Add(COLUMNSPANPROPERTY, "PI_COLUMNSPAN");
            LocationItems.Add(DOCKPROPERTY, "PI_DOCK");
        }

        public ScreenDesignPropertyInspectorMetadataFactory(IPropertyFactory propertyFactory)
        {
            this.propertyFactory = propertyFactory;
        }

        #endregion Constructors

        #region Public Methods

        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return null;
            }

            // The cast throws if Script is not an IScriptTable, while the 'as' gives null when the
            // factory returns another type; with null metadata both later steps are skipped and
            // null is returned.
            var metaData = this.propertyFactory.GetCategorizationInformation((Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable)propertyObject.Script, "CategoryDefinition") as Dictionary<string, PropertyInspectorMetadata>;
            // When Properties is null the lifted comparison null > 0 is false, so the location
            // merge is skipped.
            if (propertyObject.Properties?.Count > 0)
            {
                if (propertyObject.Properties?[LOCATIONPROPERTY] != null && metaData != null)
                {
                    // The merge runs only when the Location value is a property collection and the
                    // metadata already has a Location category to extend.
                    if (propertyObject.Properties[LOCATIONPROPERTY] is IPropertyCollectionCore locationObject && metaData.ContainsKey(LOCATIONPROPERTY))
                    {
                        var location = metaData[LOCATIONPROPERTY];
                        foreach (var item in locationObject)
                        {
                            // Children is created inside the loop, so an empty location collection
                            // leaves a null Children as it was.
                            if (location.Children == null)
                            {
                                location.Children = new Dictionary<string, PropertyInspectorMetadata>();
                            }

                            // TryGetValue leaves subItem null when no entry exists for this name.
                            location.Children.TryGetValue(item.Name, out var subItem);
                            if (subItem == null)
                            {
                                subItem = this.GetPropertySpecificBindingInfo(item.Name);
                            }
                            else
                            {
                                // An existing entry keeps its other settings, but its binding
                                // flags are overwritten; for example an existing "Top" entry with
                                // no resource key gets "PI_TOP".
                                var bindingInfo = this.GetPropertySpecificBindingInfo(item.Name);
                                subItem.IsBindingSource = bindingInfo.IsBindingSource;
                                subItem.IsBindingTarget = bindingInfo.IsBindingTarget;

                                if (subItem.PropertyResourceKey == null)
                                {
                                    subItem.PropertyResourceKey = bindingInfo.PropertyResourceKey;
                                }

                                // Dictionary.Add throws on an existing key, so the entry is
                                // removed before being added back.
                                location.Children.Remove(item.Name);
                            }

                            // Entries already in Children whose names the object lacks are left in
                            // place.
                            location.Children.Add(item.Name, subItem);
                        }
                    }
                }
            }

            var systemProperty = propertyObject as ISystemProperties;
            // The editable pass runs only for objects that report IsSystem and whose metadata has
            // at least one category.
            if (systemProperty != null && systemProperty.IsSystem && metaData != null && metaData.Count > 0)
            {
                foreach (var pairValue in metaData.Values)
                {
                    this.SetPropertiesEditable(pairValue, systemProperty.IsPropertiesEditable);
                }
            }

            return metaData;
        }

        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return null;
            }

            // Unlike CreateCategorizationMetadata, this result gets no location merge and no
            // editable pass.
            return this.propertyFactory.GetCategorizationInformation((Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable)propertyObject.Script, "PresentationProperties") as Dictionary<string, PropertyInspectorMetadata>;
        }

        #endregion Public Methods

        #region Private Methods

        private PropertyInspectorMetadata GetPropertySpecificBindingInfo(string propertyName)
        {
            // TryGetValue sets value to null for names not in the map, so unknown names get a null
            // resource key.
            LocationItems.TryGetValue(propertyName, out var value);
            // All three branches return the same flags: both binding flags true and the mapped
            // key; for example "Dock" falls through to the last return with "PI_DOCK".
            if (propertyName.Equals(LEFTPROPERTY, System.StringComparison.OrdinalIgnoreCase) || propertyName.Equals(TOPPROPERTY, System.StringComparison.OrdinalIgnoreCase))
            {
                return new PropertyInspectorMetadata { IsBindingSource = true, IsBindingTarget = true, PropertyResourceKey = value};
            }
            else if (propertyName.Equals(ROWPROPERTY, System.StringComparison.OrdinalIgnoreCase) || propertyName.Equals(ROWSPANPROPERTY, System.StringComparison.OrdinalIgnoreCase)
                    || propertyName.Equals(COLUMNPROPERTY, System.StringComparison.OrdinalIgnoreCase) || propertyName.Equals(COLUMNSPANPROPERTY, System.StringComparison.OrdinalIgnoreCase))
            {
                return new PropertyInspectorMetadata { IsBindingSource = true, IsBindingTarget = true, PropertyResourceKey = value};
            }

            return new PropertyInspectorMetadata { IsBindingSource = true, IsBindingTarget = true, PropertyResourceKey = value};
        }

        /// <summary>
        /// Sets the properties editable.
        /// </summary>
        /// <param name="pairValue">The meta data.</param>
        /// <param name="isPropertiesEditable">Whether the properties are editable.</param>
        private void SetPropertiesEditable(PropertyInspectorMetadata pairValue, bool isPropertiesEditable)
        {
            // Null nodes are skipped, so null category or child values cause no exception.
            if (pairValue != null)
            {
                pairValue.IsPropertyInputEnabledDefaultValue = isPropertiesEditable;

                if (pairValue.Children != null && pairValue.Children.Count > 0)
                {
                    foreach (var child in pairValue.Children.Values)
                    {
                        // Recursion follows the Children nesting, so every descendant node gets
                        // the same flag.
                        this.SetPropertiesEditable(child, isPropertiesEditable);
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
