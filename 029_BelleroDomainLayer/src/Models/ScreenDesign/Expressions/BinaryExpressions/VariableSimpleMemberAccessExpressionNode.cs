/*
 * Represents a member access on a variable, such as Variable.a. The node keeps the variable's name
 * in Expression and its id in a field. The name is resolved against the variable service at nearly
 * every use. A node comes either from saved data, which restores name, id and the namespace flag,
 * or from a syntax node, whose text gives the name and an "@" prefix. Renaming is handled by
 * ReconstructById, which takes the current full name by id. Saving and ToStringInternal instead
 * resolve by name and refresh the id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    /// <summary>
    /// Variable(変数) SimpleMemberAccess(。) ノード クラスを表します。
    /// </summary>
    /// <example>
    /// <c>Variable.a</c>
    /// </example>
    internal class VariableSimpleMemberAccessExpressionNode : SimpleMemberAccessExpressionNode
    {
        private bool isNamespace;
        /// <summary>
        /// Stays 0 when the saved data has no VariableId. It is -1 when the syntax-node constructor
        /// finds no variable by that name.
        /// </summary>
        private int variableId;

        /// <summary>
        /// <see cref="VariableSimpleMemberAccessExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="data">データ。</param>
        /// <param name="parser">パーサー</param>
        public VariableSimpleMemberAccessExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
            // A saved VariableName replaces whatever Expression the base constructor set. A null
            // stored value leaves Expression null.
            if (data.TryGetValue("VariableName", out object variableName))
            {
                this.Expression = variableName?.ToString();
            }

            if (data.TryGetValue("VariableId", out object vid))
            {
                // int.Parse throws on text that is not a whole number, so the saved id must be
                // numeric.
                int id = int.Parse(vid.ToString(), CultureInfo.InvariantCulture);
                this.variableId = id;
            }

            if (data.TryGetValue("IsNamespace", out object ins))
            {
                bool result = false;
                // Text that is not "true" or "false" in any letter case leaves result false. A
                // missing value is treated the same way, because null becomes an empty string.
                bool.TryParse(ins?.ToString() ?? string.Empty, out result);
                this.isNamespace = result;
            }
        }

        /// <summary>
        /// <see cref="VariableSimpleMemberAccessExpressionNode"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="service">親要素。</param>
        /// <param name="rootNode">スクリーンモデル。</param>
        /// <param name="node">構文ノード。</param>
        /// <param name="parser">パーサー</param>
        public VariableSimpleMemberAccessExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
            // The helper's result becomes the stored name. The raw text is checked separately for
            // the "@" prefix, since the namespace part is dropped here.
            string exp = TOAHelper.GetNameWithoutNamespace(node?.ToString());
            // The result is null when node is null. Only an actual true sets the flag.
            bool? isNamespace = node?.ToString()?.StartsWith("@", StringComparison.OrdinalIgnoreCase);
            if (isNamespace.HasValue && isNamespace.Value)
            {
                this.isNamespace = true;
            }

            this.Expression = exp;
            // Gives -1 when the service, its variable service or a matching name is missing.
            this.variableId = service?.VariableService?.FindByName(this.Expression)?.Id ?? -1;
        }

        /// <summary>
        /// Gets id of the variable this node refers to.
        /// </summary>
        public int VariableId
        {
            get
            {
                return this.variableId;
            }
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return this.GetSourceDictionary();
        }

        /// <inheritdoc/>
        /// <returns>ソース情報を含む、キーと値のペアのコレクション。</returns>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            var objectName = string.Empty;
            // objectName stays empty unless the name, with its namespace removed, is found in the
            // variable service. The returned dictionary is still built either way.
            var name = TOAHelper.GetNameWithoutNamespace(this.ToString());
            if (this.ExternalResource.VariableService.FindByName(TOAHelper.GetNameWithoutNamespace(name)) != null)
            {
                objectName = name;
            }

            // The target-property list is always empty for a variable source.
            var source = new Dictionary<string, object>
            {
                { "ObjectType", "Variables" },
                { "ObjectName", objectName },
                { "TargetProperty", new List<object>() }
            };
            return source;
        }

        /// <summary>
        /// Reconstructs the node as id changes.
        /// </summary>
        public void ReconstructById()
        {
            // Looks up by the stored id so a renamed variable picks up its new full name. If no
            // variable has that id, the old Expression is kept.
            var variable = this.ExternalResource?.VariableService?.FindById(this.variableId);
            this.Expression = variable?.FullName ?? this.Expression;
        }

        /// <inheritdoc/>
        /// <returns>式ノードの文字列表現。</returns>
        public override string ToExpressionString()
        {
            return this.Expression ?? string.Empty;
        }

        /// <inheritdoc/>
        /// <returns>空の文字列。</returns>
        public override string ToLuaString(int tabCount)
        {
            // This node produces no Lua text of its own.
            return string.Empty;
        }

        /// <inheritdoc/>
        /// <returns>式ノードの文字列表現。</returns>
        public override string ToNormalizedString()
        {
            return this.Expression ?? string.Empty;
        }

        /// <inheritdoc/>
        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
            // The base writes first, so any keys repeated below overwrite what the base stored.
            base.GetSaveDictionaryInternal(data);

            var variable = this.ExternalResource?.VariableService?.FindByName(this.Expression);
            // The id is resolved again from the current name, not taken from the field. It becomes
            // -1 when the name no longer matches a variable, and the name then falls back to
            // Expression.
            data["VariableId"] = variable?.Id ?? -1;
            data["VariableName"] = variable?.FullName ?? this.Expression;
            data["NodeType"] = "VariableSimpleMember";
            data["IsNamespace"] = this.isNamespace;
            return data;
        }

        /// <inheritdoc/>
        protected override string ToStringInternal()
        {
            // Resolving by name also refreshes variableId as a side effect. For Expression "a"
            // with a known variable, the result is "a", or "@Variable.a" when the namespace flag
            // is set. An unknown name gives "[undefined]a".
            var variable = this.ExternalResource?.VariableService?.FindByName(this.Expression);
            if (variable != null)
            {
                this.variableId = variable.Id;
                if (!this.isNamespace)
                {
                    return this.Expression;
                }
                else
                {
                    return "@Variable." + this.Expression;
                }
            }
            else
            {
                return "[undefined]" + this.Expression;
            }
        }
    }
}
