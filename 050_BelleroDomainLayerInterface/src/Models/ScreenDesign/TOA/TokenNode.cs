/*
 * Models a tree of TokenNode objects, each holding an optional token and screen, with extension
 * methods to walk, clone, validate and subscribe the tree. Flatten yields nodes depth-first with
 * each node before its children; ClearNodeErrors, ValidateNode and FindTokenNode build on it,
 * while CloneAllNodes, InitializeSubscribe and UpdateParentNode recurse directly. UpdateParentNode
 * points each token back at its node before validating it, so it fits after a tree has been built
 * or cloned. HasError treats a leaf without a token as an error unless its parent's token allows
 * empty children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA
{
    public static class TokenNodeExtensions
    {
        /// <summary>
        /// The null check sits outside the iterator so it throws at call time rather than on first
        /// enumeration; the sequence runs from the nearest parent up to the root.
        /// </summary>
        public static IEnumerable<TokenNode> Ancestors(this TokenNode origin)
        {
            if(origin == null) throw new ArgumentNullException();
            return AncestorsCore(origin);
        }

        /// <summary>
        /// A null node does nothing; only tokens with TokenId above zero are visited, and tokens
        /// not implementing ITokenValidate are skipped.
        /// </summary>
        public static void ClearNodeErrors(this TokenNode tokenNode)
        {
            var allNodes = tokenNode?.Flatten();
            var tokens = allNodes?.Where(x => x.Token != null && x.Token.TokenId > 0).Select(x => x.Token);
            if (tokens != null)
                foreach (var item in tokens)
                {
                    (item as ITokenValidate)?.ClearError();
                }
        }

        /// <summary>
        /// Screen is copied by reference and the token cloned; only TokenNode children are copied,
        /// existing children of target are kept, and the copy's ParentNode links are not touched
        /// here, which UpdateParentNode can set afterwards.
        /// </summary>
        public static void CloneAllNodes(this TokenNode node, TokenNode target)
        {
            target.Screen = node.Screen;
            if (node.Token != null)
                    target.Token = node.Token.Clone();
            if (node.Children != null)    
                foreach (var item in node.Children.OfType<TokenNode>())
                {
                    var child = new TokenNode();
                    item.CloneAllNodes(child);
                    target.AddChild(child);
                }
        }
        /// <summary>
        /// Matches by reference and returns the first hit in pre-order; nodes with null tokens are
        /// excluded first, so a null token finds nothing.
        /// </summary>
        public static TokenNode FindTokenNode(this TokenNode node, IToken token)
        {
            return FlattenExceptNull(node)
                .FirstOrDefault(x => ReferenceEquals(x.Token, token));
        }

        /// <summary>
        /// Pre-order: a root A with children B (which has child C) and D yields A, B, C, D.
        /// </summary>
        public static IEnumerable<TokenNode> Flatten(this TokenNode node)
        {
            yield return node;
            if (node.Children != null)
                foreach (var tokenNode in node.Children)
                {
                    foreach (var item in tokenNode.Flatten())
                    {
                        yield return item;
                    }
                }
        }

        public static IEnumerable<TokenNode> FlattenExceptNull(this TokenNode node)
        {
            return node.Flatten().Where(x => x.Token != null);
        }

        /// <summary>
        /// Only tokens implementing IPropertyObjectSelectToken get InitializeSubscription; the rest
        /// of the tree is still walked.
        /// </summary>
        public static void InitializeSubscribe(this TokenNode node)
        {
            if (node.Token is IPropertyObjectSelectToken propertyObjectSelectToken)
                propertyObjectSelectToken.InitializeSubscription();
            if (node.Children != null)
                foreach (var item in node.Children.OfType<TokenNode>())
                {
                    item.InitializeSubscribe();
                }
        }

        /// <summary>
        /// A plain cast, so a node that is not a TokenNode throws InvalidCastException.
        /// </summary>
        public static TokenNode ToTokenNode(this TreeNodeBase<TokenNode> node)
        {
            return (TokenNode) node;
        }

        /// <summary>
        /// ParentNode is assigned before Validate on each token, and a parent is handled before its
        /// children.
        /// </summary>
        public static void UpdateParentNode(this TokenNode node)
        {
            if (node.Token != null)
            {
                node.Token.ParentNode = node;
                node.Token.Validate();
            }

            if(node.Children == null) return;
            foreach (var item in node.Children.OfType<TokenNode>())
            {
                item.UpdateParentNode();
            }
        }

        /// <summary>
        /// Uses the same filter as ClearNodeErrors: non-null tokens with TokenId above zero that
        /// implement ITokenValidate.
        /// </summary>
        public static void ValidateNode(this TokenNode tokenNode)
        {
            var allNodes = tokenNode?.Flatten();
            var tokens = allNodes?.Where(x => x.Token != null && x.Token.TokenId > 0).Select(x => x.Token);
            if(tokens != null)
                foreach (var item in tokens)
                {
                    (item as ITokenValidate)?.ValidateToken();
                }
        }


        /// <summary>
        /// Follows Parent links until one is null.
        /// </summary>
        private static IEnumerable<TokenNode> AncestorsCore(TokenNode origin)
        {
            var parentObject = origin.Parent;
            while (parentObject != null)
            {
                yield return parentObject.ToTokenNode();
                parentObject = parentObject.Parent;
            }
        }
    }

    public class TokenNode : TreeNodeBase<TokenNode>
    {
        private IScreenModel screen;
        private IToken token;

        /// <summary>
        /// Example: a leaf with no token whose parent's token has IsAllowedEmpty true reports
        /// false; with no parent or any other parent value it reports true. Otherwise the token's
        /// own HasError is used, and false when there is no token.
        /// </summary>
        public bool HasError
        {
            get
            {
                if (!Children.Any() &&  Token is null && Parent?.ToTokenNode()?.Token?.IsAllowedEmpty != true) return true;
                return Token?.HasError ?? false;
            }
        }

        public IScreenModel Screen
        {
            get => screen;
            set => screen = value;
        }

        public IToken Token
        {
            get => token;
            set => token = value;
        }
    }

    /// <summary>
    /// Generic helpers for any TreeNodeBase tree.
    /// </summary>
    public static class TreeNodeBaseExtensions
    {
        /// <summary>
        /// Returns null when the node is not a T.
        /// </summary>
        public static  T As<T>(this TreeNodeBase<T> node) where T : class 
        {
            return node as T;
        }

        /// <summary>
        /// The same pre-order walk as TokenNode.Flatten, for any node type.
        /// </summary>
        public static  IEnumerable<T> Flatten <T>(this TreeNodeBase<T> node) where T: class
        {
            yield return node.As<T>();
            if (node.Children != null)
                foreach (var innernode in node.Children)
                {
                    foreach (var item in innernode.Flatten())
                    {
                        yield return item;
                    }
                }
        }
    }
}
