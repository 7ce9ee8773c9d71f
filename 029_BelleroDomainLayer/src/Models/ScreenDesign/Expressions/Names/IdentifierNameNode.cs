namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using Interface.Models.ScreenDesign.TOA;
    using Microsoft.CodeAnalysis;

    /// <summary>
    /// IdentifierNameNode class
    /// </summary>
    internal class IdentifierNameNode : TerminalNode
    {
        #region Privates

        /// <summary>
        /// 識別子
        /// </summary>
        private AbstractIdentifier identifier;

        /// <summary>
        /// 識別子型
        /// </summary>
        private ObjectTypeHelper.ObjectType identifierType;

        /// <summary>
        /// 名前付き定数の定義リスト
        /// </summary>
        private IDictionary<string, string> namedFuncList = new Dictionary<string, string>
                                                          {
                                                              { "_Math_PI", "ExpLib.PI" },
                                                              { "_Math_Napier", "ExpLib.E" },
                                                              { "_Math_Random", "ExpLib.random()" },
                                                              { "___FromData___", "[FromData]" }
                                                          };
        #endregion

        /// <summary>
        /// Initializes a new instance of the IdentifierNameNode class
        /// </summary>
        /// <param name="service">transerved service</param>
        /// <param name="rootNode">rootNode object</param>
        /// <param name="data">saved data</param>
        /// <param name="parser">expression parser</param>
        public IdentifierNameNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
            // Saved data is rebuilt without any lookup by kind. The subclass is chosen only from
            // the stored ObjectType.
            this.identifier = Create(this, data);
        }

        /// <summary>
        /// Initializes a new instance of the IdentifierNameNode class
        /// </summary>
        /// <param name="service">The Target service object</param>
        /// <param name="rootNode">The root node</param>
        /// <param name="node">The syntax node</param>
        /// <param name="parser">The expression parser</param>
        /// <param name="nameSpace">name of space</param>
        public IdentifierNameNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser, string nameSpace)
            : base(service, rootNode, node, parser)
        {
            var skipIdentifierResolve = parser.SkipIdentifierResolve;

            if (!skipIdentifierResolve)
            {
                // The "@Property" namespace forces resolution to be skipped even when the parser
                // would resolve names, so a property name is never mistaken for a variable or an
                // object.
                skipIdentifierResolve = nameSpace == "@Property";
            }

            this.identifier = Create(this, node, skipIdentifierResolve, nameSpace);
        }

        /// <summary>
        /// Gets the dummy string
        /// </summary>
        public static string DummyString
        {
            // This marker text is matched exactly by Create and written back by
            // DummyIdentifiner.ToString, so both must stay in step.
            get
            {
                return "_D_u_m_m_y_";
            }
        }

        /// <summary>
        /// Gets a value indicating whether show name or not
        /// </summary>
        public bool HideObjectName
        {
            get
            {
                // No identifier means the name is shown. Alarm, alarm group, logging and
                // operation-log kinds hide it.
                return this.identifier?.HideObjectName ?? false;
            }
        }

        /// <summary>
        /// Gets or sets the identifier type
        /// </summary>
        public ObjectTypeHelper.ObjectType IdentifierType
        {
            get
            {
                // The actual identifier subclass decides the type. The value stored through the
                // setter is used only when the subclass has no type of its own, such as
                // SimpleIdentifier or DummyIdentifiner.
                if (this.identifier == null)
                {
                    return ObjectTypeHelper.ObjectType.Unknown;
                }

                if (this.identifier is VariableIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.Variable;
                }
                else if (this.identifier is ScreenObjectIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.Object;
                }
                else if (this.identifier is LanguageTableIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.LanguageTable;
                }
                else if (this.identifier is TargetConfigurationsIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.TargetConfigurations;
                }
                else if (this.identifier is AlarmGroupIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.AlarmGroup;
                }
                else if (this.identifier is AlarmIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.Alarm;
                }
                else if (this.identifier is DataLoggingIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.DataLogging;
                }
                else if (this.identifier is RecipeIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.Recipe;
                }
                else if (this.identifier is RecipeControlIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.RecipeControl;
                }
                else if (this.identifier is OperationLogIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.OperationLog;
                }
                else if (this.identifier is NamedConstantIdentifier)
                {
                    return ObjectTypeHelper.ObjectType.NamedConstant;
                }
                else if (this.identifierType != ObjectTypeHelper.ObjectType.Unknown)
                {
                    return this.identifierType;
                }

                return ObjectTypeHelper.ObjectType.Unknown;
            }

            set
            {
                this.identifierType = value;
            }
        }

        /// <summary>
        /// Gets the type of object
        /// </summary>
        private string ObjectType
        {
            // Alarm and AlarmGroup share the "Alarm" source type, and Recipe and RecipeControl
            // share "Recipes". Any other kind gives null, so GenerateSourceDictionary then writes
            // a null ObjectType.
            get
            {
                switch (this.IdentifierType)
                {
                    case ObjectTypeHelper.ObjectType.Variable:
                        return "Variables";
                    case ObjectTypeHelper.ObjectType.Object:
                        return "Container";
                    case ObjectTypeHelper.ObjectType.TargetConfigurations:
                        return "TargetConfigurations";
                    case ObjectTypeHelper.ObjectType.Alarm:
                    case ObjectTypeHelper.ObjectType.AlarmGroup:
                        return "Alarm";
                    case ObjectTypeHelper.ObjectType.DataLogging:
                        return "Logging";
                    case ObjectTypeHelper.ObjectType.Recipe:
                    case ObjectTypeHelper.ObjectType.RecipeControl:
                        return "Recipes";
                    case ObjectTypeHelper.ObjectType.OperationLog:
                        return "OperationLog";
                    case ObjectTypeHelper.ObjectType.NamedConstant:
                        return "NamedConstant";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Get namespace
        /// </summary>
        /// <param name="nameSpace">name of space</param>
        /// <returns>type of object</returns>
        public static ObjectTypeHelper.ObjectType GetTypeFromNamespace(string nameSpace)
        {
            // "@Property" and unknown prefixes map to Unknown. Create then turns Unknown into a
            // SimpleIdentifier, or into a screen object for "_TemplatedParent".
            switch (nameSpace)
            {
                case "@Alarm":
                    return ObjectTypeHelper.ObjectType.Alarm;
                case "@AlarmGroup":
                    return ObjectTypeHelper.ObjectType.AlarmGroup;
                case "@Variable":
                    return ObjectTypeHelper.ObjectType.Variable;
                case "@ScreenObject":
                    return ObjectTypeHelper.ObjectType.Object;
                case "@DataLogging":
                    return ObjectTypeHelper.ObjectType.DataLogging;
                case "@OperationLog":
                    return ObjectTypeHelper.ObjectType.OperationLog;
                case "@Recipe":
                    return ObjectTypeHelper.ObjectType.Recipe;
                case "@RecipeControl":
                    return ObjectTypeHelper.ObjectType.RecipeControl;
                case "@Target":
                    return ObjectTypeHelper.ObjectType.TargetConfigurations;
                case "@Property":
                default:
                    return ObjectTypeHelper.ObjectType.Unknown;
            }
        }

        /// <summary>
        /// Gets the source data with specified value
        /// </summary>
        /// <param name="value">The new value</param>
        /// <returns>The source data</returns>
        public IDictionary<string, object> GenerateSourceDictionary(string value)
        {
            if (this.IdentifierType == ObjectTypeHelper.ObjectType.NamedConstant)
            {
                // A constant missing from namedFuncList gets an empty expression body instead of
                // an exception. Passing a null key to ContainsKey throws, so the identifier must
                // be set before this runs.
                var func = this.namedFuncList.ContainsKey(this.identifier?.ToString()) ? this.namedFuncList[this.identifier?.ToString()] : string.Empty;
                var expression = TOAHelper.GetExpressionData(null, null, (x, y) => string.Format(CultureInfo.InvariantCulture, "{0}", func), true, true);
                // The constant is registered as a separate expression, and the entry points to
                // that expression's ResultValue instead of to a named object. The key is null if
                // any of the services is missing.
                var key = this.ExternalResource?.ScreenService?.ExpressionGeneratorService?.RegisterExpression(expression);

                return new Dictionary<string, object>
                {
                    { "ObjectType", "Expressions" },
                    { "ObjectName", key },
                    { "TargetProperty", new List<object> { "ResultValue" } }
                };
            }

            if (this.IdentifierType == ObjectTypeHelper.ObjectType.Object)
            {
                var objectIdentifier = this.identifier as ScreenObjectIdentifier;
                // The screen itself is addressed as "Parent", with no name. Other screen objects
                // fall through to the entry built from their name.
                if (objectIdentifier != null && objectIdentifier.IsScreen)
                {
                    return new Dictionary<string, object>
                    {
                        { "ObjectType", "Parent" }
                    };
                }
            }

            // The caller's value is used as the object type, so the same name can be bound as
            // "Variables" for indirect and expression sources or by its resolved kind in
            // GetSourceDictionary.
            return new Dictionary<string, object>
                       {
                           { "ObjectType", value },
                           { "ObjectName", this.ToString() }
                       };
        }

        /// <summary>
        /// Gets the source data for indirect array index
        /// </summary>
        /// <returns>The source data</returns>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return this.GenerateSourceDictionary("Variables");
        }

        /// <summary>
        /// Gets the source data for expression
        /// </summary>
        /// <returns>The source data</returns>
        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return this.GenerateSourceDictionary("Variables");
        }

        /// <summary>
        /// Gets the source data for single level expression
        /// </summary>
        /// <returns>The source data</returns>
        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            // This wraps a single operand in a formula of the form "(id)", where id is the key
            // that CheckAndRegisterValues returns for the target. Every identifier that is not a
            // named constant is bound as "Variables", whatever its resolved kind.
            var svc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var expressionData = new Dictionary<string, object>();
            expressionData["Type"] = "Formula";
            var values = new List<object>();
            var target = new Dictionary<string, object>();
            if (this.IdentifierType == ObjectTypeHelper.ObjectType.NamedConstant)
            {
                var func = this.namedFuncList.ContainsKey(this.identifier?.ToString()) ? this.namedFuncList[this.identifier?.ToString()] : string.Empty;
                var expression = TOAHelper.GetExpressionData(null, null, (x, y) => string.Format(CultureInfo.InvariantCulture, "{0}", func), true, true);
                var key = svc?.RegisterExpression(expression);

                target["ObjectType"] = "Expressions";
                target["ObjectName"] = key;
                target["TargetProperty"] = new List<object> { "ResultValue" };
            }
            else
            {
                target["ObjectType"] = "Variables";
                target["ObjectName"] = this.ToString();
            }

            var id = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(target), ref values);

            expressionData["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", id);
            expressionData["Values"] = values;

            // If the expression service is missing, the key becomes an empty string instead of
            // null, so the result always carries a two-item Object list.
            var expressionDataKey = svc?.RegisterExpression(expressionData) ?? string.Empty;

            return new Dictionary<string, object>
                       {
                           { "Object", new List<object> { "Expressions", expressionDataKey } },
                           { "Property", new List<object> { "ResultValue" } }
                       };
        }

        /// <summary>
        /// Gets the source data
        /// </summary>
        /// <returns>The source data</returns>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            return this.GenerateSourceDictionary(this.ObjectType);
        }

        /// <summary>
        /// Reconstructs by id
        /// </summary>
        public void ReconstructById()
        {
            // Only variables are stored by id, so only they need their name rebuilt after load.
            if (this.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
            {
                this.identifier.ReconstructById();
            }
        }

        /// <summary>
        /// Converts the expression to string
        /// </summary>
        /// <returns>The string of the formatted expression</returns>
        public override string ToExpressionString()
        {
            return this.identifier.ToExpressionString();
        }

        /// <summary>
        /// Converts the string database compatible formatted string
        /// </summary>
        /// <returns>The string of the database compatible format</returns>
        public override string ToIndirectString()
        {
            return this.identifier.ToIndirectString();
        }

        /// <summary>
        /// Converts the string to a formatted string
        /// </summary>
        /// <param name="tabCount">Count of tab</param>
        /// <returns>The string of the formatted expression</returns>
        /// <remarks>
        /// Conversion example
        /// "XXXX.AAAA.xxxx" -> "names.XXXX.Properties.AAAA.xxxx"
        /// </remarks>
        public override string ToLuaString(int tabCount)
        {
            return this.identifier.ToLuaString();
        }

        /// <summary>
        /// Converts the expression to a normalized string
        /// </summary>
        /// <returns>The string of normalized format</returns>
        public override string ToNormalizedString()
        {
            return this.identifier.ToNormalizedString();
        }

        /// <summary>
        /// Converts the expression to string
        /// </summary>
        /// <returns>The identifier string</returns>
        public override string ToString()
        {
            return this.identifier.ToString();
        }

        /// <summary>
        /// Gets the save dictionary
        /// </summary>
        /// <param name="data">data to save</param>
        /// <returns>The save dictionary</returns>
        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
            return this.identifier.ConcatDictionary(data);
        }

        /// <summary>
        /// Creats the identifier node from syntax node
        /// </summary>
        /// <param name="node">script node</param>
        /// <param name="syntaxNode">The syntax node for identifier</param>
        /// <param name="skipIdentifierResolve">Resolve identifier flag</param>
        /// <param name="nameSpace">name of space</param>
        /// <returns>The created node</returns>
        private static AbstractIdentifier Create(ScriptNode node, SyntaxNode syntaxNode, bool skipIdentifierResolve = false, string nameSpace = "")
        {
            var expression = syntaxNode.ToString();

            return Create(node, expression, skipIdentifierResolve, nameSpace);
        }

        /// <summary>
        /// Creats the identifier node from dictionary
        /// </summary>
        /// <param name="node">script node</param>
        /// <param name="data">The saved data</param>
        /// <returns>The created node</returns>
        private static AbstractIdentifier Create(ScriptNode node, IDictionary<string, object> data)
        {
            // The ObjectType strings here must match the ones written by each ConcatDictionary.
            // Any other value, including "Property", loads as a SimpleIdentifier. A missing key
            // throws KeyNotFoundException.
            var type = data["ObjectType"] as string;
            switch (type)
            {
                case "Object":
                    return new ScreenObjectIdentifier(node, data);
                case "Variable":
                    return new VariableIdentifier(node, data);
                case "LanguageTable":
                    return new LanguageTableIdentifier(node);
                case "Target":
                    return new TargetConfigurationsIdentifier(node);
                case "AlarmGroup":
                    return new AlarmGroupIdentifier(node, data);
                case "Recipe":
                    return new RecipeIdentifier(node);
                case "RecipeControl":
                    return new RecipeControlIdentifier(node);
                case "NamedConstant":
                    return new NamedConstantIdentifier(node, data);
                case "Alarm":
                    return new AlarmIdentifier(node);
                case "DataLogging":
                    return new DataLoggingIdentifier(node, data);
                case "OperationLog":
                    return new OperationLogIdentifier(node);
                case "Dummy":
                    return new DummyIdentifiner(node);
                default:
                    return new SimpleIdentifier(node);
            }
        }

        /// <summary>
        /// Creats the identifier node
        /// </summary>
        /// <param name="node">script node</param>
        /// <param name="expression">The expression</param>
        /// <param name="skipIdentifierResolve">Resolve identifier flag</param>
        /// <param name="nameSpace">name of space</param>
        /// <returns>The created node</returns>
        private static AbstractIdentifier Create(ScriptNode node, string expression, bool skipIdentifierResolve, string nameSpace)
        {
            // The dummy marker is compared with ordinal comparison and is matched before anything
            // else, so it never reaches the name lookup.
            if (string.Equals(expression, DummyString, StringComparison.Ordinal))
            {
                return new DummyIdentifiner(node);
            }

            // The named constants are recognised before the namespace and skip checks, so they
            // resolve the same way even under "@Property" or when the parser skips resolution.
            // These names must be kept in step with the keys of namedFuncList.
            if (string.CompareOrdinal(expression, "_Math_PI") == 0 ||
                string.CompareOrdinal(expression, "_Math_Napier") == 0 ||
                string.CompareOrdinal(expression, "___FromData___") == 0 ||
                string.CompareOrdinal(expression, "_Math_Random") == 0)
            {
                return new NamedConstantIdentifier(node);
            }

            // The "@Property" namespace already sets the skip flag in the constructor. The check
            // is repeated here because the save path calls this method directly with its own flag.
            if (skipIdentifierResolve || nameSpace == "@Property")
            {
                return new SimpleIdentifier(node);
            }

            ObjectTypeHelper.ObjectType type;

            // With no namespace, the kind is found by looking the name up against the screen and
            // the external services. With a namespace, the prefix alone decides the kind and no
            // lookup is done.
            if (string.IsNullOrEmpty(nameSpace))
            {
                type = ObjectTypeHelper.GetObjectType(expression, node.RootNode, node.ExternalResource);
            }
            else
            {
                type = GetTypeFromNamespace(nameSpace);
            }

            switch (type)
            {
                case ObjectTypeHelper.ObjectType.Object:
                    return new ScreenObjectIdentifier(node);
                case ObjectTypeHelper.ObjectType.Variable:
                    return new VariableIdentifier(node);
                case ObjectTypeHelper.ObjectType.LanguageTable:
                    return new LanguageTableIdentifier(node);
                case ObjectTypeHelper.ObjectType.TargetConfigurations:
                    return new TargetConfigurationsIdentifier(node);
                case ObjectTypeHelper.ObjectType.AlarmGroup:
                    return new AlarmGroupIdentifier(node);
                case ObjectTypeHelper.ObjectType.Alarm:
                    return new AlarmIdentifier(node);
                case ObjectTypeHelper.ObjectType.DataLogging:
                    return new DataLoggingIdentifier(node);
                case ObjectTypeHelper.ObjectType.Recipe:
                    return new RecipeIdentifier(node);
                case ObjectTypeHelper.ObjectType.RecipeControl:
                    return new RecipeControlIdentifier(node);
                case ObjectTypeHelper.ObjectType.OperationLog:
                    return new OperationLogIdentifier(node);
                case ObjectTypeHelper.ObjectType.NamedConstant:
                    return new NamedConstantIdentifier(node);
                default:
                    // "_TemplatedParent" is treated as a screen object even when the lookup finds
                    // nothing by that name. The check applies only when neither the namespace nor
                    // the lookup gives a known type.
                    if (string.Equals(expression, "_TemplatedParent", StringComparison.Ordinal))
                    {
                        return new ScreenObjectIdentifier(node);
                    }

                    return new SimpleIdentifier(node);
            }
        }

        /// <summary>
        /// Abstract identifier node
        /// </summary>
        private abstract class AbstractIdentifier
        {
            #region Properties

            /// <summary>
            /// Gets the script node
            /// </summary>
            protected ScriptNode Node { get; private set; }

            /// <summary>
            /// Gets a value indicating whether show identifier or not
            /// </summary>
            public virtual bool HideObjectName
            {
                get
                {
                    return false;
                }
            }

            #endregion

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public abstract IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data);

            /// <summary>
            /// Initializes a new instance of the AbstractIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public AbstractIdentifier(ScriptNode node)
            {
                this.Node = node;
            }

            /// <summary>
            /// Reconstructs by id
            /// </summary>
            public virtual void ReconstructById()
            {
            }

            /// <summary>
            /// Converts the expression to a string
            /// </summary>
            /// <returns>The string of the formatted expression</returns>
            public virtual string ToExpressionString()
            {
                return this.ToString();
            }

            /// <summary>
            /// Converts the string database compatible formatted string
            /// </summary>
            /// <returns>The string of the database compatible format</returns>
            public virtual string ToIndirectString()
            {
                // Only variables produce an indirect operand string. Every other kind returns an
                // empty string.
                return string.Empty;
            }

            /// <summary>
            /// Converts the string to a formatted string
            /// </summary>
            /// <returns>The string of the formatted expression</returns>
            /// <remarks>
            /// Conversion example
            /// "XXXX.AAAA.xxxx" -> "names.XXXX.Properties.AAAA.xxxx"
            /// </remarks>
            public virtual string ToLuaString()
            {
                return this.ToString();
            }

            /// <summary>
            /// Converts the identifier string to normalized string
            /// </summary>
            /// <returns>The string of normalized format</returns>
            public virtual string ToNormalizedString()
            {
                return this.ToString();
            }
        }

        /// <summary>
        /// Alarm group node
        /// </summary>
        private class AlarmGroupIdentifier : AbstractIdentifier
        {
            #region Privates

            /// <summary>
            /// Alarm group id
            /// </summary>
            private int alarmGroupId;

            /// <summary>
            /// Alarm group name
            /// </summary>
            private string alarmGroupName;

            /// <summary>
            /// Alarm group type
            /// </summary>
            private AlarmGroupType alarmGroupType;

            #endregion

            /// <summary>
            /// Gets the hide object name flag
            /// </summary>
            public override bool HideObjectName
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Initializes a new instance of the AlarmGroupIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public AlarmGroupIdentifier(ScriptNode node)
                : base(node)
            {
                // The lookup includes system groups, as the true argument suggests. A name that is
                // not found keeps the Alarm type and the id -1.
                var group = ObjectTypeHelper.GetAlarmGroupsAsIPropertyObject(node.ExternalResource.AlarmService, true).FirstOrDefault(x => string.Equals(x.Name, node.Expression)) as IAlarmGroup;

                this.alarmGroupType = group != null ? group.GroupType : AlarmGroupType.Alarm;
                this.alarmGroupId = group != null ? group.GroupId : -1;
                this.alarmGroupName = node.Expression;
            }

            /// <summary>
            /// Initializes a new instance of the AlarmGroupIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            /// <param name="data">saved data</param>
            public AlarmGroupIdentifier(ScriptNode node, IDictionary<string, object> data)
                : base(node)
            {
                this.alarmGroupType = AlarmGroupType.Alarm;
                object output;
                if (data.TryGetValue("AlarmGroupType", out output))
                {
                    // The group type is saved as its integer value by ConcatDictionary and parsed
                    // back with the invariant culture. A value that is not an integer throws
                    // FormatException.
                    this.alarmGroupType = (AlarmGroupType)int.Parse(output.ToString(), CultureInfo.InvariantCulture);
                }

                this.alarmGroupId = -1;
                if (data.TryGetValue("AlarmGroupID", out output))
                {
                    this.alarmGroupId = int.Parse(output?.ToString(), CultureInfo.InvariantCulture);
                }

                this.alarmGroupName = string.Empty;
                if (data.TryGetValue("Expression", out output))
                {
                    this.alarmGroupName = output?.ToString();
                }

                // The saved "AlarmGroupName" entry is the one that takes effect for the group
                // name.
                this.alarmGroupName = string.Empty;
                if (data.TryGetValue("AlarmGroupName", out output))
                {
                    this.alarmGroupName = output?.ToString();
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "AlarmGroup";
                data["AlarmGroupType"] = (int)this.alarmGroupType;
                data["AlarmGroupID"] = this.alarmGroupId;
                data["AlarmGroupName"] = this.alarmGroupName;
                data["Expression"] = this.alarmGroupName;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                // The system error group is not checked in AlarmGroups, so it is matched
                // separately by name. A group found nowhere shows as "[undefined]" followed by the
                // name.
                var alarmGroup = this.Node?.ExternalResource?.AlarmService?.AlarmGroups?.FirstOrDefault(x => x.Name == this.alarmGroupName);
                if (alarmGroup == null)
                {
                    if (this.Node?.ExternalResource?.AlarmService?.SystemErrorGroup?.Name == this.alarmGroupName)
                    {
                        alarmGroup = this.Node?.ExternalResource?.AlarmService?.SystemErrorGroup;
                    }
                }

                return alarmGroup == null ? string.Concat("[undefined]", this.alarmGroupName) : alarmGroup.Name;
            }
        }

        /// <summary>
        /// Alarm node
        /// </summary>
        private class AlarmIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Gets the hide object name flag
            /// </summary>
            public override bool HideObjectName
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Initializes a new instance of the AlarmIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public AlarmIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Alarm";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return this.Node.Expression;
            }
        }

        /// <summary>
        /// DataLogging node
        /// </summary>
        private class DataLoggingIdentifier : AbstractIdentifier
        {
            #region Privates

            /// <summary>
            /// The logging group name
            /// </summary>
            private string loggingGroupName;

            #endregion

            /// <summary>
            /// Gets the hide object name flag
            /// </summary>
            public override bool HideObjectName
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Initializes a new instance of the DataLoggingIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public DataLoggingIdentifier(ScriptNode node)
                : base(node)
            {
                this.loggingGroupName = node.Expression;
            }

            /// <summary>
            /// Initializes a new instance of the DataLoggingIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            /// <param name="data">saved data</param>
            public DataLoggingIdentifier(ScriptNode node, IDictionary<string, object> data)
                : base(node)
            {
                this.loggingGroupName = string.Empty;
                object output;
                // If the key is missing, the name stays empty rather than null, and ToString then
                // gives "[undefined]" alone.
                if (data.TryGetValue("LoggingGroupName", out output))
                {
                    this.loggingGroupName = output?.ToString();
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "DataLogging";
                data["LoggingGroupName"] = this.loggingGroupName;
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                // The group is looked up on each call, so a deleted or renamed logging group shows
                // as "[undefined]" followed by the saved name.
                var loggingGroup = this.Node?.ExternalResource?.DataLoggingService?.GetLoggingGroups()?.FirstOrDefault(x => x.Name == this.loggingGroupName);

                return loggingGroup == null ? string.Concat("[undefined]", this.loggingGroupName) : loggingGroup.Name;
            }
        }

        /// <summary>
        /// Dummy node
        /// </summary>
        private class DummyIdentifiner : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the DummyIdentifiner class
            /// </summary>
            /// <param name="node">The node</param>
            public DummyIdentifiner(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Dummy";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return DummyString;
            }
        }

        /// <summary>
        /// LanguageTable node
        /// </summary>
        private class LanguageTableIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the LanguageTableIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public LanguageTableIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "LanguageTable";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return this.Node.Expression;
            }
        }

        /// <summary>
        /// NamedConstant node
        /// </summary>
        private class NamedConstantIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// The name of NamedConstant
            /// </summary>
            private string name;

            /// <summary>
            /// Initializes a new instance of the NamedConstantIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public NamedConstantIdentifier(ScriptNode node)
                : base(node)
            {
                this.name = node.Expression;
            }

            /// <summary>
            /// Initializes a new instance of the NamedConstantIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            /// <param name="data">saved data</param>
            public NamedConstantIdentifier(ScriptNode node, IDictionary<string, object> data)
                : base(node)
            {
                if (data.TryGetValue("Expression", out object name))
                {
                    this.name = name.ToString();
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "NamedConstant";
                // The constant's name is saved as Expression, and the data-based constructor reads
                // it back.
                data["Expression"] = this.ToExpressionString();

                return data;
            }

            /// <summary>
            /// Converts the identifier string to lua expression
            /// </summary>
            /// <returns>The converted identifier string</returns>
            public override string ToLuaString()
            {
                // The script text is the raw constant name. The mapping to its ExpLib form is done
                // only in the data-source entries.
                return this.name;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                // A constant loaded from data without an "Expression" entry has a null name, so
                // ToString returns an empty string.
                return this.name == null ? string.Empty : this.name;
            }
        }

        /// <summary>
        /// OperationLog node
        /// </summary>
        private class OperationLogIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the OperationLogIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public OperationLogIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Gets the hide object name flag
            /// </summary>
            public override bool HideObjectName
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "OperationLog";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return this.Node.Expression;
            }
        }

        /// <summary>
        /// RecipeControl node
        /// </summary>
        private class RecipeControlIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the RecipeControlIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public RecipeControlIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "RecipeControl";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string to normalized string
            /// </summary>
            /// <returns>The string of normalized format</returns>
            public override string ToNormalizedString()
            {
                // The bare name "RecipeControls" is rewritten to its qualified form. Any other
                // name is returned as typed, here and at 1121.
                if (string.Equals(this.Node.Expression, "RecipeControls", StringComparison.Ordinal))
                {
                    return "_Recipe.RecipeControls";
                }

                return base.ToNormalizedString();
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                if (string.Equals(this.Node.Expression, "RecipeControls", StringComparison.Ordinal))
                {
                    return "_Recipe.RecipeControls";
                }

                return this.Node.Expression;
            }
        }

        /// <summary>
        /// Recipe node
        /// </summary>
        private class RecipeIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the RecipeIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public RecipeIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Recipe";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string to normalized string
            /// </summary>
            /// <returns>The string of normalized format</returns>
            public override string ToNormalizedString()
            {
                return base.ToNormalizedString();
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                var isValid = false;
                var expression = this.Node?.Expression;
                string controlName;
                // A recipe name counts as valid only if it resolves to a target object and also
                // equals the code name generated from that control's name, compared exactly.
                // Otherwise it gets the "[undefined]" prefix.
                if (!string.IsNullOrEmpty(expression) && ObjectTypeHelper.GetRecipeTargetObject(expression, this.Node.ExternalResource, out controlName) != null)
                {
                    var code = ObjectTypeHelper.GetRecipeTargetCodeGenerateName(controlName);
                    if (string.CompareOrdinal(expression, code) == 0)
                    {
                        isValid = true;
                    }
                }

                return isValid ? expression : "[undefined]" + expression;
            }
        }

        /// <summary>
        /// Container node
        /// </summary>
        private class ScreenObjectIdentifier : AbstractIdentifier
        {
            #region Properties

            /// <summary>
            /// Gets or sets a value indicating whether active screen
            /// </summary>
            public bool IsScreen { get; set; }

            /// <summary>
            /// The screen object found by name
            /// </summary>
            private IPropertyObject screenObject;

            #endregion

            /// <summary>
            /// Initializes a new instance of the ScreenObjectIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public ScreenObjectIdentifier(ScriptNode node)
                : base(node)
            {
                // The search is by exact, case-sensitive name through the root and all its
                // descendants, and the first match wins. IsScreen is set only when the match is
                // the screen itself.
                this.screenObject = Node.RootNode.DescendantsAndSelf().FirstOrDefault(x => string.Equals(Node.Expression, x.Name, StringComparison.Ordinal));
                if (this.screenObject is IScreen)
                {
                    this.IsScreen = true;
                }
            }

            /// <summary>
            /// Initializes a new instance of the ScreenObjectIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            /// <param name="data">saved data</param>
            public ScreenObjectIdentifier(ScriptNode node, IDictionary<string, object> data)
                : base(node)
            {
                if (data.TryGetValue("Expression", out object value))
                {
                    this.screenObject = Node.RootNode.DescendantsAndSelf().FirstOrDefault(x => string.Equals(Node.Expression, x.Name, StringComparison.Ordinal));
                }

                // A missing or unparsable "IsScreen" entry leaves the flag false, because TryParse
                // yields false on failure.
                if (data.TryGetValue("IsScreen", out value))
                {
                    bool.TryParse(value?.ToString(), out var result);
                    this.IsScreen = result;
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Object";
                // When IsScreen is set, this is the root node's name rather than the typed name,
                // so saving and reloading keep the same text for the screen itself.
                data["Expression"] = this.ToString(); // IsScreenならRootNodeになるのでこちらで統一
                data["IsScreen"] = this.IsScreen;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToExpressionString()
            {
                // The ".Properties" suffix is added to the name that ToString returns, which is
                // the root name when IsScreen is set.
                return this.ToString() + ".Properties";
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToLuaString()
            {
                var targetName = this.ToString();
                if (targetName != null)
                {
                    // "_TemplatedParent" also begins with an underscore, so it must be checked
                    // first. Otherwise it would be emitted without the "names." prefix.
                    if (string.Equals(targetName, "_TemplatedParent", StringComparison.Ordinal))
                    {
                        return "names._TemplatedParent.Properties";
                    }

                    // Names that begin with an underscore are emitted as they are. All other names
                    // are placed under "names.". For example, "Lamp1" gives
                    // "names.Lamp1.Properties", and "_Self" gives "_Self.Properties".
                    return (targetName.StartsWith("_", StringComparison.OrdinalIgnoreCase) ? targetName : "names." + targetName) + ".Properties";
                }

                return string.Empty;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                if (this.IsScreen)
                {
                    // The root node's current name is returned, so a renamed screen is still
                    // referred to correctly.
                    return this.Node?.RootNode?.Name;
                }

                if (this.screenObject != null)
                {
                    return this.screenObject.Name;
                }

                return this.Node.Expression;
            }
        }

        /// <summary>
        /// Simple node
        /// </summary>
        private class SimpleIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the SimpleIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public SimpleIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                var isProperty = IsSimpleProperty(this.Node);
                // Resolution is retried here at save time without a namespace, so a name that was
                // left unresolved at parse time is saved as whatever kind it resolves to now. When
                // the name is a member or invoked name, the skip flag is set, so it stays a
                // SimpleIdentifier and is saved as "Property".
                var identifier = Create(this.Node, this.Node.Expression, isProperty, string.Empty);

                // Any kind other than SimpleIdentifier writes its own ObjectType and fields, so
                // the "Property" fallback below is written only when resolution again finds
                // nothing.
                if (!(identifier is SimpleIdentifier))
                {
                    return identifier.ConcatDictionary(data);
                }

                data["ObjectType"] = "Property";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return this.Node.Expression;
            }

            /// <summary>
            /// Determines whether the specified syntax is invocation
            /// </summary>
            /// <param name="d">The syntax node</param>
            /// <returns>
            ///   <c>true</c> if the specified syntax is invocation; otherwise, <c>false</c>.
            /// </returns>
            private static bool InvocationCheck(ScriptNode d)
            {
                var parentNode = d?.Parent as InvocationExpressionNode;

                // Spaces are removed from the invoked expression's text before it is compared with
                // this node's text. A name counts as invoked only when it is the whole callee.
                if (parentNode != null && parentNode.Children?.FirstOrDefault()?.ToString()?.Replace(" ", string.Empty) == d?.ToString())
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Determines whether the specified syntax is property call
            /// </summary>
            /// <param name="d">The syntax node</param>
            /// <returns>
            ///   <c>true</c> if the specified syntax is property call; otherwise, <c>false</c>.
            /// </returns>
            private static bool IsSimpleProperty(ScriptNode d)
            {
                return MemberAccessCheck(d) || InvocationCheck(d);
            }

            /// <summary>
            /// Determines whether the specified syntax is member access
            /// </summary>
            /// <param name="d">The syntax node</param>
            /// <returns>
            ///   <c>true</c> if the specified syntax is member access; otherwise, <c>false</c>.
            /// </returns>
            private static bool MemberAccessCheck(ScriptNode d)
            {
                var parentNode = d?.Parent as SimpleMemberAccessExpressionNode;

                // A member access with fewer than two children is not treated as one.
                if (parentNode != null && parentNode.Children.Count > 1)
                {
                    // A name on the right of a member access, as in "a.Name", is a member and is
                    // not resolved. A name on the left counts only if the whole access is invoked,
                    // as in "Name.Do()".
                    if (parentNode.Children[1]?.ToString() == d?.ToString())
                    {
                        return true;
                    }
                    else if (parentNode.Children[0]?.ToString() == d?.ToString())
                    {
                        return InvocationCheck(d.Parent.As<ScriptNode>());
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// TargetConfigurations node
        /// </summary>
        private class TargetConfigurationsIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Initializes a new instance of the TargetConfigurationsIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public TargetConfigurationsIdentifier(ScriptNode node)
                : base(node)
            {
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Target";
                data["Expression"] = this.Node.Expression;

                return data;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                return this.Node.Expression;
            }
        }

        /// <summary>
        /// Variable node
        /// </summary>
        private class VariableIdentifier : AbstractIdentifier
        {
            /// <summary>
            /// Id of variable
            /// </summary>
            private int variableId;

            /// <summary>
            /// Name of variable
            /// </summary>
            private string variableName;

            /// <summary>
            /// Initializes a new instance of the VariableIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            public VariableIdentifier(ScriptNode node)
                : base(node)
            {
                this.variableName = node?.Expression;
                this.variableId = node?.ExternalResource?.VariableService?.FindByName(node.Expression)?.Id ?? -1;
            }

            /// <summary>
            /// Initializes a new instance of the VariableIdentifier class
            /// </summary>
            /// <param name="node">The node</param>
            /// <param name="data">saved data</param>
            public VariableIdentifier(ScriptNode node, IDictionary<string, object> data)
                : base(node)
            {
                object output;
                if (data.TryGetValue("VariableName", out output))
                {
                    this.variableName = output?.ToString();
                }

                if (data.TryGetValue("Expression", out output))
                {
                    // The saved "Expression" entry for a variable holds its numeric id, not its
                    // name, because ConcatDictionary writes variable.Id there. The value is parsed
                    // with the invariant culture so it reads the same on any locale.
                    var id = int.Parse(output.ToString(), CultureInfo.InvariantCulture);
                    this.variableId = id;
                }
            }

            /// <summary>
            /// Concats the dictionary
            /// </summary>
            /// <param name="data">The base dictionary</param>
            /// <returns>The data</returns>
            public override IDictionary<string, object> ConcatDictionary(IDictionary<string, object> data)
            {
                data["ObjectType"] = "Variable";
                // The lookup is by name, so a renamed variable is saved under its current id. If
                // the name no longer resolves, -1 is stored together with the old name.
                IVariable variable = this.Node?.ExternalResource?.VariableService?.FindByName(this.variableName);
                data["Expression"] = variable != null ? variable.Id : -1;
                data["VariableName"] = variable != null ? variable.Name : this.variableName;

                return data;
            }

            /// <summary>
            /// Reconstructs by id
            /// </summary>
            public override void ReconstructById()
            {
                var variable = this.Node?.ExternalResource?.VariableService?.FindById(this.variableId);

                // If the id no longer matches a variable, the last known name is kept rather than
                // cleared.
                this.variableName = variable?.Name ?? this.variableName;
            }

            /// <summary>
            /// Converts the identifier string to indirect string
            /// </summary>
            /// <returns>The converted identifier string</returns>
            public override string ToIndirectString()
            {
                // This builds a script table entry that names the operand. For example, a variable
                // "Speed" gives { type = "operand", value = "Speed", }. An unresolved name carries
                // its "[undefined]" prefix inside the value.
                return "{ type = \"operand\", value = \"" + this.ToString() + "\", }";
            }

            /// <summary>
            /// Converts the identifier string to lua expression
            /// </summary>
            /// <returns>The converted identifier string</returns>
            public override string ToLuaString()
            {
                // Variables produce no script text here and no normalized text at 1539. Their
                // reference is emitted through the data-source entries or through ToIndirectString
                // instead.
                return string.Empty;
            }

            /// <summary>
            /// Converts the identifier string to normalized string
            /// </summary>
            /// <returns>The string of normalized format</returns>
            public override string ToNormalizedString()
            {
                return string.Empty;
            }

            /// <summary>
            /// Converts the identifier string
            /// </summary>
            /// <returns>The converted string</returns>
            public override string ToString()
            {
                var variable = this.Node?.ExternalResource?.VariableService?.FindByName(this.variableName);
                if (variable != null)
                {
                    // The cached id is refreshed whenever the name resolves, so a later
                    // ReconstructById restores the name from the most recently seen id.
                    this.variableId = variable.Id;
                    return variable.Name;
                }

                // A name that matches a variable folder, and not a variable, is shown without the
                // "[undefined]" prefix. The cached id is left unchanged in that case.
                var folderVariable = this.Node?.ExternalResource?.VariableService?.FindFolderByName(this.variableName);
                if (folderVariable != null)
                {
                    return this.variableName;
                }

                // The "[undefined]" prefix marks names that match neither a variable nor a folder.
                // For example, "Tank1" becomes "[undefined]Tank1".
                return "[undefined]" + this.variableName;
            }
        }
    }
}
