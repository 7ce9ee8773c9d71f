using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Base of the older screen generator. A screen, or a compound object template, is written from
    /// its save data as Lua entries of one form, "TypeName { Key = value, ... },": the objects with
    /// their edited properties, and each trigger with its actions through the builder registered for
    /// the trigger's event or the action's type (a name with no builder writes nothing). The jobs that
    /// are the same in both generators (screen list, system keypads, target config, resources, images,
    /// recipes, the expression and variable registries) are handed on to the newer generator.
    /// </summary>
    public abstract class AbstractCodeGenerator : ICodeGenerator
    {
        /// <summary>
        /// Keys not written as fields: the type or event names the table itself, the rest are the
        /// designer's (block position, comment, ids, the property path).
        /// </summary>
        private static readonly string[] notWrittenKeys = { "Type", "Event", "FullName", "ValidationID", "X", "Y", "TokenId", "Text", "IsCommentAdded", "IsCommentOpen", "CommentWidth", "ScriptName" };

        private static readonly string[] propertyKeys = { "Name", "FullName", "Type", "BaseType", "Bindable", "Hidden" };

        /// <summary>Click operation name to the name of its action builder.</summary>
        protected static IDictionary<string, string> actionTypeTable;

        protected ITargetService externalAccessor;
        protected IEnumerable<string> layoutTypes;
        protected IList<string> compoundObjectTypes;
        protected IDictionary<string, string> inDirects;
        protected IExpressionParser expressionParser;
        protected IDictionary<string, Func<IDictionary<string, object>, int, string>> triggerGenerators;
        protected IDictionary<string, Func<IDictionary<string, object>, int, string>> actionGenerators;
        protected IScreenModel cachedScreen;
        protected ICompoundObject cachedCompoundObject;
        private ICodeGenerator shared;

        /// <summary>
        /// Compound object types met in the screens generated since Begin, each with the screen that
        /// holds one.
        /// </summary>
        protected IDictionary<string, IScreenModel> NeedGeneratedCompoundObjectTypes { get; set; }

        public IExpressionGeneratorService ExpressionGeneratorService => Shared.ExpressionGeneratorService;

        public IVariablesGeneratorService VariablesGeneratorService => Shared.VariablesGeneratorService;

        /// <summary>
        /// The newer generator, made on first use from the accessor that the constructor keeps.
        /// </summary>
        private ICodeGenerator Shared => shared ?? (shared = CodeGeneratorFactory.CreateNewCodeGenerator(externalAccessor));

        /// <summary>
        /// Names are resolved against the first object of the cached compound object, else of the
        /// screen.
        /// </summary>
        private IPropertyObject RootObject => cachedCompoundObject != null ? cachedCompoundObject.CompoundPropertyObjects.First() : cachedScreen.PropertyObjects.First();

        public abstract void Begin();

        public abstract void Generate(IScreenModel screen, string outputDirectory);

        public abstract void GenerateCompoundObjectTemplates(string outputDirectory);

        public void CleanUp() => Shared.CleanUp();

        public void GenerateRecipe(string outputDirectory) => Shared.GenerateRecipe(outputDirectory);

        public void GenerateScreenList(IScreenFolderModel panelTree, string outputDirectory) => Shared.GenerateScreenList(panelTree, outputDirectory);

        public void GenerateSystemKeypadFile(IScreenFolderModel keypadFolder, string outputDirectory) => Shared.GenerateSystemKeypadFile(keypadFolder, outputDirectory);

        public void GenerateTargetConfig(ITargetService targetService, string outputDirectory) => Shared.GenerateTargetConfig(targetService, outputDirectory);

        public void GenerateResources(IPropertyObject obj, string outputDirectory) => Shared.GenerateResources(obj, outputDirectory);

        public void ResourceGeneratorImage(string projectImagePath, string outputDirectory) => Shared.ResourceGeneratorImage(projectImagePath, outputDirectory);

        protected abstract string GenerateExpressionConverter(IDictionary<string, object> data);

        /// <summary>
        /// The screen's save data: type, name, edited properties, its root object
        /// ("GraphicalObjects") and its triggers with their actions ("ListOperations").
        /// </summary>
        protected IDictionary<string, object> GetGeneratedData(IScreenModel screen) => screen.GetSaveDictionary();

        protected string GenerateScreen(IDictionary<string, object> data) => "return {\n" + GenerateObject(data, 1, true) + "}\n";

        /// <summary>
        /// An empty definition (an unknown type) gives no text. Compound types met inside a template
        /// are not recorded: the caller is going through the recorded ones.
        /// </summary>
        protected string GenerateCompoundObjectTemplate(IDictionary<string, object> data) => data == null || data.Count == 0 ? string.Empty : "return {\n" + GenerateObject(data, 1, false) + "}\n";

        #region Trigger builders

        protected string GenerateGestureTrigger(IDictionary<string, object> data, int indent) => Entry("GestureTrigger", data, indent);

        protected string GeneratePeriodicTrigger(IDictionary<string, object> data, int indent) => Entry("PeriodicTrigger", data, indent);

        protected string GenerateContentStatus(IDictionary<string, object> data, int indent) => Entry("ContentStatusTrigger", data, indent);

        protected string GenerateVariableValueChangeTrigger(IDictionary<string, object> data, int indent) => Entry("VariableValueChangeTrigger", data, indent);

        protected string GenerateObjectValueChangeTrigger(IDictionary<string, object> data, int indent) => Entry("ObjectValueChangeTrigger", data, indent);

        protected string GenerateVariableUserInputTrigger(IDictionary<string, object> data, int indent) => Entry("VariableUserInputTrigger", data, indent);

        protected string GenerateUserInputTrigger(IDictionary<string, object> data, int indent) => Entry("UserInputTrigger", data, indent);

        protected string GenerateKeypadTrigger(IDictionary<string, object> data, int indent) => Entry("KeypadTrigger", data, indent);

        #endregion

        #region Action builders

        protected string GenerateIfAction(IDictionary<string, object> data, int indent) => Entry("IfAction", data, indent);

        /// <summary>ArrayCopy gives ArrayCopyAction, ArraySet gives ArraySetAction.</summary>
        protected string GenerateArrayAction(IDictionary<string, object> data, int indent) => Entry(Text(data, "Type") + "Action", data, indent);

        protected string GenerateToggleAction(IDictionary<string, object> data, int indent) => Entry("ToggleAction", data, indent);

        /// <summary>Next gives NextAction, Previous gives PreviousAction.</summary>
        protected string GenerateNextPreviousAction(IDictionary<string, object> data, int indent) => Entry(Text(data, "Type") + "Action", data, indent);

        /// <summary>
        /// A SetFieldAction whose operation is the type without "To" (AddTo gives Add); a
        /// concatenation appends text through a SetStringAction, as the expression parser writes them.
        /// </summary>
        protected string GenerateAssignOperatorAction(IDictionary<string, object> data, int indent)
        {
            var type = Text(data, "Type");
            var isText = type == "Concatenation";
            var operation = isText ? "Add" : type.EndsWith("To", StringComparison.Ordinal) ? type.Substring(0, type.Length - 2) : type;
            var fields = new[] { Field("Operation", operation.ConvertToStringForLuaCode()) }.Concat(Fields(data, indent));
            return Entry(isText ? "SetStringAction" : "SetFieldAction", fields, indent);
        }

        /// <summary>
        /// A binary operator block is an expression: its script is written in the runtime's
        /// expression form, as the expression converter writes it.
        /// </summary>
        protected string GenerateBinaryOperatorAction(IDictionary<string, object> data, int indent)
        {
            var node = expressionParser.Parse(externalAccessor, RootObject, Text(data, "Expression") ?? string.Empty);
            return Entry("ExpressionWrapperEX", new[] { Field("Expression", node.ToExpressionString().ConvertToStringForLuaCode()) }, indent);
        }

        /// <summary>A script block: its parsed statements write themselves as runtime actions.</summary>
        protected string GenerateCompoundStatements(IDictionary<string, object> data, int indent)
        {
            return data.TryGetValue("Statements", out var statements) && statements is IDictionary<string, object> tree
                ? expressionParser.Parse(externalAccessor, RootObject, tree)?.ToLuaString(indent) ?? string.Empty
                : string.Empty;
        }

        protected string GenerateGlobalAction(IDictionary<string, object> data, int indent) => Entry("GlobalActionContainer", data, indent);

        protected string GenerateBlockTrend(IDictionary<string, object> data, int indent) => Entry("BlockTrendAction", data, indent);

        /// <summary>The operation (Back, Forward, Home, Refresh) is the data's own, else its type.</summary>
        protected string GenerateWebBrowserAction(IDictionary<string, object> data, int indent)
        {
            var operation = Text(data, "Operation") ?? Text(data, "Type");
            return Entry("WebBrowserAction", new[] { Field("Operation", operation.ConvertToStringForLuaCode()) }.Concat(Fields(data.Where(x => x.Key != "Operation").ToDictionary(x => x.Key, x => x.Value), indent)), indent);
        }

        #endregion

        private static string Text(IDictionary<string, object> data, string key) => data.TryGetValue(key, out var value) ? value as string : null;

        private static string Indent(int indent) => new string('\t', Math.Max(indent, 0));

        private static string Table(string typeName, IEnumerable<string> fields)
        {
            var body = string.Join(", ", fields);
            return (string.IsNullOrEmpty(typeName) ? string.Empty : typeName + " ") + (body.Length == 0 ? "{}" : "{ " + body + " }");
        }

        private static string Entry(string typeName, IEnumerable<string> fields, int indent) => Indent(indent) + Table(typeName, fields) + ",\n";

        private string Entry(string typeName, IDictionary<string, object> data, int indent) => Entry(typeName, Fields(data, indent), indent);

        /// <summary>A key that is no Lua name is written in brackets, e.g. ["Font-Size"].</summary>
        private static string Field(string key, string value) => (Regex.IsMatch(key, "^[A-Za-z_][A-Za-z0-9_]*$") ? key : "[" + key.ConvertToStringForLuaCode() + "]") + " = " + value;

        private static string ListField(string key, IEnumerable<string> entries, int indent) => Field(key, "{\n" + string.Concat(entries) + Indent(indent) + "}");

        private IEnumerable<string> Fields(IDictionary<string, object> data, int indent)
        {
            foreach (var pair in data.Where(x => x.Value != null && !notWrittenKeys.Contains(x.Key)))
            {
                if ((pair.Key == "Actions" || pair.Key == "Statements") && pair.Value is IEnumerable<object> actions)
                {
                    yield return ListField(pair.Key, actions.OfType<IDictionary<string, object>>().Select(x => GenerateAction(x, indent + 1)), indent);
                }
                else if (pair.Key == "Converter" && pair.Value is IDictionary<string, object> converter)
                {
                    var converterText = GenerateConverter(converter);
                    if (converterText.Length > 0)
                    {
                        yield return Field(pair.Key, "{\n" + Indent(indent + 1) + converterText + Indent(indent) + "}");
                    }
                }
                else
                {
                    yield return Field(pair.Key, Value(pair.Value, indent));
                }
            }
        }

        private string Value(object value, int indent)
        {
            switch (value)
            {
                case null:
                    return "nil";
                case string text:
                    return text.ConvertToStringForLuaCode();
                case bool flag:
                    return flag ? "true" : "false";
                case IDictionary<string, object> table:
                    return Table(Text(table, "Type"), Fields(table, indent));
                case IEnumerable list:
                    return IsPropertyList(list) ? PropertiesValue(list, indent) : Table(null, list.Cast<object>().Select(x => Value(x, indent)));
                case IConvertible number when !(value is Enum) && number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal:
                    return number.ToString(CultureInfo.InvariantCulture);
                default:
                    return value.ToString().ConvertToStringForLuaCode();
            }
        }

        private static bool IsPropertyList(IEnumerable list) => list.Cast<object>().Any() && list.Cast<object>().All(x => x is IDictionary<string, object> p && p.ContainsKey("Name") && p.ContainsKey("FullName"));

        /// <summary>
        /// Saved properties as one table of name = value; a value saved beside the property's own
        /// keys (a brush, a struct) is written as a table of those keys.
        /// </summary>
        private string PropertiesValue(IEnumerable properties, int indent)
        {
            return Table(null, properties.OfType<IDictionary<string, object>>().Where(x => Text(x, "Name") != null).Select(x =>
            {
                var rest = x.Where(p => !propertyKeys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
                return Field(Text(x, "Name"), rest.Count == 1 && rest.ContainsKey("Value") ? Value(rest["Value"], indent) : Table(null, Fields(rest, indent)));
            }));
        }

        /// <summary>
        /// A binding's converter is named by the project's converter list; only an expression
        /// converter writes an entry.
        /// </summary>
        private string GenerateConverter(IDictionary<string, object> converter)
        {
            var name = Text(converter, "ConverterName");
            var data = name == null ? converter : externalAccessor.ConverterService?.QueryProvider?.FindByName(name)?.GetSaveDictionary();
            return data != null && data.ContainsKey("Properties") ? GenerateExpressionConverter(data) : string.Empty;
        }

        private string GenerateObject(IDictionary<string, object> data, int indent, bool recordCompounds)
        {
            var type = Text(data, "Type");
            if (recordCompounds && type != null && compoundObjectTypes != null && compoundObjectTypes.Contains(type) && !NeedGeneratedCompoundObjectTypes.ContainsKey(type))
            {
                NeedGeneratedCompoundObjectTypes[type] = cachedScreen;
            }

            var fields = new List<string>();
            if (Text(data, "Name") != null)
            {
                fields.Add(Field("Name", Text(data, "Name").ConvertToStringForLuaCode()));
            }

            if (data.TryGetValue("Properties", out var properties) && properties is IEnumerable propertyList)
            {
                fields.Add(Field("Properties", PropertiesValue(propertyList, indent)));
            }

            var children = (data.TryGetValue("Children", out var childList) ? childList as IEnumerable<object> : null)
                ?? (data.TryGetValue("GraphicalObjects", out var root) && root != null ? new[] { root } : null);
            if (children != null)
            {
                fields.Add(ListField("Children", children.OfType<IDictionary<string, object>>().Select(x => GenerateObject(x, indent + 1, recordCompounds)), indent));
            }

            if (data.TryGetValue("ListOperations", out var operations) && operations is IEnumerable<object> roots)
            {
                var all = roots.OfType<IDictionary<string, object>>().SelectMany(x => x.TryGetValue("Children", out var c) && c is IEnumerable<object> ops ? ops : new object[0]);
                fields.Add(ListField("Triggers", all.OfType<IDictionary<string, object>>().Select(x => GenerateTrigger(x, indent + 1)), indent));
            }

            return Entry(type ?? "Object", fields, indent);
        }

        /// <summary>
        /// The builder is chosen by the trigger's event, else by its block type without "Trigger"
        /// (VariableUserInputChangeTrigger gives VariableUserInputChange); it gets the trigger's data
        /// with its actions under "Actions".
        /// </summary>
        private string GenerateTrigger(IDictionary<string, object> operation, int indent)
        {
            if (!(operation.TryGetValue("Trigger", out var value) && value is IDictionary<string, object> trigger))
            {
                return string.Empty;
            }

            var key = Text(trigger, "Event") ?? (trigger.TryGetValue("Type", out var type) ? type?.ToString() : null)?.Replace("Trigger", string.Empty) ?? string.Empty;
            if (!triggerGenerators.TryGetValue(key, out var generator))
            {
                return string.Empty;
            }

            var data = new Dictionary<string, object>(trigger);
            if (operation.TryGetValue("Actions", out var actions) && actions is IDictionary<string, object> actionData && actionData.TryGetValue("Children", out var children))
            {
                data["Actions"] = children;
            }

            return generator(data, indent);
        }

        /// <summary>
        /// The builder is chosen by the action's type; a click operation name (LocalSet, Concatenate,
        /// ...) reaches its builder through the action-type table and is handed on under that name; a
        /// web browser block names its builder by its operation.
        /// </summary>
        private string GenerateAction(IDictionary<string, object> data, int indent)
        {
            var type = Text(data, "Type") ?? string.Empty;
            if (!actionGenerators.ContainsKey(type) && actionTypeTable.TryGetValue(type, out var mapped))
            {
                data = new Dictionary<string, object>(data) { ["Type"] = mapped };
                type = mapped;
            }

            var name = actionGenerators.ContainsKey(type) ? type : Text(data, "Operation") ?? string.Empty;
            return actionGenerators.TryGetValue(name, out var generator) ? generator(data, indent) : string.Empty;
        }
    }
}
