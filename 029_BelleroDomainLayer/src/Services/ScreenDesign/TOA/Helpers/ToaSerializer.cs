/*
 * Converts trees of TokenNode operations to and from nested string-keyed dictionaries. When
 * saving, an operation node's first child token, if it is a trigger, is stored under "Trigger",
 * and the remaining non-trigger tokens are stored under "Actions". The "Normal" path compiles
 * those actions into one parsed compound script, while the other path stores each token's own save
 * dictionary. Loading reverses this: each "Children" entry becomes an operation whose trigger is
 * rebuilt by TriggerFactory and whose actions are rebuilt by ToaParser, with the trigger node put
 * back as the first child. The list loader sets the static AbstractToken.IsLoading flag for the
 * whole load, keeps counters on the screen model and assigns ids to tokens that have none.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using BRASANO.MiviTia.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static class ToaSerializer
    {
        /// <summary>
        /// Flattens the children of all roots into one row, so every grandchild of the given roots
        /// is a candidate operation. For example, roots with 2 and 3 children give 5 candidates.
        /// Returns null when there are none, and drops candidates whose save dictionary is null or
        /// empty, so "Children" can be shorter than the row.
        /// </summary>
        public static IDictionary<string, object> GetNormalOperations(IEnumerable<TokenNode> root, ITargetService service, IPropertyObject rootObject)
        {
            var row = root.SelectMany(x => x.Children).ToList();
            var count = row.Count;
            List<object> operations = new List<object>();
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (count == 0) return null;

            // The list is stored before it is filled; because it is a reference, items added in
            // the loop still end up in data.
            data.Add("Children", operations);

            for (int i = 0; i < count; i++)
            {
                var save = GetNormalSaveOperation(row[i].ToTokenNode(), service, rootObject);
                if (save != null && save.Any()) operations.Add(save);
            }

            return data;
        }

        /// <summary>
        /// Returns null when the node has no children or its first child token is not an
        /// AbstractToken. Only a node led by a trigger gets content; any other node yields an empty
        /// dictionary, which GetNormalOperations then skips.
        /// </summary>
        public static IDictionary<string, object> GetNormalSaveOperation(TokenNode node, ITargetService service, IPropertyObject rootObject)
        {
            if (node.Children.Count == 0) return null;

            Dictionary<string, object> dictionary = new Dictionary<string, object>();

            var token = node.Children[0].ToTokenNode().Token as AbstractToken;
            if (token == null) return null;

            if (token.IsTrigger) dictionary.Add("Trigger", token.GetSaveDictionary());

            // Keeps child token nodes that carry a non-trigger token, so the leading trigger is
            // left out of the actions; the sequence is lazy and is evaluated inside
            // GetSaveActions.
            var tokens = node.Children.OfType<TokenNode>().Where(x => x.Token != null).Where(x => !x.Token?.IsTrigger ?? true);

            if (token.IsTrigger)
            {
                // Checks the node and every descendant token node; a single HasError leaves out
                // "Actions", so an erroneous operation saves only its trigger.
                if (!node.DescendantsAndSelf(x => x.Children.OfType<TokenNode>()).Where(x => x.ToTokenNode()?.HasError ?? false).Any())
                {
                    var actions = GetSaveActions(tokens, service, rootObject);
                    // GetSaveActions returns an empty dictionary when there are no action tokens,
                    // so the key is omitted in that case.
                    if (actions.Count > 0) dictionary.Add("Actions", actions);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Adds one entry per root, including a null entry for each root with no children.
        /// </summary>
        public static IList<object> GetOperations(IList<TokenNode> roots, ITargetService service, IPropertyObject rootObject)
        {
            List<object> data = new List<object>();
            foreach (var root in roots)
            {
                data.Add(GetOperations(root, service, rootObject));
            }

            return data;
        }

        /// <summary>
        /// The array is sized to the child count and filled in order, so null results from
        /// GetSaveOperation stay in place and the positions match the children.
        /// </summary>
        public static IDictionary<string, object> GetOperations(TokenNode root, ITargetService service, IPropertyObject rootObject)
        {
            var count = root.Children.Count;
            object[] operations = new object[count];
            Dictionary<string, object> node = new Dictionary<string, object>();

            if (count == 0) return null;

            node.Add("Children", operations);

            for (int i = 0; i < count; i++)
            {
                operations[i] = GetSaveOperation(root.Children[i].ToTokenNode(), service, rootObject);
            }

            return node;
        }

        /// <summary>
        /// Saves tokens as they are, one save dictionary per non-trigger child token in child
        /// order, without checking for errors. "Actions" is always written, even when it is empty,
        /// while "Trigger" is written only when the first token is a trigger.
        /// </summary>
        public static IDictionary<string, object> GetSaveOperation(TokenNode node, ITargetService service, IPropertyObject rootObject, bool forceRawDictionary = false)
        {
            if (node.Children.Count == 0) return null;

            Dictionary<string, object> data = new Dictionary<string, object>();

            var token = node.Children[0].ToTokenNode().Token as AbstractToken;
            if (token == null) return null;

            if (token.IsTrigger) data.Add("Trigger", token.GetSaveDictionary());

            var tokens = node.Children.OfType<TokenNode>().Where(x => x.Token != null).Where(x => !x.Token?.IsTrigger ?? true);

            Dictionary<string, object> actions = new Dictionary<string, object>();
            List<object> children = new List<object>();

            foreach (var child in tokens.Select(x => x.Token))
            {
                children.Add(child.GetSaveDictionary());
            }

            actions.Add("Children", children);

            data.Add("Actions", actions);

            return data;
        }

        /// <summary>
        /// Concatenates the script text of every token in order, with no separator, and parses the
        /// whole text once. The parsed root is wrapped as a single entry, giving {"Children":
        /// [{"Type": "CompoundStatements", "Statements": ...}]}.
        /// </summary>
        private static IDictionary<string, object> GetSaveActions(IEnumerable<TokenNode> nodes, ITargetService service, IPropertyObject rootObject)
        {
            if (!nodes.Any()) return new Dictionary<string, object>();

            var saveActions = new Dictionary<string, object>();

            var parser = ExpressionParser.CreateParser(true);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < nodes.Count(); i++)
            {
                var token = nodes.ElementAt(i).Token as AbstractToken;
                builder.Append(token.ToScript());
            }

            var root = parser.Parse(service, rootObject, builder.ToString());

            var data = new Dictionary<string, object>();
            data.Add("Type", "CompoundStatements");
            data.Add("Statements", root.GetSaveDictionary());

            saveActions.Add("Children", new object[] { data });

            return saveActions;
        }

        /// <summary>
        /// Loads one operation whose action entries are parsed with the plain token loader.
        /// </summary>
        public static IOperation LoadOperation(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service)
        {
            return LoadOperationCore(rootObject, data, service, (p, d, t, b) => LoadToken(p, d, t, b));
        }

        /// <summary>
        /// Same as LoadOperation except that the action entries are parsed by LoadTokenAsCompound.
        /// </summary>
        public static IOperation LoadOperationAsCompound(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service)
        {
            return LoadOperationCore(rootObject, data, service, (p, d, t, b) => LoadTokenAsCompound(p, d, t, b));
        }

        /// <summary>
        /// LoadedOperationsCount is reset once, while LoadedTokenCount is reset before each
        /// dictionary, so the token count covers only the current group. Items that are not
        /// dictionaries are skipped. After each group, tokens with an id below 1 receive ids from
        /// GetNextTokenId in Flatten order.
        /// </summary>
        public static ObservableCollection<TokenNode> LoadOperations(IScreenModel rootObject, IList<object> data, ITargetService service)
        {
            Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.AbstractToken.IsLoading = true;
            ObservableCollection<TokenNode> collection = new ObservableCollection<TokenNode>();
            rootObject.LoadedOperationsCount = 0;
            foreach (var item in data.OfType<IDictionary<string, object>>())
            {
                rootObject.LoadedTokenCount = 0;
                var root = LoadOperations(rootObject, item, service);
                rootObject.LoadedOperationsCount = rootObject.LoadedOperationsCount + 1;
                collection.Add(root);
                var nodes = root?.Flatten();
                if (nodes != null)
                {
                    foreach (var node in nodes.Where(node => node.Token != null && node.Token.TokenId < 1))
                    {
                        if (rootObject != null) node.Token.TokenId = rootObject.GetNextTokenId();
                    }
                }
            }

            Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens.AbstractToken.IsLoading = false;
            return collection;
        }

        /// <summary>
        /// Returns a node whose children are the root tokens of the operations listed under
        /// "Children".
        /// </summary>
        public static TokenNode LoadOperations(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service)
        {
            return LoadOperationsCore(rootObject, data, service, (p, d, t) => LoadOperation(p, d, t));
        }

        public static TokenNode LoadOperationsAsCompound(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service)
        {
            return LoadOperationsCore(rootObject, data, service, (p, d, t) => LoadOperationAsCompound(p, d, t));
        }

        /// <summary>
        /// Takes the token loader as a delegate so the plain and compound paths can share this
        /// assembly logic. The trigger node is created first and passed as the parent to the
        /// factory, and only gets the trigger as its token if one is produced. Each loaded subtree
        /// adds its flattened node count to LoadedTokenCount on a screen model.
        /// </summary>
        private static IOperation LoadOperationCore(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service, Func<IPropertyObject, IDictionary<string, object>, ITargetService, bool, TokenNode> loadTokenFunc)
        {
            var screenObject = rootObject as IScreenModel;
            object o;
            ITrigger trigger = null;
            TokenNode triggerNode = null;
            if (data.TryGetValue("Trigger", out o))
            {
                triggerNode = new TokenNode();
                trigger = LoadTrigger(o as IDictionary<string, object>, triggerNode, rootObject, service);

                if (trigger != null)
                {
                    triggerNode.Token = trigger as IToken;

                    // Adds the number of nodes in the flattened trigger subtree.
                    if (screenObject != null)
                        screenObject.LoadedTokenCount = screenObject.LoadedTokenCount + triggerNode?.Flatten()?.Count() ?? 0;
                }
            }

            TokenNode result = null;
            if (data.TryGetValue("Actions", out var actions))
            {
                // Action entries are loaded with triggerConnected set to false.
                result = loadTokenFunc(rootObject, actions as IDictionary<string, object>, service, false);

                if (screenObject != null)
                    screenObject.LoadedTokenCount = screenObject.LoadedTokenCount + result?.Flatten()?.Count() ?? 0;

                if (triggerNode != null && result != null)
                {
                    // Putting the trigger at index 0 restores the layout the save methods expect,
                    // where the first child is checked for IsTrigger.
                    result.InsertChild(0, triggerNode);
                }
            }

            // Reached when data has no "Actions" key or the loader returned null.
            if (result == null)
            {
                result = new TokenNode();

                if (screenObject != null)
                    screenObject.LoadedTokenCount = screenObject.LoadedTokenCount + result.Flatten()?.Count() ?? 0;

                // Without actions, the operation root holds only the trigger node, which is null
                // when data had no "Trigger" entry.
                result.AddChild(triggerNode);
            }

            return new Bellero.DomainLayer.Models.ScreenDesign.TOA.Operation(result);
        }

        /// <summary>
        /// Only dictionary entries under "Children" are loaded, and operations without a RootToken
        /// are dropped, so the result can have fewer children than were saved.
        /// </summary>
        private static TokenNode LoadOperationsCore(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service, Func<IPropertyObject, IDictionary<string, object>, ITargetService, IOperation> loadFunc)
        {
            var node = new TokenNode();
            foreach (var child in data.GetChildElements("Children").OfType<IDictionary<string, object>>())
            {
                var operation = loadFunc(rootObject, child, service);
                if (operation != null && operation.RootToken != null)
                    node.AddChild(operation.RootToken);
            }

            return node;
        }

        /// <summary>
        /// Each entry under "Children" is cast to a dictionary, which throws on any other type, and
        /// ToaParser.Parse adds its parsed tokens beneath node.
        /// </summary>
        private static TokenNode LoadToken(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service, bool triggerConnected)
        {
            var node = new TokenNode();
            foreach (var child in data.GetChildElements("Children"))
            {
                ToaParser.Parse(node, service, rootObject, (IDictionary<string, object>)child, false, false, true);
            }

            return node;
        }

        /// <summary>
        /// Differs from LoadToken only in passing true as the sixth argument to ToaParser.Parse.
        /// </summary>
        private static TokenNode LoadTokenAsCompound(IPropertyObject rootObject, IDictionary<string, object> data, ITargetService service, bool triggerConnected)
        {
            var node = new TokenNode();
            foreach (var child in data.GetChildElements("Children"))
            {
                ToaParser.Parse(node, service, rootObject, (IDictionary<string, object>)child, false, true, true);
            }

            return node;
        }

        /// <summary>
        /// Returns the factory result directly. A null result leaves LoadOperationCore's trigger
        /// node without a token and uncounted.
        /// </summary>
        private static ITrigger LoadTrigger(IDictionary<string, object> data, TokenNode parent, IPropertyObject rootObject, ITargetService service)
        {
            var trigger = TriggerFactory.Create(parent, data, rootObject, service);
            if (trigger != null) return trigger;
            return null;
        }
    }
}
