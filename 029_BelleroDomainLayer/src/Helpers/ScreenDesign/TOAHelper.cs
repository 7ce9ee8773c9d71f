/*
 * Turns screen-design data (expression tokens, parsed script nodes, bound properties and property
 * objects) into the nested dictionaries and strings that generated screen scripts consume, and
 * checks token types and writability before a build. GetTOAPropertiesData stores a scripts
 * generator in a static field and then walks the screen's object tree depth first. For each object
 * with a ClickTrigger property it emits either a Click trigger with one action, or, for operations
 * 10 and 11, a Press/Release pair that refers to Momentary and DelayTrigger scripts registered
 * through that generator. The registering helpers read the static field, so GetTOAPropertiesData
 * must run before them, and concurrent calls share one generator. The remaining helpers resolve
 * dotted and indexed property paths, rewrite variable names, read typed values from dictionaries
 * and script nodes, and compare left and right token types through lookup tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Target;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Models.Variable;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers.ScreenDesign
{
    /// <summary>
    /// Holds no per-call state apart from scriptsGenerator; the lookup tables are filled once by
    /// their initializers and only read afterwards.
    /// </summary>
    public static class TOAHelper
    {
        /// <summary>
        /// Splits a property path on '.', '[' and ']'. "Items[2].Color" gives "Items", "2", "",
        /// "Color", so callers must drop the empty pieces. GeneratePropertyNameList uses the same
        /// pattern inline.
        /// </summary>
        private static readonly Regex PropertyDelimiterExpression = new Regex("\\.|\\[|\\]", RegexOptions.Compiled);

        /// <summary>
        /// The _action type table for Bit Type
        /// </summary>
        private static IDictionary<string, string> bitActionTypeTable = new Dictionary<string, string>()
        {
            { BitClickTriggerOperation.Set.ToString(), "setValue" },
            { BitClickTriggerOperation.Reset.ToString(), "setValue" },
            { BitClickTriggerOperation.Toggle.ToString(), "bitToggle" }
        };

        /// <summary>
        /// The action type table for Content Change
        /// </summary>
        private static IDictionary<string, string> contentChangeActionTypeTable = new Dictionary<string, string>()
        {
            { ContentChangeClickTriggerOperation.Previous.ToString(), "setContentId" },
            { ContentChangeClickTriggerOperation.Next.ToString(), "setContentId" }
        };

        /// <summary>
        /// The get content type table
        /// </summary>
        private static IDictionary<Type, Func<IToken, string>> getContentTypeTable = new Dictionary<Type, Func<IToken, string>>()
        {
            { typeof(ConstantToken), GetContentTypeFromConstant },
            { typeof(VariableVariableToken), GetContentTypeFromVariable },
            { typeof(BinaryOperatorToken), GetContentTypeFromBinaryOperator },
            { typeof(ComparisonOperatorToken), x => "Bool" },
            { typeof(LogicalConditionOperatorToken), x => "Bool" },
            { typeof(NotOperatorToken), GetContentTypeFromBinaryOperator },
            { typeof(MathExpressionToken), GetContentTypeFromBinaryOperator },
            { typeof(NamedConstantToken), x => "Float" },
            { typeof(CastExpressionToken), GetCastTypeFromToken }
        };

        /// <summary>
        /// The _action type table for Screen change
        /// </summary>
        private static IDictionary<string, string> screenChangeActionTypeTable = new Dictionary<string, string>()
        {
            { ScreenChangeClickTriggerOperation.Previous.ToString(), "setScreenId" },
            { ScreenChangeClickTriggerOperation.Next.ToString(), "setScreenId" }
        };

        /// <summary>
        /// The _script generator
        /// </summary>
        private static IScriptsGenerator scriptsGenerator;

        /// <summary>
        /// The _action type table for String Type
        /// <para>In blocklyTOA, the operation of string type is only SET, ADD</para>
        /// </summary>
        private static IDictionary<string, string> stringActionTypeTable = new Dictionary<string, string>()
        {
            { StringClickTriggerOperation.Set.ToString(), "setValue" },
            { StringClickTriggerOperation.Concatenate.ToString(), "addValue" }
        };

        /// <summary>
        /// The _action type table for Word or Long Word Type
        /// </summary>
        private static IDictionary<string, string> wordActionTypeTable = new Dictionary<string, string>()
        {
            { WordClickTriggerOperation.Set.ToString(), "setValue" },
            { WordClickTriggerOperation.AddTo.ToString(), "addValue" },
            { WordClickTriggerOperation.SubTo.ToString(), "subValue" },
            { WordClickTriggerOperation.MulTo.ToString(), "mulValue" },
            { WordClickTriggerOperation.DivTo.ToString(), "divValue" },
            { WordClickTriggerOperation.And.ToString(), "andValue" },
            { WordClickTriggerOperation.Nand.ToString(), "nandValue" },
            { WordClickTriggerOperation.Or.ToString(), "orValue" },
            { WordClickTriggerOperation.Nor.ToString(), "norValue" },
            { WordClickTriggerOperation.Xor.ToString(), "xorValue" }
        };

        /// <summary>
        /// The character literal of property node converted
        /// </summary>
        public static readonly char _DotLiteral = '.';

        /// <summary>
        /// The _default string literal
        /// <para>		To support the multi-data type in the value, json format is applied.</para>
        /// </summary>
        public static readonly string DefaultStringLiteral = $"@\"{string.Empty}\"";
        /// <summary>
        /// 變數名 驗證位置
        /// </summary>
        public static readonly IReadOnlyCollection<string> ValidList = new ReadOnlyCollection<string>(new string[]
        {
            BuildType.Bool,
            $"{BuildType.Bool}Property",
            VariableTypes.BOOL.ToString(),
            BuildType.Bool
        });

        /// <summary>
        /// 數字欄位的驗證列表
        /// </summary>
        public static IList<string> ValidDataTypeList = new List<string>() 
            { BuildType.Int, 
                BuildType.Int+"Property", 
                VariableTypes.WORD.ToString(),
                VariableTypes.DWORD.ToString(),
                VariableTypes.REAL.ToString(),
                VariableTypes.INT.ToString(),
                VariableTypes.LREAL.ToString(),
                VariableTypes.LINT.ToString(),
                VariableTypes.SINT.ToString(),
                VariableTypes.INT.ToString(),
                VariableTypes.DINT.ToString(),
                VariableTypes.LINT.ToString(),
                VariableTypes.USINT.ToString(),
                VariableTypes.UINT.ToString(),
                VariableTypes.UDINT.ToString(),
                VariableTypes.ULINT.ToString(),
                BuildType.Int, 
                BuildType.Long };

        /// <summary>
        /// 數字欄位的間段驗證列表
        /// </summary>
        public static IList<string> ValidTypeList = new List<string>() 
            { BuildType.Int, 
                BuildType.Int+"Property",
                VariableTypes.WORD.ToString(),
                VariableTypes.DWORD.ToString(),
                VariableTypes.REAL.ToString(),
                VariableTypes.INT.ToString(),
                VariableTypes.LREAL.ToString(),
                VariableTypes.LINT.ToString(),
                VariableTypes.SINT.ToString(),
                VariableTypes.INT.ToString(),
                VariableTypes.DINT.ToString(),
                VariableTypes.LINT.ToString(),
                VariableTypes.USINT.ToString(),
                VariableTypes.UINT.ToString(),
                VariableTypes.UDINT.ToString(),
                VariableTypes.ULINT.ToString(),
                BuildType.Int, 
                BuildType.Float,
                BuildType.Long,
                BuildType.Double
            };

        /// <summary>
        /// Adds the child token to parent.
        /// </summary>
        /// <param name="children">The children.</param>
        /// <param name="index">The index.</param>
        /// <param name="parent">The parent.</param>
        public static void AddChildTokenToParent(IList<TreeNodeBase<TokenNode>> children, int index, ref TokenNode parent)
        {
            // An index at or past the end of children is ignored without error. The parent is
            // taken by ref but is only changed through AddChild and is never reassigned.
            if (parent == null || children == null || children.Count <= index)
            {
                return;
            }

            // The parent gets a deep copy made by CloneAllNodes, not the child itself. The source
            // child stays where it is and has InitializeSubscribe called again once the copy
            // exists.
            TokenNode cloned = new TokenNode();
            children[index].ToTokenNode().CloneAllNodes(cloned);
            children[index].ToTokenNode().InitializeSubscribe();
            parent.AddChild(cloned);
        }

        /// <summary>
        /// Adds the token to dictionary.
        /// </summary>
        /// <param name="operatorToken">The operator token.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="needValidationID">if set to <c>true</c> [need validation identifier].</param>
        public static void AddTokenToDictionary(OperatorToken operatorToken, IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The operands are the first and second children of the operator token's own node. The
            // first is written as "Destination" and the second as "Source". A missing child or a
            // child without a token leaves that key out.
            TokenNode left = operatorToken.ParentNode.Children.Count > 0 ? operatorToken.ParentNode.Children[0].ToTokenNode() : null;
            TokenNode right = operatorToken.ParentNode.Children.Count > 1 ? operatorToken.ParentNode.Children[1].ToTokenNode() : null;

            if (left?.Token != null)
            {
                // AbstractToken subclasses give their clone dictionary, which honours
                // needValidationID. Any other IToken, or a clone call that returns null, falls
                // back to GetSaveDictionary. With a standard Dictionary, Add throws if
                // "Destination" is already present, so each call needs a fresh dictionary.
                dictionary.Add("Destination", (left.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? left.Token.GetSaveDictionary());
            }

            if (right?.Token != null)
            {
                dictionary.Add("Source", (right.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? right.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        /// Appends the type of the set hide flag.
        /// </summary>
        /// <param name="scriptStringBuilder">The script string builder.</param>
        /// <param name="selectedCondition">The selected condition.</param>
        /// <param name="selectedSetHideFlagType">Type of the selected set hide flag.</param>
        public static void AppendSetHideFlag(StringBuilder scriptStringBuilder, AlarmConditionTypes selectedCondition, AlarmSetHideFlagType selectedSetHideFlagType)
        {
            if (selectedCondition == AlarmConditionTypes.SetHideFlag)
            {
                // The hide flag argument exists only for the SetHideFlag condition. Manual
                // writes 0 and every other choice writes 1.
                scriptStringBuilder.Append(", ").Append(selectedSetHideFlagType == AlarmSetHideFlagType.Manual ? "0);" : "1);");
            }
            else
            {
                // Both branches end with ");", so the caller must already have written the call's
                // opening and its earlier arguments.
                scriptStringBuilder.Append(");");
            }
        }
        /// <summary>
        /// Attaches the target data.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="data">The data.</param>
        /// <param name="service">The service.</param>
        /// <param name="rootObject">The root object.</param>
        public static void AttachTargetData(IDictionary<string, object> target, ref IDictionary<string, object> data, ITargetService service, IPropertyObject rootObject)
        {
            // A null target leaves data untouched.
            if (target == null)
            {
                return;
            }

            // Fills data with "Object", "Property" and "VariableId" lists describing where a
            // target lives. An expression-based target instead merges the parsed expression data.
            object storedValue = null;
            string objType = GetObjectType(target);
            var name = string.Empty;
            string id = string.Empty;
            bool isHideObjectName = false;

            // The bool result is ignored. A missing or unparsable HideObjectName leaves
            // isHideObjectName false.
            GetBoolPropertiesFromDictionary("HideObjectName", target, out isHideObjectName);

            // 如果存在運算式資料，請將目前的SelectedObjectName欄位資料替換為運算式資料內的數據。
            ConvertExpressionData(ref target, service, rootObject);

            // ConvertExpressionData stores ExpressionData only when the parse produced no object
            // name. In that case the parsed entries replace the usual Object/Property/VariableId
            // output and the method returns early.
            if (target.ContainsKey(TOAProperty.Expression.Keys.ExpressionData))
            {
                // Union joins key/value pairs and ToDictionary rebuilds the map, so data is
                // reassigned to a new Dictionary; this is why it is passed by ref. A null
                // ExpressionData merges nothing. A key present in both with different values makes
                // ToDictionary throw.
                data = data.Union(target[TOAProperty.Expression.Keys.ExpressionData] as IDictionary<string, object> ?? new Dictionary<string, object>())?.ToDictionary(x => x.Key, v => v.Value);

                return;
            }

            // SelectedObjectName is read after ConvertExpressionData, which may have replaced it
            // with the object name taken from the parsed expression.
            if (!isHideObjectName && target.TryGetValue("SelectedObjectName", out storedValue) && storedValue != null)
            {
                name = storedValue.ToString();
            }

            // The property path falls back to "Value" when the key is missing, null or empty.
            var property = "Value";
            if (target.TryGetValue("Property", out storedValue) && storedValue != null)
            {
                property = string.IsNullOrEmpty(storedValue.ToString()) ? "Value" : storedValue.ToString();
            }

            if (target.TryGetValue("Id", out storedValue) && storedValue != null)
            {
                // An empty Id becomes "0". A missing Id leaves id as an empty string, and it is
                // still written into VariableId.
                id = string.IsNullOrEmpty(storedValue.ToString()) ? "0" : storedValue.ToString();
            }

            bool isCurrentScreen;
            // For the current screen the object is always ["Parent"] and no VariableId is written.
            // For example, Property "Parent.ScreenID" splits to ["Parent","ScreenID"], and
            // GetScreenProperty turns that into ["ScreenId"].
            target.TryGetValue("TargetIsCurrentScreen", out isCurrentScreen);
            if (isCurrentScreen)
            {
                data.Add("Object", new List<string>() { "Parent" });
                var propList = GetScreenProperty(property.Split(_DotLiteral), isCurrentScreen);
                data.Add("Property", propList);
                return;
            }

            // With HideObjectName the object list holds only the mapped type, such as
            // ["Container"]. Otherwise the selected name follows it, such as ["Variables",
            // "Motor1"].
            if (isHideObjectName)
            {
                 data.Add("Object", new List<string>() { objType });
            }
            else
            {
                data.Add("Object", new List<string>() { objType, name });
            }

            // Numeric segments become 1-based, so "Items[0].Color" is written as ["Items", 1,
            // "Color"].
            data.Add("Property", GeneratePropertyNameList(property));
            data.Add("VariableId", new List<string>() { "Id", id });
        }

        /// <summary>
        /// Checks the and register values.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="values">The values.</param>
        /// <returns>System.String.</returns>
        public static string CheckAndRegisterValues(object source, ref List<object> values)
        {
            // Dictionary sources are collected in values and replaced by a 1-based placeholder.
            // Count is read after Add, so the first dictionary gives "Values[1]" and the second
            // gives "Values[2]", matching its position in the Values list that GetExpressionData
            // returns.
            if (source is IDictionary<string, object>)
            {
                values.Add(source);
                return string.Format(CultureInfo.InvariantCulture, "Values[{0}]", values.Count);
            }

            if (source is bool)
            {
                // bool.ToString gives "True" or "False", so it is lower-cased to "true" or
                // "false".
                return source.ToString().ToLowerInvariant();
            }

            if (source is string)
            {
                // Strings are wrapped in single quotes as they are.
                return "'" + source.ToString() + "'";
            }

            // Numbers and other values use their plain ToString without a culture argument. Null
            // gives an empty string.
            return source?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Checks the type of the expression node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns><c>true</c> or <c>false</c></returns>
        public static bool CheckExpressionNodeType(ScriptNode node)
        {
            // Only binary operator expressions count. IsIndirectVariable uses this to spot
            // computed indexes such as a[i+1].
            if (node is BinaryOperatorExpression)
            {
                return true;
            }
                    
            return false;
        }

        /// <summary>
        /// Checks the type of the variable node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns><c>true</c> or <c>false</c></returns>
        public static bool CheckVariableNodeType(ScriptNode node)
        {
            // These four node kinds are the ones treated as a variable reference.
            // IsIndirectVariable looks for them inside brackets.
            if (node is IdentifierNameNode)
            {
                return true;
            }

            if (node is ElementAccessExpressionNode)
            {
                return true;
            }

            if (node is SimpleMemberAccessExpressionNode)
            {
                return true;
            }

            if (node is VariableSimpleMemberAccessExpressionNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts to parser string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.String.</returns>
        public static string ConvertToParserString(string source)
        {
            // Null or empty input gives DefaultStringLiteral, an empty verbatim literal.
            if (string.IsNullOrEmpty(source))
            {
                return DefaultStringLiteral;
            }

            // Wraps the text as a verbatim literal and doubles embedded quotes. He said "hi"
            // becomes @"He said ""hi""". ReturnFromParserString reverses this.
            return $"@\"{source.Replace("\"", "\"\"")}\"";
        }

        /// <summary>
        /// Creates the default dictionary.
        /// </summary>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        public static IDictionary<string, object> CreateDefaultDictionary()
        {
            // Returns a fresh dictionary on each call, so callers may change it freely.
            return new Dictionary<string, object>()
            {
                { "Type", "Dynamic" },
                { "Property", string.Empty }
            };
        }

        /// <summary>
        /// Gets the alarm group binding source dictionary.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="property"></param>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        public static IDictionary<string, object> GetAlarmGroupBindingSourceDictionary(IAlarmGroup group, string property)
        {
            // A null group leaves out Name and Expression. Source, Property and
            // AlarmBindObjectType are always added, so the shape of the result stays the same.
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (group != null)
            {
                result.Add("Name", group.Name);
                result.Add("Expression", group.GroupId);
            }

            result.Add("Source", new Dictionary<string, object>());

            Dictionary<string, object> propertyDataSource = new Dictionary<string, object>();
            // Property is a nested dictionary with a single Name entry derived from the property
            // text.
            propertyDataSource.Add("Name", property.RemoveHeadToFindFirstChar('.'));
            result.Add("Property", propertyDataSource);
            result.Add("AlarmBindObjectType", AlarmBindObjectType.AlarmGroup.ToString());

            return result;
        }

        /// <summary>
        /// Gets the blockly target object type.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>System.String.</returns>
        public static string GetBlocklyTargetObjectType(this IDictionary<string, object> settings)
        {
            // Returns empty for null settings, a missing "BlocklyType" key, or a null value.
            if (settings == null)
            {
                return string.Empty;
            }

            if (settings.ContainsKey("BlocklyType"))
            {
                return settings["BlocklyType"]?.ToString() ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the boolean properties from dictionary.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <param name="boolValue">if set to <c>true</c> [bool value].</param>
        /// <returns><c>true</c> if the value was found and parsed, <c>false</c> otherwise.</returns>
        public static bool GetBoolPropertiesFromDictionary(string key, IDictionary<string, object> data, out bool boolValue)
        {
            // The output is false whenever the method returns false. The stored value is converted
            // through ToString, so a boxed bool, or a string such as "True" or "false", parses.
            // Other text does not.
            boolValue = false;
            object storedValue = null;
            if (data.TryGetValue(key, out storedValue))
            {
                bool parsed;
                if (bool.TryParse(storedValue?.ToString(), out parsed))
                {
                    boolValue = parsed;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the boolean properties from node.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <param name="elementNumber">The element number.</param>
        /// <returns>The parsed value, <c>false</c> if it cannot be parsed.</returns>
        public static bool GetBoolPropertiesFromNode(ScriptNode arguments, int elementNumber)
        {
            bool boolValue;
            // Children that are not ScriptNode are skipped before indexing. ElementAt throws when
            // elementNumber is out of range. Only a null Children or null text falls back to
            // "false".
            string argumentText = arguments.Children?.OfType<ScriptNode>()?.ElementAt(elementNumber)?.ToString();
            if (null == argumentText)
            {
                argumentText = "false";
            }

            // The TryParse result is ignored because a failed parse sets boolValue to false, which
            // is the intended default.
            bool.TryParse(argumentText, out boolValue);
            return boolValue;
        }

        /// <summary>
        /// Gets the color property.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>IBrushValue.</returns>
        public static IBrushValue GetColorProperty(ScreenObjectVariableToken token)
        {
            // Picks the object in token.Objects whose Name equals SelectedObjectName. A null
            // token, no match, or a resolved property whose value is not an IBrushValue each give
            // null.
            var source = token?.Objects?.FirstOrDefault(x => x.Name == token.SelectedObjectName);
            if (source == null)
            {
                return null;
            }

            return GetTargetPropertyValue(source, token.Property) as IBrushValue;
        }

        /// <summary>
        /// Gets the data logging binding source dictionary.
        /// </summary>
        /// <param name="targetString"></param>
        /// <param name="group">The group.</param>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        public static IDictionary<string, object> GetDataLoggingBindingSourceDictionary(string targetString, ILoggingGroup group)
        {
            // Builds an IdentifierName source of object type "DataLogging". Expression carries the
            // group Id, or -1 when there is no group. Name is targetString with null turned into
            // "", and Property is always "Value".
            Dictionary<string, object> result = new Dictionary<string, object>();
            const string sourceName = "DataLogging";

            result.Add("Type", "IdentifierName");
            result.Add("ObjectType", sourceName);
            result.Add("Source", new Dictionary<string, object>());

            var id = -1;
            targetString = targetString ?? "";
            result.Add("Name", targetString);

            if (group != null)
            {
                id = group.Id;
            }

            result.Add("Expression", id);
            result.Add("Property", "Value");

            return result;
        }

        /// <summary>
        /// Gets the default name indirect.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>System.String.</returns>
        public static string GetDefaultNameIndirect(ScriptNode node)
        {
            if (null == node)
            {
                return string.Empty;
            }

            // IsDefault is switched on for every element-access node in the subtree while the name
            // is built, then switched off at the end. After the call all of them are false,
            // whatever they were before.
            foreach (var x in node.DescendantsAndSelf(x => x.Children.OfType<ScriptNode>()).OfType<ElementAccessExpressionNode>())
            {
                x.IsDefault = true;
            }

            var name = GetNameWithoutNamespace(node);

            // Looks the name up through the node's ExternalResource as a target service and keeps
            // the variable's FullName, or null when nothing matched.
            var variable = GetVariable(node.ExternalResource, name);
            name = variable?.FullName;

            // Fallback for member access such as "@Variable.Motor.Value" when the whole text
            // matched no variable. The first child loses its namespace segment ("Motor") and is
            // looked up on its own, then "." and the second child's text are appended, giving e.g.
            // "Motor.Value". If that lookup also fails, the result starts with "." because a null
            // FullName joins as empty.
            if ((variable == null) && (node is SimpleMemberAccessExpressionNode) && (node.Children.Count > 1))
            {
                name = GetNameWithoutNamespace(node.Children[0]?.ToString());
                name = GetVariable(node.ExternalResource, name)?.FullName + "." + node.Children[1]?.ToString();
            }

            foreach (var x in node.DescendantsAndSelf(x => x.Children.OfType<ScriptNode>()).OfType<ElementAccessExpressionNode>())
            {
                x.IsDefault = false;
            }

            // May be null when the first lookup fails and the node is not a member access with two
            // children.
            return name;
        }

        /// <summary>
        /// Gets the default name regex.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.String.</returns>
        public static string GetDefaultNameRegex(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            // Removes spaces and escapes square brackets. "Arr [ 1 ]" becomes "^Arr\[1\]$". Other
            // regex characters such as '.' are left as they are.
            return @"^" + name.Replace(" ", string.Empty).Replace("[", "\\[").Replace("]", "\\]") + "$";
        }

        /// <summary>
        /// Gets the expression data.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="getFormula">The get formula.</param>
        /// <param name="onlyRight">if set to <c>true</c> [only right].</param>
        /// <param name="noArgs">if set to <c>true</c> [no arguments].</param>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        public static IDictionary<string, object> GetExpressionData(this IDictionary<string, object> left, IDictionary<string, object> right, Func<string, string, string> getFormula, bool onlyRight = false, bool noArgs = false)
        {
            // Builds a Formula source: getFormula receives the left and right operand texts, and
            // any dictionary operands are listed under "Values" in placeholder order.
            var formulaSourceData = new Dictionary<string, object>
            {
                ["Type"] = "Formula"
            };

            string leftExpression = string.Empty, rightExpression = string.Empty;
            var values = new List<object>();

            // With noArgs, getFormula gets two empty strings and Values stays empty.
            if (!noArgs)
            {
                // Right
                var isMinusExpression = IsUnaryMinusExpressionNode(right);

                // The right operand is registered before the left. If both are dictionaries, the
                // right one is Values[1] and the left one is Values[2]. If the left is a variable
                // dictionary and the right is constant 5, the call is getFormula("Values[1]",
                // "5").
                rightExpression = CheckAndRegisterValues(GetTargetData(right), ref values);

                if (isMinusExpression)
                {
                    // IsUnaryMinusExpressionNode removes the IsUnaryMinus flag from the caller's
                    // dictionary. Calling this again with the same dictionaries therefore drops
                    // the minus sign. A negated constant 3 becomes "-3", and a negated first
                    // placeholder becomes "-Values[1]".
                    rightExpression = "-" + rightExpression;
                }

                // Left
                leftExpression = string.Empty;
                // With onlyRight the left operand is never read, so it adds no placeholder and its
                // IsUnaryMinus flag stays in place.
                if (!onlyRight)
                {
                    var isLeftMinusExpression = IsUnaryMinusExpressionNode(left);

                    leftExpression = CheckAndRegisterValues(GetTargetData(left), ref values);

                    if (isLeftMinusExpression)
                    {
                        leftExpression = "-" + leftExpression;
                    }
                }
            }

            formulaSourceData["Formula"] = getFormula(leftExpression, rightExpression);
            formulaSourceData["Values"] = values;

            return formulaSourceData;
        }

        /// <summary>
        /// Gets the int properties from dictionary.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <param name="intValue">The int value.</param>
        /// <returns><c>true</c> if the value was found and parsed, <c>false</c> otherwise.</returns>
        public static bool GetIntPropertiesFromDictionary(string key, IDictionary<string, object> data, out int intValue)
        {
            // Works like GetBoolPropertiesFromDictionary but for int. "12" gives 12 and true.
            // "12.5" or a missing key gives 0 and false.
            intValue = 0;
            object storedValue = null;
            if (data.TryGetValue(key, out storedValue))
            {
                int parsed;
                if (int.TryParse(storedValue?.ToString(), out parsed))
                {
                    intValue = parsed;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the int properties from node.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <param name="elementNumber">The element number.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIntPropertiesFromNode(ScriptNode arguments, int elementNumber)
        {
            int intValue;
            // A null element text falls back to "0", and unparsable text yields 0 because a failed
            // TryParse sets intValue to 0. ElementAt throws when elementNumber is out of range.
            string argumentText = arguments.Children?.OfType<ScriptNode>()?.ElementAt(elementNumber)?.ToString();
            if (null == argumentText)
            {
                argumentText = "0";
            }

            int.TryParse(argumentText, out intValue);
            return intValue;
        }

        /// <summary>
        /// Gets the name without namespace.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>System.String.</returns>
        public static string GetNameWithoutNamespace(ScriptNode node)
        {
            // A null node gives an empty string. Otherwise the node's text goes through the string
            // overload.
            return (null == node ? string.Empty : GetNameWithoutNamespace(node.ToString()));
        }

        /// <summary>
        /// Gets the name without namespace.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.String.</returns>
        public static string GetNameWithoutNamespace(string name)
        {
            // Names starting with "@" lose their first dot-separated segment.
            // "@Variable.Folder.Motor" becomes "Folder.Motor". "@Target" with no dot becomes
            // empty, because its only segment is removed. Other names are returned as they are,
            // and null becomes "".
            if (name?.StartsWith("@", StringComparison.OrdinalIgnoreCase) == true)
            {
                var segments = name.Split('.').ToList();
                segments.RemoveAt(0);
                name = string.Join(".", segments.ToArray());
            }

            return name ?? string.Empty;
        }

        /// <summary>
        /// Gets the numeric object from float string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.Double.</returns>
        public static double GetNumericObjectFromFloatString(this string source)
        {
            // Extension form that ignores whether parsing worked. Unparsable text gives 0.
            bool success;
            return GetNumericObjectFromFloatString(source, out success);
        }

        /// <summary>
        /// Gets the numeric object from float string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <returns>System.Double.</returns>
        public static double GetNumericObjectFromFloatString(string source, out bool success)
        {
            // Null input becomes the text "Null", which never parses, so success is false and the
            // result is 0.
            var sourceString = source?.ToString() ?? "Null";
            double result;
            // en-US with NumberStyles.Float accepts '.' as the decimal point, a leading sign, an
            // exponent and surrounding whitespace, but not thousands separators. "1.5e3" gives
            // 1500; "1,500" fails.
            success = double.TryParse(sourceString, NumberStyles.Float, new CultureInfo("en-US"), out result);
            return result;
        }

        /// <summary>
        /// Rewrites a property path that starts with "Parent" when the target is the current
        /// screen. Any other path is returned unchanged.
        /// </summary>
        public static IList<object> GetScreenProperty(IList<object> properties, bool isScreen)
        {
            if (isScreen && properties != null && properties.Count > 0)
            {
                // Only the first segment is compared, ordinally and case-sensitively, against
                // "Parent".
                if (properties[0]?.ToString() == "Parent")
                {
                    var propList = new List<object>();
                    // Two segments: "ScreenID" becomes ["ScreenId"], and anything else becomes
                    // ["Parameter"]. ["Parent","Title"] therefore gives ["Parameter"].
                    if (properties.Count == 2)
                    {
                        switch (properties[1]?.ToString())
                        {
                            case "ScreenID":
                                propList.Add("ScreenId");
                                break;
                            default:
                                propList.Add("Parameter");
                                break;
                        }
                    }
                    else if (properties.Count == 3)
                    {
                        // Three segments drop the leading "Parent": ["Parent","Parameter","2"]
                        // gives ["Parameter","2"].
                        propList.Add(properties[1]?.ToString());
                        propList.Add(properties[2]?.ToString());
                    }
                    // A lone "Parent", or four or more segments, gives an empty list.
                    return propList;
                }
            }

            // The same list instance is returned, not a copy.
            return properties;
        }

        /// <summary>
        /// Tries the get string properties from dictionary.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <param name="stringValue">The string value.</param>
        /// <returns><c>true</c> if a string value was found, <c>false</c> otherwise.</returns>
        public static bool GetStringPropertiesFromDictionary(string key, IDictionary<string, object> data, out string stringValue)
        {
            stringValue = string.Empty;
            object storedValue = null;
            if (data.TryGetValue(key, out storedValue))
            {
                // Only values that are already strings count. A stored int 5 returns false with an
                // empty output, unlike the int and bool readers, which go through ToString.
                string storedString = storedValue as string;
                if (storedString != null)
                {
                    stringValue = storedString;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the string properties from node.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <param name="elementNumber">The element number.</param>
        /// <returns>System.String.</returns>
        public static string GetStringPropertiesFromNode(ScriptNode arguments, int elementNumber)
        {
            // Gives an empty string when Children is null or the element's text is null. ElementAt
            // still throws when elementNumber is out of range.
            return arguments.Children?.OfType<ScriptNode>()?.ElementAt(elementNumber)?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Gets the target data.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.Object.</returns>
        public static object GetTargetData(this IDictionary<string, object> source)
        {
            // Reduces an operand dictionary to one of three shapes: a raw constant, an existing
            // Object/Property map, or a newly built Object/Property map.
            if (source == null)
            {
                return null;
            }

            object targetData;
            if (source.ContainsKey("ConstantValue"))
            {
                // The constant is returned as is and may be null. CheckAndRegisterValues then
                // writes it inline rather than as a placeholder.
                targetData = source.GetValue<object>("ConstantValue", null);
            }
            else if (source.ContainsKey("Object"))
            {
                // A dictionary that already holds "Object" is returned as the same instance.
                return source;
            }
            else
            {
                // The path is TargetProperty followed by the ElementAccess entries. TargetProperty
                // ["Items"] with ElementAccess [2] gives ["Items", 2].
                List<object> propertyPath = source.GetValue<IEnumerable<object>>("TargetProperty", new List<object>()).ToList();
                var elementAccess = source.GetValue<IEnumerable<object>>("ElementAccess", new List<object>());
                propertyPath?.AddRange(elementAccess);
                
                // An empty path, or a single null or empty entry, becomes ["Value"], so the result
                // always names at least one property.
                if (propertyPath.Count == 0)
                {
                    propertyPath.Add("Value");
                }
                else if (propertyPath.Count == 1)
                {
                    if(string.IsNullOrEmpty(propertyPath[0]?.ToString()))
                    {
                        propertyPath[0] = "Value";
                    }
                }
                
                var objectName = source.GetValue<object>("ObjectName", null)?.ToString() ?? string.Empty;
                // Without ObjectName the object list holds only ObjectType. When that type is
                // "Parent", the path goes through GetScreenProperty. ObjectType "Parent" with
                // TargetProperty ["Parent","ScreenID"] gives Property ["ScreenId"].
                if (string.IsNullOrEmpty(objectName))
                {
                    string objType = source.GetString("ObjectType", "");
                    targetData = 
                        new Dictionary<string, object>()
                        {
                            {"Object", new List<object>() { objType }},
                            {"Property", GetScreenProperty(propertyPath, objType == "Parent")}
                        };
                }
                else
                {
                    // With a name, Object is [ObjectType, ObjectName] and the path is kept
                    // unchanged.
                    targetData = 
                        new Dictionary<string, object>()
                        {
                            {"Object", new List<object>() { source.GetString("ObjectType", "") , objectName }},
                            {"Property", propertyPath}
                        };
                }
            }

            return targetData;
        }

        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="name"></param>
        /// <param name="node">The node.</param>
        /// <param name="isIndirect">if set to <c>true</c> [is indirect].</param>
        /// <returns>System.String.</returns>
        public static string GetTargetName(IVariableService service, string name, ScriptNode node, bool isIndirect)
        {
            // Only indirect targets are reworked. A direct target returns name unchanged.
            if (isIndirect)
            {
                // varName is the default-index form of the node after RemoveIfStartsWith is
                // applied with name and then with a dot.
                var varName = GetDefaultNameIndirect(node).RemoveIfStartsWith(name, StringComparison.Ordinal).RemoveIfStartsWith(".", StringComparison.OrdinalIgnoreCase);
                // && binds tighter than ||. The test reads as "member access whose varName is a
                // VariableProperties member" or "varName is empty".
                if ((node is SimpleMemberAccessExpressionNode) && Enum.GetNames(typeof(VariableProperties)).Contains(varName) || string.IsNullOrEmpty(varName))
                {
                    // Trims varName and a dot from the end of the node text, drops the leading
                    // namespace segment, and then removes every "@Variable." occurrence.
                    return RemoveVariablePrefix(GetNameWithoutNamespace(node.ToString().RemoveIfEndsWith(varName, StringComparison.Ordinal).RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase)));
                }
                
                // Any other indirect shape gives an empty string.
                return string.Empty;
            }

            return name;
        }

        /// <summary>
        /// Gets the name of the target in undefined node.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="name"></param>
        /// <param name="node">The node.</param>
        /// <returns>System.String.</returns>
        public static string GetTargetNameInUndefinedNode(IVariableService service, string name, ScriptNode node)
        {
            // A member access whose second child is a VariableProperties name, or is empty,
            // resolves to its first child's text; the node needs at least two children here. Any
            // other node resolves to its whole text.
            if (node is SimpleMemberAccessExpressionNode)
            {
                if (Enum.GetNames(typeof(VariableProperties)).Contains(node.Children[1].ToString()) || string.IsNullOrEmpty(node.Children[1].ToString()))
                {
                    return node.Children.FirstOrDefault()?.ToString();
                }
            }

            return node.ToString();
        }

        /// <summary>
        /// Gets the target property value.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="property">The property.</param>
        /// <returns>IPropertyValue.</returns>
        public static IPropertyValue GetTargetPropertyValue(IPropertyObject source, string property)
        {
            // Null when the path does not resolve.
            return GetProperty(source, property)?.Value;
        }

        /// <summary>
        /// Gets the toa properties data.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="service">The service.</param>
        /// <param name="scripts">The scripts.</param>
        /// <returns>
        /// IList&lt;IDictionary&lt;System.String, System.Object&gt;&gt;.
        /// </returns>
        public static IList<IDictionary<string, object>> GetTOAPropertiesData(IScreenModel screen, ITargetService service, IScriptsGenerator scripts)
        {
            // The generator is stored before the walk. GetGestureTriggerData and
            // GetObjectListForOperation read it during the walk. A null generator makes them
            // register nothing and put null where the script id would go.
            scriptsGenerator = scripts;
            // The screen is passed both as the screen context and as the root of the recursive
            // walk.
            return GetTOAData(screen, screen, service);
        }

        /// <summary>
        /// Gets the variable identifier from node.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="node">The node.</param>
        /// <param name="isIndirect">if set to <c>true</c> [is indirect].</param>
        /// <returns>System.Int32.</returns>
        public static int GetVariableIdFromNode(IVariableService service, ScriptNode node, bool isIndirect)
        {
            // Returns -1 for a null service or node, for no match, and for a variable whose name
            // is not valid.
            if (service == null || node == null)
            {
                return -1;
            }

            string variableName = string.Empty;

            if (isIndirect)
            {
                // Indirect nodes use the default-index name. Direct nodes lose their namespace
                // segment and all spaces.
                variableName = GetDefaultNameIndirect(node);
            }
            else
            {
                variableName = GetNameWithoutNamespace(node);
                variableName = variableName.Replace(" ", string.Empty);
            }

            IVariable variable = service.FindByName(variableName);

            // Retries with the first child, so a member access such as "Motor.Value" that matches
            // nothing as a whole can resolve through "Motor".
            if (variable == null && node.Children.Count > 0)
            {
                if (isIndirect)
                {
                    // A first child that is not a ScriptNode becomes null, and
                    // GetDefaultNameIndirect then returns an empty name for the retry.
                    variableName = GetDefaultNameIndirect(node.Children[0] as ScriptNode);
                }
                else
                {
                    variableName = GetNameWithoutNamespace(node.Children[0].ToString().Replace(" ", string.Empty));
                }

                variable = service.FindByName(variableName);
            }

            if (variable != null)
            {
                // A variable that is found but has an invalid name still counts as missing.
                if (!variable.IsValidName)
                {
                    return -1;
                }
            }

            if (variable == null)
            {
                  return -1;
            }

            return variable.Id;
        }

        /// <summary>
        /// Determines whether the specified node is indirect variable.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <c>true</c> if the specified node is indirect variable; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsIndirectVariable(ScriptNode node)
        {
            if (null == node)
            {
                return false;
            }

            // True when any bracketed argument list in the subtree contains, at any depth, a
            // variable-reference node or a binary operator. "Arr[i]" and "Arr[i+1]" count. An
            // index made only of other node kinds does not.
            return node.DescendantsAndSelf(x => x.Children.OfType<ScriptNode>()).Where(x => x is BracketedArgumentListNode)?.SelectMany(x => x.DescendantsAndSelf(y => y.Children.OfType<ScriptNode>())).Any(x => CheckVariableNodeType(x) || CheckExpressionNodeType(x)) ?? false;
        }

        /// <summary>
        /// Determines whether the specified property object is screen object.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns><c>true</c> if the specified property object is screen object; otherwise, <c>false</c>.</returns>
        public static bool IsScreenObject(IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return false;
            }

            // An ordinal, case-sensitive match of BaseType against "Screen".
            if (string.CompareOrdinal("Screen", propertyObject.BaseType) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is unary minus expression node] [the specified source dictionary].
        /// </summary>
        /// <param name="sourceDictionary">The source dictionary.</param>
        /// <returns><c>true</c> if [is unary minus expression node] [the specified source dictionary]; otherwise, <c>false</c>.</returns>
        public static bool IsUnaryMinusExpressionNode(IDictionary<string, object> sourceDictionary)
        {
            bool result = false;
            bool isUnaryMinus;

            // The flag is consumed. After a successful parse it is removed, so a second call on
            // the same dictionary returns false. A value that does not parse stays in place and
            // gives false.
            if ((sourceDictionary != null) && sourceDictionary.ContainsKey("IsUnaryMinus") && bool.TryParse(sourceDictionary["IsUnaryMinus"].ToString(), out isUnaryMinus))
            {
                result = isUnaryMinus;
                sourceDictionary.Remove("IsUnaryMinus");
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is valid my property path] [the specified my self object].
        /// </summary>
        /// <param name="myselfObject">My self object.</param>
        /// <param name="propertyPath">The property path.</param>
        /// <returns><c>true</c> if [is valid my property path] [the specified my self object]; otherwise, <c>false</c>.</returns>
        public static bool IsValidMyPropertyPath(IPropertyObject myselfObject, string propertyPath)
        {
            if (myselfObject == null || string.IsNullOrEmpty(propertyPath))
            {
                return false;
            }

            // The first segment names a property on myselfObject itself. The remaining segments
            // walk through child properties.
            var propPath = propertyPath.Split(".".ToCharArray());
            if (!propPath.Any())
            {
                return false;
            }

            var propName = propPath[0];
            // An index suffix is cut off and never checked: "Items[2]" only needs a property named
            // "Items".
            var pos = propName.IndexOf("[", StringComparison.Ordinal);
            if (pos >= 0)
            {
                propName = propName.Substring(0, pos);
            }

            var property = myselfObject.Properties?.FirstOrDefault(x => x.Name == propName);
            if (property == null)
            {
                return false;
            }

            // "Font.Size" finds Font on the object, then hands ["Size"] to the recursive walk over
            // Font's children.
            if (propPath.Length > 1)
            {
                Queue<string> propQue = new Queue<string>();
                foreach (var prop in propPath.Skip(1))
                {
                    propQue.Enqueue(prop);
                }

                return IsValidPropertyPathCore(property, propQue);
            }

            // A single segment is valid as soon as that property exists.
            return true;
        }

        /// <summary>
        /// Determines whether [is valid property path] [the specified root object].
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="propertyPath">The property path.</param>
        /// <returns><c>true</c> if [is valid property path] [the specified root object]; otherwise, <c>false</c>.</returns>
        public static bool IsValidPropertyPath(IPropertyObject rootObject, string propertyPath)
        {
            if (rootObject == null || string.IsNullOrEmpty(propertyPath))
            {
                return false;
            }

            var ps = propertyPath.Split(".".ToCharArray());
            if (!ps.Any())
            {
                return false;
            }

            // The first segment is an object name, matched by the first object of that name
            // anywhere in rootObject's tree. "Button1.Font.Size" looks up Button1, then checks
            // "Font.Size" on it.
            var namedObject = rootObject.DescendantsAndSelf().FirstOrDefault(x => x.Name == ps[0]);

            if (namedObject == null)
            {
                return false;
            }

            return IsValidMyPropertyPath(namedObject, propertyPath.RemoveIfStartsWith(ps[0] + ".", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="index">The index.</param>
        public static void RemoveChild(TokenNode parent, int index)
        {
            // Every child from index to the end is removed. The list is copied with ToList first,
            // so the loop does not run over a collection that removal changes.
            var childList = parent.Children.Skip(index).Select(x => x.ToTokenNode()).ToList() ?? new List<TokenNode>();
            foreach (var node in childList)
            {
                // Each child's token is disposed before its node is detached.
                RemoveChildToken(node);
            }
        }

        /// <summary>
        /// Removes the child token.
        /// </summary>
        /// <param name="node">The node.</param>
        public static void RemoveChildToken(TokenNode node)
        {
            (node.Token as IDisposable)?.Dispose();
            // The token is disposed first, when it implements IDisposable, and then RemoveOwn
            // takes the node out of its parent.
            node.RemoveOwn();
        }

        /// <summary>
        /// Returns from parser string.
        /// <para>		If the string containing double quotes, we should manage the content string like '@"Test""Text"""'.</para>
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.String.</returns>
        public static string ReturnFromParserString(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            // @"Test""Text" becomes Test"Text. Text without the @"…" wrapping is returned as it
            // is.
            if (source.StartsWith("@\"", StringComparison.Ordinal) && source.EndsWith("\"", StringComparison.Ordinal))
            {
                return source.RemoveIfStartsWith("@\"", StringComparison.OrdinalIgnoreCase).RemoveIfEndsWith("\"", StringComparison.OrdinalIgnoreCase).Replace("\"\"", "\"");
            }

            return source;
        }

        /// <summary>
        /// Validates whether the content types of the two tokens match.
        /// </summary>
        /// <param name="left">The left token.</param>
        /// <param name="right">The right token.</param>
        /// <param name="errors">The errors.</param>
        /// <returns><c>true</c> if the types match; otherwise, <c>false</c>.</returns>
        public static bool TypeMatchValidation(IToken left, IToken right, ref IList<ErrorIdentifier> errors)
        {
            // Two types that are equal, including two empty types, are accepted at once. The
            // checks below run only on a mismatch.
            string leftType = GetBlockContentType(left);
            string rightType = GetBlockContentType(right);
            if (leftType == rightType)
            {
                return true;
            }

            // For a variable-like right token whose property is not Value, InitialValue, Min or
            // Max, the declared type of that property replaces the content type. This only affects
            // the checks below.
            var rightVariable = right as IVariableToken;
            if (rightVariable != null)
            {
                if (rightVariable.Property != "Value" && rightVariable.Property != "InitialValue" && rightVariable.Property != "Min" && rightVariable.Property != "Max")
                {
                    var property = GetProperty(right);
                    if (property != null)
                    {
                        rightType = property.Type;
                    }
                }
            }

            // Types in OnlySamePropertyTypeAllowed never mix with anything else and fail with an
            // error.
            if (TypeMatchingTable.OnlySamePropertyTypeAllowed.Contains(leftType) || TypeMatchingTable.OnlySamePropertyTypeAllowed.Contains(rightType))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TYPEMISMATCH", new object[] { leftType, rightType }));
                return false;
            }

            // String types match any other string type, while string against non-string fails with
            // an error.
            bool isLeftString = TypeMatchingTable.StringType.Contains(leftType);
            bool isRightString = TypeMatchingTable.StringType.Contains(rightType);
            if (isLeftString && isRightString)
            {
                return true;
            }

            if (isLeftString || isRightString)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TYPEMISMATCH", new object[] { leftType, rightType }));
                return false;
            }

            bool isAccepted = false;
            // Two variable tokens use AcceptMatchingTable. A constant on the right is checked with
            // IsFloatMatched when its type counts as float, and with the generic table otherwise.
            // Every other pairing uses the generic table.
            if (IsVariableTokenBinding(left, right))
            {
                isAccepted = AcceptMatchingTable(leftType, rightType, TypeMatchingTable.AcceptMatchingTable);
            }
            else if (IsConstantToken(right))
            {
                isAccepted = TypeMatchingTable.IsFloatType(rightType) ? TypeMatchingTable.IsFloatMatched(leftType) : AcceptMatchingTable(leftType, rightType, TypeMatchingTable.GenericMatchingTable);
            }
            else
            {
                isAccepted = AcceptMatchingTable(leftType, rightType, TypeMatchingTable.GenericMatchingTable);
            }

            if (isAccepted)
            {
                return true;
            }

            // A rejected numeric pairing adds a warning, not an error, but still returns false.
            // Callers tell the two outcomes apart by the level of the added entry.
            errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_TYPEMISMATCH", new object[] { leftType, rightType }));
            return false;
        }

        /// <summary>
        /// Validates the float string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns><c>true</c> if the string is a valid number; otherwise, <c>false</c>.</returns>
        public static bool ValidateFloatString(string source)
        {
            bool result;
            // Uses the same en-US float rules as GetNumericObjectFromFloatString and keeps only
            // the success flag.
            GetNumericObjectFromFloatString(source, out result);
            return result;
        }

        /// <summary>
        /// Validates the property of Read-Write.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="errors">The errors.</param>
        /// <returns><c>true</c> if the target can be written; otherwise, <c>false</c>.</returns>
        public static bool ValidateReadWriteProperty(IToken token, ref IList<ErrorIdentifier> errors)
        {
            if (token == null)
            {
                // A null token is reported as a read-only target.
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TARGET_READONLY", Array.Empty<object>()));
                return false;
            }

            var property = GetProperty(token);

            // A property that cannot be resolved passes. Only a resolved property that is not
            // WriteOnly fails.
            if (property != null && property.Bindable != Bindable.WriteOnly)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TARGET_READONLY", Array.Empty<object>()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts the matching table.
        /// </summary>
        /// <param name="leftType">Type of the left.</param>
        /// <param name="rightType">Type of the right.</param>
        /// <param name="matchingTable">The matching table.</param>
        /// <returns><c>true</c> if the right type is accepted for the left type; otherwise, <c>false</c>.</returns>
        private static bool AcceptMatchingTable(string leftType, string rightType, HashSet<KeyValuePair<string, IEnumerable<string>>> matchingTable)
        {
            // An unknown left type matches the default KeyValuePair, whose Value is null, so it is
            // rejected. The right type must match exactly, case-sensitively.
            var availableTypes = matchingTable.FirstOrDefault(x => x.Key == leftType).Value;
            if (availableTypes == null)
            {
                return false;
            }

            return availableTypes.Any(x => x == rightType);
        }

        /// <summary>
        /// Checks the type of the variable property.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns><c>true</c> if the property can be written; otherwise, <c>false</c>.</returns>
        private static bool CheckVariableProperty(IVariableToken token)
        {
            if (token == null)
            {
                return false;
            }

            // A property that cannot be resolved fails. ReadWrite and WriteOnly properties pass,
            // and so does any brush value whatever its Bindable setting.
            var property = GetProperty(token as IToken);
            if (property == null)
            {
                return false;
            }

            return property.Bindable == Bindable.ReadWrite || property.Bindable == Bindable.WriteOnly || property.Value is IBrushValue;
        }

        /// <summary>
        /// Converts the expression data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="service">The service.</param>
        /// <param name="rootObject">The root object.</param>
        private static void ConvertExpressionData(ref IDictionary<string, object> data, ITargetService service, IPropertyObject rootObject)
        {
            // Without a service or root object the data is left unchanged.
            if (service == null || rootObject == null)
            {
                return;
            }

            bool isIndirect = false;
            string selectedObjectName = string.Empty;
            string expressionText = string.Empty;

            // Missing keys leave isIndirect false and the two strings empty.
            data.TryGetValue("Indirect", out isIndirect);
            data.TryGetValue("SelectedObjectName", out selectedObjectName);
            data.TryGetValue(TOAProperty.Expression.Keys.Expression, out expressionText);

            string formula = string.Empty;
            // An indirect target parses its SelectedObjectName as the formula. Otherwise the
            // Expression text is parsed. With neither, nothing changes.
            if (isIndirect && !string.IsNullOrEmpty(selectedObjectName))
            {
                formula = selectedObjectName;
            }
            else if (!string.IsNullOrEmpty(expressionText))
            {
                formula = expressionText;
            }
            else
            {
                return;
            }

            var parser = ExpressionParser.CreateParser(false);
            var result = parser.Parse(service, rootObject, formula);
            var expressionData =  result?.GetSourceDictionary();
            string selectedObjectValue = string.Empty;

            if (expressionData != null)
            {
                expressionData.TryGetValue("ObjectName", out selectedObjectValue);
            }

            // SelectedObjectName is always overwritten, with an empty string when the parse failed
            // or produced no ObjectName.
            data["SelectedObjectName"] = selectedObjectValue;
            // ExpressionData is stored only when no object name came out, and can be null after a
            // failed parse. AttachTargetData then sees the key, merges an empty dictionary and
            // adds no Object or Property.
            if (string.IsNullOrEmpty(selectedObjectValue))
            {
                data[TOAProperty.Expression.Keys.ExpressionData] = expressionData;
            }
        }

        /// <summary>
        /// Generates the property name list; numeric indexes are converted to 1 base.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>IList&lt;System.Object&gt;.</returns>
        private static IList<object> GeneratePropertyNameList(string source)
        {
            // Null input gives an empty list. "Channels[0].Gain" gives ["Channels", 1, "Gain"].
            return Regex.Split(source ?? string.Empty, "\\.|\\[|\\]")
                .Where(x => !string.IsNullOrEmpty(x))
                .Select<string, object>(x =>
                {
                    int index = 0;
                    if (int.TryParse(x?.ToString() ?? string.Empty, out index))
                    {
                        // Every all-digit segment is shifted, not only bracketed ones: "Items.3"
                        // gives ["Items", 4].
                        return index + 1;
                    }

                    return x;
                })
                .ToList();
        }

        /// <summary>
        /// Gets the object type of the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>System.String.</returns>
        private static string GetObjectType(IDictionary<string, object> target)
        {
            object targetType = null;
            string objectType = string.Empty;
            // Maps the target kind to the object-type name used in the generated Object list. A
            // missing key or an unknown kind gives an empty string.
            if (target != null && target.TryGetValue("TargetType", out targetType))
            {
                // Alarm and AlarmGroup both map to "Alarm", and Recipe and RecipeControl both map
                // to "Recipes".
                switch (targetType.ToString())
                {
                    case "ScreenObject":
                        objectType = "Container";
                        break;
                    case "Variable":
                        objectType = "Variables";
                        break;
                    case "TargetConfigurations":
                        objectType = "TargetConfigurations";
                        break;
                    case "Alarm":
                    case "AlarmGroup":
                        objectType = "Alarm";
                        break;
                    case "DataLogging":
                        objectType = "Logging";
                        break;
                    case "Recipe":
                    case "RecipeControl":
                        objectType = "Recipes";
                        break;
                    case "OperationLog":
                        objectType = "OperationLog";
                        break;
                    default:
                        break;
                }
            }

            return objectType;
        }

        /// <summary>
        /// Gets the variable by name.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="name">The name.</param>
        /// <returns>IVariable.</returns>
        private static IVariable GetVariable(ITargetService targetService, string name)
        {
            // Null or empty names give null without a lookup.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // A trailing dot is trimmed. Array-indirect names are then swapped for the query
            // provider's default-index path before FindByName.
            name = name.RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase);
            if (BindingHelper.IsArrayIndirect(name))
            {
                name = targetService.VariableService.QueryProvider.GetDefaultArrayPathWithProperIndex(name, false)?.RemoveIfEndsWith(".", StringComparison.OrdinalIgnoreCase);
            }

            return targetService.VariableService.FindByName(name);
        }

        /// <summary>
        /// Determines whether the specified token is a constant token.
        /// </summary>
        /// <param name="right">The token.</param>
        /// <returns><c>true</c> if the token is a constant token; otherwise, <c>false</c>.</returns>
        private static bool IsConstantToken(IToken right)
        {
            if (right == null)
            {
                return false;
            }

            return right is ConstantToken;
        }

        /// <summary>
        /// Determines whether the remaining property path is valid for the property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="propQue">The remaining property names.</param>
        /// <returns><c>true</c> if the path is valid; otherwise, <c>false</c>.</returns>
        private static bool IsValidPropertyPathCore(IProperty property, Queue<string> propQue)
        {
            // The caller must pass a non-empty queue because Dequeue throws on an empty one. Each
            // segment loses its index suffix, as in IsValidMyPropertyPath.
            var propName = propQue.Dequeue();
            var pos = propName.IndexOf("[", StringComparison.Ordinal);
            if (pos >= 0)
            {
                propName = propName.Substring(0, pos);
            }

            // Each level descends one step into the previous property's Children. A missing name
            // at any depth fails the whole path.
            var child = property.Children.FirstOrDefault(x => x.Name == propName);
            if (child == null)
            {
                return false;
            }

            if (!propQue.Any())
            {
                return true;
            }

            return IsValidPropertyPathCore(child, propQue);
        }

        /// <summary>
        /// Determines whether both tokens are variable tokens.
        /// </summary>
        /// <param name="left">The left token.</param>
        /// <param name="right">The right token.</param>
        /// <returns><c>true</c> if both tokens are variable tokens; otherwise, <c>false</c>.</returns>
        private static bool IsVariableTokenBinding(IToken left, IToken right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            return left is VariableVariableToken && right is VariableVariableToken;
        }

        /// <summary>
        /// Gets the type of the content.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        public static string GetBlockContentType(IToken token)
        {
            if (token == null)
            {
                return string.Empty;
            }

            // The table is keyed by exact runtime type, so a subclass of a listed type misses it
            // and falls through to the is checks below. Recipe tokens are checked before the
            // general IVariableToken case.
            if (getContentTypeTable.ContainsKey(token.GetType()))
            {
                return getContentTypeTable[token.GetType()](token);
            }

            if (token is RecipeVariableToken)
            {
                return GetContentTypeFromRecipeProperty(token as RecipeVariableToken);
            }

            if (token is IVariableToken)
            {
                return GetContentTypeFromPropertyObject(token);
            }
            
            // A token of any other kind has no content type. ValidateType then rejects it unless
            // the table contains an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Validates the object property.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="errors">The errors.</param>
        /// <returns><c>true</c> if the property is valid; otherwise, <c>false</c>.</returns>
        public static bool ValidateObjectProperty(this TokenNode node, ref IList<ErrorIdentifier> errors)
        {
            // A null node, or a token that is not variable-like, passes without errors.
            var varToken = node?.Token as IVariableToken;
            if (varToken == null)
            {
                return true;
            }

            // 變數若沒有찾到Property應該是用變數名稱本身찾어麼就不要往下再判斷
            if (node?.Token is VariableVariableToken && string.IsNullOrEmpty(varToken.Property))
            {
                return true;
            }

            // Any other variable-like token must resolve to a writable or brush property, as
            // CheckVariableProperty decides.
            if (!CheckVariableProperty(varToken))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NO_PROPERTY", Array.Empty<object>()));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the type.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="errors">The errors.</param>
        /// <param name="typeTable">The type table.</param>
        /// <param name="expectedType">The expected type.</param>
        /// <returns><c>true</c> if the type is in the type table; otherwise, <c>false</c>.</returns>
        public static bool ValidateType(this TokenNode node, ref IList<ErrorIdentifier> errors, IEnumerable<string> typeTable, string expectedType)
        {
            // A missing node or token is an invalid-block error.
            var token = node?.Token;
            
            if (token == null)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALIDBLOCK", Array.Empty<object>()));
                return false;
            }
            
            var contentType = GetBlockContentType(token);

            // The content type must appear in typeTable, for example ValidList or
            // ValidDataTypeList. expectedType is passed only as a message argument.
            if (!typeTable.Contains(contentType))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALIDTYPE", new object[] { expectedType }));
                return false;
            }

            return true;
        }
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>IProperty.</returns>
        public static IProperty GetProperty(IPropertyObject target, string properties)
        {
            // properties must not be null because Regex.Split throws on null. "Font.Size" splits
            // into ["Font","Size"]. "Channels[1].Gain" splits into ["Channels","1","Gain"].
            string[] pathSegments = PropertyDelimiterExpression.Split(properties).Where(x => !string.IsNullOrEmpty(x)).ToArray();
            if (pathSegments.Length == 0)
            {
                return null;
            }

            // Only the first segment is looked up among target's top-level properties.
            IProperty prop = target?.Properties?.FirstOrDefault(x => x.Name == pathSegments[0]);
            IPropertyValue currentValue = prop?.Value;

            foreach (var item in pathSegments.Skip(1))
            {
                // At each later segment, a list value takes it as an index. A collection value, or
                // a brush's children, takes it as a child name.
                IListProperty arrVal = currentValue as IListProperty;
                IPropertyCollectionValue grpVal = null;
                if (currentValue is IPropertyCollectionValue)
                {
                    grpVal = currentValue as IPropertyCollectionValue;
                }
                else if (currentValue is IBrushValue)
                {
                    grpVal = currentValue.Children as IPropertyCollectionValue;
                }

                if (arrVal != null)
                {
                    int index = 0;
                    // A non-numeric index parses as 0.
                    int.TryParse(item, out index);
                    // An index step changes only currentValue, so prop still names the list
                    // property. For "Items[2]" the result is Items itself. A following name is
                    // looked up in the element, if that element is a collection.
                    currentValue = prop.Name.Equals("Channels") ? arrVal[index - 1] : arrVal[index]; // 1 base in UI, but 0 base in model
                }
                else if (grpVal != null)
                {
                    // With no match, prop and currentValue become null, and every later segment is
                    // skipped, so the result is null.
                    prop = grpVal?.FirstOrDefault(x => x.Name == item);
                    currentValue = prop?.Value;
                }
            }
            
            // A segment on a value that is neither a list, a collection nor a brush is skipped.
            // "Font.Size.X", where Size holds a plain int, returns Size.
            return prop;
        }

        /// <summary>
        /// Gets the type of the cast from token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetCastTypeFromToken(IToken token)
        {
            // A cast's type is whatever cast the user picked, and is empty when none is set.
            return (token as CastExpressionToken)?.SelectedCastType ?? string.Empty;
        }

        /// <summary>
        /// Gets the content type from binary operator.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetContentTypeFromBinaryOperator(IToken token)
        {
            // An operator takes its first operand's type, resolved recursively. "(a + b)" with an
            // Int a is Int. Not and math expressions use the same rule.
            if ((token?.ParentNode?.Children?.Count ?? 0) == 0)
            {
                return string.Empty;
            }

            TokenNode node = token.ParentNode.Children[0]?.ToTokenNode();
            return GetBlockContentType(node?.Token);
        }

        /// <summary>
        /// Gets the type of the content from constant.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetContentTypeFromConstant(IToken token)
        {
            // May be null when no constant type is selected. Callers compare it as it is.
            return (token as ConstantToken)?.SelectedConstantType;
        }

        /// <summary>
        /// Gets the type of the content from property object.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetContentTypeFromPropertyObject(IToken token)
        {
            // Null when the token has no property or the path does not resolve.
            var property = GetProperty(token);
            return property?.Type;
        }

        /// <summary>
        /// Gets the type of the content from recipe property.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetContentTypeFromRecipeProperty(RecipeVariableToken token)
        {
            // The type of Value comes from the variable that the ingredient's VariableType is
            // bound to. Other recipe properties use their declared type. The selected object must
            // be an IIngredient, or the cast throws.
            var property = GetProperty(token);

            if (property?.Name == "Value")
            {
                return GetVariableTypeFromBinding(((IIngredient)token.GetSelectedObject()).VariableType, token.VariableService);
            }

            return property?.Type;
        }

        /// <summary>
        /// Gets the type of the content from variable.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>System.String.</returns>
        private static string GetContentTypeFromVariable(IToken token)
        {
            // Uses the variable's declared type, not the type of the selected property.
            return (token as VariableVariableToken)?.VariableType;
        }

        /// <summary>
        /// get property for variable Token
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>The selected property of the token.</returns>
        private static IProperty GetProperty(IToken token)
        {
            IVariableToken tok = token as IVariableToken;
            // Tokens that are not variable-like, or have an empty property, give null before any
            // lookup.
            if (string.IsNullOrEmpty(tok?.Property))
            {
                return null;
            }

            return GetProperty(tok?.GetSelectedObject(), tok.Property);
        }

        /// <summary>
        /// Gets the type of the variable from binding.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="service">The service.</param>
        /// <returns>
        /// System.String.
        /// </returns>
        private static string GetVariableTypeFromBinding(IProperty property, IVariableService service)
        {
            // Only a binding whose source holds "Expression" is used, and that value is read as a
            // variable id.
            var source = (property?.Value as IBinding)?.Source?.SourceValue;
            if (source != null && source.ContainsKey("Expression"))
            {
                object expressionValue = source["Expression"];
                int expression = -1;
                // Unparsable text keeps expression at -1.
                int.TryParse(expressionValue.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out expression);
                // A missing service or an unknown id falls back to INT. Without such a binding the
                // result is null.
                return service?.FindById(expression)?.VariableType.ToString() ?? VariableTypes.INT.ToString();
            }
            
            return null;
        }

        /// <summary>
        /// generate transmit value 'Get' for click trigger start/stop script
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="operationType">Type of the operation.</param>
        /// <returns>System.String.</returns>
        public static string GetClickTriggerOperationEnumString(int operation, ClickTriggerOperationType operationType)
        {
            string operationEnumString = string.Empty;
            // The raw int is cast to the enum of the given type. An undefined value prints as its
            // digits, such as "99", and then matches nothing in the action tables. The None type,
            // and any other, gives an empty string.
            switch (operationType)
            {
                case ClickTriggerOperationType.Bit:
                    operationEnumString = ((BitClickTriggerOperation)operation).ToString();
                    break;

                case ClickTriggerOperationType.Word:
                    operationEnumString = ((WordClickTriggerOperation)operation).ToString();
                    break;

                case ClickTriggerOperationType.String:
                    operationEnumString = ((StringClickTriggerOperation)operation).ToString();
                    break;

                case ClickTriggerOperationType.ScreenChange:
                    operationEnumString = ((ScreenChangeClickTriggerOperation)operation).ToString();
                    break;

                case ClickTriggerOperationType.ContentChange:
                    operationEnumString = ((ContentChangeClickTriggerOperation)operation).ToString();
                    break;

                default:
                    break;
            }

            return operationEnumString;
        }

        /// <summary>
        /// Gets the indirect name of the variable.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="service">The service.</param>
        /// <returns>System.String.</returns>
        public static string GetIndirectVariableName(this string variableName, ITargetService service)
        {
            // Null or whitespace input is returned unchanged.
            if (string.IsNullOrWhiteSpace(variableName))
            {
                return variableName;
            }

            // end with '.', serve as first word like [1] as variable folder member
            variableName = RemoveVariablePrefix(variableName);
            var result = new StringBuilder();
            // Text between these delimiters is collected in tempFieldName. At each delimiter the
            // collected word is checked as a variable or folder name. Every recognised word after
            // the first gets an "@Variable." prefix. The first one is already covered by the
            // prefix added to result up front.
            var bracket = new char[] { '[', ']', '.', ',', '(', ')', '+', '-', '/', '*', '%' };
            bool isFirstVariable = true;  // serve as first word like [1] as variable folder member
            StringBuilder tempFieldName = new StringBuilder();
            bool isSubfieldName = false;
            bool isPreviousCharDot = false;

            result.Append("@Variable" + _DotLiteral);

            foreach (var c in variableName)
            {
                if (bracket.Contains(c))
                {
                    // A word that directly follows a dot after a recognised name is a member and
                    // is not looked up again. "Folder.Motor[Idx]" becomes
                    // "@Variable.Folder.Motor[@Variable.Idx]". Likewise "Arr[Idx]" becomes
                    // "@Variable.Arr[@Variable.Idx]".
                    if (!(isPreviousCharDot && isSubfieldName) 
                        && (service.VariableService.FindByName(tempFieldName.ToString()) != null 
                            || service.VariableService.FindFolderByName(tempFieldName.ToString()) != null))
                    {
                        if (!isFirstVariable)
                        {
                            tempFieldName.Insert(0, "@Variable" + _DotLiteral);
                        }

                        isSubfieldName = true;
                        isFirstVariable = false;
                    }
                    else
                    {
                        // Words that match nothing, such as literal indexes, are copied without a
                        // prefix and end the member chain.
                        isSubfieldName = false;
                    }

                    result.Append(tempFieldName);
                    result.Append(c);
                    tempFieldName.Clear();
                    // Remembers a dot so the next word can be treated as a member.
                    isPreviousCharDot = c == _DotLiteral ? true : false;
                }
                else
                {
                    tempFieldName.Append(c);
                }
            }

            // Trailing text after the last delimiter is appended without a lookup, so
            // "Folder.Motor" ends as "@Variable.Folder.Motor".
            if (0 < tempFieldName.Length)
            {
                result.Append(tempFieldName);
            }

            return result.ToString();
        }

        /// <summary>
        /// Removes the variable prefix.(@Variable.)
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.String.</returns>
        public static string RemoveVariablePrefix(this string name)
        {
            // Removes every occurrence, not only a leading one: "@Variable.Arr[@Variable.Idx]"
            // becomes "Arr[Idx]". Null stays null.
            return name?.Replace($"@Variable{_DotLiteral}", string.Empty);
        }

        /// <summary>
        /// Checks is valid ClickTrigger.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>bool.</returns>
        private static bool CheckIsValidClickTrigger(IPropertyCollectionValue properties)
        {
            // true tells callers to stop. It is true for null or for a collection missing any of
            // Operation, OperationType, Destination or Source. It is false only when all four are
            // present.
            if (null != properties)
            {
                if (properties.Any(x => x.Name == "Operation"))
                {
                    if (properties.Any(x => x.Name == "OperationType"))
                    {
                        if (properties.Any(x => x.Name == "Destination"))
                        {
                            return !properties.Any(x => x.Name == "Source");
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks value isNull.
        /// </summary>
        /// <param name="operationTypeEnum">The operation type enum.</param>
        /// <param name="destination">The dest.</param>
        /// <param name="source">The src.</param>
        /// <param name="destinationValue">The dest value.</param>
        /// <param name="sourceValue">The src value.</param>
        /// <returns>bool.</returns>
        private static bool CheckValueIsNull(ClickTriggerOperationType operationTypeEnum, IProperty destination, IProperty source, object destinationValue, object sourceValue)
        {
            // for word type, dest and src only numeric type, not single quate, block, variable... type
            if (operationTypeEnum == ClickTriggerOperationType.Word || operationTypeEnum == ClickTriggerOperationType.Bit || operationTypeEnum == ClickTriggerOperationType.String)
            {
                // Runs only for Word, Bit and String operations where both sides hold plain
                // values, not a variable, graphic-object, target, alarm or recipe binding. If
                // either plain value has empty text, the action is skipped. Bound values are not
                // checked here.
                if (destination.Value != null && !(destination.Value is VariableBinding) && !(destination.Value is GraphicObjectBinding) && !(destination.Value is TargetBinding) && !(destination.Value is AlarmBinding) && !(destination.Value is RecipeBinding)
                    && source.Value != null && !(source.Value is VariableBinding) && !(source.Value is GraphicObjectBinding) && !(source.Value is TargetBinding) && !(source.Value is AlarmBinding) && !(source.Value is RecipeBinding))
                {
                    if (string.IsNullOrEmpty(destinationValue.ToString()) || string.IsNullOrEmpty(sourceValue.ToString()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handle the clickTrigger Actions
        /// </summary>
        /// <param name="properties">The property.</param>
        /// <param name="screen">The screen</param>
        /// <param name="service">The service</param>
        /// <returns>IDictionary</returns>
        private static IDictionary<string, object> GetActionsDataForClickTrigger(IPropertyCollectionValue properties, IScreenModel screen, ITargetService service)
        {
            IDictionary<string, object> actionsData = new Dictionary<string, object>();
            // An unusable trigger yields an empty dictionary. GetClickTriggerData then drops the
            // entry because actionsData has no items.
            if (CheckIsValidClickTrigger(properties))
            {
                return actionsData;
            }

            int cpmOperation, cmpOperationType;
            // Both numbers are read by name through the collection indexer and parsed from text;
            // non-numeric text gives 0.
            int.TryParse(((IPropertyCollectionCore)properties)["Operation"].ToString(), out cpmOperation);
            int.TryParse(((IPropertyCollectionCore)properties)["OperationType"].ToString(), out cmpOperationType);
            var destination = properties.First(x => x.Name == "Destination");
            var source = properties.First(x => x.Name == "Source");
            // Screen and Content must exist, because First throws otherwise.
            // CheckIsValidClickTrigger does not check them.
            var screenProp = properties.First(x => x.Name == "Screen");
            var content = properties.First(x => x.Name == "Content");
            object destinationValue = ((destination.Value as IValueContainer)?.Data);
            object sourceValue = ((source.Value as IValueContainer)?.Data);

            ClickTriggerOperationType operationTypeEnum = (ClickTriggerOperationType)cmpOperationType;
            if (CheckValueIsNull(operationTypeEnum, destination, source, destinationValue, sourceValue))
            {
                return actionsData;
            }

            string operationEnumString = GetClickTriggerOperationEnumString(cpmOperation, operationTypeEnum);
            object actionObject;
            object actionProperty;
            // The destination is parsed into an Object/Property map. It is then split into the
            // object list and the property path, which defaults to ["Value"].
            var dstData = GetActionTargetObject(destination, service, screen) as IDictionary<string, object>;
            GetPanelLuaObjectAndProperty(dstData, out actionObject, out actionProperty);
            // Screen and content changes go to a fixed script object instead of the destination.
            // Their value comes from the Screen or Content property instead of Source.
            if ((ClickTriggerOperationType.ScreenChange == operationTypeEnum) || (ClickTriggerOperationType.ContentChange == operationTypeEnum))
            {
                source = operationTypeEnum == ClickTriggerOperationType.ScreenChange ? screenProp : content;
                actionObject = GetObjectForScreenAndContentChange(operationTypeEnum);
            }

            actionsData.Add("Object", actionObject);
            var method = GetMethod(screen, service, source, operationTypeEnum, operationEnumString, actionProperty);
            actionsData.Add("Method", method);
            // A Word AddTo on variable Motor gives Object ["Variables","Motor"], Method {Name
            // "addValue", Property ["Value"], Value …}, and OperationType "ValueChange".
            actionsData.Add("OperationType", GetOperationType(operationTypeEnum));
            return actionsData;
        }

        /// <summary>
        /// Gets the source object of the action.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="source">The source.</param>
        /// <param name="operationTypeEnum">The operation type enum.</param>
        /// <returns>data</returns>
        private static object GetActionSourceObject(object data, IProperty source, ClickTriggerOperationType operationTypeEnum)
        {
            // For String operations with a StringValue source, a non-null parsed value is reduced
            // to its text. Any other case passes the value through unchanged.
            if (operationTypeEnum == ClickTriggerOperationType.String)
            {
                if (source?.Value is StringValue)
                {
                    if (null == data)
                    {
                        return null;
                    }

                    return data.ToString();
                }
            }

            return data;
        }

        /// <summary>
        /// Gets the target object of the action.
        /// </summary>
        /// <param name="property">The destination or source.</param>
        /// <param name="service">The target service.</param>
        /// <param name="screen">The screen.</param>
        /// <returns>The target object</returns>
        private static object GetActionTargetObject(IProperty property, ITargetService service, IScreenModel screen)
        {
            // The property is turned into script text (a binding path or a constant literal),
            // parsed, and the first operation entry is reduced with GetTargetData.
            IExpressionParser parser = ExpressionParser.CreateParser(true);
            string targetString = GetActionTargetString(property, service);
            IDictionary<string, object> sourceDictionary = parser.Parse(service, screen, targetString)?.GetSourceDictionary();
            
            if (sourceDictionary != null && sourceDictionary.ContainsKey("Operations"))
            {
                var data = sourceDictionary["Operations"] as IList<object>;
                // An empty Operations list becomes an empty dictionary. GetTargetData turns that
                // into Object [""] with Property ["Value"].
                var result = data != null && data.Count > 0 ? data[0] : new Dictionary<string, object>();
                
                return GetTargetData(result as IDictionary<string, object>);
            }

            // Null when parsing fails or produces no Operations. GetPanelLuaObjectAndProperty then
            // leaves both the object and the property null.
            return null;
        }

        /// <summary>
        /// Gets the target string of the action.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="service">The target service.</param>
        /// <returns>The string</returns>
        private static string GetActionTargetString(IProperty target, ITargetService service)
        {
            string targetString = string.Empty;
            // A bound property uses its binding path. An unbound value container uses its constant
            // text. Anything else gives an empty string, which then parses to nothing.
            if (target is IBindableProperty)
            {
                if ((target as IBindableProperty).IsDataBound)
                {
                    targetString = GetBoundTargetString(target as IBindableProperty, service);
                }
                else if (target.Value is IValueContainer)
                {
                    targetString = GetConstantString(target.Value as IValueContainer);
                }
            }

            return targetString;
        }

        /// <summary>
        /// Gets the method of the action.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="operationType">The operation type of the target.</param>
        /// <returns>The method</returns>
        private static string GetActionType(string operation, ClickTriggerOperationType operationType)
        {
            // The table is chosen by operation type, and the operation name is looked up in it.
            // Word "MulTo" gives "mulValue". Bit Set and Reset both give "setValue" and differ
            // only in the Value that GetMethod adds. An unknown pair gives an empty string.
            IDictionary<string, string> table = null;
            string methodName = string.Empty;

            switch (operationType)
            {
                case ClickTriggerOperationType.Bit:
                    table = bitActionTypeTable;
                    break;
                case ClickTriggerOperationType.Word:
                    table = wordActionTypeTable;
                    break;
                case ClickTriggerOperationType.String:
                    table = stringActionTypeTable;
                    break;
                case ClickTriggerOperationType.ScreenChange:
                    table = screenChangeActionTypeTable;
                    break;
                case ClickTriggerOperationType.ContentChange:
                    table = contentChangeActionTypeTable;
                    break;
                default:
                    break;
            }

            if (table != null && table.ContainsKey(operation))
            {
                methodName = table[operation];
            }
            
            return methodName;
        }

        /// <summary>
        /// Gets the alarm binding string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.String.</returns>
        private static string GetAlarmBindingString(IBinding element)
        {
            // Reads Value.Source.Name and the Property entry from the binding's save dictionary.
            var bindingDictionary = element.GetSaveDictionary();
            object valueObject = null;
            
            if(bindingDictionary!=null)
            {
            bindingDictionary.TryGetValue("Value", out valueObject);
            }

            if (valueObject == null || !(valueObject is IDictionary<string, object>))
            {
                // A missing Value, or a Value that is not a dictionary, gives an empty string.
                return string.Empty;
            }

            var valueObjectDictionary = valueObject as IDictionary<string, object>;
            object sourceObject = null;
            string sourceName = string.Empty;
            string propertyName = string.Empty;

            valueObjectDictionary?.TryGetValue("Source", out sourceObject);
            if (sourceObject != null && sourceObject is IDictionary<string, object>)
            {
                var sourceObjectDictionary = sourceObject as IDictionary<string, object>;
                sourceName = sourceObjectDictionary.ContainsKey("Name") ? sourceObjectDictionary["Name"].ToString() : string.Empty;
                object propertyObject;
                sourceObjectDictionary.TryGetValue("Property", out propertyObject);
                if (propertyObject != null && propertyObject is IDictionary<string, object>)
                {
                    propertyName = GetAlarmPropertyString(propertyObject as IDictionary<string, object>);
                }
                else
                {
                    propertyName = propertyObject?.ToString();
                }
            }

            var sb = new StringBuilder(sourceName);
            sb.Append(".");

            // A group binding repeats the source name. Group "G1" with property "Count" becomes
            // "G1.G1.Count", while an alarm binding becomes "G1.Count".
            if (valueObjectDictionary.ContainsKey("AlarmBindObjectType") && valueObjectDictionary["AlarmBindObjectType"].Equals(nameof(AlarmBindObjectType.AlarmGroup)))
            {
                sb.Append(sourceName);
                sb.Append(".");
            }

            sb.Append(propertyName);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the alarm property string recursively.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>System.String.</returns>
        private static string GetAlarmPropertyString(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            // Joins nested Name entries with dots: {Name "A", Property {Name "B"}} gives "A.B".
            var sb = new StringBuilder(data.ContainsKey("Name") ? data["Name"].ToString() : string.Empty);
            if (data.ContainsKey("Property"))
            {
                sb.Append(".");
                sb.Append(GetPropertyString(data["Property"] as IDictionary<string, object>));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the bound target string for operation object of click trigger.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="service">The service.</param>
        /// <returns>System.String.</returns>
        private static string GetBoundTargetString(IBindableProperty property, ITargetService service)
        {
            var sourceDictionary = property.Binding;

            if (sourceDictionary == null)
            {
                return string.Empty;
            }

            // The binding type picks the string builder. Any other type gives an empty string, so
            // the action target resolves to nothing.
            switch (sourceDictionary.Type)
            {
                case "Variable":
                    return GetVariableBindingString(sourceDictionary, service);
                case "GraphicObject":
                    return GetScreenObjectBindingString(sourceDictionary);
                case "Target":
                    return GetTargetBindingString(sourceDictionary);
                case "Alarm":
                    return GetAlarmBindingString(sourceDictionary);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the click trigger data.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="service">The service.</param>
        /// <param name="screen">The screen.</param>
        /// <returns>IList&lt;IDictionary&lt;System.String, System.Object&gt;&gt;.</returns>
        private static IList<IDictionary<string, object>> GetClickTriggerData(IScreenModel screen, IPropertyObject obj, ITargetService service)
        {
            // Objects without a ClickTrigger property give null, which GetTOAData skips.
            if (!(obj.Properties?.Any(x => x.Type == "ClickTrigger") ?? false))
            {
                return null;
            }

            // Only the first ClickTrigger property of the object is used.
            IPropertyCollectionValue prop = obj.Properties?.First(x => x.Type == "ClickTrigger").Value as IPropertyCollectionValue;
            if (prop == null)
            {
                return null;
            }

            // An OperationType of 0 produces nothing. The value is unboxed directly as int here,
            // while Operation below is parsed from text.
            if (!prop.Any(x => x.Name == "OperationType") || (int)((IPropertyCollectionCore)prop)["OperationType"] == 0)
            {
                return null;
            }

            IList<IDictionary<string, object>> lst = new List<IDictionary<string, object>>();

            int cpmOperation;
            int.TryParse(((IPropertyCollectionCore)prop)["Operation"].ToString(), out cpmOperation);
            // Operations 10 and 11 are momentary: each yields one Press entry and one Release
            // entry, labelled "Momentary ON" for 10 and "Momentary OFF" for 11.
            if (cpmOperation == 10 || cpmOperation == 11)
            {
                if (CheckIsValidClickTrigger(prop))
                {
                    // An unusable momentary trigger gives an empty list, not null.
                    return lst;
                }

                // Registers one Momentary script around the destination. Press and Release both
                // point at it.
                IList<string> objectList = GetObjectListForOperation(GetActionTargetObject(prop?.FirstOrDefault(x => x.Name == "Destination"), service, screen) as IDictionary<string, object>, cpmOperation);
                
                // Press calls "Set" and Release calls "Reset" on the same script object.
                IDictionary<string, object> press = GetMomentaryTriggerData(prop, obj.Name, cpmOperation, objectList, "Press", "Set");
                lst.Add(press);

                IDictionary<string, object> release = GetMomentaryTriggerData(prop, obj.Name, cpmOperation, objectList, "Release", "Reset");
                lst.Add(release);
            }
            else
            {
                // Any other operation yields one Click entry. It is added only when the action has
                // data.
                IDictionary<string, object> triggerData = GetTriggerDataForClickTrigger(obj.Name);
                IDictionary<string, object> actionsData = GetActionsDataForClickTrigger(prop, screen, service);

                List<object> operationList = new List<object>();
                operationList.Add(actionsData);
                if (actionsData.Any() && triggerData.Any())
                {
                    var item = new Dictionary<string, object>()
                    {
                        { "Trigger", triggerData },
                        { "Operations", operationList }
                    };
                    lst.Add(item);
                }
            }

            return lst;
        }

        /// <summary>
        /// Gets the bound string for constant value.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>System.String.</returns>
        private static string GetConstantString(IValueContainer target)
        {
            if (target == null)
            {
                return string.Empty;
            }

            // The order matters: int first, then bool, then double, then a string literal. "5"
            // stays "5". "True" keeps its own text. "2.5" is printed with the invariant culture.
            // "abc" becomes @"abc". Empty data gives an empty string.
            int intResult = 0;
            if (int.TryParse(target.Data?.ToString(), out intResult))
            {
                return intResult.ToString(CultureInfo.InvariantCulture);
            }

            bool boolResult = false;
            if (bool.TryParse(target.Data?.ToString(), out boolResult))
            {
                return target.Data?.ToString();
            }

            double floatResult = 0;
            if (double.TryParse(target.Data?.ToString(), out floatResult))
            {
                // The text is parsed with the current culture and written with the invariant one.
                // Under a culture that uses a decimal comma, "2,5" comes out as "2.5".
                return floatResult.ToString(CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(target.Data?.ToString()))
            {
                return ConvertToParserString(target.Data?.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the gesture object list.
        /// </summary>
        /// <param name="sourceName">Name of the source.</param>
        /// <param name="eventName">Name of the event.</param>
        /// <returns></returns>
        private static IDictionary<string, object> GetGestureObjectList(string sourceName, string eventName)
        {
            // Describes a container event by object name, used as the start and stop events of a
            // delay trigger.
            return new Dictionary<string, object>()
            {
                { "Object", new List<string>() { "Container", sourceName } },
                { "Event", eventName }
            };
        }

        /// <summary>
        ///   Gets the gesture trigger data.
        /// </summary>
        /// <returns></returns>
        private static IList<string> GetGestureTriggerData(IPropertyCollectionValue prop, string sourceName, string eventName)
        {
            // KeepTime is MomentaryBitDelay times 100, so a delay of 5 gives 500. A missing or
            // non-int delay leaves KeepTime null.
            var delayItemProperty = prop.FirstOrDefault(x => x.Name == "MomentaryBitDelay")?.Value as IntValue;
            int? delayItem = (delayItemProperty != null) ? (delayItemProperty.Value * 100)
                                                         : null;
            var delayTriggerData = new Dictionary<string, object>
                                               {
                                                   { "Name", string.Empty },
                                                   { "Type", "DelayTrigger" },
                                                   { "Event", eventName },
                                                   { "KeepTime", delayItem },
                                                   { "StartEvent", GetGestureObjectList(sourceName, "Press") },
                                                   { "StopEvent", GetGestureObjectList(sourceName, "Release") },
                                               };

            // Registers a DelayTrigger whose start and stop are the container's Press and Release.
            // Its id replaces the container as the object of the Press trigger.
            var triggerObject = scriptsGenerator?.RegisterDelayGestureScript(delayTriggerData);
            return new List<string>() { "Scripts", triggerObject };
        }

        /// <summary>
        /// Gets the method.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="service">The service.</param>
        /// <param name="source">The source.</param>
        /// <param name="operationTypeEnum">The operation type of this action.</param>
        /// <param name="operationEnumString">The operation method of this action.</param>
        /// <param name="property">The source property.</param>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        private static Dictionary<string, object> GetMethod(IScreenModel screen, ITargetService service, IProperty source, ClickTriggerOperationType operationTypeEnum, string operationEnumString, object property)
        {
            Dictionary<string, object> methodData = new Dictionary<string, object>();
            // The method name comes from the action tables.
            methodData.Add("Name", GetActionType(operationEnumString, operationTypeEnum));
            // Only value changes write to a property path; screen and content changes do not.
            if (operationTypeEnum != ClickTriggerOperationType.ScreenChange && operationTypeEnum != ClickTriggerOperationType.ContentChange)
            {
                methodData.Add("Property", property);
            }

            // Bit Set writes true, Reset writes false, and Toggle adds no Value.
            if (ClickTriggerOperationType.Bit == operationTypeEnum)
            {
                if (operationEnumString == BitClickTriggerOperation.Set.ToString())
                {
                    methodData.Add("Value", true);
                }
                else if (operationEnumString == BitClickTriggerOperation.Reset.ToString())
                {
                    methodData.Add("Value", false);
                }
            }
            else
            {
                if (operationTypeEnum == ClickTriggerOperationType.ScreenChange || operationTypeEnum == ClickTriggerOperationType.ContentChange)
                {
                    // Previous is one name for screen and content changes, so a content
                    // Previous takes this check too.
                    if (operationEnumString == ScreenChangeClickTriggerOperation.Previous.ToString())
                    {
                        // 執行端需要判斷category為負值時為上一頁。
                        methodData.Add("Value", -1);
                        // Previous returns at once with -1, so its source is never parsed. Next
                        // goes on to parse the Screen or Content property as the value.
                        return methodData;
                    }
                }

                // The source is parsed the same way as the destination, and then adjusted for
                // String operations.
                object actionSource = GetActionSourceObject(GetActionTargetObject(source, service, screen), source, operationTypeEnum);
                methodData.Add("Value", actionSource);
            }

            return methodData;
        }

        /// <summary>
        /// Gets the data of momentary trigger.
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="sourceName">Name of the source.</param>
        /// <param name="operation">The operation.</param>
        /// <param name="operationObjectList">The object list of operation.</param>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>System.Collections.Generic.IDictionary&lt;System.String, System.Object&gt;.</returns>
        private static IDictionary<string, object> GetMomentaryTriggerData(IPropertyCollectionValue prop, string sourceName, int operation, IList<string> operationObjectList, string eventName, string methodName)
        {
            var momentaryDelayProperty = prop.FirstOrDefault(x => x.Name == "MomentaryDelayCheckBox");

            IList<string> triggerObject;

            // Only Press can be delayed. When MomentaryDelayCheckBox is true, Press fires from the
            // registered DelayTrigger script instead of the container. Release always uses the
            // container.
            if (eventName == "Press" && momentaryDelayProperty != null)
            {
                var checkbox = (momentaryDelayProperty.Value as BoolValue)?.Value ?? false;
                if (checkbox)
                {
                    triggerObject = GetGestureTriggerData(prop, sourceName, eventName);
                }
                else
                {
                    triggerObject = new List<string>() { "Container", sourceName };
                }
            }
            else
            {
                triggerObject = new List<string>() { "Container", sourceName };
            }

            IDictionary<string, object> trigger = GetTriggerDataForMomentary(eventName, triggerObject);
            IDictionary<string, object> operationData = GetOperationDataForMomentary(operationObjectList, methodName, operation);
            IDictionary<string, object> momentaryData = null;
            // Both helpers always add entries, so this test passes and a dictionary is returned.
            if (trigger.Any() && operationData.Any())
            {
                momentaryData = new Dictionary<string, object>()
                            {
                                { "Trigger", trigger },
                                { "Operations", new List<object>() { operationData } }
                            };
            }

            return momentaryData;
        }

        /// <summary>
        /// Gets the object for screen and content change.
        /// </summary>
        /// <param name="operationTypeEnum">The operation type enum.</param>
        /// <returns>System.Collections.Generic.List&lt;System.String&gt;.</returns>
        private static List<string> GetObjectForScreenAndContentChange(ClickTriggerOperationType operationTypeEnum)
        {
            // The object list names a fixed script for screen or content changes.
            return new List<string>() { "Scripts", operationTypeEnum == ClickTriggerOperationType.ScreenChange ? "ScreenChange" : "ContentChange" };
        }

        /// <summary>
        /// Gets the object list for the operation object of momentary trigger.
        /// </summary>
        /// <param name="dstData">The DST data.</param>
        /// <param name="operation">The operation</param>
        /// <returns>System.Collections.Generic.IList&lt;System.String&gt;.</returns>
        private static IList<string> GetObjectListForOperation(IDictionary<string, object> dstData, int operation)
        {
            // Operation 10 sets On true and Off false. Any other value, here 11, reverses both.
            var momentarySetting = new Dictionary<string, object>
                                    {
                                        { "Name", string.Empty },
                                        { "Type", "Momentary" },
                                        { "Target", dstData },
                                        { "On", operation == 10 ? true : false },
                                        { "Off", operation == 10 ? false : true },
                                    };

            // The registered id is returned as ["Scripts", id] and shared by the Press and Release
            // operations.
            var momentary = scriptsGenerator?.RegisterScript(momentarySetting);
            return new List<string>() { "Scripts", momentary };
        }

        /// <summary>
        /// Gets the operation data for momentary trigger.
        /// </summary>
        /// <param name="operationObjectList">The object list of operation.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>System.Collections.Generic.IDictionary&lt;System.String, System.Object&gt;.</returns>
        private static IDictionary<string, object> GetOperationDataForMomentary(IList<string> operationObjectList, string methodName, int operation)
        {
            var operationData = new Dictionary<string, object>() { { "Object", operationObjectList } };
            var methodData = new Dictionary<string, object>() { { "Name", methodName } };
            operationData.Add("Method", methodData);
            // Only operation 10 is labelled ON; every other value is labelled OFF.
            operationData.Add("OperationType", operation == 10 ? "Momentary ON" : "Momentary OFF");

            return operationData;
        }

        /// <summary>
        /// Gets the type of the operation.
        /// </summary>
        /// <param name="operationTypeEnum">The operation type of this action.</param>
        /// <returns>System.String.</returns>
        private static string GetOperationType(ClickTriggerOperationType operationTypeEnum)
        {
            // None gives an empty string. Word, Bit, String and any undefined number give
            // "ValueChange".
            if (operationTypeEnum == ClickTriggerOperationType.ScreenChange)
            {
                return "ScreenChange";
            }
            else if (operationTypeEnum == ClickTriggerOperationType.ContentChange)
            {
                return "ContentChange";
            }
            else if (operationTypeEnum == ClickTriggerOperationType.None)
            {
                return "";
            }

            return "ValueChange";
        }

        /// <summary>
        /// Gets the panel lua object and property.
        /// </summary>
        /// <param name="dstData">The destination object.</param>
        /// <param name="obj">The Object section of panel lua.</param>
        /// <param name="property">The Property section of panel lua.</param>
        private static void GetPanelLuaObjectAndProperty(IDictionary<string, object> dstData, out object obj, out object property)
        {
            // A null destination leaves both outputs null.
            obj = null;
            property = null;
            if (dstData != null)
            {
                obj = dstData.ContainsKey("Object") ? dstData["Object"] : null;
                // A missing Property defaults to ["Value"], while a missing Object stays null.
                property = dstData.ContainsKey("Property") ? dstData["Property"] : new List<string>{ "Value" };
            }
        }

        /// <summary>
        /// Gets the property string of bound data recursively.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>System.String.</returns>
        private static string GetPropertyString(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            // Recurses through nested Property dictionaries: {Name "Font", Property {Name "Size"}}
            // gives "Font.Size".
            var sb = new StringBuilder(data.ContainsKey("Name") ? data["Name"].ToString() : string.Empty);
            if (data.ContainsKey("Property"))
            {
                sb.Append(".");
                sb.Append(GetPropertyString(data["Property"] as IDictionary<string, object>));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the screen object binding string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.String.</returns>
        private static string GetScreenObjectBindingString(IBinding element)
        {
            var bindingDictionary = element.GetSaveDictionary();
            object valueObject = null;
            
            if(bindingDictionary !=null)
            {
            bindingDictionary.TryGetValue("Value", out valueObject);
            }

            if (valueObject == null || !(valueObject is IDictionary<string, object>))
            {
                return string.Empty;
            }

            var valueObjectDictionary = valueObject as IDictionary<string, object>;
            object sourceObject = null;
            string sourceName = string.Empty;
            string propertyName = string.Empty;

            valueObjectDictionary?.TryGetValue("Source", out sourceObject);
            if (sourceObject != null && sourceObject is IDictionary<string, object>)
            {
                var sourceObjectDictionary = sourceObject as IDictionary<string, object>;
                sourceName = sourceObjectDictionary.ContainsKey("Name") ? sourceObjectDictionary["Name"].ToString() : string.Empty;
                object propertyObject;
                sourceObjectDictionary.TryGetValue("Property", out propertyObject);
                if (propertyObject != null && propertyObject is IDictionary<string, object>)
                {
                    propertyName = GetPropertyString(propertyObject as IDictionary<string, object>);
                }
                else
                {
                    propertyName = propertyObject?.ToString();
                }
            }

            // Gives "Button1.Font.Size" for a full binding. A missing Source still gives ".",
            // since both parts stay empty.
            var sb = new StringBuilder(sourceName);
            sb.Append(".");
            sb.Append(propertyName);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the target binding string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>System.String.</returns>
        private static string GetTargetBindingString(IBinding element)
        {
            var bindingDictionary = element.GetSaveDictionary();
            object valueObject = null;
            
            if(bindingDictionary!= null)
            {
            bindingDictionary.TryGetValue("Value", out valueObject);
            }

            if (valueObject == null || !(valueObject is IDictionary<string, object>))
            {
                return string.Empty;
            }

            var valueObjectDictionary = valueObject as IDictionary<string, object>;
            object sourceObject = null;
            string sourceName = string.Empty;
            string propertyName = string.Empty;

            valueObjectDictionary?.TryGetValue("Source", out sourceObject);
            if (sourceObject != null && sourceObject is IDictionary<string, object>)
            {
                var sourceObjectDictionary = sourceObject as IDictionary<string, object>;
                object propertyObject;
                sourceObjectDictionary.TryGetValue("Property", out propertyObject);
                // When Property is a dictionary, its Name is the source name and its nested
                // Property is the path. {Name "Cfg", Property {Name "Ip"}} gives "@Target.Cfg.Ip".
                // Otherwise Source.Name and the Property text are used.
                if (propertyObject != null && propertyObject is IDictionary<string, object>)
                {
                    sourceName = (propertyObject as IDictionary<string, object>).ContainsKey("Name") ? (propertyObject as IDictionary<string, object>)["Name"].ToString() : string.Empty;
                    propertyName = GetTargetPropertyString(propertyObject as IDictionary<string, object>);
                }
                else
                {
                    sourceName = sourceObjectDictionary.ContainsKey("Name") ? sourceObjectDictionary["Name"].ToString() : string.Empty;
                    propertyName = propertyObject?.ToString();
                }
            }

            // The result always starts with "@Target.", even when both parts are empty.
            var sb = new StringBuilder("@Target");
            sb.Append(".");
            sb.Append(sourceName);
            sb.Append(".");

            sb.Append(propertyName);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the target property string recursively.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>System.String.</returns>
        private static string GetTargetPropertyString(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            
            // Skips data's own Name and uses only the nested Property chain.
            if (data.ContainsKey("Property"))
            {
                sb.Append(GetPropertyString(data["Property"] as IDictionary<string, object>));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the toa data.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="target">The target.</param>
        /// <param name="service">The service.</param>
        /// <returns></returns>
        private static IList<IDictionary<string, object>> GetTOAData(IScreenModel screen, IPropertyObject target, ITargetService service)
        {
            // Depth first: the object's own entries come first, then each child's subtree in
            // PropertyObjects order.
            var dataList = new List<IDictionary<string, object>>();
            var trigger = GetClickTriggerData(screen, target, service);
            if (trigger != null)
            {
                dataList.AddRange(trigger);
            }

            foreach (var childObject in target.PropertyObjects)
            {
                var child = GetTOAData(screen, childObject, service);
                dataList = dataList.Concat(child).ToList();
            }

            return dataList;
        }

        /// <summary>
        /// Gets the trigger data for click trigger.
        /// </summary>
        /// <param name="sourceName">Name of the source.</param>
        /// <returns>System.Collections.Generic.IDictionary&lt;System.String, System.Object&gt;.</returns>
        private static IDictionary<string, object> GetTriggerDataForClickTrigger(string sourceName)
        {
            // Fires on Click of the named container. OperationLogTarget is always true.
            return new Dictionary<string, object>()
            {
                { "Event", "Click" },
                { "Object", new List<string>() { "Container", sourceName } },
                { "OperationLogTarget", true }
            };
        }

        /// <summary>
        /// Gets the trigger data for momentary trigger.
        /// </summary>
        /// <param name="eventName">The name of event.</param>
        /// <param name="triggerObjectList">The object list of trigger.</param>
        /// <returns>IDictionary&lt;System.String, System.Object&gt;.</returns>
        private static IDictionary<string, object> GetTriggerDataForMomentary(string eventName, IList<string> triggerObjectList)
        {
            // The object list is either ["Container", name] or a registered delay-script
            // reference.
            return new Dictionary<string, object>()
            {
                { "Event", eventName },
                { "Object", triggerObjectList },
                { "OperationLogTarget", true }
            };
        }

        /// <summary>
        /// Gets the variable binding string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="service">The service.</param>
        /// <returns>System.String.</returns>
        private static string GetVariableBindingString(IBinding element, ITargetService service)
        {
            if(null == element.Source)
            {
                return  string.Empty;
            }

            // SourceValue must be a dictionary, since the cast throws otherwise.
            var bindingDic = (IDictionary<string, object>)element.Source.SourceValue;
            string variableName = string.Empty;
            string propertyName = string.Empty;

            // check is this binding indirect
            IDictionary<string, object> tempDic = bindingDic;
            bool isIndirect = false;
            // A missing IsArrayIndirect flag means a direct binding.
            tempDic.TryGetValue("IsArrayIndirect", out isIndirect);
            if (tempDic != null)
            {
                tempDic.TryGetValue("Property", out propertyName);
            }

            var sb = new StringBuilder();

            if (isIndirect)
            {
                // confirm inner bracket variable exist
                sb.Append(GetIndirectVariableName(element.ElementName, service));
                // For an indirect binding, ElementName "Arr[Idx]" with Property "Value" becomes
                // "@Variable.Arr[@Variable.Idx].Value".
                sb.Append(_DotLiteral + propertyName);
            }
            else
            {
                // Expression holds the variable id. Id 7 named "Motor" with Property "Value"
                // becomes "@Variable.Motor.Value". An unknown id leaves the name empty, giving
                // "@Variable..Value".
                var ex = bindingDic["Expression"];
                variableName = service.VariableService.FindById(Convert.ToInt32(ex, CultureInfo.InvariantCulture))?.FullName;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{1}{3}", "@Variable", _DotLiteral, variableName, propertyName));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Holds a name, a property collection and a child list, enough to stand in as an
        /// IPropertyObject where only those members are read.
        /// </summary>
        public class DummyPropertyObject : IPropertyObject, IDisposable, IDictionarySerializer
        {
            private bool disposed = false;
            private IPropertyCollection properties;
            private string _name = string.Empty;

            /// <summary>
            /// Initializes a new instance of the <see cref="DummyPropertyObject"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            public DummyPropertyObject(string name)
            {
                _name = name;
               // The child list starts empty, so a GetTOAData walk that reaches this object stops
               // at it.
               PropertyObjects = new ObservableCollection<IPropertyObject>();
            }

            public string BaseType
            {
                get;
                set;
            }

            public string Identifier
            {
                // Identifier simply mirrors Type.
                get { return Type; }
            }

            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                }
            }

            public bool NameSupported
            {
                get
                {
                    // Reading or writing NameSupported throws NotSupportedException.
                    throw new NotSupportedException();
                }

                set
                {
                    throw new NotSupportedException();
                }
            }

            public IPropertyObject Parent
            {
                get;
                set;
            }

            public IPropertyCollection Properties
            {
                get
                {
                    return properties;
                }

                set
                {
                    properties = value;
                }
            }

            public ObservableCollection<IPropertyObject> PropertyObjects
            {
                get; set;
            }

            /// <summary>
            /// Script has only a getter and no initializer, so it is always null.
            /// </summary>
            public object Script
            {
                get; 
            }

            public string Theme
            {
                get;
                set;
            }

            public string Type
            {
                get;
                set;
            }

            /// <summary>
            /// Creates the int property.
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="bindable">The bindable.</param>
            /// <returns>Property.</returns>
            public static IProperty CreateIntProperty(string propertyName, Bindable bindable)
            {
                // Builds a standalone Int property with a fresh IntValue and the given binding
                // mode, marked as not default.
                return new Property(propertyName)
                {
                    Type = "Int",
                    Value = new IntValue(),
                    IsDefault = false,
                    Bindable = bindable
                };
            }

            public void Add(IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            public void Dispose()
            {
                // Standard dispose pattern: the work is done in Dispose(bool), and finalization is
                // suppressed afterwards.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            public IDictionary<string, object> GetSaveDictionary()
            {
                throw new NotImplementedException();
            }

            public void Insert(int index, IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            public bool SetPropertyValue(IProperty property, IPropertyValue value)
            {
                throw new NotImplementedException();
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Disposing only clears Name. disposed is set even when called with false,
                        // so later calls do nothing.
                        Name = null;
                    }
                }

                disposed = true;
            }
        }
    }
}
