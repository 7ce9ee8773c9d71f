/*
 * Turns a nested dictionary description of an operator into a tree of TokenNode objects. Static
 * registration methods fill creatorTable with token factories keyed by the "Type" string.
 * ParseInternal reads "Type" and asks GetParseInternalAction for a parse action; types it does not
 * know go to the Next handler. ParseInternalAction builds the token from creatorTable and parses
 * "Destination" and "Source" into two child nodes by recursing through ParseInternal. It then
 * appends one child per "IfBlockN" entry, and because it indexes creatorTable directly, the table
 * must be filled before any parse runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        private partial class OperatorHanlder : AbstractParseHandler
        {
            /// <summary>
            /// Registers the assignment-style operators. One factory delegate per token class is
            /// shared by several keys, and the key itself is never passed to the constructor, so
            /// anything that tells Set apart from AddTo must be read from the node or the data
            /// dictionary.
            /// </summary>
            private static void AddAssignmentOperatorToken()
            {
                Func<TokenNode, IDictionary<string, object>, IToken> createSetOperatorToken =
                    (t, d) => new AssignmentOperatorToken(t, d);
                Func<TokenNode, IDictionary<string, object>, IToken> createStringSetOperatorToken =
                    (t, d) => new StringAssignmentOperatorToken(t, d);
                Func<TokenNode, IDictionary<string, object>, IToken> createBoolSetOperatorToken =
                    (t, d) => new BoolAssignmentOperatorToken(t, d);

                creatorTable.Add("Set", createSetOperatorToken);
                creatorTable.Add("AddTo", createSetOperatorToken);
                creatorTable.Add("SubTo", createSetOperatorToken);
                creatorTable.Add("MulTo", createSetOperatorToken);
                creatorTable.Add("DivTo", createSetOperatorToken);
                creatorTable.Add("AndTo", createSetOperatorToken);
                creatorTable.Add("OrTo", createSetOperatorToken);
                creatorTable.Add("XorTo", createSetOperatorToken);
                creatorTable.Add("NandTo", createSetOperatorToken);
                creatorTable.Add("NorTo", createSetOperatorToken);

                // String variants map to StringAssignmentOperatorToken instead of the general
                // assignment token.
                creatorTable.Add("StringSet", createStringSetOperatorToken);
                creatorTable.Add("StringAddTo", createStringSetOperatorToken);

                // All three bool keys share BoolAssignmentOperatorToken; the bool keys are parsed
                // through ParseInternalActionOfBool rather than ParseInternalAction.
                creatorTable.Add("BoolSet", createBoolSetOperatorToken);
                creatorTable.Add("BoolReset", createBoolSetOperatorToken);
                creatorTable.Add("BoolToggle", createBoolSetOperatorToken);

            }

            /// <summary>
            /// Unlike the assignment group, here the key fixes the TokenTypes value handed to
            /// BinaryOperatorToken, e.g. "Mod" yields TokenTypes.ModOperator. The shift,
            /// comparison, logical and Not entries are registered from here too.
            /// </summary>
            private static void AddBinaryOperatorToken()
            {
                creatorTable.Add("Add", (t, d) => new BinaryOperatorToken(TokenTypes.AddOperator, t, d));
                creatorTable.Add("Sub", (t, d) => new BinaryOperatorToken(TokenTypes.SubOperator, t, d));
                creatorTable.Add("Mul", (t, d) => new BinaryOperatorToken(TokenTypes.MulOperator, t, d));
                creatorTable.Add("Div", (t, d) => new BinaryOperatorToken(TokenTypes.DivOperator, t, d));
                creatorTable.Add("Mod", (t, d) => new BinaryOperatorToken(TokenTypes.ModOperator, t, d));

                creatorTable.Add("And", (t, d) => new BinaryOperatorToken(TokenTypes.AndOperator, t, d));
                creatorTable.Add("Or", (t, d) => new BinaryOperatorToken(TokenTypes.OrOperator, t, d));
                creatorTable.Add("Xor", (t, d) => new BinaryOperatorToken(TokenTypes.XorOperator, t, d));

                AddShiftOperatorToken();
            }

            private static void AddContentChangeOperatorToken()
            {
                // "Content" and "Previous" create the same token class with no type argument, so
                // any difference between them has to come from the data.
                creatorTable.Add("Content", (t, d) => new ContentChangeOperatorToken(t, d));
                creatorTable.Add("Previous", (t, d) => new ContentChangeOperatorToken(t, d));
            }

            /// <summary>
            /// Fills creatorTable by calling each registration group once; the keys registered by
            /// the groups shown here do not overlap.
            /// </summary>
            private static void AddCreatorTable()
            {
                AddArrayCopyOperatorToken();
                AddToggleOperatorToken();
                AddContentChangeOperatorToken();
                AddAssignmentOperatorToken();
                AddBinaryOperatorToken();
                AddNextPreviousOperatorToken();
            }

            private static void AddNextPreviousOperatorToken()
            {
                // Next is registered with TokenTypes.NextOperator.
                creatorTable.Add("Next", (t, d) => new NextPreviousOperatorToken(TokenTypes.NextOperator, t, d));
            }

            /// <summary>
            /// Besides the shifts, this also registers Comparison, LogicalCondition and Not, and in
            /// the code shown it is reached only through AddBinaryOperatorToken.
            /// </summary>
            private static void AddShiftOperatorToken()
            {
                creatorTable.Add("<<", (t, d) => new BinaryOperatorToken(TokenTypes.LeftShiftOperator, t, d));
                creatorTable.Add(">>", (t, d) => new BinaryOperatorToken(TokenTypes.RightShiftOperator, t, d));
                // Lookup is by exact key, so ">>>" stays distinct from ">>".
                creatorTable.Add(">>>", (t, d) => new BinaryOperatorToken(TokenTypes.UnsignedRightShiftOperator, t, d));

                creatorTable.Add("Comparison", (t, d) => new ComparisonOperatorToken(t, d));
                creatorTable.Add("LogicalCondition", (t, d) => new LogicalConditionOperatorToken(t, d));
                creatorTable.Add("Not", (t, d) => new NotOperatorToken(t, d));
            }

            private static void AddToggleOperatorToken()
            {
                creatorTable.Add("Toggle", (t, d) => new ToggleOperatorToken(t, d));
            }

            /// <summary>
            /// Builds a fresh table on every call and returns null for a type it does not list.
            /// ParseInternal treats that null as "not handled here". Not and the Bool keys use
            /// ParseInternalActionOfBool, and NamedConstant uses ParseNamedConstantToken instead of
            /// the generic action.
            /// </summary>
            private Action<TokenNode, IDictionary<string, object>, string> GetParseInternalAction(string type)
            {
                Dictionary<string, Action<TokenNode, IDictionary<string, object>, string>>
                    parseInternalActionTable =
                        new Dictionary<string, Action<TokenNode, IDictionary<string, object>, string>>
                        {
                            {"ArrayCopy", ParseInternalAction},
                            {"ArraySet", ParseInternalAction},
                            {"Toggle", ParseInternalAction},
                            {"Content", ParseInternalAction},
                            {"Previous", ParseInternalAction},
                            {"Set", ParseInternalAction},
                            {"AddTo", ParseInternalAction},
                            {"SubTo", ParseInternalAction},
                            {"MulTo", ParseInternalAction},
                            {"DivTo", ParseInternalAction},
                            {"AndTo", ParseInternalAction},
                            {"OrTo", ParseInternalAction},
                            {"XorTo", ParseInternalAction},
                            {"NandTo", ParseInternalAction},
                            {"NorTo", ParseInternalAction},
                            {"Add", ParseInternalAction},
                            {"Sub", ParseInternalAction},
                            {"Mul", ParseInternalAction},
                            {"Div", ParseInternalAction},
                            {"Mod", ParseInternalAction},
                            {"And", ParseInternalAction},
                            {"Or", ParseInternalAction},
                            {"Xor", ParseInternalAction},
                            {"<<", ParseInternalAction},
                            {">>", ParseInternalAction},
                            {">>>", ParseInternalAction},
                            {"Comparison", ParseInternalAction},
                            {"LogicalCondition", ParseInternalAction},
                            {"Not",ParseInternalActionOfBool},
                            {"Next", ParseInternalAction},
                            {"Back", ParseInternalAction},
                            {"Forward", ParseInternalAction},
                            {"Home", ParseInternalAction},
                            {"Refresh", ParseInternalAction},
                            {"StringSet", ParseInternalAction},
                            {"StringAddTo", ParseInternalAction},
                            {"BoolSet",ParseInternalActionOfBool},
                            {"BoolReset",ParseInternalActionOfBool},
                            {"BoolToggle",ParseInternalActionOfBool},
                            {"NamedConstant",ParseNamedConstantToken}
                        };

                Action<TokenNode, IDictionary<string, object>, string> ret = null;
                // On a miss TryGetValue leaves ret as null, which is what the caller checks.
                parseInternalActionTable.TryGetValue(type, out ret);

                return ret;
            }

            /// <summary>
            /// Recursive entry point for every nested dictionary. A dictionary without a "Type" key
            /// is left unparsed: no token is set and it is not passed to Next.
            /// </summary>
            private void ParseInternal(TokenNode token, IDictionary<string, object> data)
            {
                object rawType;

                if (data.TryGetValue("Type", out rawType))
                {
                    var type = rawType as string;

                    var act = GetParseInternalAction(type);

                    if (act != null)
                    {
                        act(token, data, type);
                        return;
                    }

                    // Types missing from the action table are forwarded along the handler chain;
                    // with no next handler the node is simply left without a token.
                    Next?.Parse(token, data);
                }
            }

            private void ParseInternalAction(TokenNode token, IDictionary<string, object> data, string type)
            {
                // Uses the indexer rather than TryGetValue, so every type routed to this action
                // must have a factory in creatorTable.
                token.Token = creatorTable[type](token, data);

                // Two fixed slots are created before any parsing: index 0 for Destination and
                // index 1 for Source. They exist even when the keys are absent, so positions stay
                // stable and if-block nodes always start at index 2.
                token.AddChild(new TokenNode());
                token.AddChild(new TokenNode());

                object leftData;
                object rightData;

                bool l = data.TryGetValue("Destination", out leftData);

                if (l)
                {
                    // A Destination value that is not a dictionary leaves child 0 as an empty
                    // node.
                    var destination = leftData as IDictionary<string, object>;
                    if (destination != null)
                    {
                        ParseInternal(token.Children[0].ToTokenNode(), destination);
                    }
                }

                bool r = data.TryGetValue("Source", out rightData);

                if (r)
                {
                    // As with Destination, a non-dictionary Source leaves child 1 empty.
                    var source = rightData as IDictionary<string, object>;
                    if (source != null)
                    {
                        ParseInternal(token.Children[1].ToTokenNode(), source);
                    }
                }

                // 追加情報の処理
                var ifBlockMatch = new Regex("IfBlock\\d+");
                // Sorting parses the numeric suffix, so IfBlock2 comes before IfBlock10, whereas
                // plain string order would put IfBlock10 first. The regex is unanchored, and the
                // suffix is obtained by removing "IfBlock" before int.Parse with the invariant
                // culture.
                foreach (string key in data.Keys.Where(x => ifBlockMatch.Match(x).Success).OrderBy(x => int.Parse(x.Replace("IfBlock", ""), System.Globalization.CultureInfo.InvariantCulture)))
                {
                    var node = new TokenNode();
                    object ifBlockData;

                    if (data.TryGetValue(key, out ifBlockData))
                    {
                        // Each if-block node gets two slots. Index 0 receives a dictionary-valued
                        // entry, and index 1 collects one child per element of a list-valued
                        // entry.
                        node.AddChild(new TokenNode());
                        node.AddChild(new TokenNode());

                        foreach (var item in (IDictionary<string, object>)ifBlockData)
                        {
                            // A dictionary value is parsed into slot 0. Any other value is cast to
                            // a list whose elements must each be a dictionary, and each element
                            // becomes a new child of slot 1 in list order.
                            if (item.Value is IDictionary<string, object>)
                            {
                                ParseInternal(node.Children[0].ToTokenNode(), (IDictionary<string, object>)item.Value);
                            }
                            else
                            {
                                foreach (var subItem in (IList<object>)item.Value)
                                {
                                    var childNode = new TokenNode();
                                    ParseInternal(childNode.ToTokenNode(), (IDictionary<string, object>)subItem);
                                    node.Children[1].AddChild(childNode);
                                }
                            }
                        }
                    }

                    // If-block nodes are appended after the two fixed children, in the numeric
                    // order set by the sort.
                    token.AddChild(node);
                }
            }
        }
    }
}
