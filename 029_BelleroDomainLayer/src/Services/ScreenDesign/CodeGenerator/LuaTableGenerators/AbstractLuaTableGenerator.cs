/*
 * Turns nested dictionaries, lists and scalar values into Lua table source text, as the shared
 * base for the Lua table generators. A derived generator's Generate builds an object graph and
 * passes it to CreateTable, which writes it under the GeneratorType key. CreateKeyValuePair,
 * CreateDictionary, CreateList and CreateValue then recurse through the graph, testing for
 * dictionary first, then list, then scalar. GenerateHelper formats scalars as Lua literals, and
 * ExecuteFunctionValue lets a Lua call expression be placed as a value. Other helpers pick
 * value-expression token nodes and read property-name lists from an object's script table.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    internal abstract class AbstractLuaTableGenerator : ILuaTableGenerator
    {
        
        /// <summary>
        /// Written as the top-level key of the table that CreateTable emits.
        /// </summary>
        protected abstract string GeneratorType { get; }
        public abstract string Generate(object source, int indent);
        protected static class GenerateHelper
        {
            /// <summary>
            /// Maps null to nil, strings to Lua string literals through ConvertToStringForLuaCode,
            /// and bools to lowercase true or false. Any other object goes through
            /// Convert.ToString, which uses ToString for a type that is neither IConvertible nor
            /// IFormattable, so an ExecuteFunctionValue comes out as an unquoted call.
            /// </summary>
            public static string CreateValue(object value)
            {
                if (value == null) return "nil";

                if (value is string) return value.ToString().ConvertToStringForLuaCode();

                if (value is bool)
                {
                    var boolValue = (bool)value;
                    if (!boolValue)
                    {
                        return "false";
                    }
                    return "true";
                }

                // Other values are formatted with the invariant culture, so the decimal separator
                // is the same on every machine.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// One tab per level: level 0 gives an empty string, and a negative level makes
            /// Enumerable.Repeat throw.
            /// </summary>
            public static string Indent(int level) => string.Concat(Enumerable.Repeat("\t", level));
        }
        /// <summary>
        /// Holds a Lua function name and its arguments. For example, name "f" with arguments 1 and
        /// true renders as f(1, true), with each argument formatted by CreateValue.
        /// </summary>
        protected class ExecuteFunctionValue
        {
            private object[] _args;
            private string _name;

            public ExecuteFunctionValue(string name, params object[] args)
            {
                _name = name;
                _args = args;
            }


            public override string ToString()
            {
                string args =
                    string.Join(", ", _args.Select(x => GenerateHelper.CreateValue(x)));
                return string.Format(CultureInfo.InvariantCulture, "{0}({1})", _name, args);
            }
        }
        /// <summary>
        /// Three property type names, shared by all derived generators.
        /// </summary>
        protected static readonly IList<string> containerBindingPropertyTypes = new List<string>
        {
            "IntProperty",
            "StringProperty",
            "BoolProperty"
        };
        /// <summary>
        /// Shared by every CreateTable call on this instance and cleared at the start of each one,
        /// so two concurrent calls on the same instance would write into the same buffer.
        /// </summary>
        private StringBuilder temp_buff = new StringBuilder();

        /// <summary>
        /// No-op hook that derived generators may override.
        /// </summary>
        public virtual void CleanUp()
        {
        }

        /// <summary>
        /// Example: with GeneratorType "X", indent 0 and the dictionary {A: 1, B: empty
        /// dictionary}, this returns "X = {", then a tab and "A = 1,", then a tab and "B = {}",
        /// then "},". B has no comma because it is the last entry, and the outer "}," keeps its
        /// comma because lastItem is false.
        /// </summary>
        protected string CreateTable(object table, int indent, bool lastItem = false)
        {
            temp_buff.Clear();
            var kvp = new KeyValuePair<string, object>(GeneratorType, table);
            CreateKeyValuePair(temp_buff, kvp, indent, lastItem);
            return temp_buff.ToString();
        }

        /// <summary>
        /// Skips the first child of each action, then collects the children of the remaining ones
        /// that are TokenNodes of type VALUE_EXPRESSION.
        /// </summary>
        protected IEnumerable<TokenNode> ExpressionNodes(IEnumerable<TokenNode> validActions)
        {
            return
                validActions
                .SelectMany(x => x.Children.Skip(1))
                .SelectMany(x => x.Children)
                .OfType<TokenNode>()
                .Where(x => x.Token.Type == TokenTypes.VALUE_EXPRESSION);
        }
        /// <summary>
        /// Keeps the children of each root operation that have more than one child, so each kept
        /// node has something after its first child for ExpressionNodes to search.
        /// </summary>
        protected IEnumerable<TokenNode> ValidActions(IEnumerable<TokenNode> rootOperation)
        {
            return
                rootOperation
                .SelectMany(x => x.Children)
                .Where(x => x.Children.Count > 1)
                .OfType<TokenNode>();
        }

        /// <summary>
        /// openBrackerWithIndent is false when the brace follows "key = " on the same line. The
        /// closing brace is indented to indent so it lines up with the key. Only the entry at the
        /// last position is written without a trailing comma.
        /// </summary>
        private void CreateDictionary(StringBuilder sb, IDictionary<string, object> dictionary, int indent,  bool openBrackerWithIndent = true, bool lastItem = false)
        {
            if (!dictionary.Any())
            {
                sb.AppendLine(GenerateHelper.Indent(openBrackerWithIndent ? indent : 0) + "{}" + (lastItem ? string.Empty : ","));
                return;
            }
            sb.AppendLine(GenerateHelper.Indent(openBrackerWithIndent ? indent : 0) + "{");
            var i = 0;
            var last = dictionary.Count - 1;
            foreach (var pair in dictionary)
            {
                CreateKeyValuePair(sb, pair, indent + 1, i++ == last);
            }
            sb.AppendLine(GenerateHelper.Indent(indent) + "}" + (lastItem ? string.Empty : ","));

        }
        private void CreateKeyValuePair(StringBuilder sb, KeyValuePair<string, object> kvp, int indent, bool lastItem = false)
        {
            // A null value writes nothing, not even its key.
            if (kvp.Value == null) return;
            // The key is written verbatim, with no quotes or brackets, so it must already be a
            // valid Lua name.
            sb.Append(GenerateHelper.Indent(indent) + kvp.Key + " = ");
            // Strings are IEnumerable<char> rather than IEnumerable<object>, so they fall through
            // to the scalar branch.
            var dictionary = kvp.Value as IDictionary<string, object>;
            if (dictionary != null)
            {
                CreateDictionary(sb, dictionary, indent, false, lastItem);
                return;
            }
            var list = kvp.Value as IEnumerable<object>;
            if (list != null)
            {
                CreateList(sb, list, indent, false, lastItem);
                return;
            }
            // Indent 0 because the value continues the "key = " line.
            CreateValue(sb, kvp.Value, 0, lastItem);
        }

        private void CreateList(StringBuilder sb, IEnumerable<object> list, int indent, bool openBrackerWithIndent = true, bool lastItem = false)
        {
            // The sequence is enumerated by Any, Count and foreach, so it must yield the same
            // items each time.
            if (!list.Any())
            {
                sb.AppendLine(GenerateHelper.Indent(openBrackerWithIndent ? indent : 0) + "{}" + (lastItem ? string.Empty : ","));
                return;
            }
            sb.AppendLine(GenerateHelper.Indent(openBrackerWithIndent ? indent : 0) + "{");
            // Items sit one level deeper than the opening line, and nested tables open on their
            // own line at that level.
            indent++;

            var i = 0;
            var last = list.Count() - 1;
            foreach (var item in list)
            {
                var isLastInSet = i++ == last;
                var dictionary = item as IDictionary<string, object>;
                if (dictionary != null)
                {
                    CreateDictionary(sb, dictionary, indent, true, isLastInSet);
                    continue;
                }
                var innerList = item as IEnumerable<object>;
                if (innerList != null)
                {
                    CreateList(sb, innerList, indent, true, isLastInSet);
                    continue;
                }
                CreateValue(sb, item, indent, isLastInSet);
            }
            indent--;
            sb.AppendLine(GenerateHelper.Indent(indent) + "}" + (lastItem ? string.Empty : ","));
        }

        private void CreateValue(StringBuilder sb, object value, int indent, bool lastItem = false)
        {
            // Null list items are skipped.
            if (value == null) return;
            sb.AppendLine(GenerateHelper.Indent(indent) + GenerateHelper.CreateValue(value) + (lastItem ? string.Empty : ","));
        }

        protected static IEnumerable<string> BelleroPropertyNames(IPropertyObject propObj)
        {

            // Returns an empty list when propObj, its Script or the BelleroPropertyDefinition
            // entry is missing. Otherwise it invokes that entry and reads each result's Name field
            // as a string, lazily, when the caller enumerates.
            var o = propObj?.Script as IScriptTable;
            return o != null && o.ContainsKey("BelleroPropertyDefinition")
                   ? o.Invoke("BelleroPropertyDefinition").ToList().Select(x => x.ToDictionary()["Name"].ToValue<string>())
                   : new List<string>();
        }

        /// <summary>
        /// Reads the BelleroContainerGeneratePropertyNames entry and converts each child's value to
        /// a string. A missing script, a missing key or an entry that is not a table gives an empty
        /// list.
        /// </summary>
        protected static IEnumerable<string> BelleroCotainerGeneratePropertyNames(IPropertyObject propObj)
        {
            var propertyNames = new List<string>();
            var contants = propObj?.Script as IScriptTable;
            if (contants == null || !contants.ContainsKey("BelleroContainerGeneratePropertyNames"))
                return propertyNames;
            var table = contants["BelleroContainerGeneratePropertyNames"]?.ToValue() as IScriptTable;
            if (table != null)
                propertyNames = table.Children.Select(x => x.ToValue().ToString()).ToList();
            return propertyNames;
        }

        /// <summary>
        /// Same lookup as BelleroCotainerGeneratePropertyNames, under the
        /// BelleroBindingsGeneratePropertyNames key.
        /// </summary>
        protected static IEnumerable<string> BelleroBindingsGeneratePropertyNames(IPropertyObject propObj)
        {
            var propertyNames = new List<string>();
            var contants = propObj?.Script as IScriptTable;
            if (contants == null || !contants.ContainsKey("BelleroBindingsGeneratePropertyNames"))
                return propertyNames;
            var table = contants["BelleroBindingsGeneratePropertyNames"]?.ToValue() as IScriptTable;
            if (table != null)
                propertyNames = table.Children.Select(x => x.ToValue().ToString()).ToList();
            return propertyNames;
        }
    }
}
