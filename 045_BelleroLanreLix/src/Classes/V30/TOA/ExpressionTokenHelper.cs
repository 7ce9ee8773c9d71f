/*
 * Turns a single-line expression string into a tree of TOA token nodes. CreateExpressionTokenNode
 * parses the text into a ScriptNode tree and hands the root to GetExpressionTokenNodes, which
 * switches on each node's Type string and recurses. Operators become factory-made operator nodes
 * whose children are rebuilt from the script node's children. Literals become constant tokens,
 * member accesses are mapped by prefix to target, screen, alarm, recipe or variable tokens, and
 * invocations become math or random tokens. Unsupported node types yield null, which parents skip,
 * and the code reads Utility.DomainLayer and Utility.ServiceLocator, so Utility must be set up
 * before any call.
 */
using static Bellero.DomainLayer.Helpers.ScreenDesign.TOAHelper;
using System;
using System.Diagnostics;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.TOA
{
    internal static class ExpressionTokenHelper
    {
        /// <summary>
        /// Public entry point; returns null when the root node's type is not one the dispatcher
        /// handles, such as an assignment.
        /// </summary>
        public static TokenNode CreateExpressionTokenNode(string expression,
            ITokenCreateInformation tokenCreateInformation)
        {
            var l_oParser = ExpressionParser.CreateSingleLineParser(false);
            // The parser is given the project's target service and a placeholder property object,
            // so no real property is needed to parse a free-standing expression.
            var l_oScriptNode = l_oParser.Parse(Utility.DomainLayer.ProjectService.TargetService,
            new DummyPropertyObject(string.Empty), expression);

            // All conversion happens in the recursive dispatcher; the parser's result is not
            // inspected here.
            return GetExpressionTokenNodes(l_oScriptNode, tokenCreateInformation);
        }

        /// <summary>
        /// Wraps the raw text as the binding Object of a constant token; in this file dataType is
        /// always one of "int", "real", "string" or "bool".
        /// </summary>
        private static TokenNode CreateConstantValueToken(string dataType, string expression,
            ITokenCreateInformation p_oTokenCreateInformation)
        {
            var l_oBindingValues = new ValueTokenHelper.BindingValues() { Object = expression };
            return ValueTokenHelper.CreateConstantToken(dataType, l_oBindingValues, p_oTokenCreateInformation);
        }

        /// <summary>
        /// Handles invocation nodes: either a single Random token or a math token whose children
        /// come from the call's arguments.
        /// </summary>
        private static TokenNode CreateMathExpressionTokenNode(ScriptNode expressionNode,
            ITokenCreateInformation tokenCreateInformation)
        {
            var l_oMathTokenNode = new TokenNode();

            // A case-sensitive substring test on each direct ScriptNode child; a match anywhere
            // turns the whole call into a Random token and its arguments are not converted.
            if (expressionNode.Children.Any(x => (x is ScriptNode) && ((ScriptNode)x).Expression?.Contains("random") == true))
            {
                // Replaces the empty node created above, so the math token and argument handling
                // below are skipped entirely.
                l_oMathTokenNode = TokenFactory.Create(TokenTypes.Random, tokenCreateInformation);
            }
            else
            {
                // The math token keeps a reference both to its own node and to the whole
                // invocation script node.
                l_oMathTokenNode.Token = new MathExpressionToken(l_oMathTokenNode, expressionNode);

                // With only one child there is no argument list, so the math node is returned with
                // no children.
                if (expressionNode.Children.Count > 1)
                {
                    // to solve null reference expertion while add child to the Math node
                    var l_oChildren = new System.Collections.Generic.List<TokenNode>(2);
                    // Each argument wraps its expression as its first child; for f(1, x) this
                    // yields an int constant "1" and a string constant "x", in that order.
                    foreach (var l_oArgument in expressionNode.Children[1].Children)
                    {
                        // children[1] holding all math operators
                        var l_oFirstChild = l_oArgument.Children[0];
                        // The double cast goes through object because the children's static type
                        // is not ScriptNode.
                        l_oChildren.Add(GetExpressionTokenNodes((ScriptNode)(object)l_oFirstChild, tokenCreateInformation));
                    }

                    if (l_oChildren.Count > 0)
                    {
                        // Null results for unsupported arguments are dropped, so later arguments
                        // move up one position.
                        foreach (var l_oChild in l_oChildren)
                            if (l_oChild != null) l_oMathTokenNode.AddChild(l_oChild);
                    }
                }
            }

            return l_oMathTokenNode;
        }

        /// <summary>
        /// Only the exact, case-sensitive texts "[FromData]" and "[ToData]" are recognised;
        /// anything else gives null and is dropped by the caller.
        /// </summary>
        private static TokenNode GetElementAccessExpression(string expression,
            ITokenCreateInformation tokenCreateInformation)
        {
            switch (expression)
            {
                case "[FromData]":
                    return TokenFactory.Create(TokenTypes.FromData, tokenCreateInformation);

                case "[ToData]":
                    return TokenFactory.Create(TokenTypes.ToData, tokenCreateInformation);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Core dispatcher. Leaf and special cases return directly; operator cases fall out of the
        /// switch and get their children built by the loop at the end.
        /// </summary>
        private static TokenNode GetExpressionTokenNodes(ScriptNode scriptNode,
            ITokenCreateInformation tokenCreateInformation)
        {
            TokenNode l_oTokenNode;
            // Matching is on the exact Type string the parser reports; an unlisted string lands in
            // the default case.
            switch (scriptNode.Type)
            {
                #region Math Operators

                // Unlike the other binary operators, no SelectedOperatorType is set here, so the
                // token keeps whatever the factory gave it.
                case "AddExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.AddOperator, tokenCreateInformation);
                    break;

                // For the remaining binary operators the selected operator type is set explicitly
                // to the same TokenTypes value used to create the token.
                case "SubtractExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.SubOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.SubOperator;
                    break;

                case "MultiplyExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.MulOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.MulOperator;
                    break;

                case "DivideExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.DivOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.DivOperator;
                    break;

                case "ModuloExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ModOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.ModOperator;
                    break;

                #endregion

                #region Comparison Operators

                // All six comparisons share one token kind; only SelectedOperatorType tells them
                // apart.
                case "EqualsExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.Equal;
                    break;

                case "NotEqualsExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.NotEqual;
                    break;

                case "LessThanExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.LessThan;
                    break;

                case "GreaterThanExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.GreaterThan;
                    break;

                case "GreaterThanOrEqualExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.GreaterThanEqual;
                    break;

                case "LessThanOrEqualExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.ComparisonOperator, tokenCreateInformation);
                    ((ComparisonOperatorToken)l_oTokenNode.Token).SelectedOperatorType = ComparisonType.LessThanEqual;
                    break;

                #endregion

                #region Logical Operators

                // Or and And share the logical-condition token and differ only by
                // LogicalConditionType.
                case "LogicalOrExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.LogicalConditionOperator, tokenCreateInformation);
                    ((LogicalConditionOperatorToken)l_oTokenNode.Token).SelectedOperatorType = LogicalConditionType.Or;
                    break;

                case "LogicalAndExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.LogicalConditionOperator, tokenCreateInformation);
                    ((LogicalConditionOperatorToken)l_oTokenNode.Token).SelectedOperatorType = LogicalConditionType.And;
                    break;

                // Logical not and bitwise not both use the NotOperator token and are told apart by
                // NotType.
                case "LogicalNotExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.NotOperator, tokenCreateInformation);
                    ((NotOperatorToken)l_oTokenNode.Token).SelectedOperatorType = NotType.LogicalNot;
                    break;

                #endregion

                #region Bitwise Operators

                case "ExclusiveOrExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.XorOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.XorOperator;
                    break;

                case "BitwiseAndExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.AndOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.AndOperator;
                    break;

                case "BitwiseOrExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.OrOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.OrOperator;
                    break;

                case "BitwiseNotExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.NotOperator, tokenCreateInformation);
                    ((NotOperatorToken)l_oTokenNode.Token).SelectedOperatorType = NotType.Complement;
                    break;

                case "LeftShiftExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.LeftShiftOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.LeftShiftOperator;
                    break;

                case "RightShiftExpression":
                    l_oTokenNode = TokenFactory.Create(TokenTypes.RightShiftOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.RightShiftOperator;
                    break;

                #endregion

                #region Literal expression

                // Returns early so the generic child loop below does not also add the invocation's
                // raw children.
                case "InvocationExpression":
                    return CreateMathExpressionTokenNode(scriptNode, tokenCreateInformation);

                // The type is chosen only by the presence of a '.': "3.5" becomes a real constant,
                // "42" an int constant.
                case "NumericLiteralExpression":
                    return CreateConstantValueToken(scriptNode.Expression.Contains('.') ? "real" : "int",
                        scriptNode.Expression, tokenCreateInformation);

                // Bare identifiers are stored as string constants, just like string and character
                // literals, with the expression text unchanged.
                case "IdentifierName":
                case "StringLiteralExpression":
                case "CharacterLiteralExpression":
                    return CreateConstantValueToken("string", scriptNode.Expression, tokenCreateInformation);

                case "TrueLiteralExpression":
                case "FalseLiteralExpression":
                    return CreateConstantValueToken("bool", scriptNode.Expression, tokenCreateInformation);

                case "SimpleMemberAccessExpression":
                    return GetSimpleMemberToken(scriptNode.Expression, tokenCreateInformation);

                // Parentheses and argument wrappers add no token of their own; (a + b) converts
                // straight to the AddOperator node.
                case "ParenthesizedExpression":
                case "Argument":
                    return GetExpressionTokenNodes((ScriptNode)(object)scriptNode.Children[0], tokenCreateInformation);

                case "UnaryMinusExpression":
                    double number;
                    // A negated number such as "-5" becomes an int constant "-5", and "-2.5" a
                    // real constant, instead of a multiplication.
                    if (double.TryParse(scriptNode.Expression, out number))
                        return CreateConstantValueToken(scriptNode.Expression.Contains('.') ? "real" : "int",
                            scriptNode.Expression, tokenCreateInformation);

                    //-X is equal to -1 * X
                    l_oTokenNode = TokenFactory.Create(TokenTypes.MulOperator, tokenCreateInformation);
                    ((BinaryOperatorToken)l_oTokenNode.Token).SelectedOperatorType = TokenTypes.MulOperator;
                    // Children are assigned by index, so this relies on the factory's multiply
                    // node already holding at least two child slots.
                    l_oTokenNode.Children[0] = CreateConstantValueToken("int", "-1", tokenCreateInformation);
                    // If the operand is unsupported this slot is set to null rather than removed.
                    l_oTokenNode.Children[1] = GetExpressionTokenNodes((ScriptNode)(object)scriptNode.Children[0], tokenCreateInformation);
                    return l_oTokenNode;

                #endregion

                #region Element Access Expression

                case "ElementAccessExpression":
                    return GetElementAccessExpression(scriptNode.Expression, tokenCreateInformation);

                #endregion
                // Assignments and every unlisted type return null; at the root the public method
                // returns null, below it the parent skips the child.
                case "SimpleAssignmentExpression":
                //Not assgined,default case not handled
                default:
                    return null;
            }


            // Factory-made operator nodes are emptied first so only the converted script children
            // end up under them.
            l_oTokenNode.ClearChildren();
            // Children keep their source order; "a - 1" gives a SubOperator node with a string
            // constant "a" and then an int constant "1".
            foreach (var l_oChild in scriptNode.Children)
            {
                var l_oChildNode = GetExpressionTokenNodes(l_oChild as ScriptNode, tokenCreateInformation);
                // Unsupported operands are skipped, so an operator can end up with fewer children
                // than the source had.
                if (l_oChildNode != null) l_oTokenNode.AddChild(l_oChildNode);
            }

            return l_oTokenNode;
        }

        /// <summary>
        /// Expects at least one '.' in the text; the part before the first dot selects the binding
        /// kind.
        /// </summary>
        private static TokenNode GetSimpleMemberToken(string expression, ITokenCreateInformation tokenCreateInformation)
        {
            //We need to handle whole member access expression
            var l_sPartLessText = expression.Substring(0, expression.IndexOf('.')).ToLowerInvariant();
            // Lower-casing makes the prefix test case-insensitive, so "@Target" and "@TARGET"
            // match the same case.
            switch (l_sPartLessText)
            {
                // Field takes everything after the first dot, further dots included: "@target.A.B"
                // gives Field "A.B".
                case "@target":
                    var l_oTargetBindingValues = new ValueTokenHelper.BindingValues
                    {
                        Field = expression.Substring(expression.IndexOf('.') + 1)
                    };
                    return ValueTokenHelper.CreateTargetValueToken(l_oTargetBindingValues, tokenCreateInformation);

                case "@screen":
                    //Need to get panels with control

                    var l_sScreenBindings = expression.RemoveHeadToFindFirstChar('.').Split('.');
                    // The first two segments from the split are read as control name and field
                    // name, so at least two are required.
                    var l_sControlName = l_sScreenBindings[0];
                    var l_sFieldName = l_sScreenBindings[1];

                    //As Blue Start Stop Field contains Dot operator therfore it is handled differently
                    var l_sField = expression.Substring(expression.IndexOf(l_sFieldName) + l_sFieldName.Length +1);
                    // Field is the text after the first occurrence of the field name plus one
                    // character; with field name "Obj", "...Obj.Start.Stop" gives "Start.Stop".
                    var l_oScreenBindingValues = new ValueTokenHelper.BindingValues
                    {
                        Object = l_sFieldName,
                        Field = l_sField
                    };
                    var l_oPanelService = Utility.ServiceLocator.Resolve<IPanelServiceReader>();
                    // The panel is looked up by control name, and its XML navigator is what the
                    // graphical-object token is built from.
                    var l_oGraphicalObjectXml = l_oPanelService[l_sControlName].ServiceXmlNavigator;

                    return ValueTokenHelper.CreateGraphicalObjectValueToken(l_oGraphicalObjectXml,
                        l_oScreenBindingValues, tokenCreateInformation);

                case "@allalarm":
                    //Stored as Global External Alarm Variable
                    var l_sBindings = expression.Split('.');
                    // "@allalarm.G.F" gives Object "G" and Field "F"; at least three segments are
                    // needed and any beyond the third are ignored.
                    var l_oAllAlarmBindingValues = new ValueTokenHelper.BindingValues
                    {
                        Object = l_sBindings[1],
                        Field = l_sBindings[2]
                    };

                    return ValueTokenHelper.CreateAlarmGroupToken(l_oAllAlarmBindingValues, tokenCreateInformation);

                case "@recipe":
                    //Need to Check what to do in this case, Not expected for migrated projects
                    var l_sRecipeBindings = expression.Split('.');
                    // Exactly three segments, as in "@recipe.X.Y", map to a recipe-control token
                    // with Object "X" and Field "Y".
                    if (l_sRecipeBindings.Length == 3)
                    {
                        //The project level recipe formula(1-10) present
                        var l_oRecipeBindingValues = new ValueTokenHelper.BindingValues
                        {
                            Object = l_sRecipeBindings[1],
                            Field = l_sRecipeBindings[2]
                        };
                        return ValueTokenHelper.CreateRecipeControlToken(l_oRecipeBindingValues, tokenCreateInformation);
                    }

                    //Handle Recipe Value - COP.COP_RecipeControl_Control.LODCEL_BATCH_NO
                    var l_oRecipeValueBindingValues = new ValueTokenHelper.BindingValues
                    {
                        Object =
                            expression.RemoveHeadToFindFirstChar('.')
                                .RemoveIfEndsWith(".Value", StringComparison.InvariantCultureIgnoreCase),
                        Field = "Value"
                    };

                    // Every other segment count becomes a recipe value token whose Field is fixed
                    // to "Value".
                    return ValueTokenHelper.CreateRecipeToken(l_oRecipeValueBindingValues, tokenCreateInformation);

                // The test is a case-sensitive EndsWith on "Value" without the dot, so "A.B.Value"
                // and also "A.MaxValue" enter this branch.
                default:
                    //Below code is to handle enumeration and float variables- COP.COP_Flussostat_Control.C_Flwchk1_L1_AlmOn
                    if (expression.EndsWith("Value"))
                    {
                        //LG_Y.HS.PROD_S35_SS6_G_OP.Value
                        //LG_X.Pdc_01.PD3.Value
                        var l_oBindingValues = new ValueTokenHelper.BindingValues
                        {
                            Object =
                                expression.RemoveIfEndsWith(".Value",
                                    System.StringComparison.InvariantCultureIgnoreCase),
                        };

                        return ValueTokenHelper.CreateVariableValueToken(l_oBindingValues, tokenCreateInformation);
                    }
                    // Unknown prefixes whose text does not end in "Value" fall through to logging
                    // and the constant fallback.
                    break;
            }

            //we may not be able to capture those special controls such as valve,bar and strip gauge
            Helper.Log(EventLogEntryType.Information,
                $"Unrecognized expression \"{expression}\". Creating constant token in its place.");
            // The whole unrecognised text is kept as a string constant, so the expression stays in
            // the tree instead of being dropped.
            var l_oConstantBindingValues = new ValueTokenHelper.BindingValues { Object = expression };
            return ValueTokenHelper.CreateConstantToken("string", l_oConstantBindingValues, tokenCreateInformation);
        }

    }
}
