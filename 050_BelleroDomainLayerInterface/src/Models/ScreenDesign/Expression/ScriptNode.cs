/*
 * Forms the base of expression tree nodes: a TreeNodeBase of ScriptNode that can be built from a
 * saved dictionary or from a Roslyn syntax node. It carries the target service, root property
 * object and parser that child parsing reuses. Both public data constructors chain to a private
 * one that checks those references, then take Type from the "Type" key or from the syntax kind
 * name. GetSaveDictionary always writes Type and lets each subclass add the rest through
 * GetSaveDictionaryInternal. TerminalNode stores its whole text in Expression, saved and read
 * under that same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression
{
    public abstract class ScriptNode : TreeNodeBase<ScriptNode>, IDictionarySerializer
    {
        #region Constructors

        /// <summary>
        /// Leaves every property null, including ExternalResource, Parser and RootNode.
        /// </summary>
        public ScriptNode()
        {
        }

        /// <summary>
        /// Null data throws; a missing "Type" key leaves Type null, while a present key whose value
        /// is not a string throws ArgumentNullException.
        /// </summary>
        public ScriptNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : this(service, rootNode, parser)
        {
            if (data == null)
            {
                throw new ArgumentNullException();
            }
            if (!data.ContainsKey("Type"))
            {
                return;
            }
            var type = data["Type"] as string;
            if (type == null)
            {
                throw new ArgumentNullException();
            }
            Type = type;
        }
        /// <summary>
        /// The private constructor runs first, so its checks come before this null check; Type
        /// becomes the SyntaxKind name, for example "IdentifierName".
        /// </summary>
        public ScriptNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : this(service, rootNode, parser)
        {
            if(node is null) throw new ArgumentNullException();
            Type = node.Kind().ToString();
        }
        /// <summary>
        /// A parser is always required; service and rootNode may be null only when
        /// parser.SkipIdentifierResolve is true, so with it false a null service throws.
        /// </summary>
        private ScriptNode(ITargetService service, IPropertyObject rootNode, IExpressionParser parser)
        {
            if (parser == null || (!parser.SkipIdentifierResolve && (service == null || rootNode == null)))
            {
                throw new ArgumentNullException();
            }
            ExternalResource = service;
            RootNode = rootNode;
            Parser = parser;
        }
        /// <summary>
        /// Only subclasses set this, as TerminalNode does.
        /// </summary>
        public string Expression { get; protected set; }
        public ITargetService ExternalResource { get; private set; }
        public bool IsStringConcatenateExpression { get; set; }
        public IExpressionParser Parser { get; private set; }
        public IPropertyObject RootNode { get; private set; }
        public string Type { get; private set; }

        #endregion
        #region IScriptNode Members
        public virtual IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return new Dictionary<string, object>();
        }

        public virtual IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Type is written even when it is null; the subclass then adds its own keys to the same
        /// dictionary.
        /// </summary>
        public IDictionary<string, object> GetSaveDictionary()
        {
            var data = new Dictionary<string, object>();
            data["Type"] = Type;
            return GetSaveDictionaryInternal(data);
        }

        public virtual IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            return new Dictionary<string, object>();
        }

        public virtual IDictionary<string, object> GetSourceDictionary()
        {
            return new Dictionary<string, object>();
        }

        public abstract string ToLuaString(int tabCount = 0);

        public abstract string ToNormalizedString();

        /// <summary>
        /// Defaults to the Lua text at zero indentation.
        /// </summary>
        public virtual string ToArrayString()
        {
            return ToLuaString(0);
        }

        /// <summary>
        /// Defaults to ToString.
        /// </summary>
        public virtual string ToExpressionString()
        {
            return ToString();
        }

        public virtual string ToIndirectString()
        {
            return string.Empty;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Tabs(2) gives "\t\t" and Tabs(0) gives an empty string; a negative count makes
        /// Enumerable.Repeat throw ArgumentOutOfRangeException.
        /// </summary>
        protected string Tabs(int count)
        {
            return new string(Enumerable.Repeat("\t", count).SelectMany(s => s).ToArray());
        }

        protected abstract IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data);
        #endregion
    }

    #region Super classs

    /// <summary>
    /// A leaf node whose whole content is its Expression text.
    /// </summary>
    public abstract class TerminalNode : ScriptNode
    {
        protected TerminalNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
            if (!data.ContainsKey("Expression"))
            {
                return;
            }

            // A value that is not a string leaves Expression null.
            Expression = data["Expression"] as string;
        }

        protected TerminalNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
            // SyntaxNode.ToString leaves out the leading and trailing trivia, so surrounding
            // comments and whitespace are not part of Expression.
            Expression = node.ToString();
        }

        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
                // The key is written even when Expression is null.
                data["Expression"] = Expression;
            return data;
        }
    }

    #endregion

}
