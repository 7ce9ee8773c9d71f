/*
 * Token for an if-do step that holds a target service and a root property object. These come
 * either from the script node it was parsed from or from the caller. Clones share the same service
 * and root object references rather than copies. The class defines no ToScript, save or validation
 * override, so those come from AbstractActionToken.
 */
using System.Collections.Generic;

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
    /// If-Doのトークン
    /// </summary>
    public class IfDoToken : AbstractActionToken
    {
        /// <summary>
        /// The root object is shared with every clone made by CloneInternal.
        /// </summary>
        private IPropertyObject _rootObject;
        private ITargetService _targetService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public IfDoToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // The node is dereferenced here with no null check. The service comes from
            // ExternalResource and the root from RootNode.
            this._targetService = node.ExternalResource;
            this._rootObject = node.RootNode;
            this.Type = TokenTypes.IfDo;
        }

        /// <summary>
        /// Used when loading or cloning. The service and root object must be supplied, because a
        /// dictionary does not carry them.
        /// </summary>
        public IfDoToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService targetService, IPropertyObject rootObject)
            : base(parentNode, data)
        {
            this._targetService = targetService;
            this._rootObject = rootObject;
            this.Type = TokenTypes.IfDo;
        }

        public static IToken CreateDefault(TokenNode parent, ITargetService targetService, IPropertyObject rootObject)
        {
            // An empty dictionary gives a default token that takes its content from the tree.
            return new IfDoToken(parent, new Dictionary<string, object>(), targetService, rootObject);
        }

        /// <summary>
        /// クローンを取得する
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // Passes the same service and root object along, so the clone resolves targets exactly
            // as the original does.
            return new IfDoToken(this.ParentNode, this.GetCloneDictionary(false), this._targetService, this._rootObject);
        }
    }
}
