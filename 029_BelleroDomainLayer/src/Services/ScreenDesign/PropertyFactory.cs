/*
 * Builds screen-design property objects from dictionary data, such as entries read from script
 * tables, and reads property-inspector metadata the same way. CreateProperty reads a property's
 * name, bindability, hidden flag, type and value, then hands the value to a per-type creator it
 * looks up by type name in a table filled by the constructor. A creator either parses a scalar
 * value or, when given a dictionary, treats it as a resource reference (a "ResourceType" key) or
 * as a binding descriptor with "FallbackValue" and "BindingType". Composite types such as Struct,
 * Brush, Color, List, StructList, Range, RowColor and Any call CreateProperty again for each child
 * entry. After their children are built, UnloadedBindingUpdate finds descendants whose value is a
 * binding, looks up their raw entries by dotted full name, and applies that binding information
 * again.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Helper;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Defines;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using System.Globalization;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Services.Resource;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Resource;
using System.Collections.Immutable;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// The binding service and the conditional-info factory are marked NonSerialized, so they are
    /// left out when an instance is serialized; SetBindingService can assign the binding service
    /// again afterwards.
    /// </summary>
    [Serializable]
    public sealed class PropertyFactory : IPropertyFactory
    {
        /// <summary>
        /// Creates binding objects from a binding type string and a descriptor dictionary. Some
        /// creators call it directly, and UpdateProperty calls it with a null-conditional.
        /// </summary>
        [NonSerialized] IBindingService bindingService;
        /// <summary>
        /// Optional. When it is null, CreateCategoryItem skips the conditional setup step and
        /// leaves the metadata as read from the item.
        /// </summary>
        [NonSerialized] IConditionalPropertyInfoFactory conditionalPropertyInfoFactory;
        /// <summary>
        /// Maps a type name from the data to its creator. Lookups use the default comparer, so they
        /// are case-sensitive. "List" has no entry here; CreateProperty handles it in its switch.
        /// </summary>
        private Dictionary<string, Func<object, IProperty, IProperty>> createPropertyFunc;
        /// <summary>
        /// Maps a "ResourceType" value to the function that builds the resource source. Only
        /// "FontType" and "Image" are registered, so any other resource type gives a null value.
        /// </summary>
        private Dictionary<string, Func<IDictionary<string, object>, IResourceSource>> createResourceSourceFunc;
        /// <summary>
        /// Used only by GetGlobalProperties to reach the global script.
        /// </summary>
        private IScriptAccessService scriptAccessService;

        /// <summary>
        /// The conditional-info factory is optional; the other two services are stored as given.
        /// </summary>
        public PropertyFactory(IScriptAccessService _scriptAccessService, IBindingService _bindingService,
            IConditionalPropertyInfoFactory _conditionalPropertyInfoFactory = null)
        {
            scriptAccessService = _scriptAccessService;
            bindingService = _bindingService;
            conditionalPropertyInfoFactory = _conditionalPropertyInfoFactory;
            // The keys must be unique, because the collection initializer calls Add and a
            // duplicate key would throw while the constructor runs. The StructList entry reaches
            // the overload with a null sort. CreateProperty handles StructList itself so that it
            // can pass "Sort".
            createPropertyFunc = new Dictionary<string, Func<object, IProperty, IProperty>>
            {
                { "Int", CreateIntProperty }, { "Enum", CreateEnumProperty },
                { "Bool", CreateBoolProperty }, { "String", CreateStringProperty },
                { "VariableString", CreateVariableStringProperty },
                { "Double", CreateDoubleProperty }, { "Color", CreateColorProperty },
                { "Brush", CreateBrushProperty }, { "Struct", CreateStructProperty },
                { "ClickTrigger", CreateClickTriggerProperty },
                { "Points", CreatePointsProperty }, { "StructList", CreateStructListProperty },
                { "RowColor", CreateRowColorProperty },
                { "Any", CreateAnyProperty }, { "Expression", CreateExpressionProperty },
                { "TargetInfo", CreateTargetProperty },
                { "IntProperty", CreateIntPropertyProperty },
                { "StringProperty", CreateStringPropertyProperty },
                { "BoolProperty", CreateBoolPropertyProperty }, { "Time", CreateTimeProperty },
                { "Date", CreateDateProperty }, { "TimeOfDay", CreateTimeOfDayProperty },
                { "DateAndTime", CreateDateAndTimeProperty },
                { "StringList", CreateStringListProperty }, { "Range", CreateRangeProperty },
                { "Float", CreateFloatProperty }, { "Resource", CreateResourceProperty },
                { "VariableDataTypeList", CreateVariableTypeListProperty },
                { "PipePoints", CreatePipePointsProperty },{"Long",CreateLongProperty},
            };

            // The indexer initializer assigns entries instead of calling Add, so a repeated key
            // here would overwrite the earlier one rather than throw.
            createResourceSourceFunc = new Dictionary<string, Func<IDictionary<string, object>, IResourceSource>>
            {
                ["FontType"] = CreateFontResourceSource,
                ["Image"] = CreateImageResourceSource
            };
        }

        /// <summary>
        /// Resolved from the service locator on every access and never cached. The locator must be
        /// able to supply IResourceService before any resource or non-binding path runs.
        /// </summary>
        IResourceService resourceService => DomainServiceLocator.Default.Resolve<IResourceService>();

        /// <summary>
        /// Reads the nested "Source" dictionary. A missing "Source" key throws KeyNotFoundException
        /// from the indexer, and a value that is not a dictionary is passed on as null.
        /// </summary>
        IResourceSource CreateFontResourceSource(IDictionary<string, object> data)
        {
            return resourceService.CreateSource(data["Source"] as IDictionary<string, object>, "FontType");
        }

        /// <summary>
        /// Same as the font case, except that the resource type passed on is "Image".
        /// </summary>
        IResourceSource CreateImageResourceSource(IDictionary<string, object> data)
        {
            return resourceService.CreateSource(data["Source"] as IDictionary<string, object>, "Image");
        }


        /// <summary>
        /// Only a dictionary that carries "ResourceType" gets a value. Scalars and dictionaries
        /// without that key keep whatever Value the property already had.
        /// </summary>
        private IProperty CreateResourceProperty(object data, IProperty property)
        {
            property.Type = "Resource";
            if (data == null) return property;
            var dict = data as IDictionary<string, object>;
            string resourceType;
            // A resource type that is not registered, for example "Font" instead of "FontType",
            // makes GetResourceValue return null, and that null becomes the value.
            if (dict!=null && isResourceValue(dict, out resourceType))
            {
                property.Value = GetResourceValue(dict, resourceType);
            }

            return property;
        }

        private IProperty CreateStringListProperty(object data, IProperty property)
        {
            return CreateStringListPropertyInternal(data, "StringList", property);
        }

        /// <summary>
        /// Two input shapes. A dictionary is a binding descriptor whose fallback text becomes the
        /// list and whose binding is then attached. Any other object is turned into text with
        /// ToString and parsed by StringList.
        /// </summary>
        private IProperty CreateStringListPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;

            if (data is IDictionary<string, object> dict)
            {
                string fallbackValue = "";
                // When "FallbackValue" is missing, the out variable can end up null; the
                // null-coalescing below turns that into an empty string, so an empty StringList is
                // still created.
                dict.TryGetValue("FallbackValue", out fallbackValue);
                property.Value = new StringList((fallbackValue ?? "").ToString());
                string bindingType = "";
                // The binding type may be null when the key is missing; it is passed to the
                // binding service unchanged. The binding is only set when the property is the
                // concrete Property class.
                dict.TryGetValue("BindingType", out bindingType);
                (property as Models.ScreenDesign.Properties.Property)?.SetBinding(bindingService.Create(bindingType, dict));
            }
            else
            {
                // Scalar form: for example the string "a;b" is handed to StringList as it is; how
                // it is split is up to StringList.
                property.Value = new StringList(data.ToString());
            }

            return property;
        }

        private IProperty CreateVariableTypeListProperty(object data, IProperty property)
        {
            return CreateVariableTypeListPropertyInternal(data, "VariableDataTypeList", property);
        }

        /// <summary>
        /// Follows the same two-shape pattern as the StringList creator, but wraps the text in a
        /// VariableDataTypeList.
        /// </summary>
        private IProperty CreateVariableTypeListPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;

            if (data is IDictionary<string, object> dict)
            {
                string fallbackValue = "";
                dict.TryGetValue("FallbackValue", out fallbackValue);
                // A missing or null fallback becomes an empty string, so the value is never left
                // null once a dictionary is given.
                property.Value = new VariableDataTypeList((fallbackValue ?? "").ToString());
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                (property as Models.ScreenDesign.Properties.Property)?.SetBinding(bindingService.Create(bindingType, dict));
            }
            else
            {
                // A non-dictionary input is converted with ToString and parsed by
                // VariableDataTypeList.
                property.Value = new VariableDataTypeList(data.ToString());
            }

            return property;
        }


        /// <summary>
        /// Returns null when sourceType has no registered creator. Otherwise the whole dictionary
        /// is passed on, so the creator can read its nested "Source" entry.
        /// </summary>
        private IResourceValue GetResourceValue(IDictionary<string, object> dict, string sourceType)
        {
            Func<IDictionary<string, object>, IResourceSource> func;

            if (createResourceSourceFunc.TryGetValue(sourceType, out func))
            {
                return new ResourceValue(func(dict));
            }

            return null;
        }



        /// <summary>
        /// Adds every item to the parent and returns the parent's value, which the added children
        /// are expected to populate. With no parent given, a placeholder Brush property with an
        /// empty name and an empty BrushValue is used.
        /// </summary>
        public static IPropertyValue GetBrushValueFromList(List<IProperty> list, IProperty parent = null)
        {
            if (parent == null)
            {
                parent = new Models.ScreenDesign.Properties.Property("") { Type = "Brush" };
                parent.Value = new BrushValue(new PropertyCollectionCore());
            }

            foreach (IProperty item in list)
            {
                // Items are added as they are, not cloned, so they become children of the given or
                // placeholder parent.
                parent.Add(item);
            }

            return parent.Value;
        }

        /// <summary>
        /// Returns the ExpressionValue and reports its current text through expressionValue, read
        /// before any overwrite. Example: a value holding "a+b" with valueProperty "c" yields
        /// expressionValue "a+b", and the returned value now holds "c". A null value gives a fresh
        /// ExpressionValue. A value of any other type gives null with an empty expressionValue.
        /// </summary>
        public static IPropertyValue GetExpressionPropertyValue(object value, out string expressionValue, string valueProperty = "")
        {
            expressionValue = string.Empty;
            var result = value == null ? new ExpressionValue() : value as ExpressionValue;
            expressionValue = result != null ? result.Value : string.Empty;
            if (!string.IsNullOrEmpty(valueProperty) && result != null)
            {
                result.Value = valueProperty;
            }
            return result;
        }


        public static IPropertyValue GetRowColorProperty(object data, int colorIndex = -1)
        {
            return new RowColorValue();
        }

        /// <summary>
        /// Entry point for one property description. Without a "Name" it returns a placeholder
        /// named "NoProperty" and ignores the rest of the data.
        /// </summary>
        public IProperty CreateProperty(IDictionary<string, object> data)
        {
            string name = null;
            if (!data.TryGetValue("Name", out name)) return new Models.ScreenDesign.Properties.Property("NoProperty");
            //Bindable
            object objReadOnly;
            // Defaults to 0 when neither "ReadOnly" nor "Bindable" is present. ReadOnly true maps
            // to ReadOnly and false to WriteOnly.
            Bindable bindable = 0;
            bool hidden = false;
            // Any value accepted by Convert.ToBoolean works here, such as true or "True"; an
            // unparsable string throws FormatException.
            if (data.TryGetValue("ReadOnly", out objReadOnly))
                bindable = Convert.ToBoolean(objReadOnly, CultureInfo.InvariantCulture) ? Bindable.ReadOnly : Bindable.WriteOnly;
            object objBindable;
            // Applied after "ReadOnly", so "Bindable" wins when both keys are present. Enum.Parse
            // is case-sensitive here and throws ArgumentException for an unknown name; numeric
            // strings are also accepted.
            if (data.TryGetValue("Bindable", out objBindable))
                bindable = (Bindable)Enum.Parse(typeof(Bindable), Convert.ToString(objBindable, CultureInfo.InvariantCulture));
            //Hidden
            object objHidden;
            // A "Hidden" key with a null value counts as hidden. A missing key leaves hidden
            // false.
            if (data.TryGetValue("Hidden", out objHidden))
                hidden = objHidden == null ? true : Convert.ToBoolean(objHidden, CultureInfo.InvariantCulture);
            // This instance, with Bindable and Hidden set, is what the per-type creators fill in.
            // The value-object shortcut below and the final fallback build a new Property with
            // only name and type, without these two flags.
            Models.ScreenDesign.Properties.Property property = new Models.ScreenDesign.Properties.Property(name) { Bindable = bindable, Hidden = hidden };
            string type = null;
            data.TryGetValue("Type", out type);
            //Value
            object value = null;
            // "Value" takes precedence. "Default" is read only when "Value" is absent, so a
            // present "Value" of null still blocks "Default".
            if (data.TryGetValue("Value", out value) || data.TryGetValue("Default", out value))
            {

                // An already-built value object skips all parsing: a new property takes the value,
                // and the value's children are added to it as child properties.
                if (value is IPropertyValue currentValue)
                {
                    Models.ScreenDesign.Properties.Property prop = new Models.ScreenDesign.Properties.Property(name) { Type = type, Value = currentValue };
                    currentValue.Children.ForEach(child => { prop.Add(child); });
                    return prop;
                }

                switch (type)
                {
                    // "List" has no table entry because it needs the extra "SubType" key, for
                    // example to convert entries that lack their own "Value".
                    case "List":
                        {
                            //SubType
                            string subType = null;
                            data.TryGetValue("SubType", out subType);
                            return CreateListProperty(value, subType, property);
                        }
                    // Handled here, not through the table, so that the optional "Sort" list
                    // reaches the creator. The table entry passes a null sort, which leaves the
                    // list unsortable.
                    case "StructList":
                        {
                            //SortFlag(StructListProperty)
                            object sort = null;
                            data.TryGetValue("Sort", out sort);
                            return CreateStructListProperty(value, property, sort);
                        }
                }

                // Both type-based paths end here. A missing "Type" leaves type null, and looking
                // up a null key in the dictionary throws ArgumentNullException.
                Func<object, IProperty, IProperty> createPropertyDelegate = GetCreatePropertyFunc(type);

                if (createPropertyDelegate != null)
                {
                    // Only a concrete Dictionary<string, object> gets a "TargetProperty" added.
                    // This changes the caller's data in place, and any existing "TargetProperty"
                    // is kept.
                    Dictionary<string, object> dict = value as Dictionary<string, object>;
                    if (dict != null)
                    {
                        if (!dict.ContainsKey("TargetProperty"))
                            dict.Add("TargetProperty", GetNameFullName(data));
                    }

                    // The creator receives the same object either way; the ternary only picks the
                    // typed reference.
                    return createPropertyDelegate(dict == null ? value : dict, property);
                }
            }

            // Reached when neither "Value" nor "Default" is present, or when the type has no
            // creator. The result has a name and type but no value.
            return new Models.ScreenDesign.Properties.Property(name) { Type = type };
        }

        public IPropertyValue GetBoolValue(bool value)
        {
            return new BoolValue(value);
        }

        /// <summary>
        /// Calls the script function stored under scriptKey and turns each returned entry into a
        /// name and metadata pair. A null script table, a missing key, or a null result gives null
        /// rather than an empty dictionary.
        /// </summary>
        public IDictionary<string, PropertyInspectorMetadata> GetCategorizationInformation(IScriptTable scriptInfo, string scriptKey)
        {
            if (scriptInfo == null) return null;
            var scriptAccessInfo = new ScriptAccessInformation(scriptInfo, scriptKey);
            if (scriptAccessInfo.Script.ContainsKey(scriptAccessInfo.Key))
            {
                var table = scriptAccessInfo.Script.Invoke(scriptAccessInfo.Key);
                if (table == null) return null;
                IDictionary<string, PropertyInspectorMetadata> cateogry = new Dictionary<string, PropertyInspectorMetadata>();
                foreach (var item in table.ToList())
                {
                    var dict = item.GetWrappedTable() as IDictionary<string, object>;
                    // Dictionary Add through its collection interface throws when two entries
                    // share a name, or when an entry has no "Name" and so produces a null key.
                    cateogry.Add(CreateCategoryItem(dict));
                }

                return cateogry;
            }

            return null;
        }

        public IPropertyValue GetDoubleValue(double value)
        {
            return new DoubleValue(value);
        }

        public IPropertyValue GetEnumValue(int value, IEnumerable<IEnumValueItem> enumItems)
        {
            return new EnumValue(value, enumItems);
        }

        /// <summary>
        /// Property definitions from the global script. Each property created from them is flagged
        /// IsDefault. The key can be overridden to read another global definition function.
        /// </summary>
        public IList<IProperty> GetGlobalProperties(string key = "GlobalPropertyDefinition")
        {
            IScriptTable table = scriptAccessService.GetGlobal("").Invoke(key);
            return CreateProperties(table, isGlobalDefault: true);
        }

        public IPropertyValue GetIntValue(int value)
        {
            return new IntValue(value);
        }

        /// <summary>
        /// Returns the "Name" entry as text, or null when data is null or has no "Name".
        /// </summary>
        public string GetName(IDictionary<string, object> data)
        {
            if (data != null && data.TryGetValue("Name", out var result)) return result.ToString();
            return null;
        }

        /// <summary>
        /// A null script or a missing key gives an empty list. If the script function itself
        /// returns null, CreateProperties returns null and so does this method.
        /// </summary>
        public IList<IProperty> GetProperties(IScriptAccessInfo scriptInfo)
        {
            if (scriptInfo.Script == null) return new List<IProperty>();
            if (scriptInfo.Script.ContainsKey(scriptInfo.Key))
            {
                IScriptTable table = scriptInfo.Script.Invoke(scriptInfo.Key);
                return CreateProperties(table);
            }

            return new List<IProperty>();
        }

        /// <summary>
        /// "Properties" must hold an IList&lt;object&gt;; the cast throws InvalidCastException for
        /// anything else. A missing key or null data gives an empty list.
        /// </summary>
        public IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data)
        {
            var props = new List<IProperty>();

            if (data != null)
            {
                object value;
                if (data.TryGetValue("Properties", out value))
                {
                    foreach (object entry in (IList<object>)value)
                    {
                        var item = entry as IDictionary<string, object>;
                        var prop = CreateProperty(item);
                        // BaseType and XPathValue are copied to every non-Struct property here.
                        // Struct children get them in CreateStructPropertyInternal instead.
                        if (prop.Type != "Struct") AddAdditionalProperties(item, prop);
                        props.Add(prop);
                    }
                }
            }

            return props;
        }

        /// <summary>
        /// Same as CreateProperty; it is exposed under the interface name.
        /// </summary>
        public IProperty GetProperty(IDictionary<string, object> data)
        {
            return CreateProperty(data);
        }

        /// <summary>
        /// Builds a property from a raw value using the creator for the given type. Bindable and
        /// Hidden are set before the creator runs, and the creator leaves them alone. An unknown
        /// type, including "List", gives null.
        /// </summary>
        public IProperty GetProperty(string name, string type, object value, Bindable bindable, bool hidden)
        {
            Func<object, IProperty, IProperty> createPropertyDelegate = null;

            if (createPropertyFunc.TryGetValue(type, out createPropertyDelegate))
            {
                var property = new Models.ScreenDesign.Properties.Property(name) { Type = type, Bindable = bindable, Hidden = hidden };

                return createPropertyDelegate(value, property);
            }

            return null;
        }

        /// <summary>
        /// Builds an Enum-valued property directly without the creator table. Bindable and Hidden
        /// keep their defaults unless the overload below sets them.
        /// </summary>
        public IProperty GetProperty(string name, string type, int value, IEnumerable<IEnumValueItem> enumList)
        {
            return new Models.ScreenDesign.Properties.Property(name)
            {
                Type = type,
                Value = new EnumValue(value, enumList)
            };
        }

        /// <summary>
        /// Delegates to the enum overload above, then sets the two flags it does not set itself.
        /// </summary>
        public IProperty GetProperty(string name, string type, int value, IEnumerable<IEnumValueItem> enumList, Bindable bindable, bool hidden)
        {
            var property = GetProperty(name, type, value, enumList);
            property.Bindable = bindable;
            property.Hidden = hidden;
            return property;
        }

        /// <summary>
        /// Uses false for hidden.
        /// </summary>
        public IProperty GetProperty(string name, string type, object value, Bindable bindable)
        {
            return GetProperty(name, type, value, bindable, false);
        }

        /// <summary>
        /// Uses Bindable.None.
        /// </summary>
        public IProperty GetProperty(string name, string type, object value, bool hidden)
        {
            return GetProperty(name, type, value, Bindable.None, hidden);
        }

        /// <summary>
        /// Uses Bindable.None and false for hidden.
        /// </summary>
        public IProperty GetProperty(string name, string type, object value)
        {
            return GetProperty(name, type, value, Bindable.None);
        }

        public IPropertyValue GetStringValue(string value)
        {
            return new StringValue(value);
        }

        /// <summary>
        /// The children are added as they are, not cloned, and become children of the new Struct
        /// property. Null children give an empty struct.
        /// </summary>
        public IProperty GetStructProperty(string name, IEnumerable<IProperty> children = null)
        {
            var property = new Models.ScreenDesign.Properties.Property(name) { Type = "Struct", Value = new PropertyCollectionCore() };
            if (children != null)
                foreach (IProperty child in children)
                    property.Add(child);
            return property;
        }

        /// <summary>
        /// Anything other than an IList&lt;object&gt; gives null. Entries that are not dictionaries
        /// are dropped, and each remaining entry is built with CreateProperty and then cloned into
        /// a fresh collection.
        /// </summary>
        public IPropertyValue GetStructValue(object value)
        {
            if (!(value is IList<object> objList)) { return null; }

            List<IProperty> list = objList.ToList().OfType<IDictionary<string, object>>().Select(m => CreateProperty(m)).ToList();
            return GetStructValueFromList(list);
        }

        public IPropertyValue GetStructValueFromList(List<IProperty> list)
        {
            // A null list gives null. An empty list gives an empty collection.
            if (list == null) return null;
            PropertyCollectionCore core = new PropertyCollectionCore();
            try
            {
                // Clones are added rather than the originals, so the returned collection does not
                // share child properties with the list.
                foreach (IProperty p in list)
                    core.Add(p.Clone());
            }
            catch
            {
                core.Dispose();
            }
            return core;
        }

        /// <summary>
        /// Clones every item into a new ListValue. An item whose clone is not an
        /// IPropertyCollectionValue becomes a null entry through the as-cast.
        /// </summary>
        internal IListProperty GetListValueFromList(IEnumerable<IPropertyCollectionValue> list)
        {
            var newList = new List<IPropertyCollectionValue>();
            foreach (var item in list)
            {
                newList.Add(item.Clone() as IPropertyCollectionValue);
            }
            return new ListValue(newList);
        }

        /// <summary>
        /// Clones like GetListValueFromList, but wraps the items in a RangeListValue carrying the
        /// two type codes and a null last argument.
        /// </summary>
        internal IListProperty GetRangeListValueFromList(IEnumerable<IPropertyCollectionValue> list, int fromType, int toType)
        {
            var newList = new List<IPropertyCollectionValue>();
            foreach (var item in list)
            {
                newList.Add(item.Clone() as IPropertyCollectionValue);
            }
            return new RangeListValue(newList, fromType, toType, null);
        }

        /// <summary>
        /// Replaces the binding service used by later creations. It is the only way to supply one
        /// again once the non-serialized field is empty.
        /// </summary>
        internal void SetBindingService(IBindingService _bindingService)
        {
            bindingService = _bindingService;
        }


        #region private

        /// <summary>
        /// Copies the optional "BaseType" and then "XPathValue" into the property's additional
        /// properties.
        /// </summary>
        private static void AddAdditionalProperties(IDictionary<string, object> dict, IProperty property)
        {
            AddBaseTypeProperty(dict, property);
            AddXpathProperty(dict, property);
        }

        private static void AddBaseTypeProperty(IDictionary<string, object> dict, IProperty property)
        {
            string baseType = null;
            dict.TryGetValue("BaseType", out baseType);
            // Null, empty or whitespace-only values are ignored, so an existing additional
            // property is not overwritten by a blank one.
            if (!string.IsNullOrWhiteSpace(baseType))
            {
                property.AddOrUpdateAdditionalProperty("BaseType", baseType);
            }
        }

        private static void AddXpathProperty(IDictionary<string, object> dict, IProperty property)
        {
            string xpath = null;
            dict.TryGetValue("XPathValue", out xpath);
            // The same blank check applies to "XPathValue".
            if (!string.IsNullOrWhiteSpace(xpath))
            {
                property.AddOrUpdateAdditionalProperty("XPathValue", xpath);
            }
        }


        /// <summary>
        /// Shared by the Enum, Int and Long creators. A null fallback clears the value. Anything
        /// else is parsed as an int from its text, and a parse failure stores 0. For example "12.5"
        /// or 3000000000 both become IntValue(0).
        /// </summary>
        private static void SetPropertyValue(IProperty property, object fallbackValue)
        {

            if (fallbackValue==null)
            {
                property.Value = null;
                return;
            }
            else
            {
                int newValue;
                int.TryParse(fallbackValue.ToString(), out newValue);
                property.Value = new IntValue(newValue);
            }
        }

        /// <summary>
        /// The dictionary describes one nested property. It is built with CreateProperty and
        /// becomes the single child under an AnyValue. Non-dictionary data leaves the property
        /// without a value.
        /// </summary>
        private IProperty CreateAnyProperty(object data, IProperty property)
        {
            property.Type = "Any";
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                IProperty item = CreateProperty(dict);
                if (item != null)
                {
                    property.Value = new AnyValue();
                    property.Add(item);
                }
            }
            return property;
        }

        private IProperty CreateBoolProperty(object data, IProperty property)
        {
            return CreateBoolPropertyInternal(data, "Bool", property);
        }

        /// <summary>
        /// For a dictionary, a resource reference wins and returns early. Otherwise a boolean
        /// "FallbackValue" sets the value and UpdateProperty then attaches a binding. For a scalar,
        /// bool.TryParse accepts "true" or "False" regardless of case, while "1" fails and leaves
        /// the value unset.
        /// </summary>
        private IProperty CreateBoolPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                string resourceType = string.Empty;
                if (isResourceValue(dict, out resourceType))
                {
                    property.Value = GetResourceValue(dict, resourceType);
                    return property;
                }

                bool newValue = false;
                // The fallback is read as a typed bool through the dictionary extension; if it is
                // not read, the value stays as it was.
                if (dict.TryGetValue("FallbackValue", out newValue))
                {
                    property.Value = new BoolValue(newValue);
                }
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                // Runs even without "BindingType". In that case UpdateProperty replaces the value
                // with a resource created from the dictionary, overwriting the fallback set above.
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                bool result = false;
                if (bool.TryParse(data.ToString(), out result))
                {
                    property.Value = new BoolValue(result);
                }
            }

            return property;
        }

        private IProperty CreateBoolPropertyProperty(object data, IProperty property)
        {
            return CreateBoolPropertyInternal(data, "BoolProperty", property);
        }

        /// <summary>
        /// Accepts either a ready list of brush entries or a dictionary that BrushHelper converts
        /// into such a list. Any other input, including null, gives a Brush property with no value.
        /// </summary>
        private IProperty CreateBrushProperty(object data, IProperty property)
        {
            property.Type = "Brush";
            IList<object> brushEntries = null;

            if (data is IList<object> castedList)
                brushEntries = castedList;
            else if (data is IDictionary<string, object> dict)
            {
                brushEntries = BrushHelper.ConvertBrushData(dict, true);
            }

            if (brushEntries != null)
            {
                var value = new BrushValue(new PropertyCollectionCore());
                property.Value = value;

                // Each entry becomes a child property. Entries that are not dictionaries are
                // skipped by OfType.
                foreach (IDictionary<string, object> item in brushEntries.ToList().OfType<IDictionary<string, object>>())
                {
                    IProperty prop = CreateProperty(item);

                    if (prop != null)
                        property.Add(prop);
                    // Looks up binding entries by full name in the whole entry list. This must
                    // happen after the child is added so that its full name includes this brush.
                    UnloadedBindingUpdate(prop,brushEntries);
                }

                // Called once after all children are in place, so the BrushValue checks the
                // complete content.
                value.ExcludeMismatchContents();
            }

            return property;
        }


        /// <summary>
        /// Reads one inspector-metadata entry and its nested "Items" recursively. Keys that are
        /// missing keep the PropertyInspectorMetadata defaults, except the plain string fields,
        /// which are assigned whatever the lookup produced.
        /// </summary>
        private KeyValuePair<string, PropertyInspectorMetadata> CreateCategoryItem(IDictionary<string, object> item)
        {
            string name;
            string presentationType;
            string brushPresentationController;
            string propertyResourceKey;
            string childPropertyResourceKey;
            string propertyDescriptionKey;
            int categoryId;
            int min;
            int max;
            object items;

            string defaultColumns;
            IDictionary<string, PropertyInspectorMetadata> children = null;
            bool isInputProcess, isOutputProcess, hidden, defaultVisible;
            string supportedBindingTypes;
            bool isInputEnableDefault;

            var result = new PropertyInspectorMetadata();
            item.TryGetValue("Name", out name);
            item.TryGetValue("CategoryID", out categoryId);
            result.CategoryID = categoryId;
            item.TryGetValue("PropertyResourceKey", out propertyResourceKey);
            result.PropertyResourceKey = propertyResourceKey;
            item.TryGetValue("ChildPropertyResourceKey", out childPropertyResourceKey);
            result.ChildPropertyResourceKey = childPropertyResourceKey;
            item.TryGetValue("PropertyDescriptionKey", out propertyDescriptionKey);
            result.PropertyDescriptionKey = propertyDescriptionKey;
            item.TryGetValue("PresentationType", out presentationType);
            result.PresentationType = presentationType;

            // Assigned only when present, so the default set by PropertyInspectorMetadata is
            // otherwise kept.
            if (item.TryGetValue("DefaultColumns", out defaultColumns))
            {
                result.DefaultColumns = defaultColumns;
            }

            item.TryGetValue("BrushPresentationController", out brushPresentationController);
            result.BrushPresentationController = brushPresentationController;
            if (item.TryGetValue("IsPropertyVisibleDefaultValue", out defaultVisible))
            {
                result.IsPropertyVisibleDefaultValue = defaultVisible;
            }

            if (item.TryGetValue("IsBindingSource", out isInputProcess))
            {
                result.IsBindingSource = isInputProcess;
            }

            if (item.TryGetValue("IsBindingTarget", out isOutputProcess))
            {
                result.IsBindingTarget = isOutputProcess;
            }
            // The script marker text is converted by the helper into the value that
            // SupportedBindingTypes holds.
            if (item.TryGetValue("SupportedBindingTypes", out supportedBindingTypes))
            {
                result.SupportedBindingTypes = BindSupportedMarkerHelper.ConvertLuaSupportedBindingMarker(supportedBindingTypes);
            }

            if (item.TryGetValue("IsPropertyInputEnabledDefaultValue", out isInputEnableDefault))
            {
                result.IsPropertyInputEnabledDefaultValue = isInputEnableDefault;
            }

            // Applied after "IsPropertyVisibleDefaultValue", so "Hidden" wins. For example,
            // visible true with Hidden true ends as not visible.
            if (item.TryGetValue("Hidden", out hidden))
            {
                result.IsPropertyVisibleDefaultValue = !hidden;
            }

            if (item.TryGetValue("Minimum", out min))
            {
                result.Minimum = min;
            }

            if (item.TryGetValue("Maximum", out max))
            {
                result.Maximum = max;
            }


            // Only a list produces children. A missing, null or non-list "Items" leaves Children
            // null rather than empty.
            item.TryGetValue("Items", out items);
            if (items != null)
            {
                if (items is IList<object> childItems)
                {
                    children = new Dictionary<string, PropertyInspectorMetadata>();
                    foreach (IDictionary<string, object> child in childItems.ToList().OfType<IDictionary<string, object>>())
                    {
                        // Recursion: nested items get the same treatment, including their own
                        // "Items" and conditional setup.
                        children.Add(CreateCategoryItem(child));
                    }
                }
            }

            // Runs before Children is assigned, so the factory sees the metadata without its
            // children.
            conditionalPropertyInfoFactory?.SetupInfo(result, item);
            result.Children = (Dictionary<string, PropertyInspectorMetadata>)children;
            return new KeyValuePair<string, PropertyInspectorMetadata>(name, result);
        }

        /// <summary>
        /// ClickTrigger uses the Struct layout and differs only in the type name.
        /// </summary>
        private IProperty CreateClickTriggerProperty(object data, IProperty property)
        {
            return CreateStructPropertyInternal(data, "ClickTrigger", property);
        }

        /// <summary>
        /// Only a list is accepted. Each dictionary entry becomes a child under a BrushValue.
        /// Unlike Brush, there is no dictionary conversion, no binding pass and no mismatch
        /// exclusion.
        /// </summary>
        private IProperty CreateColorProperty(object data, IProperty property)
        {
            property.Type = "Color";
            if (!(data is IList<object> colorEntries)) return property;
            var value = new BrushValue(new PropertyCollectionCore());
            property.Value = value;
            foreach (IDictionary<string, object> item in colorEntries.ToList().OfType<IDictionary<string, object>>())
            {
                IProperty prop = CreateProperty(item);
                if (prop != null) property.Add(prop);
            }
            return property;
        }

        /// <summary>
        /// Parses an unsigned number. Text like "-1" or "abc" leaves the value unset while the type
        /// is still set.
        /// </summary>
        private IProperty CreateDateAndTimeProperty(object data, IProperty property)
        {
            property.Type = "DateAndTime";
            if (data == null) return property;
            var value = 0u;
            if (uint.TryParse(data.ToString(), out value))
            {
                property.Value = new DateAndTimeValue(value);
            }
            return property;
        }

        /// <summary>
        /// Same parse rule as DateAndTime, but wraps the number in a DateValue.
        /// </summary>
        private IProperty CreateDateProperty(object data, IProperty property)
        {
            property.Type = "Date";
            if (data == null) return property;
            var value = 0u;
            if (uint.TryParse(data.ToString(), out value))
            {
                property.Value = new DateValue(value);
            }
            return property;
        }

        /// <summary>
        /// The dictionary form reads a typed double fallback and then calls UpdateProperty. The
        /// scalar form converts to invariant text and parses it with exponents and thousands
        /// separators allowed, so "1,234.5" gives 1234.5.
        /// </summary>
        private IProperty CreateDoubleProperty(object data, IProperty property)
        {
            property.Type = "Double";
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                double newValue = 0;
                if (dict.TryGetValue("FallbackValue", out newValue))
                {
                    property.Value = new DoubleValue(newValue);
                }
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                double result = 0.0;
                if (double.TryParse(Convert.ToString(data, CultureInfo.InvariantCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
                {
                    property.Value = new DoubleValue(result);
                }
            }

            return property;
        }

        /// <summary>
        /// A resource reference returns early. With an "EnumValuesList" the value becomes an
        /// EnumValue built from the fallback number. Without the list, the fallback is stored as an
        /// IntValue and a binding is attached. A scalar input is parsed into an IntValue.
        /// </summary>
        private IProperty CreateEnumProperty(object data, IProperty property)
        {
            property.Type = "Enum";
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                string resourceType = string.Empty;
                if (isResourceValue(dict, out resourceType))
                {
                    property.Value = GetResourceValue(dict, resourceType);
                    return property;
                }
                
                object newValue = null;
                dict.TryGetValue("FallbackValue", out newValue);

                if (dict.ContainsKey("EnumValuesList") && dict["EnumValuesList"] != null)
                {
                    // A null fallback with a list present clears the value and attaches no
                    // binding.
                    if (newValue == null)
                    {
                        property.Value = null;
                        return property;
                    }
                    IEnumerable<IEnumValueItem> items = null;
                    items = dict["EnumValuesList"] as IEnumerable<IEnumValueItem>;
                    // The list may already be typed enum items. Otherwise its raw entries are
                    // converted, and a list that is not a List<object> gives an empty item set.
                    if (items == null) items = GenerateItems(dict["EnumValuesList"] as List<object>);
                    // Convert.ToInt32 throws FormatException for non-numeric fallback text.
                    var enm = new EnumValue(Convert.ToInt32(newValue, CultureInfo.InvariantCulture), items);

                    int newnew;

                    // A parsable "Value" overrides the fallback. For example a fallback of 0 with
                    // "Value" "2" selects 2.
                    if (dict.ContainsKey("Value") && dict["Value"] != null && int.TryParse(dict["Value"].ToString(), out newnew))
                        enm.Value = newnew;

                    property.Value = enm;
                }
                else
                {
                    // The binding is created directly rather than through UpdateProperty, so a
                    // missing "BindingType" does not replace the value with a resource.
                    SetPropertyValue(property, newValue);
                    string bindingType = "";
                    dict.TryGetValue("BindingType", out bindingType);
                    (property as Models.ScreenDesign.Properties.Property)?.SetBinding(bindingService.Create(bindingType, dict));
                }

            }
            else
            {
                int result = 0;
                if (int.TryParse(data.ToString(), out result))
                {
                    property.Value = new IntValue(result);
                }
            }

            return property;
        }

        /// <summary>
        /// Stores the text form of any non-null data. Null data leaves the value unset.
        /// </summary>
        private IProperty CreateExpressionProperty(object data, IProperty property)
        {
            property.Type = "Expression";
            if (data == null) return property;
            property.Value = new ExpressionValue(data.ToString());

            return property;
        }

        /// <summary>
        /// The text form is handed to FloatValue, which does any parsing.
        /// </summary>
        private IProperty CreateFloatProperty(object data, IProperty property)
        {
            property.Type = "Float";
            if (data == null) return property;
            property.Value = new FloatValue(data.ToString());

            return property;
        }

        private IProperty CreateIntProperty(object data, IProperty property)
        {
            return CreateIntPropertyInternal(data, "Int", property);
        }

        /// <summary>
        /// The dictionary form: a resource reference returns early, otherwise the fallback goes
        /// through SetPropertyValue and then UpdateProperty. The scalar form stores an IntValue
        /// only when the text parses as an int.
        /// </summary>
        private IProperty CreateIntPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                string resourceType = string.Empty;
                if (isResourceValue(dict, out resourceType))
                {
                    property.Value = GetResourceValue(dict, resourceType);
                    return property;
                }
                object newValue = null;
                dict.TryGetValue("FallbackValue", out newValue);
                SetPropertyValue(property, newValue);
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                int result = 0;
                if (int.TryParse(data.ToString(), out result))
                {
                    property.Value = new IntValue(result);
                }
            }

            return property;
        }

        private IProperty CreateIntPropertyProperty(object data, IProperty property)
        {
            return CreateIntPropertyInternal(data, "IntProperty", property);
        }

        /// <summary>
        /// Each dictionary entry becomes a Struct child named by its position, "0", "1" and so on.
        /// The position counts dictionaries only, because OfType runs before Select. Data that is
        /// not a list gives a List property without a value.
        /// </summary>
        private IProperty CreateListProperty(object data, string subType, IProperty property)
        {
            property.Type = "List";
            if (!(data is IList<object> listItems)) return property;
            property.Value = new ListValue(new List<IPropertyCollectionValue>(), subType);

            foreach (var item in listItems.ToList().OfType<IDictionary<string, object>>()
                .Select((v, i) => new { value = v, index = i }))
            {
                IList<object> dataList = null;
                var objDic = item.value;
                if (!objDic.ContainsKey("Value"))
                {
                    // Entries without their own "Value" are converted into child entries using the
                    // list's sub type.
                    dataList = ListHelper.ConvertListData(objDic, subType);
                }
                else
                {
                    dataList = objDic["Value"] as IList<object>;
                }

                IProperty child = new Models.ScreenDesign.Properties.Property(item.index.ToString(CultureInfo.InvariantCulture));
                // Replaces the child's type with "Struct" and fills it. The returned instance is
                // the same object, reassigned for clarity.
                child = CreateStructProperty(dataList, child);
                property.Add(child);
                IDictionary<string, object> objDictionary = item.value;
                // The binding pass runs only for entries that carried a "Value", and only searches
                // that entry's own list.
                if (objDictionary!=null&&objDictionary.ContainsKey("Value"))
                    UnloadedBindingUpdate(child, objDictionary["Value"] as IList<object>);
            }
            return property;
        }

        private IProperty CreateLongProperty(object data, IProperty property)
        {
            return CreateLongPropertyInternal(data, "Long", property);
        }

        /// <summary>
        /// Mirrors the Int creator. The dictionary fallback goes through SetPropertyValue and is
        /// stored as an IntValue. A scalar is parsed as a long and stored as a LongValue.
        /// </summary>
        private IProperty CreateLongPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                if (isResourceValue(dict, out var resourceType))
                {
                    property.Value = GetResourceValue(dict, resourceType);
                    return property;
                }
                dict.TryGetValue("FallbackValue", out var newValue);
                SetPropertyValue(property, newValue);
                string bindingType;
                dict.TryGetValue("BindingType", out bindingType);
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                if (long.TryParse(data.ToString(), out var result))
                {
                    property.Value = new LongValue(result);
                }
            }

            return property;
        }

        /// <summary>
        /// Passes the data, including null, to PipePointsValue without any checks.
        /// </summary>
        private IProperty CreatePipePointsProperty(object data, IProperty property)
        {
            property.Type = "PipePoints";
            property.Value = new PipePointsValue(data);
            return property;
        }

        /// <summary>
        /// A dictionary is a binding descriptor. A null "FallbackValue" clears the value, otherwise
        /// the fallback is wrapped, and UpdateProperty runs afterwards. Any other non-null data is
        /// wrapped directly.
        /// </summary>
        private IProperty CreatePointsProperty(object data, IProperty property)
        {
            property.Type = "Points";
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                object fallbackValue = null;
                dict.TryGetValue("FallbackValue", out fallbackValue);
                if (fallbackValue == null)
                {
                    property.Value = null;
                }
                else
                {
                    property.Value = new PointsValue(fallbackValue);
                }
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                property.Value = new PointsValue(data);
            }
            return property;
        }


        /// <summary>
        /// A null table gives null. Entries that do not unwrap to a dictionary are skipped.
        /// IsDefault is written on every created property, false unless the global path asks
        /// otherwise.
        /// </summary>
        private IList<IProperty> CreateProperties(IScriptTable table, bool isGlobalDefault = false)
        {
            if (table == null) return null;
            var propTables = table.ToList();
            var props = new List<IProperty>();
            foreach (var item in propTables)
            {
                var dict = item.GetWrappedTable() as IDictionary<string, object>;
                if (dict != null)
                {
                    var prop = CreateProperty(dict);
                    prop.IsDefault = isGlobalDefault;
                    props.Add(prop);
                }
            }

            return props;
        }

        /// <summary>
        /// The Range value is set even when data is not a list, so such input gives an empty range.
        /// The list is passed by reference, so SynchronizeRangeValue can substitute the list whose
        /// entries become the children.
        /// </summary>
        private IProperty CreateRangeProperty(object data, IProperty property)
        {
            property.Type = "Range";
            var value = new RangeValue(new PropertyCollectionCore());
            property.Value = value;
            IList<object> rangeItems = data as IList<object>;
            if (rangeItems == null) return property;
            value.SynchronizeRangeValue(ref rangeItems);

            var enumerable = rangeItems.OfType<IDictionary<string, object>>().Select(v => CreateProperty(v));
            foreach (IProperty child in enumerable)
                property.Add(child);
            return property;
        }

        /// <summary>
        /// Needs a dictionary with a "BrushObj". A ready value object becomes a RowColorValue with
        /// "SolidColor". A list becomes an empty RowColorValue with one child per dictionary entry.
        /// Anything else gives an empty value with no children.
        /// </summary>
        private IProperty CreateRowColorProperty(object data, IProperty property)
        {
            property.Type = "RowColor";
            if (!(data is IDictionary<string, object> dict)) return property;

            object brushObj = null;

            if (!dict.TryGetValue("BrushObj", out brushObj))
                return property;

            if (brushObj is IPropertyValue brush)
                property.Value = new RowColorValue(brush, "SolidColor");
            else
            {
                property.Value = new RowColorValue();
                var rowColorEntries = (brushObj as IList<object>)?.ToList();
                var enumerable = rowColorEntries?.OfType<IDictionary<string, object>>();

                foreach (var item in enumerable ?? Enumerable.Empty<IDictionary<string, object>>())
                {
                    IProperty prop = CreateProperty(item);
                    if (prop != null)
                        property.Add(prop);
                }
            }

            return property;
        }

        private IProperty CreateStringProperty(object data, IProperty property)
        {
            return CreateStringPropertyInternal(data, "String", property);
        }

        /// <summary>
        /// Shared by the String, StringProperty and VariableString types. Resource references
        /// return early. A fallback is stored as a StringValue, and UpdateProperty then either
        /// binds or, without "BindingType", replaces the value with a resource.
        /// </summary>
        private IProperty CreateStringPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            if (data == null) return property;
            if (data is IDictionary<string, object> dict)
            {
                string resourceType = string.Empty;
                if (isResourceValue(dict, out resourceType))
                {
                    property.Value = GetResourceValue(dict, resourceType);
                    return property;
                }
                string fallbackValue = "";
                if (dict.TryGetValue("FallbackValue", out fallbackValue))
                {
                    property.Value = new StringValue(fallbackValue.ToString());
                }
                string bindingType = "";
                dict.TryGetValue("BindingType", out bindingType);
                UpdateProperty(property, bindingType, dict);
            }
            else
            {
                // Any non-dictionary object is stored as its ToString text, so the number 5
                // becomes "5".
                property.Value = new StringValue(data.ToString());
            }

            return property;
        }

        private IProperty CreateStringPropertyProperty(object data, IProperty property)
        {
            return CreateStringPropertyInternal(data, "StringProperty", property);
        }

        private IProperty CreateStructListProperty(object data, IProperty property)
        {
            return CreateStructListProperty(data, property, null);
        }

        /// <summary>
        /// Every list item becomes a Struct child. Names are 1-based under a property called
        /// "Channels". Otherwise a name comes from the sort list when it has an entry at that
        /// position, and from the position itself when it does not. For example sort ["b","a"] with
        /// three items gives "b", "a", "2".
        /// </summary>
        private IProperty CreateStructListProperty(object data, IProperty property, object sort)
        {
            property.Type = "StructList";

            // Data that is not a list leaves the property without a value and without setting
            // Sortable.
            if (!(data is IList<object> structItems))
            {
                return property;
            }

            property.Value = new ListValue(new List<IPropertyCollectionValue>());

            IList<object> sortList = sort as IList<object>;

            foreach (var item in structItems.Select((v, i) => new { value = v, index = i }))
            {
                string name;
                // An ordinal, case-sensitive comparison, so only the exact name "Channels"
                // switches to 1-based numbering.
                if (property.Name.Equals("Channels"))
                {
                    name = (item.index + 1).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    name = sortList != null && sortList.Count > item.index
                                      ? sortList[item.index].ToString()
                                      : item.index.ToString(CultureInfo.InvariantCulture);
                }

                IProperty child = new Models.ScreenDesign.Properties.Property(name);
                
                // A dictionary item goes to the dictionary branch of CreateStructPropertyInternal,
                // which reads the item's "Value" list.
                child = CreateStructProperty(item.value, child);
                property.Add(child);
                IDictionary<string, object> objDictionary = item.value as IDictionary<string, object>;
                if (objDictionary != null && objDictionary.ContainsKey("Value"))
                {
                    // The position is passed only when a sort list exists. Sorted children are
                    // named from the sort list, so their binding targets are rewritten to use the
                    // position instead.
                    UnloadedBindingUpdate(child, objDictionary["Value"] as IList<object>, sortList != null ? item.index : null);

                }
            }

            // A non-null sort marks the list sortable, but only when the property implements
            // ISortableProperty.
            if (property is ISortableProperty sortProperty)
                sortProperty.Sortable = sort != null;

            return property;
        }

        private IProperty CreateStructProperty(object data, IProperty property)
        {
            return CreateStructPropertyInternal(data, "Struct", property);
        }

        /// <summary>
        /// Always starts from an empty collection. A list gives one child per dictionary entry plus
        /// an unnamed Brush child for each ready value object, then a binding pass over the whole
        /// list. A dictionary gives children from its "Value" list. Anything else leaves the struct
        /// empty.
        /// </summary>
        private IProperty CreateStructPropertyInternal(object data, string type, IProperty property)
        {
            property.Type = type;
            property.Value = new PropertyCollectionCore();
            if (data is IList<object> structItems)
            {
                foreach (var item in structItems.ToList())
                {
                    IDictionary<string, object> dict;
                    if ((dict = item as IDictionary<string, object>) != null)
                    {
                        IProperty child = CreateProperty(dict);
                        if (child != null)
                        {
                            property.Add(child);
                            // Added after Add, so the child is already attached when the extra
                            // entries are set.
                            AddAdditionalProperties(dict, child);
                        }
                    }
                    else
                    {
                        IPropertyValue propertyValue = item as IPropertyValue;
                        if (propertyValue != null)
                        {
                            property.Add(new Models.ScreenDesign.Properties.Property("") { Type = "Brush", Value = propertyValue });
                        }
                    }

                }
                // Runs once after all children exist, because bindings are looked up by the
                // children's full names.
                UnloadedBindingUpdate(property, structItems);
            }
            else
            {
                IDictionary<string, object> dict = data as IDictionary<string, object>;
                if (dict != null)
                {
                    List<object> children;
                    // The "Value" must be a concrete List<object>. Other list types leave the
                    // struct empty.
                    if (dict.TryGetValue("Value", out object childrenObj) && (children = childrenObj as List<object>) != null)
                    {
                        foreach (var item in children)
                        {
                            IDictionary<string, object> objDic = item as IDictionary<string, object>;
                            // Rewrites the child's stored full name before it is built, so a
                            // "FullName" picked up as "TargetProperty" refers to this struct's
                            // name.
                            UpdateFullName(objDic, property.Name);
                            IProperty child = CreateProperty(objDic);						
							if (child != null)property.Add(child);
                        }
                    }
                }
            }

            return property;
        }

        private IProperty CreateTargetProperty(object data, IProperty property)
        {
            return CreateStructPropertyInternal(data, "TargetInfo", property);
        }

        /// <summary>
        /// Parses an unsigned number, so "-5" is rejected and the value stays unset.
        /// </summary>
        private IProperty CreateTimeOfDayProperty(object data, IProperty property)
        {
            property.Type = "TimeOfDay";
            if (data == null) return property;
            uint value = 0;
            if (uint.TryParse(data.ToString(), out value))
            {
                property.Value = new TimeOfDayValue(value);
            }

            return property;
        }

        /// <summary>
        /// Parses a signed int, so unlike TimeOfDay, "-5" gives TimeValue(-5).
        /// </summary>
        private IProperty CreateTimeProperty(object data, IProperty property)
        {
            property.Type = "Time";
            if (data == null) return property;
            int value = 0;
            if (int.TryParse(data.ToString(), out value))
            {
                property.Value = new TimeValue(value);
            }

            return property;
        }

        private IProperty CreateVariableStringProperty(object data, IProperty property)
        {
            return CreateStringPropertyInternal(data, "VariableString", property);
        }

        /// <summary>
        /// Converts raw enum entries into items. An entry needs a string "DisplayText" and a
        /// "Value", otherwise it is skipped. "LocalizationKey" is optional. Null input gives an
        /// empty list.
        /// </summary>
        private IEnumerable<IEnumValueItem> GenerateItems(List<object> list)
        {
            var items = new List<IEnumValueItem>();
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var dict = list[i] as IDictionary<string, object>;
                    string displayText;
                    object value;

                    if (dict != null && dict.TryGetValue<string>("DisplayText", out displayText) &&
                                dict.TryGetValue("Value", out value))
                    {
                        string key=null;
                        dict.TryGetValue("LocalizationKey", out key);
                        // The value goes through its text, so 3 and "3" both give 3. Non-numeric
                        // text throws FormatException.
                        var newValue = Convert.ToInt32(value.ToString(), CultureInfo.InvariantCulture);
                        string resourceDictionaryPath;
                        // A non-empty "ResourcePath" switches the display text to
                        // "DefaultDisplayText". The indexer throws KeyNotFoundException if that
                        // key is missing.
                        if (dict.TryGetValue<string>("ResourcePath", out resourceDictionaryPath) && !string.IsNullOrEmpty(resourceDictionaryPath))
                        {
                            displayText = dict["DefaultDisplayText"] as string;
                            items.Add(new EnumValueItem(newValue, displayText, key, resourceDictionaryPath));
                        }
                        else
                        {
                            items.Add(new EnumValueItem(newValue, displayText, key));
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Walks the dotted name one segment at a time, matching entries by "Name". It descends
        /// into a match's "Value" list when it has one. Example: "Fill.Color" finds "Fill", moves
        /// into its list, then finds "Color". The result is the match for the last segment, or
        /// null.
        /// </summary>
        private IDictionary<string, object> GetBindingDictionary(IList<object> data, string name)
        {
            string[] namesparated = name.Split('.');
            IDictionary<string, object> dict = null;
            foreach (var item in namesparated)
            {
                dict = data.FirstOrDefault(x =>
                {
                    IDictionary<string, object> obj;
                    // Entries are compared through their "Name" value. The indexer throws
                    // KeyNotFoundException for a dictionary entry without "Name".
                    if ((obj = x as IDictionary<string, object>) != null) return (obj["Name"]).Equals(item); else return false;
                }) as IDictionary<string, object>;
                // When a segment has no match, data stays at the current level and the next
                // segment is searched there.
                if (dict != null && dict.ContainsKey("Value") && dict["Value"] is IList<object>)
                {
                    data = dict["Value"] as IList<object>;
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns null for an unknown type. Dictionary lookup throws ArgumentNullException when
        /// type is null.
        /// </summary>
        private Func<object, IProperty, IProperty> GetCreatePropertyFunc(string type)
        {
            Func<object, IProperty, IProperty> createPropertyDelegate = null;

            createPropertyFunc.TryGetValue(type, out createPropertyDelegate);

            return createPropertyDelegate;
        }

        /// <summary>
        /// Prefers "FullName". Otherwise "Name" is cast to string, which throws when it is missing
        /// or not a string.
        /// </summary>
        private string GetNameFullName(IDictionary<string, object> data)
        {
            if (data == null) throw new ArgumentNullException();
            string value;

            if (data.TryGetValue("FullName", out value))
                return value;
            return (string)data["Name"];

        }

        /// <summary>
        /// Only the presence of "ResourceType" counts. Its value, read as a string, selects the
        /// resource source later.
        /// </summary>
        private bool isResourceValue(IDictionary<string, object> data, out string resourceType)
        {
            return data.TryGetValue("ResourceType", out resourceType);
        }

        /// <summary>
        /// For the property and each descendant whose value is a binding, finds the raw entry with
        /// the same full name in data. When that entry's "Value" is a dictionary, its
        /// "TargetProperty" is adjusted and the binding is created again from it.
        /// </summary>
        private void UnloadedBindingUpdate(IProperty property, IList<object> data ,int? index = null)
        {
            foreach (var bindableProperty in property.DescendantsAndSelfSafe().OfType<IBindableProperty>().Where((IBindableProperty p) => p.Value is IBinding))
            {
                var binding = GetBindingDictionary(data, bindableProperty.GetFullName());
                if (binding != null && binding.ContainsKey("Value") && binding["Value"] is IDictionary<string, object>)
                {
                    var bindingInfo = binding["Value"] as IDictionary<string, object>;
                    var propertyName = bindableProperty.GetFullName();
                    // Inside a sorted struct list, the child's full name inside the descendant's
                    // name is replaced by the parent's full name plus the position. Example:
                    // parent "Items", position 1, child "Items.b", descendant "Items.b.Text"
                    // becomes "Items.1.Text".
                    if (index != null&&property.Parent!=null)
                    {
                        var parentPropertyName = property.Parent.GetFullName() + "." + index.Value.ToString(CultureInfo.InvariantCulture);
                        propertyName = propertyName.Replace(property.GetFullName(), parentPropertyName);
                    }
                    string targetPropertyNameInBindingInfo;
                    if (bindingInfo.TryGetValue<string>("TargetProperty", out targetPropertyNameInBindingInfo))
                    {
                        // A non-empty target without a dot is overwritten with the full name. A
                        // dotted or empty target is kept as it is.
                        if (!string.IsNullOrEmpty(targetPropertyNameInBindingInfo) && targetPropertyNameInBindingInfo.IndexOf(".", StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            bindingInfo["TargetProperty"] = propertyName;
                        }
                    } else
                    {
                        // A missing target is filled in, which changes the raw binding dictionary
                        // in place.
                        bindingInfo["TargetProperty"] = propertyName;
                    }

                    string bindingType = "";
                    bindingInfo.TryGetValue("BindingType", out bindingType);
                    // The descriptor's "BindingType" decides between binding and resource, just as
                    // it does for directly created properties.
                    UpdateProperty(bindableProperty, bindingType, bindingInfo);
                }
            }
        }

        /// <summary>
        /// Rewrites the second segment of a "FullName" with more than two segments when it differs
        /// from propertyName. Example: "Root.Old.Text" with "New" becomes "Root.New.Text".
        /// Two-segment names are left alone.
        /// </summary>
        private void UpdateFullName(IDictionary<string, object> data, string propertyName)
        {
            string fullName;

            if (data != null && data.TryGetValue<string>("FullName", out fullName))
            {
                var splitedNames = fullName.Split('.');

                if (splitedNames.Length > 2 && splitedNames[1] != propertyName)
                {
                    splitedNames[1] = propertyName;

                    data["FullName"] = string.Join(".", splitedNames);

                    List<object> children;
                    // Children are visited only when this entry was rewritten. If the parent's
                    // name already matches, its children are not checked.
                    if (data.TryGetValue("Value", out children))
                    {
                        foreach (var item in children)
                        {
                            IDictionary<string, object> objDic;
                            if ((objDic = item as IDictionary<string, object>) != null)
                                UpdateFullName(objDic, propertyName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A present binding type attaches a binding. When no binding service is set, null is
        /// passed to SetBinding. A missing binding type replaces the value with a resource created
        /// from the whole dictionary, overwriting any fallback set before. Example: an Int
        /// dictionary with fallback 5 and no "BindingType" ends with the resource, not IntValue(5).
        /// </summary>
        private void UpdateProperty(IProperty property, string bindingType, IDictionary<string, object> dict)
        {
            if (bindingType != null)
            {
                (property as Models.ScreenDesign.Properties.Property)?.SetBinding(bindingService?.Create(bindingType, dict));
            }
            else
            {
                property.Value = resourceService.CreateResource(dict);
            }
        }

        #endregion
    }
}
