/*
 * Turns an indexed expression such as A[i] or A[i][j] in a screen-design expression tree into
 * source dictionaries, Lua text, indirect-description tables and display strings. The first child
 * is the indexed expression and the second is its bracket list. The three source-dictionary
 * methods share one pattern: take the dictionary of the first non-element-access node under the
 * first child, reduce each bracket list in this chain to a constant or a dictionary, then either
 * rewrite ObjectType and ObjectName or add an ElementAccess entry. When a subscript is not
 * constant, UpdateIndirectDictionary parses the base variable's full name, probes neighbouring
 * element names for each dimension's range and id stride, nests one descriptor per subscript and
 * registers the outermost one.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
    using Bellero.DomainLayer.Services.ScreenDesign;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    using Microsoft.CodeAnalysis;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// The <see cref="ElementAccessExpressionNode"/> represents element access expression
    /// </summary>
    internal class ElementAccessExpressionNode : IntermediateNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementAccessExpressionNode"/> class.
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="rootNode">
        /// The root Node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="parser">
        /// The parser.
        /// </param>
        public ElementAccessExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementAccessExpressionNode"/> class.
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="rootNode">
        /// The root Node.
        /// </param>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <param name="parser">
        /// The parser.
        /// </param>
        public ElementAccessExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true)
        {
            // The whole element access, brackets included, such as Arr[i], becomes the expression
            // text.
            this.Expression = node.ToString();
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsDefault
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets the array indirect source dictionary.
        /// </summary>
        /// <returns>
        /// The <see cref="IDictionary`2" />.
        /// </returns>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            // Walks past nested element accesses, so for A[1][2] the dictionary comes from a node
            // beneath the element access A[1] rather than from A[1] itself.
            var child = this.Children.First().Flatten().FirstOrDefault(x => !(x is ElementAccessExpressionNode));

            if (child == null)
            {
                // Returns null, not an empty dictionary, when the first child holds nothing but
                // element accesses.
                return null;
            }

            // Keeps only bracket lists that belong to this access chain, so a bracket nested
            // inside a subscript, such as the [1] in A[B[1]], is not read as an extra dimension of
            // A.
            var elems = this.Flatten().OfType<BracketedArgumentListNode>().Where(x => this.IsChildBracket(x));

            // The projection below sets this flag as it runs, and ToArray forces it to run before
            // the flag is read; a lazy sequence would leave the flag false at the check.
            bool indirect = false;

            var dic = child.GetArrayIndirectSourceDictionary();

            // Each bracket list reduces to one entry. A single constant argument gives its value
            // ([0] gives 0). A single non-constant argument gives its dictionary ([i] gives i's
            // dictionary). Several arguments where any dictionary has more than one key give the
            // whole list. Any other case gives null.
            var subscripts = elems
                .Select(x => x.GetArrayIndirectSourceDictionary().GetValue<IList<IDictionary<string, object>>>("BracketedArgs", new List<IDictionary<string, object>>()))
                .Select(
                    x =>
                        {
                            if (x.Count == 1)
                            {
                                var value = x.First();
                                if (value.TryGetValue("ConstantValue", out var cv))
                                {
                                    return cv;
                                }

                                // A single argument without ConstantValue makes the whole access
                                // indirect.
                                indirect = true;
                                return value;
                            }

                            // With several arguments, one entry carrying more than one key sends
                            // the list whole to the multi-dimension path; a list whose entries all
                            // have at most one key becomes null.
                            if (x.Any(y => y.Count > 1))
                            {
                                indirect = true;
                                return x;
                            }

                            return null;
                        }).ToArray();

            // First throws when the first child contains no identifier; the first identifier found
            // is treated as the array's root.
            var leftest = this.Children.First().Flatten().OfType<IdentifierNameNode>().First();

            // One non-constant subscript anywhere in the chain routes the whole access through the
            // indirect descriptor; with all constants, the full text such as Arr[2] is looked up
            // as one variable name.
            if (indirect)
            {
                this.UpdateIndirectDictionary(dic, leftest, subscripts);
            }
            else
            {
                this.UpdateArrayIndirectNormalDictionary(dic, leftest);
            }

            // Replaces any TargetProperty list inherited from the child dictionary with an empty
            // one, and adds no such key when it was absent.
            if (dic.ContainsKey("TargetProperty"))
            {
                dic["TargetProperty"] = new List<object>();
            }

            // Returned even when neither update method found a variable; the dictionary is then
            // the child's own, with only TargetProperty cleared.
            return dic;
        }

        /// <summary>
        /// The get expression source dictionary.
        /// </summary>
        /// <returns>
        /// The <see cref="IDictionary"/>.
        /// </returns>
        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // Uses the same subscript reduction as GetArrayIndirectSourceDictionary, but only
            // variable roots are rewritten; other roots gain an ElementAccess entry instead.
            var child = this.Children.First().Flatten().FirstOrDefault(x => !(x is ElementAccessExpressionNode));

            if (child != null)
            {
                var elems = this.Flatten().OfType<BracketedArgumentListNode>().Where(x => this.IsChildBracket(x));

                var indirect = false;
                // The child's dictionary is modified in place and returned.
                var dic = child.GetExpressionSourceDictionary();

                var subscripts = elems.Select(x => x.GetExpressionSourceDictionary().GetValue<IList<IDictionary<string, object>>>("BracketedArgs", new List<IDictionary<string, object>>())).Select(
                    x =>
                        {
                            if (x.Count == 1)
                            {
                                var value = x.First();
                                if (value.TryGetValue("ConstantValue", out var cv))
                                {
                                    return cv;
                                }

                                indirect = true;
                                return value;
                            }

                            if (x.Any(y => y.Count > 1))
                            {
                                indirect = true;
                                return x;
                            }

                            return null;
                        }).ToArray();

                var leftest = this.Children.First().Flatten().OfType<IdentifierNameNode>().First();
                // Only roots resolved as variables are rewritten to a variable name; any other
                // root keeps its own ObjectType and ObjectName and receives the subscripts under
                // ElementAccess.
                if (leftest.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                {
                    if (indirect)
                    {
                        this.UpdateIndirectDictionary(dic, leftest, subscripts);
                    }
                    else
                    {
                        this.UpdateArrayIndirectNormalDictionary(dic, leftest);
                    }

                    if (dic.ContainsKey("TargetProperty"))
                    {
                        dic["TargetProperty"] = new List<object>();
                    }
                }
                else
                {
                    if (!indirect)
                    {
                        // Add throws if the child dictionary already has an ElementAccess key.
                        // Integer subscripts are stored one higher, so A[0] stores 1 and A[2]
                        // stores 3, while non-integers pass through. The Select is deferred, so
                        // the conversion runs when the value is enumerated.
                        dic.Add(
                            "ElementAccess",
                            subscripts.Select(
                                x =>
                                    {
                                        int index = 0;
                                        if (int.TryParse(x.ToString(), out index))
                                        {
                                            return index + 1;
                                        }
                                        return x;
                                    }));
                    }
                    else
                    {
                        // With an indirect subscript, the reduced entries are stored as they are:
                        // constants, argument dictionaries or argument lists.
                        dic.Add("ElementAccess", subscripts);
                    }
                }

                return dic;
            }

            // Null when the first child contains only element accesses.
            return null;
        }

        /// <summary>
        /// Gets the source dictionary.
        /// </summary>
        /// <returns>
        /// The <see cref="IDictionary`2" />.
        /// </returns>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            var child = this.Children.First().Flatten().FirstOrDefault(x => !(x is ElementAccessExpressionNode));

            if (child != null)
            {
                var elems = this.Flatten().OfType<BracketedArgumentListNode>().Where(x => this.IsChildBracket(x));

                var indirect = false;
                // The child's dictionary is modified in place and returned.
                var dic = child.GetSourceDictionary();

                var subscripts = elems.Select(x => x.GetSourceDictionary().GetValue<IList<IDictionary<string, object>>>("BracketedArgs", new List<IDictionary<string, object>>()))
                    .Select(
                        x =>
                            {
                                if (x.Count == 1)
                                {
                                    var value = x.First();
                                    if (value.TryGetValue("ConstantValue", out var cv))
                                    {
                                        return cv;
                                    }

                                    indirect = true;
                                    return value;
                                }

                                if (x.Any(y => y.Count > 1))
                                {
                                    indirect = true;
                                    return x;
                                }

                                return null;
                            }).ToArray();

                // Identifiers whose text starts with @ are passed over; when no other identifier
                // exists, leftest is null and the child dictionary is returned without any
                // rewriting.
                var leftest = this.Children.First().Flatten().OfType<IdentifierNameNode>().Where(x => !(x.ToString()?.StartsWith("@", StringComparison.Ordinal) ?? false)).FirstOrDefault();

                if (leftest != null)
                {
                    if (leftest.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
                    {
                        if (indirect)
                        {
                            this.UpdateIndirectDictionary(dic, leftest, subscripts);
                        }
                        else
                        {
                            // Unlike the other two methods, this lookup strips the namespace and
                            // takes ObjectType from the root's GetSourceDictionary.
                            this.UpdateNormalDictionary(dic, leftest);
                        }

                        if (dic.ContainsKey("TargetProperty"))
                        {
                            dic["TargetProperty"] = new List<object>();
                        }
                    }
                    else
                    {
                        if (!indirect)
                        {
                            // Each subscript goes through GetIndexNumber, which keeps an integer
                            // as written when the first TargetProperty entry is Channels and adds
                            // one otherwise.
                            dic.Add(
                                "ElementAccess",
                                subscripts.Select(x => GetIndexNumber(x, dic)));
                        }
                        else
                        {
                            dic.Add("ElementAccess", subscripts);
                        }
                    }
                }

                return dic;
            }

            // Null when the first child contains only element accesses.
            return null;
        }

        /// <summary>
        /// The to array string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToArrayString()
        {
            // A single literal index on a known variable collapses to a direct Lua variable
            // reference; any other shape falls back to the IndirectVariable call.
            var luaString = this.ToLusArrayStringInternal();

            if (!string.IsNullOrEmpty(luaString))
            {
                return luaString;
            }

            // Arr[i] becomes IndirectVariable(<array text of Arr>, function() return <array text
            // of i> end), so the index is wrapped in a Lua function rather than inserted as a
            // value. Skip(1).First() throws when there is no second child.
            return $"IndirectVariable({this.Children.First().As<ScriptNode>().ToArrayString()}, function() return {this.Children.Skip(1).First().As<ScriptNode>().ToArrayString()} end)";
        }

        /// <summary>
        /// Gets expression string of this node.
        /// </summary>
        /// <returns>The <see cref="string"/> value of this node's child expression.
        /// </returns>
        public override string ToExpressionString()
        {
            // Concatenates the children in order, giving the indexed expression followed by its
            // bracket list.
            return this.Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc += x.ToExpressionString());
        }

        /// <summary>
        /// The to indirect string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToIndirectString()
        {
            // If the full text, such as Arr[2], is itself a defined variable, it is emitted as a
            // plain operand with no left or right parts.
            if (base.ExternalResource.VariableService.FindByName(this.ToString()) != null)
            {
                return $"{{ type = \"operand\", value = \"{this}\", }}";
            }

            // Otherwise the first identifier in the subtree is the root; a missing root and an
            // unknown root name both yield an empty string.
            var node = this.Flatten().OfType<IdentifierNameNode>().FirstOrDefault();
            if (node == null)
            {
                return string.Empty;
            }

            if (base.ExternalResource.VariableService.FindByName(node.ToString()) == null)
            {
                return string.Empty;
            }

            // Takes the first child of the second script-node child, the content inside the
            // brackets; First throws when there is no second child.
            var ele = this.Children.OfType<ScriptNode>().Skip(1).First().Children.FirstOrDefault().As<ScriptNode>();

            if (ele == null)
            {
                return string.Empty;
            }

            // Builds a Lua table with the root on the left, the index on the right and "[]"
            // marking the operator.
            return $"{{ left = {node.ToIndirectString()}, right = {ele.ToIndirectString()}, value = \"[]\", }}";
        }

        /// <summary>
        /// The to lua string.
        /// </summary>
        /// <param name="tabCount">
        /// The tab count.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToLuaString(int tabCount)
        {
            // The root identifier decides the output: variables become a VariableConnector, and
            // anything else is the children's Lua text joined at indent zero.
            var node = this.Flatten().OfType<IdentifierNameNode>().FirstOrDefault();
            if (node == null)
            {
                return string.Empty;
            }

            if (node.IdentifierType == ObjectTypeHelper.ObjectType.Variable)
            {
                // A full name that exists, such as Arr[2], resolves to the element's numeric id;
                // otherwise the connector carries the text as a name plus the indirect table from
                // ToIndirectString.
                var baseVariable = base.ExternalResource.VariableService.FindByName(this.ToString());

                if (baseVariable == null)
                {
                    return
                        $"VariableConnector{{ Name = \"{this}\", Indirect = {this.ToIndirectString()}, Context = context}}";
                }

                // The id is formatted with the invariant culture so the emitted Lua number does
                // not depend on the current locale.
                return
                    $"VariableConnector{{ Name = {baseVariable.Id.ToString(CultureInfo.InvariantCulture)}, Context = context }}";
            }

            return this.Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc += x.ToLuaString(0));
        }

        /// <summary>
        /// The to normalized string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToNormalizedString()
        {
            // Appends .Value only when this access stands alone. Inside a member access like
            // A[1].X the parent supplies the member, while A[1] on its own normalizes to
            // A[1].Value.
            var suffix = this.Parent is SimpleMemberAccessExpressionNode ? string.Empty : ".Value";
            return this.Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc += x.ToNormalizedString()) + suffix;
        }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected override string ToStringInternal()
        {
            // In default mode each bracket list renders through ToDefaultString, while the other
            // children use ToString.
            if (this.IsDefault)
            {
                return
                    this.Children.OfType<ScriptNode>()
                        .Aggregate(
                            string.Empty,
                            (acc, x) => { return acc = acc + (x is BracketedArgumentListNode node ? node.ToDefaultString() : x.ToString()); });
            }

            return this.Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc = acc + x.ToString());
        }

        /// <summary>
        /// Creates the indirect variable data.
        /// </summary>
        /// <param name="varId">The root variable of indirect.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="range">The range of indirect.</param>
        /// <param name="boundary">The boundary index.</param>
        /// <returns>
        /// The <see cref="Dictionary" />.
        /// </returns>
        private static IDictionary<string, object> CreateIndirectVariableData(object varId, IDictionary<string, object> offset, IDictionary<string, object> range, int boundary = 0)
        {
            // VarId is either the base variable id or, when dimensions are chained, the descriptor
            // of the dimension wrapped before it. Offset is the subscript's dictionary passed
            // through TOAHelper.GetTargetData.
            return new Dictionary<string, object> { { "VarId", varId }, { "Offset", TOAHelper.GetTargetData(offset) }, { "Boundary", boundary }, { "Range", range } };
        }

        /// <summary>
        /// The get args info.
        /// </summary>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// The <see cref="Tuple"/>.
        /// </returns>
        private static Tuple<IList<int>, IList<string>> GetArgsInfo(string target)
        {
            // The variable definition is Byte[0, 1], ABC.DEF[0,1] or ABC.DEF(0,1)
            var path = Regex.Split(target, @"(\.|\[|\]|\,)").Where(x => !string.IsNullOrEmpty(x)).ToArray();

            // Regex.Split keeps the delimiters because the pattern captures them, so ABC.DEF[0,1]
            // becomes ABC . DEF [ 0 , 1 ] with the [ at position 3. Each recorded position is the
            // token just before a bracket's first index.
            var bracketPos = new List<int>();
            for (int i = 0; i < path.Length; i++)
            {
                if (path[i] == "[")
                {
                    bracketPos.Add(i);
                }
            }

            // Item1 holds the positions of every [ token and Item2 holds all tokens, which
            // GetOffsetVariable rejoins after replacing one index.
            return new Tuple<IList<int>, IList<string>>(bracketPos, path);
        }

        /// <summary>
        /// The get boundary.
        /// </summary>
        /// <param name="baseVariable">
        /// The base variable.
        /// </param>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="argsInfo">
        /// The args info.
        /// </param>
        /// <param name="isMulti">
        /// The is multi.
        /// </param>
        /// <param name="dimension">
        /// The dimension.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        private static int GetBoundary(IVariable baseVariable, IVariableService service, int index, Tuple<IList<int>, IList<string>> argsInfo, bool isMulti, int dimension = 0)
        {
            // For a multi-dimension bracket the index moves two tokens per dimension, from the [
            // onto the comma before the chosen subscript. In [0,1], dimension 1 lands on the
            // comma, so index + 1 is the token 1.
            if (isMulti)
            {
                index += dimension * 2;
            }

            // The stride is the id distance between the base element and the element one step
            // further along this dimension; base Byte[0,1] with id 100 and probe Byte[1,1] with id
            // 104 give 4.
            var offsetVariableId = GetOffsetVariable(service, index, argsInfo, 1)?.Id;
            var baseVariableId = baseVariable?.Id;
            var boundary = offsetVariableId - baseVariableId;
            // A missing probe element or a null base variable makes the nullable difference null,
            // and the stride then falls back to 1.
            if (!boundary.HasValue)
            {
                return 1;
            }

            return boundary.GetValueOrDefault();
        }

        /// <summary>
        /// Gets the default minimum index value.
        /// </summary>
        /// <param name="offsetList">The offset list.</param>
        /// <param name="index">The index.</param>
        /// <returns>
        /// The <see cref="int" />.
        /// </returns>
        private static int GetDefaultMinIndexValue(string[] offsetList, int index)
        {
            // Returns 0 when no token follows index; an unparsable token also gives 0, because
            // TryParse sets its output to zero on failure.
            if (offsetList == null || offsetList.Length <= index + 1)
            {
                return 0;
            }

            var minNo = 0;
            int.TryParse(offsetList[index + 1], out minNo);
            return minNo;
        }

        /// <summary>
        /// The get index number.
        /// </summary>
        /// <param name="x">
        /// The x.
        /// </param>
        /// <param name="dic">
        /// The dic.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        private static object GetIndexNumber(object x, IDictionary<string, object> dic)
        {
            int index = 0;
            // Non-integer subscripts, such as names or expressions, are returned unchanged.
            if (int.TryParse(x.ToString(), out index))
            {
                dic.TryGetValue("TargetProperty", out var task);
                var target = task as List<object>;
                var ele = target?.FirstOrDefault();

                // Channels indexes are kept as written; every other integer subscript is stored
                // one higher, so 0 becomes 1.
                if (ele != null && ele.Equals("Channels"))
                {
                    return index;
                }

                return index + 1;
            }

            return x;
        }

        /// <summary>
        /// Gets the offset variable.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="index">The index.</param>
        /// <param name="argsInfo">The arguments information.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>
        /// The <see cref="IVariable" />.
        /// </returns>
        private static IVariable GetOffsetVariable(IVariableService service, int index, Tuple<IList<int>, IList<string>> argsInfo, int offset)
        {
            // Works on a copy so the token array shared through argsInfo stays as parsed for later
            // probes with other offsets.
            var tmpArray = argsInfo.Item2.ToArray().Clone() as string[];

            // Returns null when index + 1 lies outside the tokens, so no lookup is made.
            if (tmpArray == null || tmpArray.Length <= index + 1)
            {
                return null;
            }

            var minNo = GetDefaultMinIndexValue(tmpArray, index);

            // Tokens Byte [ 0 , 1 ] with index 1 and offset 2 become Byte [ 2 , 1 ], so the probe
            // name is Byte[2,1]; the offset is counted from the parsed minimum, not from zero.
            tmpArray[index + 1] = (minNo + offset).ToString(CultureInfo.InvariantCulture);

            var probeName = tmpArray.Aggregate(string.Empty, (acc, x) => acc += x.ToString());

            return service.FindByName(probeName);
        }

        /// <summary>
        /// The get range data.
        /// </summary>
        /// <param name="variable">
        /// The variable.
        /// </param>
        /// <param name="service">
        /// The service.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="argsInfo">
        /// The arg 1.
        /// </param>
        /// <param name="isMulti">
        /// The is multi.
        /// </param>
        /// <param name="dimension">
        /// The dimension.
        /// </param>
        /// <returns>
        /// The <see cref="IDictionary"/>.
        /// </returns>
        private static IDictionary<string, object> GetRangeData(IVariable variable, IVariableService service, int index, Tuple<IList<int>, IList<string>> argsInfo, bool isMulti, int dimension = 0)
        {
            // Returns an empty dictionary for a null variable, so the resulting Range then has no
            // Min or Max.
            var result = new Dictionary<string, object>();

            if (variable != null)
            {
                if (isMulti)
                {
                    index += dimension * 2;
                }

                // Counts consecutive elements after the first by probing min + 1, min + 2 and so
                // on until a name is not found; the first gap ends the count.
                var maxNo = 1;
                var nextVariable = GetOffsetVariable(service, index, argsInfo, maxNo);

                while (nextVariable != null)
                {
                    maxNo++;
                    nextVariable = GetOffsetVariable(service, index, argsInfo, maxNo);
                }

                var minNo = GetDefaultMinIndexValue(argsInfo.Item2.ToArray().Clone() as string[], index);

                result.Add("Min", minNo);
                // With min 0 and elements 1 and 2 present but not 3, maxNo ends at 3 and Max is 0
                // + 3 - 1 = 2, giving the range 0 to 2.
                result.Add("Max", minNo + maxNo - 1);
            }

            return result;
        }

        /// <summary>
        /// The get array indirect dictionary.
        /// </summary>
        /// <param name="varId">
        /// The var id.
        /// </param>
        /// <param name="baseVariable">
        /// The base variable.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="argsInfo">
        /// The args info.
        /// </param>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <returns>
        /// The <see cref="IDictionary"/>.
        /// </returns>
        private IDictionary<string, object> GetArrayIndirectDictionary(object varId, IVariable baseVariable, int index, Tuple<IList<int>, IList<string>> argsInfo, IDictionary<string, object> element)
        {
            // Builds a single-dimension descriptor: index is the position of this subscript's [
            // token, and range and stride are both measured along that dimension.
            var range = GetRangeData(baseVariable, base.ExternalResource.VariableService, index, argsInfo, isMulti: false);
            var boundary = GetBoundary(baseVariable, base.ExternalResource.VariableService, index, argsInfo, isMulti: false);
            var type = Common.GetVariableType(baseVariable);
            var dataType = VariableDataTypeMapper.Mapper[type];

            // The subscript's own dictionary becomes the Offset, and varId may already be a
            // descriptor from an inner bracket.
            var data = CreateIndirectVariableData(varId, element, range, boundary);
            data["VariableType"] = dataType;

            return data;
        }

        /// <summary>
        /// The get multi dimension indirect dictionary.
        /// </summary>
        /// <param name="varId">
        /// The var id.
        /// </param>
        /// <param name="baseVariable">
        /// The base variable.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="argsInfo">
        /// The args info.
        /// </param>
        /// <param name="elements">
        /// The elements.
        /// </param>
        /// <returns>
        /// The <see cref="IDictionary"/>.
        /// </returns>
        private IDictionary<string, object> GetMultiDimensionIndirectDictionary(object varId, IVariable baseVariable, int index, Tuple<IList<int>, IList<string>> argsInfo, IList<IDictionary<string, object>> elements)
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            // Stays 0 when every subscript in the list is constant; the result is then an empty
            // dictionary apart from VariableType.
            uint dataType = 0;
            // Walks dimensions from last to first so that each descriptor wraps the one built
            // before it. For [i, j], the j descriptor is built on the incoming varId, and the i
            // descriptor takes j's descriptor as its VarId.
            for (var i = elements.Count - 1; i >= 0; i--)
            {
                // Constant subscripts build no descriptor and add no nesting level.
                if (!elements[i].ContainsKey("ConstantValue"))
                {
                    // The result of registering the subscript is discarded, and the call is
                    // skipped when no generator service is set.
                    _ = base.ExternalResource.ScreenService.VariablesGeneratorService?.RegisterVariable(elements[i], true);
                    var range = GetRangeData(baseVariable, base.ExternalResource.VariableService, index, argsInfo, isMulti: true, i);
                    var boundary = GetBoundary(baseVariable, base.ExternalResource.VariableService, index, argsInfo, isMulti: true, i);

                    var type = Common.GetVariableType(baseVariable);
                    dataType = VariableDataTypeMapper.Mapper[type];

                    result = CreateIndirectVariableData(varId, elements[i], range, boundary);
                    varId = result;
                }
            }

            result["VariableType"] = dataType;

            return result;
        }

        /// <summary>
        /// Ises the child bracket.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsChildBracket(ScriptNode node)
        {
            // Walks up from the bracket list. Reaching this node first means the bracket belongs
            // to this access chain; passing another bracket list first means it sits inside a
            // subscript. For A[B[1]] the outer list gives true and the inner one false, while for
            // A[1][2] both lists give true.
            var par = node;
            while (par?.Parent != null)
            {
                if (par.Parent.Equals(this))
                {
                    return true;
                }

                if (par.Parent is BracketedArgumentListNode)
                {
                    return false;
                }

                par = par.Parent.As<ScriptNode>();
            }

            // A walk that reaches the tree root without meeting this node also gives false.
            return false;
        }

        /// <summary>
        /// The to lus array string internal.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string ToLusArrayStringInternal()
        {
            // Applies only when the first node inside the brackets is an ArgumentNode; the as cast
            // yields null for anything else.
            var argument = this.Children.Skip(1).First().Children.First() as ArgumentNode;

            if (argument == null)
            {
                return string.Empty;
            }

            var numericLiterals = argument.Children.OfType<NumericLiteralExpressionNode>().ToArray();
            // Exactly one numeric literal must sit directly in the argument, so subscripts such as
            // i or 1+2 take the fallback.
            if (numericLiterals.Length != 1)
            {
                return string.Empty;
            }

            if (!int.TryParse(numericLiterals.First().ToString(), out var no))
            {
                return string.Empty;
            }

            // The root must be a direct identifier child, so chained accesses such as A[1][2],
            // whose first child is an element access, take the fallback.
            var idf = this.Children.OfType<IdentifierNameNode>().FirstOrDefault();
            if (idf == null)
            {
                return string.Empty;
            }

            var baseVariable = base.ExternalResource.VariableService.FindByName(idf.ToString());

            if (baseVariable == null)
            {
                return string.Empty;
            }

            // The index is added to the base id plus one, so base id 100 and index 2 give
            // vars.id_103.
            return "vars.id_" + (baseVariable.Id + no + 1);
        }

        /// <summary>
        /// The update array indirectnormal dictionary.
        /// </summary>
        /// <param name="dic">
        /// The dic.
        /// </param>
        /// <param name="leftest">
        /// The leftest.
        /// </param>
        private void UpdateArrayIndirectNormalDictionary(IDictionary<string, object> dic, IdentifierNameNode leftest)
        {
            // 例：#変数配列[No_+#_Byte[0,1].Identifer] (Byte[0,1].Data)
            {
                // Spaces are removed so Byte[0, 1] and Byte[0,1] look up the same name.
                var name = this.ToString().Replace(" ", string.Empty);

                if (base.ExternalResource.VariableService.FindByName(name) != null)
                {
                    // ObjectType comes from the root identifier's own dictionary, and ObjectName
                    // becomes the whole indexed name; an unknown name leaves dic unchanged.
                    var objectType = leftest.GetArrayIndirectSourceDictionary().GetString("ObjectType", string.Empty);
                    var objectName = name;
                    dic["ObjectType"] = objectType;
                    dic["ObjectName"] = objectName;
                }
            }
        }

        /// <summary>
        /// Updates the indirect dictionary.
        /// </summary>
        /// <param name="dic">The dic.</param>
        /// <param name="leftest">The leftest.</param>
        /// <param name="elements">The elements.</param>
        private void UpdateIndirectDictionary(IDictionary<string, object> dic, IdentifierNameNode leftest, object[] elements)
        {
            // Each element is the reduced subscript of one bracket list: a constant, a dictionary
            // or a list.
            if (elements == null)
            {
                return;
            }

            // The base variable is searched with the namespace removed; when none is found, dic is
            // left as the child built it.
            var name = TOAHelper.GetNameWithoutNamespace(this.ToString());

            var baseVariable = base.ExternalResource.VariableService.QueryProvider.GetBaseVariableForArrayPath(name, true);

            if (baseVariable == null)
            {
                return;
            }

            // The variable definition is Byte[0, 1], ABC.DEF[0,1] or ABC.DEF(0,1)
            var argsInfo = GetArgsInfo(baseVariable.FullName);

            // The base name must have as many [ groups as this access has bracket lists, or dic is
            // left untouched.
            if (argsInfo.Item1.Count != elements.Length)
            {
                return;
            }

            IDictionary<string, object> data = null;
            // Starts as the base id and is replaced by each descriptor built, so every descriptor
            // wraps the previous one.
            object varId = baseVariable.Id;

            // Pairs subscripts with [ positions from last to first. For A[i][j] with base A[0][0],
            // j pairs with position 4 and is wrapped first, then i pairs with position 1 and wraps
            // j's descriptor, so the outermost descriptor belongs to the first bracket.
            foreach (var item in elements.AsEnumerable().Reverse().Zip(argsInfo.Item1.Reverse(), (x, y) => new Tuple<object, int>(x, y)))
            {
                // Constant subscripts match neither case and add no level.
                if (item.Item1 is IDictionary<string, object> element)
                {
                    if (element.ContainsKey("ObjectType"))
                    {
                        // A subscript whose ObjectType is Variables is registered before it is
                        // used as an offset.
                        if (element["ObjectType"]?.ToString() == "Variables")
                        {
                            _ = base.ExternalResource.ScreenService.VariablesGeneratorService?.RegisterVariable(element as Dictionary<string, object>, true);
                        }
                    }

                    data = this.GetArrayIndirectDictionary(varId, baseVariable, item.Item2, argsInfo, element);

                    varId = data;
                }
                else if (item.Item1 is IList<IDictionary<string, object>> multiDimensionElements)
                {
                    data = this.GetMultiDimensionIndirectDictionary(varId, baseVariable, item.Item2, argsInfo, multiDimensionElements);
                    varId = data;
                }
            }

            // The outermost descriptor is registered and its name becomes ObjectName; with no
            // generator service the name is empty.
            var varName = base.ExternalResource.ScreenService.VariablesGeneratorService?.RegisterVariable(data, false) ?? string.Empty;

            dic["ObjectType"] = "Variables";
            dic["ObjectName"] = varName;
        }

        /// <summary>
        /// The update normal dictionary.
        /// </summary>
        /// <param name="dic">
        /// The dic.
        /// </param>
        /// <param name="leftest">
        /// The leftest.
        /// </param>
        private void UpdateNormalDictionary(IDictionary<string, object> dic, IdentifierNameNode leftest)
        {
            // Spaces are removed and the namespace stripped before the lookup; when the name is
            // unknown, dic is left unchanged.
            var name = this.ToString().Replace(" ", string.Empty);
            name = TOAHelper.GetNameWithoutNamespace(name);
            if (base.ExternalResource.VariableService.FindByName(name) != null)
            {
                var objectType = leftest.GetSourceDictionary().GetString("ObjectType", string.Empty);
                var objectName = name;
                dic["ObjectType"] = objectType;
                dic["ObjectName"] = objectName;
            }
        }
    }
}
