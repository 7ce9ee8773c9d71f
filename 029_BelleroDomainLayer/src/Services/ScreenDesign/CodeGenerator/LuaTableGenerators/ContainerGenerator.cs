/*
 * Turns a screen-design object tree into nested dictionaries that the base class's CreateTable
 * renders as a Lua table. Generate takes the first child object of the source.
 * GeneratePropertyObject then recurses through child objects, emitting Name, Type, the filtered
 * properties and an "Objects" sequence. For each property, NeedGenerate decides whether it is
 * emitted, using a per-object script hook, script globals, the default flag and the binding kind.
 * GenerateProperty then picks the output shape by value kind: brush, points, list, language-table
 * or block-trend binding, nested children or plain data. The instance field forceGenerate is
 * shared across these calls, so one instance must not run two generations at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.ScriptServices;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    internal class ContainerGenerator : AbstractLuaTableGenerator
    {
        /// <summary>
        /// Prefix for the size keys of a scrollable root object; Width is written as
        /// "ScrollAreaWidth".
        /// </summary>
        private const string scrollPropertyName = "ScrollArea";

        /// <summary>
        /// May be null; every use goes through a null-conditional call, so a missing generator
        /// yields empty or absent binding output instead of an exception.
        /// </summary>
        private IBindingsGenerator bindingsGenerator;

        /// <summary>
        /// When true, NeedGenerate accepts every property, including ones still at their default.
        /// GenerateListProperty sets it for list contents. NeedGenerate also overwrites it with
        /// whatever the script global IsPropertyGenerate returns.
        /// </summary>
        bool forceGenerate = false;

        private readonly string[] scrollSizePropertyNames = new[] { "ScrollAreaWidth", "ScrollAreaHeight" };

        private readonly string[] sizePropertyNames = new[] { "Width", "Height" };

        private readonly ITargetService targetService;

        public ContainerGenerator(IBindingsGenerator bindingsGenerator)
        {
            this.bindingsGenerator = bindingsGenerator;
            // Resolved once per generator; supplies variable lookup, the script accessor and the
            // target device resolution used for scroll-area fallbacks.
            this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        protected override string GeneratorType
        {
            get { return "Container"; }
        }

        public override string Generate(object source, int indent)
        {
            // Reset so a flag left set by an earlier run does not force every property of this
            // run.
            forceGenerate=false;
            // Any IPropertyObject is accepted here despite the variable name; anything else raises
            // ArgumentException.
            var polyline = source as IPropertyObject;
            
            if (polyline == null)
            {
                throw new ArgumentException("source");
            }

            // Only the first child object is generated; First throws InvalidOperationException if
            // the source has no child objects.
            var container = GeneratePropertyObject(polyline.PropertyObjects.First());

            return CreateTable(container, indent, false);
        }

        /// <summary>
        /// Bellero property names minus those the container generator must still emit are excluded
        /// from output.
        /// </summary>
        protected static IEnumerable<string> ExcludePropertyNames(IPropertyObject propObj)
        {
            // Except is lazy and distinct, so the caller re-evaluates this set difference on every
            // Contains check.
            var belleroProperties = BelleroPropertyNames(propObj);
            var containerGenerateProperties = BelleroCotainerGeneratePropertyNames(propObj);
            return belleroProperties.Except(containerGenerateProperties);
        }

        /// <summary>
        /// Returns the Lua function that an object's script table produces from its
        /// "ContainerGenerator" entry for this property. It returns null when there is no object,
        /// no script table, no such entry, or the entry yields something other than a function. A
        /// non-null result makes NeedGenerate accept the property and GenerateProperties use the
        /// function's result as the value.
        /// </summary>
        private static IScriptTable Generator(IPropertyObject propObj, IProperty prop)
        {
            if (propObj == null) { return null; }

            var script = propObj.Script as IScriptTable;

            if (script == null) { return null; }

            if (!script.ContainsKey("ContainerGenerator"))
            {
                return null;
            }

            var generator = script.Invoke("ContainerGenerator", propObj, prop);
            if (generator == null || generator.Type() != "function")
            {
                return null;
            }

            return generator;
        }

        /// <summary>
        /// Builds block-trend data for a property. For a binding whose Expression parses as a
        /// variable id, it returns a dictionary flagged IsBlockTrend with ArrayVarId and TopVarId;
        /// GenerateProperties flattens it into the object table. A non-numeric expression gives an
        /// empty string, an unknown id gives null, and a non-binding value gives its plain data.
        /// </summary>
        private object BlockTrendPropertyData(IProperty property)
        {
            
            if (property == null)
                return null;
            
            if (property.Value is IBinding bind)
            {
                // With no Source, expression is null, TryParse fails and the method returns an
                // empty string.
                var expression = bind.Source?.SourceValue["Expression"].ToString();
                var topVarId = 0;
                var Return = new Dictionary<string, object>();

                Return.Add("IsBlockTrend", true);
                if (int.TryParse(expression, out var id))
                {
                    var variable = targetService.VariableService.FindById(id);
                    if (variable == null)
                        return null;
                    // The variable is itself an array head (a top-level variable with children, or
                    // IsParent). ArrayVarId is its own id and TopVarId its first child's; TopVarId
                    // is left out when Children is null.
                    if ((variable.Parent == null && variable.Children != null && variable.Children.Count > 0) || variable.IsParent)
                    {
                        Return.Add("ArrayVarId", variable.Id);
                        if(variable.Children != null)
                            Return.Add("TopVarId", variable.Children.First().Id);
                        return Return;
                    }
                    else if (variable.Parent != null)
                    {
                        // The variable is an element, so the array and first element are found
                        // through the parent. ArrayVarId is 0 when the parent is not IsParent, and
                        // TopVarId stays 0 when no first element is found.
                        if (variable.Parent is IVariable parent)
                        {
                            IVariable topVar = null;
                            var arrayVarId = parent.IsParent ? parent.Id : 0;
                            if (parent.IsArray)
                            {
                                topVar = parent.Children.FirstOrDefault();
                            }
                            else
                            {
                                // Rebuilds the element name with the first index of the last array
                                // dimension, replacing the last index before the last ']'.
                                // For "Arr[5]" with From 0, it gives "Arr[0]"; "Arr[1,12]" gives "Arr[1,0]".
                                var index = parent.UdtType?.ArrayDimensions.Last()?.From;
                                // When the name has no ']', Name becomes null and TopVarId stays
                                // 0. When UdtType is null, index is null and adds nothing to the
                                // string, so "Arr[5]" becomes "Arr[]", which is then looked up by
                                // name.
                                var idx = variable.Name.LastIndexOf(']');
                                var open = idx > 0 ? variable.Name.LastIndexOfAny(new[] { '[', ',' }, idx - 1) : -1;
                                var Name = open >= 0 ? variable.Name.Substring(0, open + 1) + index + variable.Name.Substring(idx) : null;
                                topVar = Name != null ? targetService.VariableService.FindByName(Name) : null;
                            }

                            if (topVar != null)
                                topVarId = topVar.Id;
                            Return.Add("ArrayVarId", arrayVarId);
                            Return.Add("TopVarId", topVarId);
                            return Return;
                        }
                    }

                    // Reached only when Parent is set but is not an IVariable; the method then
                    // returns a plain name string, the first child's for an array head, otherwise
                    // the variable's own.
                    if (variable.Children != null && variable.IsParent && variable.Children.Count > 0)
                        return variable.Children[0].Name;
                    return variable.Name;
                }
                return string.Empty;
            }

            return GeneratePropertyValue(property.Value);

        }

        /// <summary>
        /// Describes a binding as a source dictionary for the runtime. With a converter, it builds
        /// the expression first and passes that expression's Name to the converter source.
        /// Otherwise it asks for a plain source and marks OneTime bindings with Mode "OneWay".
        /// </summary>
        private IDictionary<string, object> GenerateBindingProperty(IProperty property, int screenId = 0, IPropertyObject obj = null)
        {
            var bind = property.Value as IBinding;
            IDictionary<string, object> source = new Dictionary<string, object>();

            // If no expression can be created, the empty dictionary is returned and
            // GenerateProperties drops it.
            if (bind?.ConverterSource != null)
            {
                var createExpression = bindingsGenerator?.CreateExpression(obj, property, screenId);
                if (createExpression != null)
                {
                    source = bindingsGenerator?.CreateConverterSource(bind.ConverterSource, createExpression["Name"].ToString());
                }
            }
            else
            {   
                source = bindingsGenerator?.CreateSource(null, property, screenId) ?? new Dictionary<string, object>();

                if (bind != null && bind.Mode == BindingMode.OneTime)
                {
                    source.Add("Mode", "OneWay");
                }
            }

            return source;
        }

        /// <summary>
        /// A bound value is emitted as its ElementName, any other value as its raw data.
        /// </summary>
        private object GenerateBindingPropertyValue(IPropertyValue value)
        {
            var bind = value as IBinding;

            return bind != null
                ? bind.ElementName
                : GeneratePropertyValue(value);
        }

        /// <summary>
        /// Resolves a language-table id. TryParse leaves 0 on failure, so only a literal "-1"
        /// Expression falls back to Name: Expression "-1" with Name "7" gives 7, while Expression
        /// "abc" gives 0 without reading Name. With isLanguage true the result is always 0.
        /// </summary>
        private object GenerateLanguagePropertyValue(IDictionary<string, object> sourceValue, bool isLanguage = false)
        {
            if (isLanguage)
            {
                return 0;
            }

            var languageId = 0;
            int.TryParse(sourceValue["Expression"].ToString(), out languageId);
            if (languageId == -1)
            {
                int.TryParse(sourceValue["Name"].ToString(), out languageId);
            }
            return languageId;
        }

        /// <summary>
        /// Each list item becomes a dictionary of its children's properties, with forceGenerate on
        /// so defaults are emitted too. ToArray runs the lazy Select while the flag is still set;
        /// without it, items would be generated later with the flag off. The flag is then set to
        /// false rather than restored, and a non-list value returns null.
        /// </summary>
        private IEnumerable<object> GenerateListProperty(IProperty property, IPropertyObject obj = null)
        {
            forceGenerate = true;
            var listValue = property.Value as IListProperty;

            var ret = listValue?.Contents.Select(x => GenerateProperties(x.Children, obj)).ToArray();
            forceGenerate = false;
            return ret;
        }

        /// <summary>
        /// Points are passed through as a lazy sequence of objects.
        /// </summary>
        private IEnumerable<object> GeneratePointsValue(IPointsValue points)
        {
            return points.Points.OfType<object>();
        }

        /// <summary>
        /// Core emitter: filters properties through NeedGenerate, then takes each value from the
        /// script hook or from GenerateProperty, and merges it into one dictionary keyed by
        /// property name.
        /// </summary>
        private IDictionary<string, object> GenerateProperties(IEnumerable<IProperty> properties, IPropertyObject obj = null)
        {
            var dic = new Dictionary<string, object>();

            properties.Where(x => NeedGenerate(x, obj))
                .ForEach(x =>
                {
                    var gen = Generator(obj, x);
                    if (gen == null)
                    {
                        if (x.Value is IBinding)
                        {
                            // Without a hook, a binding is kept only when the script global
                            // IsStructlistGenerate returns true for this object type and property
                            // name.
                            var ignoreList = this.targetService.ScriptAccessor.GetGlobal("").Invoke("IsStructlistGenerate", obj?.Type, x.Name).ToValue<bool>();
                            if (ignoreList == false)
                            {
                                return;
                            }
                        }
                        var value = GenerateProperty(x, obj);
                        // Empty sequences and empty dictionaries are dropped so they produce no
                        // key rather than an empty Lua table.
                        if (value is IEnumerable<object> && ((IEnumerable<object>)value).Count() == 0)
                        {
                            return;
                        }
                        var values = value as IDictionary<string, object>;
                        if (values != null && values.Count == 0)
                            return;

                        // Width or Height of a scrollable root object is written under the
                        // prefixed key, e.g. "ScrollAreaHeight", using the indexer so it
                        // overwrites rather than throws.
                        if (IsRootScrollAreaProperty(obj, x))
                        {
                            if (!this.scrollSizePropertyNames.Contains(x.Name))
                            {
                                dic[scrollPropertyName + x.Name] = value;
                            }
                        }
                        else if (values != null && values.Any())
                        {
                            // Block-trend data is spread as sibling keys (ArrayVarId, TopVarId)
                            // without the marker. Dictionary.Add throws ArgumentException if
                            // another property on the same object already produced those keys.
                            if (values.ContainsKey("IsBlockTrend"))
                            {
                                foreach (var kvp in values)
                                    if (kvp.Key != "IsBlockTrend")
                                        dic.Add(kvp.Key, kvp.Value);
                            }
                            else if (!dic.ContainsKey(x.Name))
                            {
                                dic.Add(x.Name, value);
                            }
                        }
                        else if (!dic.ContainsKey(x.Name))
                        {
                            dic.Add(x.Name, value);
                        }
                    }
                    else
                    {
                        // The hook function is called without arguments; a null result adds
                        // nothing, and a repeated name makes Add throw.
                        var script = gen.Invoke(null);
                        if (script.ToValue() != null)
                        {
                            dic.Add(x.Name, script.ToValue());
                        }
                    }
                    return;
                });

            return dic;
        }

        /// <summary>
        /// Maps one property to its output value. The order of checks matters: lists are handled
        /// before the VariableString type, and that type before other bindings, so a bound
        /// VariableString property yields "ID"+expression rather than a binding table.
        /// </summary>
        private object GenerateProperty(IProperty property, IPropertyObject obj = null)
        {
            if (property.Value is IGradientBrush)
            {
                return this.GenerateBrushValue(property);
            }

            if (property.Value is IPointsValue points)
            {
                return this.GeneratePointsValue(points);
            }
            if (property.Value is IPipePointsValue)
            {
                return property.Value;
            }
            if (property.Value is IListProperty)
            {
                return this.GenerateListProperty(property, obj);
            }
            else if (property.Type == PropertyTypeNames.VariableString)
            {
                return this.GeneratePropertyValueOfVariableString(property.Value);
            }
            else if (property.Value is IBinding bind)
            {
                object objectType;
                // Language-table bindings, and variable bindings flagged IsLanguageTable, become a
                // numeric id instead of a binding description.
                if (bind.Source?.SourceValue != null && bind.Source.SourceValue.TryGetValue("ObjectType", out objectType))
                {
                    if (objectType.Equals("LanguageTable"))
                    {
                        return this.GenerateLanguagePropertyValue(bind.Source.SourceValue.ToDictionary(), false);
                    }
                    else if (objectType.Equals("Variable") &&
                        bind.Source.SourceValue.ContainsKey("IsLanguageTable") &&
                        Convert.ToBoolean(bind.Source.SourceValue["IsLanguageTable"], CultureInfo.InvariantCulture))   // UserDefinedEntryのValID変数対応
                    {
                        return this.GenerateLanguagePropertyValue(bind.Source.SourceValue.ToDictionary(), true);
                    }
                }

                var bindAccessor = DomainServiceLocator.Default.Resolve<IScriptAccessService>();
                // The script service decides per object type and property name. If the property is
                // to be generated, it becomes block-trend data or the element name; otherwise it
                // becomes a full binding source description.
                if (bindAccessor.OnValidateControlProperty("IsPropertyGenerate", obj?.Type, property.Name))
                {
                    if (bindAccessor.OnValidateControlProperty("IsBlockTrend", obj?.Type, property.Name))
                        return BlockTrendPropertyData(property);
                    else
                        return this.GenerateBindingPropertyValue(bind);
                }
                else
                {
                    // The screen id comes from the outermost ancestor when that is a screen, else
                    // defaults to 1.
                    var topParent = obj?.AncestorsAndSelf()?.LastOrDefault();
                    var screenId = 1;

                    if (topParent is IScreen)
                    {
                        screenId = (topParent as IScreen).Id;
                    }

                    return this.GenerateBindingProperty(property, screenId, obj);
                }
            }
            else if (property.Children.Any())
            {
                // A composite property becomes a nested dictionary, generated under the same
                // object.
                return GenerateProperties(property.Children, obj);
            }
            else if (this.IsRootScrollAreaProperty(obj, property))
            {
                return GenerateScrollAreaValue(property);
            }
            else
            {
                return this.GeneratePropertyValue(property.Value);
            }
        }

        /// <summary>
        /// Builds one object's dictionary: Name and Type first, then the properties that are not
        /// excluded, then "Objects" when there are children. "Objects" is a lazy Select, so child
        /// objects are generated only when the base class enumerates it. A property named Name or
        /// Type would make Add throw.
        /// </summary>
        private IDictionary<string, object> GeneratePropertyObject(IPropertyObject obj)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("Name", obj.Name);
            dic.Add("Type", obj.OutputTypeToLua());

            var names = ExcludePropertyNames(obj);
            var properties = obj.Properties.Where(p => !names.Contains(p.Name));

            GenerateProperties(properties, obj).ForEach(x => {
                dic.Add(x.Key, x.Value); return;

});

            if (obj.PropertyObjects.Any())
            {
                dic.Add("Objects", obj.PropertyObjects.Select(x => this.GeneratePropertyObject(x)));
            }

            return dic;
        }

        private object GeneratePropertyValue(IPropertyValue value)
        {
            // Values that are not IValueContainer yield null.
            return (value as IValueContainer)?.Data ?? null;
        }

        /// <summary>
        /// Emits a variable reference as "ID" plus the binding expression, e.g. Expression 12 gives
        /// "ID12". It returns an empty string when the value is not a variable binding or has no
        /// Expression.
        /// </summary>
        private object GeneratePropertyValueOfVariableString(IPropertyValue value)
        {
            var bind = value as IBinding;

            if (bind == null)
                return "";

            var source = bind.Source as IVariableBindingSource;
            if (source == null)
                return "";

            if (!source.SourceValue.ContainsKey("Expression"))
                return "";

            return "ID" + source.SourceValue["Expression"];
        }

        private object GenerateScrollAreaValue(IProperty property)
        {
            // Unset Width or Height of a scrollable root falls back to the target device
            // resolution in X or Y.
            if (property.Value == null)
            {
                switch (property.Name)
                {
                    case PropertyNames.Width:
                        return targetService.Target.TargetDeviceInfo.Resolution.ResolutionX;
                    case PropertyNames.Height:
                        return targetService.Target.TargetDeviceInfo.Resolution.ResolutionY;
                }
            }
            return this.GeneratePropertyValue(property.Value);
        }

        /// <summary>
        /// Walks up to the top-level property, whose Sortable flag decides for its whole subtree;
        /// non-sortable roots give false.
        /// </summary>
        private bool IsForceGenerate(IProperty prop)
        {
            if (prop.Parent != null)
            {
                return IsForceGenerate(prop.Parent);
            }
            else
            {
                var sortbleProp = prop as ISortableProperty;
                if (sortbleProp != null)
                {
                    return sortbleProp.Sortable;
                }

                return false;
            }
        }

        /// <summary>
        /// True only for top-level Width or Height properties of a scrollable object that sits
        /// directly under a screen.
        /// </summary>
        private bool IsRootScrollAreaProperty(IPropertyObject obj, IProperty x)
        {
            return this.IsScrollableRootObject(obj) && this.sizePropertyNames.Contains(x.Name) && x.Parent == null;
        }

        private bool IsScrollableRootObject(IPropertyObject obj)
        {
            // A null object gives a null parent, which is not an IScreen, so the method returns
            // false before GetSettings is reached.
            if (obj?.Parent is IScreen == false) { return false; }

            var settings = obj.GetSettings();

            var scrollable = false;
            // A missing "Scrollable" setting leaves scrollable false.
            settings.TryGetValue("Scrollable", out scrollable);

            return scrollable;
        }

        /// <summary>
        /// Decides whether a property is emitted. A script hook always wins. Otherwise the property
        /// passes when forced (by the flag or a sortable root). It also passes when it is
        /// non-default, or a root scroll size, and is either not a binding, a language-table
        /// binding, or of a type in containerBindingPropertyTypes. For example, a default Width on
        /// a scrollable root with a plain value is emitted.
        /// </summary>
        private bool NeedGenerate(IProperty prop, IPropertyObject propObj = null)
        {
            var generator = Generator(propObj, prop);
            if (generator != null) { return true; }

            var binde = prop.Value as IBinding;
            bool isLanguageTableVarId = false;
            if(binde != null && binde.Source != null && binde.Source.SourceValue != null && binde.Source.SourceValue.ContainsKey("ObjectType")) {
                var objectType = binde.Source.SourceValue["ObjectType"];
                if(objectType.Equals("LanguageTable")) {
                    isLanguageTableVarId = true;
                }
                if(objectType.Equals("Variable") &&
                    binde.Source.SourceValue.ContainsKey("IsLanguageTable") &&
                    Convert.ToBoolean(binde.Source.SourceValue["IsLanguageTable"], CultureInfo.InvariantCulture)) {
                    isLanguageTableVarId = true;
                }
            }

            // Null when the global or its result is missing. Any returned value replaces
            // forceGenerate, so a false here also clears the force set during list generation.
            var result = this.targetService.ScriptAccessor.GetGlobal("")?.Invoke("IsPropertyGenerate", propObj?.Type, prop.Name)?.ToValue<bool>();
            if(result.HasValue && result.HasValue == true)
            {
                this.forceGenerate = result.Value;
            }

            return (this.forceGenerate ||
                    this.IsForceGenerate(prop) ||
                    ((prop.IsDefault == false || this.IsRootScrollAreaProperty(propObj, prop)) && (!(prop.Value is IBinding) | isLanguageTableVarId || containerBindingPropertyTypes.Contains(prop.Type))));
        }

        /// <summary>
        /// Emits only the blink brush's Type, Speed and two colours, skipping null values and empty
        /// dictionaries.
        /// </summary>
        private IDictionary<string, object> GenerateBlinkBrush(IBrushValue brushValue)
        {
            var dic = new Dictionary<string, object>();
            IList<string> targetNames =
            new List<string>
                {
                    "Type", 
                    "Speed",
                    "Color1",
                    "Color2"
                };
            var properties = brushValue.Children.Where(x => targetNames.Contains(x.Name) && this.NeedGenerate(x));
            foreach (var property in properties)
            {
                var value = GenerateProperty(property);
                if (value != null)
                {
                    var invalid = value as IDictionary<string, object>;
                    if (invalid == null || invalid.Any())
                    {
                        dic.Add(property.Name, value);
                    }
                }
            }

            return dic;
        }

        private IDictionary<string, object> GenerateBrushValue(IProperty brush)
        {
            var dic = new Dictionary<string, object>();
            var brvalue = brush?.Value as IBrushValue; 

            // A null brush value or an unlisted type falls to the no-brush output, which carries
            // only Type.
            switch (brvalue?.Type)
            {
                case BrushTypes.Solid:
                    return this.GenerateSolidBrush(brvalue);
                case BrushTypes.FillPattern:
                    return this.GeneratePatternBrush(brvalue);
                case BrushTypes.RadialGradient:
                case BrushTypes.LinearGradient:
                    return this.GenerateGradientBrush(brvalue);
                case BrushTypes.Blink:
                    return this.GenerateBlinkBrush(brvalue);
                case BrushTypes.NoBrush:
                default:
                    return this.GenerateNoBrush(brvalue);
            }
        }

        /// <summary>
        /// Emits Type and ColorStops plus the centre point for radial gradients or Angle for linear
        /// ones. ColorStops is regenerated as a list so every stop's children are forced out.
        /// </summary>
        private IDictionary<string, object> GenerateGradientBrush(IBrushValue brushValue)
        {
            var dic = new Dictionary<string, object>();
            List<string> targetNames =
                new List<string>
                    {
                        "Type",
                        "ColorStops"
                    };
            if (brushValue.Type == BrushTypes.RadialGradient)
            {
                targetNames.AddRange(new[] { "HorizontalCenter", "VerticalCenter" });
            }
            else
            {
                targetNames.AddRange(new[] { "Angle" });
            }

            // NeedGenerate runs without an object here, so the object hook and per-type script
            // checks receive null.
            var properties = brushValue.Children.Where(x => targetNames.Contains(x.Name) && this.NeedGenerate(x));
            foreach (var property in properties)
            {
                var value = this.GenerateProperty(property);
                if (value != null)
                {
                    var name = property.Name;
                    if (name == "ColorStops")
                    {
                        dic.Add("ColorStops", GenerateListProperty(property));
                    }
                    else
                    {
                        dic.Add(property.Name, value);
                    }
                }
            }

            return dic;
        }

        private IDictionary<string, object> GenerateNoBrush(IBrushValue brushValue)
        {
            var dic = new Dictionary<string, object>();
            var propertyOfType = brushValue.Children.FirstOrDefault(p => p.Name == "Type" && this.NeedGenerate(p));
            if (propertyOfType != null)
            {
                dic.Add("Type", this.GenerateProperty(propertyOfType));
            }

            return dic;
        }

        private IDictionary<string, object> GeneratePatternBrush(IBrushValue brushValue)
        {
            var dic = new Dictionary<string, object>();
            IList<string> targetNames =
                new List<string>
                    {
                        "Type",
                        "Pattern",
                        "ForeColor",
                        "BackColor"
                    };
            var properties = brushValue.Children.Where(x => targetNames.Contains(x.Name) && this.NeedGenerate(x));
            foreach (var property in properties)
            {
                var value = this.GenerateProperty(property);
                if (value != null)
                {
                    var invalid = value as IDictionary<string, object>;
                    if (invalid == null || invalid.Any())
                    {
                        dic.Add(property.Name, value);
                    }
                }
            }

            return dic;
        }

        /// <summary>
        /// Emits Type, then every other child. Bound children are replaced by a clone holding the
        /// binding's FallbackValue, so the brush is written as static values. Filtering out "Type"
        /// first keeps the second Add loop from colliding with it.
        /// </summary>
        private IDictionary<string, object> GenerateSolidBrush(IBrushValue brushValue)
        {
            var dic = new Dictionary<string, object>();
            var propertyOfType = brushValue.Children.FirstOrDefault(p => p.Name == "Type" && this.NeedGenerate(p));
            if (propertyOfType != null)
            {
                dic.Add("Type", this.GenerateProperty(propertyOfType));
            }

            var properties = brushValue.Children.Where(p => p.Name != "Type").Select(p =>
            {
                if (p.Value is IBinding)
                {
                    var clone = p.Clone();
                    clone.Value = ((IBinding)p.Value).FallbackValue;

                    return clone;
                }

                return p;
            });

            this.GenerateProperties(properties, null).ForEach(item =>
                {
                    dic.Add(item.Key, item.Value);
                    return;
                });

            return dic;
        }
    }
}
