/*
 * Token for an if-else statement block that, like the if-do token, holds a target service and a
 * root property object. It also decides how children are cloned and deleted. Cloning copies every
 * sibling that follows this token's node in its parent's list into the new parent. Deleting
 * removes the child at the given index from the given parent.
 */
using System.Collections.Generic;
using System.Dynamic;

using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// If分の制御文トークン
    /// </summary>
    public class IfElseStatementsToken : AbstractActionToken
    {
        /// <summary>
        /// Shared with clones; never copied.
        /// </summary>
        private IPropertyObject _rootObject;
        private ITargetService _targetService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public IfElseStatementsToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // The node is dereferenced with no null check, and the service and root are read from
            // it.
            this._targetService = node.ExternalResource;
            this._rootObject = node.RootNode;
            this.Type = TokenTypes.IfElseStatements;
        }

        /// <summary>
        /// Used for loading and cloning, where the dictionary cannot supply the service or root.
        /// </summary>
        public IfElseStatementsToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService targetService, IPropertyObject rootObject)
            : base(parentNode, data)
        {
            this._targetService = targetService;
            this._rootObject = rootObject;
            this.Type = TokenTypes.IfElseStatements;
        }

        public static IToken CreateDefault(TokenNode parent, ITargetService targetService, IPropertyObject rootObject)
        {
            // Default instance built from an empty dictionary.
            return new IfElseStatementsToken(parent, new Dictionary<string, object>(), targetService, rootObject);
        }

        /// <summary>
        /// クローンを取得する
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // The clone reuses this token's parent, service and root object.
            return new IfElseStatementsToken(this.ParentNode, this.GetCloneDictionary(false), this._targetService, this._rootObject);
        }

        /// <summary>
        /// 子供をクローンする
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parent"></param>
        public override void HandleCloneChildren(TokenNode node, ref TokenNode parent)
        {
            // Copying starts one past this node. For example, a node at index 1 of four siblings
            // copies indices 2 and 3. If the node is last, the loop does nothing. If IndexOf
            // returns -1, the start is 0 and every sibling is copied.
            var index = node.Parent.Children.IndexOf(node) + 1;
            for (var i = index; i < node.Parent.Children.Count; i++)
            {
                // Each call gets the whole sibling list plus the index, and parent is passed by
                // reference so the helper can update it.
                TOAHelper.AddChildTokenToParent(node.Parent.Children, i, ref parent);
            }
        }

        /// <summary>
        /// 子供を削除する
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parent"></param>
        /// <param name="index"></param>
        public override void HandleDeleteChildren(TokenNode node, ref TokenNode parent, int index)
        {
            // Only parent and index decide what TOAHelper.RemoveChild removes.
            TOAHelper.RemoveChild(parent, index);
        }
    }
}
