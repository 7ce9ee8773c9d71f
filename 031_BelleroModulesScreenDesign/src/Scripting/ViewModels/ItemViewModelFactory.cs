/*
 * Builds the editor's view models from script data: section collections, section items, block
 * items and the property editor list each block shows. A block item's definition comes from the
 * script definition store by object type and type name, unless the caller supplies one, as for
 * IntelliSense items. Each visible property gets an editor chosen first by its presentation type,
 * then by its value type. Enum types are resolved through the enum definition store, and a plain
 * BlockPropertyItem is the last resort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Extensions;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class ItemViewModelFactory
    {
        #region Fields

        /// <summary>
        /// Consulted only by CreateItem.
        /// </summary>
        private readonly IScriptDefinitionStore _scriptDefinitionStore;
        /// <summary>
        /// Resolves enum types for enum editors and for the storage selector.
        /// </summary>
        private readonly IEnumDefinitionStore _enumDefinitionStore;

        #endregion

        #region Constructors

        public ItemViewModelFactory(IScriptDefinitionStore scriptDefinitionStore, IEnumDefinitionStore enumDefinitionStore)
        {
            _scriptDefinitionStore = scriptDefinitionStore ?? throw new ArgumentNullException(nameof(scriptDefinitionStore));
            _enumDefinitionStore = enumDefinitionStore ?? throw new ArgumentNullException(nameof(enumDefinitionStore));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an empty collection with an empty block lookup.
        /// </summary>
        public BlockSectionItemViewModelCollection CreateSectionItems()
        {
            return new();
        }

        /// <summary>
        /// Each section is filled with its blocks while it has no Owner, so the blocks enter the
        /// collection's id lookup when the filled section is inserted. Duplicate block ids across
        /// sections fail at that point.
        /// </summary>
        public BlockSectionItemViewModelCollection CreateSectionItems(IScriptSectionCollection sections)
        {
            if (sections is null)
            {
                throw new ArgumentNullException(nameof(sections));
            }

            BlockSectionItemViewModelCollection collection = CreateSectionItems();
            collection.AddRange(sections.Select(s => {
                var sectionItem = CreateSectionItem(s);

                sectionItem.AddRange(s.Select(CreateItem));

                return sectionItem;
            }));

            return collection;
        }

        public BlockSectionItemViewModel CreateSectionItem(IScriptSection section)
        {
            if (section is null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            return new(section);
        }

        /// <summary>
        /// The definition comes from the store, keyed by the block's ScriptObjectType and
        /// ScriptTypeName; unlike CreateIntelliSenseItem, no definition is passed in.
        /// </summary>
        public BlockItemViewModel CreateItem(ScriptBlock scriptBlock)
        {
            if (scriptBlock is null)
            {
                throw new ArgumentNullException(nameof(scriptBlock));
            }

            ScriptBlockDefinition definition = _scriptDefinitionStore.GetScriptDefinition(scriptBlock.ScriptObjectType, scriptBlock.ScriptTypeName);
            IReadOnlyList<BlockPropertyItem> propertyEditors = CreatePropertyEditors(definition, scriptBlock);

            return new(definition, scriptBlock, propertyEditors);
        }

        /// <summary>
        /// Uses the given definition as is, without a store lookup.
        /// </summary>
        public BlockIntelliSenseItemViewModel CreateIntelliSenseItem(ScriptBlockDefinition definition, ScriptBlock scriptBlock, int pointIndex, string partName)
        {
            if (definition is null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            if (scriptBlock is null)
            {
                throw new ArgumentNullException(nameof(scriptBlock));
            }

            IReadOnlyList<BlockPropertyItem> propertyEditors = CreatePropertyEditors(definition, scriptBlock);

            return new(definition, scriptBlock, propertyEditors, pointIndex, partName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Capacity is sized to all instance properties, though filtering can leave fewer editors;
        /// the list is returned as a read-only wrapper.
        /// </summary>
        private IReadOnlyList<BlockPropertyItem> CreatePropertyEditors(ScriptBlockDefinition definition, ScriptBlock scriptBlock)
        {
            var propertyEditors = new List<BlockPropertyItem>(scriptBlock.Properties.Count);
            propertyEditors.AddRange(EnumeratePropertyItems(definition, scriptBlock));

            return propertyEditors.AsReadOnly();
        }

        /// <summary>
        /// Pairs each property on the block with the definition's property of the same name. Only
        /// properties marked ShowAtInstance are kept, and attached script block and attached action
        /// script block types are dropped, so they get no editor here. The result is lazy and is
        /// enumerated once by CreatePropertyEditors.
        /// </summary>
        private IEnumerable<BlockPropertyItem> EnumeratePropertyItems(ScriptBlockDefinition scriptDefinition, ScriptBlock scriptBlock)
        {
            return scriptBlock.Properties
                .Select(p => (property: p, definition: scriptDefinition.Properties[p.Name]))
                .Where(p => p.definition.ShowAtInstance && p.definition.PropertyType != "AttachedScriptBlock" && p.definition.PropertyType != "AttachedActionScriptBlock")
                .Select(p => CreatePropertyItem(p.property, p.definition, scriptDefinition));
        }

        /// <summary>
        /// Order of choice: presentation type, then a non-predefined type that names an enum, then
        /// a numeric type, then Color, then a plain item. For example, a predefined, non-numeric
        /// PropertyType "Color" with an unmapped presentation type gets a popup editor. A
        /// non-predefined type with no enum definition falls through to the plain item.
        /// </summary>
        private BlockPropertyItem CreatePropertyItem(IProperty property, PropertyDefinition definition, ScriptBlockDefinition scriptDefinition)
        {
            BlockPropertyItem? propertyItem;

            // Metadata is keyed by the property's full name and may be missing, in which case the
            // editor gets null.
            ScriptPropertyMetadata? metadata = scriptDefinition.PropertyMetadata.TryGetValue(definition.PropertyFullName, out ScriptPropertyMetadata? m) ? m : null;

            propertyItem = CreateItemFromPresentationType(property, definition, metadata);

            if (propertyItem != null)
            {
                return propertyItem;
            }

            if (!PropertyTypes.IsPredefinedType(definition.PropertyType))
            {
                EnumDefinition? enumDefinition = _enumDefinitionStore.GetEnumDefinition(definition.PropertyType);

                if (enumDefinition != null)
                {
                    propertyItem = new BlockEnumPropertyItem(definition, property, enumDefinition, metadata);
                }
            } 
            else if (PropertyTypes.IsNumeric(definition.PropertyType))
            {
                // IsNumeric is checked only for predefined types, since non-predefined ones go to
                // the enum branch.
                propertyItem = new BlockNumericPropertyItem(definition, property, metadata);
            }
            else
            {
                switch(definition.PropertyType)
                {
                    case "Color":
                        propertyItem = new BlockPopupEditorPropertyItem(definition, property, metadata);
                        break;
                }
            }

            // Reached when no branch matched, such as an enum type with no definition or a
            // predefined non-numeric type other than Color.
            if (propertyItem == null)
            {
                propertyItem = new BlockPropertyItem(definition, property, metadata);
            }

            return propertyItem;
        }

        /// <summary>
        /// Returns null for any unlisted presentation type, and CreateStorageSelector can also
        /// return null; both cases fall back to the type-based choice in CreatePropertyItem.
        /// Selector controls get a type filter, while binding controls get a keyword list.
        /// </summary>
        private BlockPropertyItem? CreateItemFromPresentationType(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata)
        {
            return definition.PresentationType switch
            {
                "ColorSelectorUIControl" => new BlockPopupEditorPropertyItem(definition, property, metadata),
                "MonthSelectorUIControl" => new BlockPopupEditorPropertyItem(definition, property, metadata),
                "DateSelectorUIControl" => new BlockPopupEditorPropertyItem(definition, property, metadata),
                "DaySelectorUIControl" => new BlockPopupEditorPropertyItem(definition, property, metadata),
                "DynamicTypeEditorUIControl" => new BlockDynamicValuePropertyItem(definition, property, metadata),
                "BlockTrendChannelSelectorUIControl" => CreateBlockTrendChannelSelector(property, definition, metadata),
                "AlarmGroupWithAllBindingUIControl" => CreateAlarmGroupWithAllBindingSelector(property, definition, metadata),
                "PictureDisplaySelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "PictureDisplay"),
                "SlideContentDisplaySelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "SlideContentDisplay"),
                "DataDisplaySelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "DateTimeDisplay", "NumericDisplay", "StringDisplay", "TimeDisplay"),
                "TrendGraphSelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "TrendGraph"),
                "BlockTrendSelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "BlockTrend"),
                "WebBrowserSelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "WebBrowser"),
                "AlarmSummarySelectorUIControl" => CreateGraphicObjectSelector(property, definition, metadata, "AlarmSummary"),
                "LoggingGroupSelectorUIControl" => CreateObjectSelector(property, definition, metadata, BindingType.Attribute, "$DataLogging"),
                "GraphicObjectBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.GraphicObject),
                "TargetBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Target),
                "AllAlarmBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Alarm, "$AllAlarm"),
                "AlarmGroupBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Alarm, "$AlarmGroup", "$Alarm"),
                "OperationLogBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Alarm, "$OperationLog"),
                "LoggingGroupBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Attribute, "$DataLogging"),
                "RecipeBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Recipe, "$Ingredient"),
                "RecipeControlBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Recipe, "$RecipeControl"),
                "VariableBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Variable),
                "LocalVariableBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.LocalVariable),
                "EquipmentBindingUIControl" => CreateBindingSelector(property, definition, metadata, BindingType.Equipment, "$Device"),
                "EquipmentSelectorUIControl" => CreateEquipmentObjectSelector(property, definition, metadata),
                "EquipmentSaveUIControl" => new BlockTextBlockEditorPropertyItem(definition, property, metadata),
                "StorageSelector" => CreateStorageSelector(property, definition, metadata),
                _ => null,
            };
        }

        private static BlockPropertyItem CreateBlockTrendChannelSelector(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata)
        {
            return new BlockTrendChannelSelectionPropertyItem(definition, property, metadata);
        }

        /// <summary>
        /// The type list holds keywords and names as well as "All", so an entry with no Type whose
        /// Text is "All" passes the filter. Passing null as the default keyword leaves
        /// DefaultKeyword null.
        /// </summary>
        private static BlockBindingPropertyItem CreateAlarmGroupWithAllBindingSelector(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata)
        {
            BlockBindingPropertyItem item = CreateObjectSelector(property, definition, metadata, BindingType.Alarm, null, "$AlarmGroup", "AlarmGroup", "$SystemErrorGroup", "All");

            item.IncludedKeywords = new string[] { "$AlarmGroup", "$SystemErrorGroup" };
            item.AdditionalProviderName = "ConstantList";
            item.NonBindingValues = new string[] { "All" };

            return item;
        }

        /// <summary>
        /// Every graphic object selector defaults to the "$GraphicObject." keyword; the data
        /// display control, for example, accepts four display types.
        /// </summary>
        private static BlockBindingPropertyItem CreateGraphicObjectSelector(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata, params string[] types)
        {
            return CreateObjectSelector(property, definition, metadata, BindingType.GraphicObject, "$GraphicObject", types);
        }

        /// <summary>
        /// Device entries pass only when their Type is in
        /// ScriptBlockHelper.SupportedSaveActionsEquipmentInternalNames, and the default keyword
        /// becomes "$Device.".
        /// </summary>
        private static BlockBindingPropertyItem CreateEquipmentObjectSelector(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata)
        {
            return CreateObjectSelector(property, definition, metadata, BindingType.Equipment, "$Device", ScriptBlockHelper.SupportedSaveActionsEquipmentInternalNames);
        }

        /// <summary>
        /// Object selectors are built with excludeProperties set to true. A default keyword gets a
        /// trailing dot, so "$Device" becomes "$Device.", while null or empty leaves it null. When
        /// no types are given, no CustomFilter is set.
        /// </summary>
        private static BlockBindingPropertyItem CreateObjectSelector(
            IProperty property,
            PropertyDefinition definition,
            ScriptPropertyMetadata? metadata,
            BindingType bindingType,
            string? defaultKeyword,
            params string[] types)
        {
            var item = new BlockBindingPropertyItem(definition, property, metadata, bindingType, excludeProperties: true)
            {
                DefaultKeyword = string.IsNullOrEmpty(defaultKeyword) ? null : $"{defaultKeyword}."
            };

            if (types?.Length > 0)
            {
                // Items with no Type are matched by Text instead, so constant entries such as
                // "All" still pass the filter.
                item.CustomFilter = i => types.Contains(string.IsNullOrEmpty(i.Type) ? i.Text : i.Type);
            }

            return item;
        }

        /// <summary>
        /// Binding selectors keep excludeProperties false and set no default keyword. With no
        /// keywords passed, IncludedKeywords is an empty array.
        /// </summary>
        private static BlockBindingPropertyItem CreateBindingSelector(
            IProperty property,
            PropertyDefinition definition,
            ScriptPropertyMetadata? metadata,
            BindingType bindingType,
            params string[] includedKeywords)
        {
            return new BlockBindingPropertyItem(definition, property, metadata, bindingType, excludeProperties: false)
            {
                IncludedKeywords = includedKeywords
            };
        }

        /// <summary>
        /// Uses the property's type name as the enum name. Returns null when no enum definition
        /// exists, which leaves the choice to CreatePropertyItem's type-based path.
        /// </summary>
        private BlockPropertyItem? CreateStorageSelector(IProperty property, PropertyDefinition definition, ScriptPropertyMetadata? metadata)
        {
            BlockPropertyItem? propertyItem = null;

            EnumDefinition? enumDefinition = _enumDefinitionStore.GetEnumDefinition(definition.PropertyType);

            if (enumDefinition is not null)
            {
                propertyItem = new StorageSelectorEnumPropertyItem(definition, property, enumDefinition, metadata);
            }

            return propertyItem;
        }

        #endregion
    }
}
