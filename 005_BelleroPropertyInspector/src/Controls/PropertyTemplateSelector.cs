/*
 * Chooses the WPF DataTemplate that edits each property row of a property inspector. A static
 * table, built once when the type is first used, maps type-name strings to small functions that
 * each read one template property from a selector instance. All selector instances share that
 * table, and each supplies its own templates. SelectTemplate first defers to a custom provider on
 * the item's UI metadata. Otherwise GetDataTemplate looks up the metadata's presentation type,
 * then the item's own Type, and falls back to DefaultTypeTemplate. Supporting a new type means
 * adding a template property and a key in one of the Get...Templates groups.
 */
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// Derives from DataTemplateSelector, so WPF calls SelectTemplate for each item shown through
    /// it. Apart from the template properties, an instance keeps no state of its own.
    /// </summary>
    public class PropertyTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each template property is a plain settable slot assigned by whoever creates the
        /// selector. If one is left unset, every key mapped to it returns null rather than falling
        /// back to DefaultTypeTemplate. This one is reached by both the "Enum" and
        /// "ConverterRangeEnum" keys.
        /// </summary>
        public DataTemplate EnumTypeTemplate { get; set; }
        public DataTemplate LongTypeTemplate { get; set; }
        public DataTemplate ULongTypeTemplate { get; set; }
        /// <summary>
        /// Reached by both the "Int" and "IntProperty" keys.
        /// </summary>
        public DataTemplate IntTypeTemplate { get; set; }
        public DataTemplate StringListTypeTemplate { get; set; }
        public DataTemplate ListTypeTemplate { get; set; }
        public DataTemplate MultilineTemplate { get; set; }
        public DataTemplate RowColorTypeTemplate { get; set; }
        /// <summary>
        /// Reached by the "String", "StringProperty" and "AlarmGroupLabel" keys.
        /// </summary>
        public DataTemplate StringTypeTemplate { get; set; }
        public DataTemplate StructTypeTemplate { get; set; }
        public DataTemplate ClickTriggerTemplate { get; set; }
        /// <summary>
        /// Reached by both the "Bool" and "BoolProperty" keys.
        /// </summary>
        public DataTemplate BoolTypeTemplate { get; set; }
        public DataTemplate ExpressionTypeTemplate { get; set; }
        public DataTemplate ValidatedIntTypeTemplate { get; set; }
        public DataTemplate VariableTypeListTypeTemplate { get; set; }
        public DataTemplate VariableDimensionTemplate { get; set; }
        public DataTemplate AnyTypeTemplate { get; set; }
        /// <summary>
        /// Returned for items that are not AbstractPropertyViewModel, for items whose presentation
        /// type and Type both miss the table, and for "StructList" or "List" items whose value is
        /// not an IListProperty.
        /// </summary>
        public DataTemplate DefaultTypeTemplate { get; set; }
        public DataTemplate VariableStringTypeTemplate { get; set; }
        /// <summary>
        /// Reached through the "ImagePath" key, not a key named after the template.
        /// </summary>
        public DataTemplate ImageBrowseTemplate { get; set; }
        public DataTemplate FileBrowserTemplate { get; set; }
        public DataTemplate ExpressionEditorBrowserTemplate { get; set; }
        public DataTemplate FolderBrowserTemplate { get; set; }
        public DataTemplate DataFolderBrowserTemplate { get; set; }
        public DataTemplate FontTemplate { get; set; }
        public DataTemplate TransparencyTemplate { get; set; }
        public DataTemplate BrushPatternSelectionTemplate { get; set; }
        public DataTemplate PenPatternSelectionTemplate { get; set; }
        public DataTemplate IconPathTemplate { get; set; }
        public DataTemplate InitialScreenIDTemplate { get; set; }
        public DataTemplate PointsTypeTemplate { get; set; }
        public DataTemplate CriteriaTypeTemplate { get; set; }
        public DataTemplate VariableAddressTemplate { get; set; }
        public DataTemplate VariableBaseAddressTemplate { get; set; }
        /// <summary>
        /// Reached by the "BrushCustom", "Brush" and "Color" keys.
        /// </summary>
        public DataTemplate BrushCustomTemplate { get; set; }
        public DataTemplate BrushTypeTemplate { get; set; }
        public DataTemplate SolidBrushTypeTemplate { get; set; }
        public DataTemplate GradientColorStopsTemplate { get; set; }
        public DataTemplate ColorControlTemplate { get; set; }
        /// <summary>
        /// Reached by both the "ColorID" and "ColorCode" keys.
        /// </summary>
        public DataTemplate ColorIDTemplate { get; set; }
        public DataTemplate ColorTypeTemplate { get; set; }
        public DataTemplate ColorTransparencyTemplate { get; set; }
        public DataTemplate KeyValuePairTemplate { get; set; }
        public DataTemplate ReadOnlyStringTemplate { get; set; }
        /// <summary>
        /// Reached through the "NumericTextBlock" key.
        /// </summary>
        public DataTemplate ReadOnlyNumericControlTemplate { get; set; }
        public DataTemplate ReadOnlyRecipeIDTemplate { get; set; }
        public DataTemplate CurrentNavigationIDTemplate { get; set; }
        public DataTemplate DisplayTypeTemplate { get; set; }
        public DataTemplate DoNotDisplayTypeTemplate { get; set; }
        public DataTemplate RangeTemplate { get; set; }
        public DataTemplate RangeTypeTemplate { get; set; }
        public DataTemplate CustomEnumTemplate { get; set; }
        public DataTemplate LanguageIdEnumTemplate { get; set; }
        public DataTemplate LoggingGroupEnumTemplate { get; set; }
        public DataTemplate UserGroupTemplate { get; set; }
        /// <summary>
        /// Chosen only when the item's value is an IListProperty under the "StructList" and "List"
        /// keys. The "RangeConvertor" key returns it directly, without that check.
        /// </summary>
        public DataTemplate StructListTypeTemplate { get; set; }
        public DataTemplate PasswordTemplate { get; set; }
        public DataTemplate DateTemplate { get; set; }
        public DataTemplate TimeOfDayTemplate { get; set; }
        public DataTemplate DateTimeTemplate { get; set; }
        public DataTemplate DoubleTemplate { get; set; }
        public DataTemplate DoubleCurrentValueTemplate { get; set; }
        public DataTemplate ObjectHorizontalAlignment { get; set; }
        public DataTemplate StartArrowTemplate { get; set; }
        public DataTemplate EndArrowTemplate { get; set; }
        public DataTemplate ObjectVerticalAlignment { get; set; }
        public DataTemplate TextVerticalAlignment { get; set; }
        public DataTemplate TextHorizontalAlignment { get; set; }
        public DataTemplate TargetInfoTemplate { get; set; }
        public DataTemplate VariablePropertyTemplate { get; set; }
        public DataTemplate HVCenterTemplate { get; set; }
        public DataTemplate BoolToEnumTemplate { get; set; }
        public DataTemplate FontAttributeTemplate { get; set; }
        public DataTemplate FontVerticalTemplate { get; set; }
        /// <summary>
        /// Shared by the "ColumnsSelector", "ColumnsActiveSelector" and "ColumnsHistoricalSelector"
        /// keys.
        /// </summary>
        public DataTemplate ColumnsSelectorTemplate { get; set; }
        public DataTemplate IngredientColumnSelectionTemplate { get; set; }
        public DataTemplate CornerStyleTemplate { get; set; }
        public DataTemplate StrokeCapTemplate { get; set; }
        public DataTemplate RotateControlTemplate { get; set; }
        public DataTemplate ShadowPresetTemplate { get; set; }
        public DataTemplate WebBrowserTemplate { get; set; }
        public DataTemplate ScreenAndContentPropertyTemplate { get; set; }
        public DataTemplate EnumTypeFramesTemplate { get; set; }
        public DataTemplate IPAddressTypeTemplate { get; set; }
        public DataTemplate MomentaryDelayTemplate { get; set; }
        public DataTemplate IntToEnumTemplate { get; set; }
        /// <summary>
        /// Reached only through the "FileManagerSortColumn" key.
        /// </summary>
        public DataTemplate StringToEnumTemplate { get; set; }
        public DataTemplate DataSourceIntToEnumTemplate { get; set; }
        public DataTemplate TargetToDataLocationTemplate { get; set; }
        public DataTemplate StorageTypeToEnumTemplate { get; set; }
        public DataTemplate IntToEnumColorSetTemplate { get; set; }
        public DataTemplate AlarmGroupTemplate { get; set; }
        public DataTemplate AlarmSummarySortColumnTemplate { get; set; }
        public DataTemplate CertificateTemplate { get; set; }
        public DataTemplate TrendGraphMarkTemplate { get; set; }
        public DataTemplate StatesTemplate { get; set; }
        public DataTemplate DateTimeFormatTemplate { get; set; }
        public DataTemplate TimeFormatTemplate { get; set; }

        /// <summary>
        /// Built once by the static initializer and only read afterwards, so every selector
        /// instance uses the same lookup. Keys are compared with the default case-sensitive string
        /// comparer, so "bool" does not match "Bool". The functions take the selector as an
        /// argument because a static table cannot reach instance properties on its own.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> TemplateDictionary = CreateTemplateDictionary();

        /// <summary>
        /// Merges the seven key groups into one dictionary. The order of the Concat chain decides
        /// which mapping survives when the same key appears in more than one group.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> CreateTemplateDictionary()
        {
            var primitiveTypes = GetPrimitiveTypeTemplates();
            var complexTypes = GetComplexTypeTemplates();
            var structTypes = GetStructTypeTemplates();
            var miscellaneous = GetMiscellaneousTemplates();
            var otherMiscellaneous = GetOtherMiscellaneousTemplates();
            var brushes = GetBrushTemplates();
            var userManagement = GetUserManagementTypeTemplates();

            // Brushes are fetched before user management but concatenated last. A key present in
            // two groups therefore resolves to whichever group comes earlier in this chain. For
            // example, a "Color" entry added to the brush group would still lose to the struct
            // group's mapping to BrushCustomTemplate.
            var completeTypes =
                primitiveTypes.Concat(complexTypes)
                    .Concat(structTypes)
                    .Concat(miscellaneous)
                    .Concat(otherMiscellaneous)
                    .Concat(userManagement)
                    .Concat(brushes);

            var groupedDictionary = new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>();
            // GroupBy keeps elements in their original order within each group, so First picks the
            // earliest occurrence in the Concat order. Unlike a plain ToDictionary, this never
            // throws when groups share a key.
            foreach (var genericTypeNames in completeTypes.GroupBy(x => x.Key))
            {
                groupedDictionary[genericTypeNames.Key] = genericTypeNames.First().Value;
            }
            return groupedDictionary;
        }

        /// <summary>
        /// Each group is filled with a collection initializer, which calls Add. A duplicate key
        /// inside one group throws ArgumentException while the static table is built, which
        /// surfaces as a TypeInitializationException the first time the selector type is used.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetBrushTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"BrushCustom", (item, selector) => selector.BrushCustomTemplate},
                {"ColorControl", (item, selector) => selector.ColorControlTemplate},
                {"ColorID", (item, selector) => selector.ColorIDTemplate},
                {"ColorCode", (item, selector) => selector.ColorIDTemplate},
                {"BrushPatternSelection", (item, selector) => selector.BrushPatternSelectionTemplate},
                {"PenPatternSelection", (item, selector) => selector.PenPatternSelectionTemplate},
                {"RotateSelection", (item, selector) => selector.RotateControlTemplate},
                {"ColorTransparency", (item, selector) => selector.ColorTransparencyTemplate},
                {"ColorStops", (item, selector) => selector.GradientColorStopsTemplate},
                {"HVCenter", (item, selector) => selector.HVCenterTemplate}
            };
        }

        /// <summary>
        /// Every entry returns a fixed template regardless of the item. "NumericTextBlock" and
        /// "RecipeID" lead to read-only templates.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetComplexTypeTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"ImagePath", (item, selector) => selector.ImageBrowseTemplate},
                {"ObjectHorizontalAlignment", (item, selector) => selector.ObjectHorizontalAlignment},
                {"ObjectVerticalAlignment", (item, selector) => selector.ObjectVerticalAlignment},
                {"CornerStyle", (item, selector) => selector.CornerStyleTemplate},
                {"TextHorizontalAlignment", (item, selector) => selector.TextHorizontalAlignment},
                {"TextVerticalAlignment", (item, selector) => selector.TextVerticalAlignment},
                {"StartArrowStyle", (item, selector) => selector.StartArrowTemplate},
                {"EndArrowStyle", (item, selector) => selector.EndArrowTemplate},
                {"MultilineText", (item, selector) => selector.MultilineTemplate},
                {"DateTimeFormat", (item, selector) => selector.DateTimeFormatTemplate},
                {"TimeFormat", (item, selector) => selector.TimeFormatTemplate},
                {"NumericTextBlock", (item, selector) => selector.ReadOnlyNumericControlTemplate},
                {"RecipeID", (item, selector) => selector.ReadOnlyRecipeIDTemplate},
                {"States", (item, selector) => selector.StatesTemplate},
                {"VariableDimension",(item, selector) => selector.VariableDimensionTemplate}
            };
        }

        /// <summary>
        /// Every entry returns a fixed template regardless of the item. "IPAddressString" and
        /// "MomentaryBitDelay" are keys whose names differ from their template properties.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetMiscellaneousTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"Expression", (item, selector) => selector.ExpressionTypeTemplate},
                {"Points", (item, selector) => selector.PointsTypeTemplate},
                {"Criteria", (item, selector) => selector.CriteriaTypeTemplate},
                {"RowColor", (item, selector) => selector.RowColorTypeTemplate},
                {"TargetInfo", (item, selector) => selector.TargetInfoTemplate},
                {"VariableAddress", (item, selector) => selector.VariableAddressTemplate},
                {"IPAddressString", (item, selector) => selector.IPAddressTypeTemplate},
                {"Transparency", (item, selector) => selector.TransparencyTemplate},
                {"Font", (item, selector) => selector.FontTemplate},
                {"IconPath", (item, selector) => selector.IconPathTemplate},
                {"InitialScreenID", (item, selector) => selector.InitialScreenIDTemplate},
                {"MomentaryBitDelay", (item, selector) => selector.MomentaryDelayTemplate},
                {"AlarmGroup", (item, selector) => selector.AlarmGroupTemplate}
            };
        }

        /// <summary>
        /// Several keys name a different template than their text suggests. "FileManagerSortColumn"
        /// goes to StringToEnumTemplate and "AlarmGroupLabel" goes to the plain StringTypeTemplate.
        /// The key "ReadOnlyStringTemplate" itself includes the word Template, so it must be
        /// matched literally.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetOtherMiscellaneousTemplates()
        {
            
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"CurrentNavigationID", (item, selector) => selector.CurrentNavigationIDTemplate},
                {"CustomEnum", (item, selector) => selector.CustomEnumTemplate},
                {"DisplayType", (item, selector) => selector.DisplayTypeTemplate},
                {"ShadowPresets", (item, selector) => selector.ShadowPresetTemplate},
                {"FolderBrowser", (item, selector) => selector.FolderBrowserTemplate},
                {"DataFolderBrowser", (item, selector) => selector.DataFolderBrowserTemplate},
                {"BoolToEnum", (item, selector)=>selector.BoolToEnumTemplate},
                {"FileManagerSortColumn", (item, selector)=>selector.StringToEnumTemplate},
                {"AlarmSummarySortColumn", (item, selector)=>selector.AlarmSummarySortColumnTemplate},
                {"TargetToDataLocation", (item, selector)=>selector.TargetToDataLocationTemplate},
                {"ReadOnlyStringTemplate", (item, selector)=>selector.ReadOnlyStringTemplate},
                {"IntToEnum", (item, selector)=>selector.IntToEnumTemplate},
                {"DataSourceIntToEnum", (item, selector)=>selector.DataSourceIntToEnumTemplate},
                {"StorageTypeToEnum", (item, selector)=>selector.StorageTypeToEnumTemplate},
                {"IntToEnumColorSet", (item, selector)=>selector.IntToEnumColorSetTemplate},
                {"WebBrowser", (item, selector)=>selector.WebBrowserTemplate},
                {"LanguageIdEnum", (item, selector)=>selector.LanguageIdEnumTemplate},
                {"LoggingGroupEnum", (item, selector)=>selector.LoggingGroupEnumTemplate},
                {"VariablePropertyString", (item, selector)=>selector.VariablePropertyTemplate},
                {"AlarmGroupLabel", (item, selector)=>selector.StringTypeTemplate}
            };
        }

        /// <summary>
        /// Holds the basic value types plus aliases that reuse their templates: "IntProperty",
        /// "StringProperty", "BoolProperty" and "ConverterRangeEnum". "Range" goes to
        /// RangeTypeTemplate, not RangeTemplate.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetPrimitiveTypeTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"Bool", (item, selector) => selector.BoolTypeTemplate},
                {"Int", (item, selector) => selector.IntTypeTemplate},
                {"Long", (item, selector) => selector.LongTypeTemplate},
                {"ULong", (item, selector) => selector.ULongTypeTemplate},
                {"Enum", (item, selector) => selector.EnumTypeTemplate},
                {"ConverterRangeEnum", (item, selector) => selector.EnumTypeTemplate},
                {"IntProperty", (item, selector) => selector.IntTypeTemplate},
                {"StringList", (item, selector) => selector.StringListTypeTemplate},
                {"VariableDataTypeList", (item, selector) => selector.VariableTypeListTypeTemplate},
                {"StringProperty", (item, selector) => selector.StringTypeTemplate},
                {"BoolProperty", (item, selector) => selector.BoolTypeTemplate},
                {"BaseAddress", (item, selector) => selector.VariableBaseAddressTemplate},
                {"String", (item, selector) => selector.StringTypeTemplate},
                {"ValidatedInt", (item, selector) => selector.ValidatedIntTypeTemplate},
                {"VariableString", (item, selector) => selector.VariableStringTypeTemplate},
                {"FontAttributes", (item, selector) => selector.FontAttributeTemplate},
                {"Range", (item, selector) => selector.RangeTypeTemplate},
                {"FramesEnum", (item, selector) => selector.EnumTypeFramesTemplate}
            };
        }

        /// <summary>
        /// "StructList" and "List" are the only entries in the whole table that inspect the item
        /// itself, through GetStructListTypeTemplate. Every other entry ignores its item argument.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetStructTypeTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"StructList", (item, selector) => selector.GetStructListTypeTemplate(item)},
                {"List", (item, selector) => selector.GetStructListTypeTemplate(item)},
                {"Brush", (item, selector)=>selector.BrushCustomTemplate},
                {"Color", (item, selector)=>selector.BrushCustomTemplate},
                {"Struct", (item, selector) => selector.StructTypeTemplate},
                {"ClickTrigger", (item, selector) => selector.ClickTriggerTemplate},
                {"IngredientColumnSelection", (item, selector)=>selector.IngredientColumnSelectionTemplate},
                {"TrendGraphMark", (item, selector)=>selector.TrendGraphMarkTemplate},
                {"FontVertical", (item, selector)=>selector.FontVerticalTemplate},
                {"RangeConvertor", (item, selector)=>selector.StructListTypeTemplate},
                {"StrokeCap", (item, selector)=>selector.StrokeCapTemplate},
                {"ColumnsSelector", (item, selector) => selector.ColumnsSelectorTemplate},
                {"ColumnsActiveSelector", (item, selector) => selector.ColumnsSelectorTemplate},
                {"ColumnsHistoricalSelector", (item, selector) => selector.ColumnsSelectorTemplate}
            };
        }

        /// <summary>
        /// Every entry returns a fixed template regardless of the item. "GroupId" maps to
        /// UserGroupTemplate and "NoOfCertificationList" maps to CertificateTemplate.
        /// </summary>
        private static Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>> GetUserManagementTypeTemplates()
        {
            return new Dictionary<string, Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate>>
            {
                {"GroupId",          (item, selector) => selector.UserGroupTemplate},
                {"Password",         (item, selector) => selector.PasswordTemplate},
                {"Date",             (item, selector) => selector.DateTemplate},
                {"DateTime",         (item, selector) => selector.DateTimeTemplate},
                {"Double",           (item, selector) => selector.DoubleTemplate},
                {"DoubleCurrentValue", (item, selector) => selector.DoubleCurrentValueTemplate},
                {"TimeOfDay",        (item, selector) => selector.TimeOfDayTemplate},
                {"FileBrowse",       (item, selector) => selector.FileBrowserTemplate},
                {"NoOfCertificationList",   (item, selector) => selector.CertificateTemplate},
                {"ExpressionEditorBrowser", (item, selector) => selector.ExpressionEditorBrowserTemplate}
            };
        }

        /// <summary>
        /// Resolves a template from the static table in two passes: first
        /// UIMetadata.PresentationType, then data.Type. For example, PresentationType "ColorCode"
        /// on a property of Type "String" yields ColorIDTemplate. PresentationType "Foo" on Type
        /// "Bool" misses the first pass and yields BoolTypeTemplate.
        /// </summary>
        private DataTemplate GetDataTemplate(AbstractPropertyViewModel data)
        {
            Func<AbstractPropertyViewModel, PropertyTemplateSelector, DataTemplate> func;

            // The null-conditional lets a missing UIMetadata or a null PresentationType skip the
            // first pass. A presentation type that is set but not in the table also falls through
            // to the Type lookup instead of going straight to the default.
            if (((data.UIMetadata?.PresentationType) != null)
                && TemplateDictionary.TryGetValue(data.UIMetadata.PresentationType, out func))
            {
                // Passes this instance, so the stored function reads this selector's template
                // properties and, for list keys, this item's value.
                return TemplateDictionary[data.UIMetadata.PresentationType](data, this);
            }

            // data.Type is used exactly as given, with no case folding or trimming.
            if (TemplateDictionary.TryGetValue(data.Type, out func))
            {
                return TemplateDictionary[data.Type](data, this);
            }

            // Reached only when neither string matches a key.
            return DefaultTypeTemplate;
        }
        /// <summary>
        /// Precedence is: a custom provider on the metadata, then presentation type, then Type,
        /// then the default.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Starting from the default covers null items and items of any other class.
            var template = DefaultTypeTemplate;
            // The as cast yields null for anything that is not an AbstractPropertyViewModel, which
            // keeps the default template.
            var data = item as AbstractPropertyViewModel;
            if (data != null)
            {
                // A custom provider bypasses the table entirely, even when a PresentationType is
                // also set.
                if ((data.UIMetadata != null) && (data.UIMetadata.CustomDataTemplateProvider != null))
                {
                    // Because of the as cast, a provider result that is not a DataTemplate becomes
                    // null rather than DefaultTypeTemplate.
                    template = data.UIMetadata.CustomDataTemplateProvider.GetCustomDataTemplate(data) as DataTemplate;
                }
                else
                {
                    // Runs whenever there is no metadata or the metadata has no custom provider.
                    template = GetDataTemplate(data);
                }
            }
            return template;
        }

        /// <summary>
        /// Lets the "StructList" and "List" keys depend on the runtime value rather than the type
        /// name. A value implementing IListProperty gets StructListTypeTemplate. Any other value,
        /// including null, gets DefaultTypeTemplate, since the is check is false for null.
        /// </summary>
        private DataTemplate GetStructListTypeTemplate(AbstractPropertyViewModel data)
        {
            return data.Value is IListProperty ? StructListTypeTemplate : DefaultTypeTemplate;
        }
    }
}
