/*
 * Declares a parser that builds a ScriptNode tree from a script, and queries over such trees. The
 * script can be given as a string, a Microsoft.CodeAnalysis syntax node or a key/value dictionary.
 * The queries check the tree for parse errors, normalize it, find the arrays it uses, list
 * reference strings for an id, and build assignment strings and content name pairs.
 */
namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression
{
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.CodeAnalysis;

    using System;
    using System.Collections.Generic;

    public interface IExpressionParser
    {
        bool SkipIdentifierResolve { get; }

        string CreateAssignmentString(ScriptNode node, string funcName, string propertyName, string luaOp, ScriptNode valueNode);

        IEnumerable<Tuple<string, string>> CreateContentNames(ScriptNode node);

        IEnumerable<string> GetRefStrings(ScriptNode root, int id);

        IEnumerable<ScriptNode> GetUsedArrays(ScriptNode root);

        bool HasParseError(ScriptNode root);

        ScriptNode Normalize(ScriptNode rootNode);

        /// <summary>
        /// Each Parse overload takes the same target service and root property object alongside its
        /// input.
        /// </summary>
        ScriptNode Parse(ITargetService service, IPropertyObject rootNode, string script);

        ScriptNode Parse(ITargetService service, IPropertyObject rootNode, SyntaxNode node);

        ScriptNode Parse(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data);
    }
}
