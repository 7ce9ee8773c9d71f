/*
 * Represents the index list of an array access. The dictionary methods collect the matching-kind
 * dictionary of each ScriptNode child into a list stored under the single key "BracketedArgs". The
 * string methods join the children with ",", and all of them except ToArrayString wrap the result
 * in square brackets. ToDefaultString builds a pattern-like form in which every index that is not
 * an integer literal becomes a regular expression for an optionally signed integer.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions {
    /// <summary>
    /// Node for a list of the Array Indices of array indirect
    /// </summary>
    class BracketedArgumentListNode : IntermediateNode {
        public BracketedArgumentListNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser){}

        public BracketedArgumentListNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true) {}

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary() {
            // ToList evaluates the children now, so the dictionary holds finished results rather
            // than a deferred query over Children. An index list with no children gives an empty
            // list.
            var argumentDictionaries = Children.OfType<ScriptNode>().Select(x => x.GetArrayIndirectSourceDictionary()).ToList();
            return new Dictionary<string, object> { { "BracketedArgs", argumentDictionaries } };
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary() {
            var argumentDictionaries = Children.OfType<ScriptNode>().Select(x => x.GetExpressionSourceDictionary()).ToList();
            return new Dictionary<string, object> { { "BracketedArgs", argumentDictionaries } };
        }

        public override IDictionary<string, object> GetSourceDictionary() {
            var argumentDictionaries = Children.OfType<ScriptNode>().Select(x => x.GetSourceDictionary()).ToList();
            return new Dictionary<string, object> {{"BracketedArgs", argumentDictionaries}};
        }

        public override string ToArrayString() {
            // Unlike the other string forms, this one has no brackets: indices 1 and i give "1,i".
            return Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToArrayString() + ",").TrimEnd(",".ToCharArray());
        }

        public string ToDefaultString() {
            // Uses ", " as the separator, unlike the "," of the other forms. Indices 3 and i give
            // "[3, -?\d+]".
            return "[" + Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + GetDefaultString(x + "") + ", ").TrimEnd(", ".ToCharArray()) + "]";
        }

        public override string ToExpressionString() {
            return "[" + Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToExpressionString() + ",").TrimEnd(",".ToCharArray()) + "]";
        }

        public override string ToLuaString(int tabCount) {
            return "[" + Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToLuaString(0) + ",").TrimEnd(",".ToCharArray()) + "]";
        }

        public override string ToNormalizedString() {
            return "[" + Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToNormalizedString() + ",").TrimEnd(",".ToCharArray()) + "]";
        }

        protected override string ToStringInternal() {
            return "[" + Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x + ",").TrimEnd(",".ToCharArray()) + "]";
        }

        private string GetDefaultString(string target) {
            int literalIndex;
            // Only text that int.TryParse accepts is kept as written. Variable names and
            // expressions fall through to the integer pattern.
            if (int.TryParse(target, out literalIndex))
                return target;
            return @"-?\d+";

        }
    }
}
