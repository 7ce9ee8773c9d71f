/*
 * Turns a Roslyn SyntaxKind into a Screen Designer script node, built either from a parsed
 * SyntaxNode or from a string-keyed dictionary of serialized data. A static readonly table is
 * built once, when the class is first used. It pairs each supported kind with two delegates: Item1
 * takes the syntax node and Item2 takes the dictionary. The two public Create overloads look up
 * the kind and call the matching delegate, and a kind missing from the table yields an
 * EmptyExpressionNode instead of an error. Most delegates just call a node constructor; member
 * access, casts and identifier names take extra steps, described below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryAssingmentExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers
{
    // These are the script nodes that are currently supported on Screen Designer
    // Created methods for script nodes which should be instantiated from a SyntaxNode or Serialized Data
    internal static class ScriptNodeFactory
    {
        #region FIELDS

        // predefined dictionary for respective methods
        private static readonly IDictionary<Microsoft.CodeAnalysis.CSharp.SyntaxKind, Tuple<
            Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser, ScriptNode>>>
            createScriptNodeFuncDictionary =
                new Dictionary<Microsoft.CodeAnalysis.CSharp.SyntaxKind, Tuple<
                    Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                    Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser, ScriptNode>>>
                {
                    // Statements
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.IfStatement,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateIfStatementFromSyntaxNode, CreateIfStatementFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ElseClause,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateElseClauseFromSyntaxNode, CreateElseClauseFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ForStatement,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateForStatementFromSyntaxNode, CreateForStatementFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.WhileStatement,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateWhileStatementFromSyntaxNode, CreateWhileStatementFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ExpressionStatement,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateExpressionStatementFromSyntaxNode,
                                    CreateExpressionStatementFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.Block,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateBlockFromSyntaxNode, CreateBlockFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LocalDeclarationStatement,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLocalDeclarationStatementFromSyntaxNode,
                                    CreateLocalDeclarationStatementFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.VariableDeclaration,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateVariableDeclarationFromSyntaxNode,
                                    CreateVariableDeclarationFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.VariableDeclarator,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateVariableDeclaratorFromSyntaxNode,
                                    CreateVariableDeclaratorFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.EqualsValueClause,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateEqualsValueClauseFromSyntaxNode,
                                    CreateEqualsValueClauseFromDictionary)
                    },

                    // Unary Expressions
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.UnaryMinusExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateUnaryMinusExpressionFromSyntaxNode,
                                    CreateUnaryMinusExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.UnaryPlusExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateUnaryPlusExpressionFromSyntaxNode,
                                    CreateUnaryPlusExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.PostIncrementExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreatePostIncrementExpressionFromSyntaxNode,
                                    CreatePostIncrementExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.PostDecrementExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreatePostDecrementExpressionFromSyntaxNode,
                                    CreatePostDecrementExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.PreIncrementExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreatePreIncrementExpressionFromSyntaxNode,
                                    CreatePreIncrementExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.PreDecrementExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreatePreDecrementExpressionFromSyntaxNode,
                                    CreatePreDecrementExpressionFromDictionary)
                    },

                    // Expressions
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ElementAccessExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateElementAccessExpressionFromSyntaxNode,
                                    CreateElementAccessExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.BracketedArgumentList,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateBracketedArgumentListFromSyntaxNode,
                                    CreateBracketedArgumentListFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.Argument,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateArgumentFromSyntaxNode, CreateArgumentFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ParenthesizedExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateParenthesizedExpressionFromSyntaxNode,
                                    CreateParenthesizedExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.InvocationExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateInvocationExpressionFromSyntaxNode,
                                    CreateInvocationExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ArgumentList,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateArgumentListFromSyntaxNode, CreateArgumentListFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.CastExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateCastExpressionFromSyntaxNode, CreateCastExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateSimpleMemberAccessExpressionFromSyntaxNode,
                                    CreateSimpleMemberAccessExpressionFromDictionary)
                    },

                    // Binary Expressions
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.AddExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateAddExpressionFromSyntaxNode, CreateAddExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.SubtractExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateSubtractExpressionFromSyntaxNode, CreateSubtractExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.MultiplyExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateMultiplyExpressionFromSyntaxNode, CreateMultiplyExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.DivideExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateDivideExpressionFromSyntaxNode, CreateDivideExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ModuloExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateModuloExpressionFromSyntaxNode, CreateModuloExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ExclusiveOrExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateExclusiveOrExpressionFromSyntaxNode,
                                    CreateExclusiveOrExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.BitwiseAndExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateBitwiseAndExpressionFromSyntaxNode,
                                    CreateBitwiseAndExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.BitwiseOrExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateBitwiseOrExpressionFromSyntaxNode,
                                    CreateBitwiseOrExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.BitwiseNotExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateBitwiseNotExpressionFromSyntaxNode,
                                    CreateBitwiseNotExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.GreaterThanExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateGreaterThanExpressionFromSyntaxNode,
                                    CreateGreaterThanExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.GreaterThanOrEqualExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateGreaterThanOrEqualExpressionFromSyntaxNode,
                                    CreateGreaterThanOrEqualExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LessThanExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLessThanExpressionFromSyntaxNode,
                                    CreateLessThanExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LessThanOrEqualExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLessThanOrEqualExpressionFromSyntaxNode,
                                    CreateLessThanOrEqualExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.EqualsExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateEqualsExpressionFromSyntaxNode, CreateEqualsExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.NotEqualsExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateNotEqualsExpressionFromSyntaxNode,
                                    CreateNotEqualsExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LogicalAndExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLogicalAndExpressionFromSyntaxNode,
                                    CreateLogicalAndExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LogicalOrExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLogicalOrExpressionFromSyntaxNode,
                                    CreateLogicalOrExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LogicalNotExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLogicalNotExpressionFromSyntaxNode,
                                    CreateLogicalNotExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.LeftShiftExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateLeftShiftExpressionFromSyntaxNode,
                                    CreateLeftShiftExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.RightShiftExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateRightShiftExpressionFromSyntaxNode,
                                    CreateRightShiftExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.UnsignedRightShiftExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateUnsignedRightShiftExpressionFromSyntaxNode,
                                    CreateUnsignedRightShiftExpressionFromDictionary)
                    },

                    // Assignment Expressions
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.AddAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateAddAssignmentExpressionFromSyntaxNode,
                                    CreateAddAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.SubtractAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateSubtractAssignmentExpressionFromSyntaxNode,
                                    CreateSubtractAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.MultiplyAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateMultiplyAssignmentExpressionFromSyntaxNode,
                                    CreateMultiplyAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.DivideAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateDivideAssignmentExpressionFromSyntaxNode,
                                    CreateDivideAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ModuloAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateModuloAssignmentExpressionFromSyntaxNode,
                                    CreateModuloAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateSimpleAssignmentExpressionFromSyntaxNode,
                                    CreateSimpleAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.AndAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateAndAssignmentExpressionFromSyntaxNode,
                                    CreateAndAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.OrAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateOrAssignmentExpressionFromSyntaxNode,
                                    CreateOrAssignmentExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.ExclusiveOrAssignmentExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateExclusiveOrAssignmentExpressionFromSyntaxNode,
                                    CreateExclusiveOrAssignmentExpressionFromDictionary)
                    },

                    // Primary Expressions
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.NumericLiteralExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateNumericLiteralExpressionFromSyntaxNode,
                                    CreateNumericLiteralExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.StringLiteralExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateStringLiteralExpressionFromSyntaxNode,
                                    CreateStringLiteralExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.CharacterLiteralExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateCharacterLiteralExpressionFromSyntaxNode,
                                    CreateCharacterLiteralExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.TrueLiteralExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateTrueLiteralExpressionFromSyntaxNode,
                                    CreateTrueLiteralExpressionFromDictionary)
                    },
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.FalseLiteralExpression,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateFalseLiteralExpressionFromSyntaxNode,
                                    CreateFalseLiteralExpressionFromDictionary)
                    },

                    // Names
                    {
                        Microsoft.CodeAnalysis.CSharp.SyntaxKind.IdentifierName,
                        new Tuple<Func<ITargetService, IPropertyObject, SyntaxNode, IExpressionParser, ScriptNode>,
                            Func<ITargetService, IPropertyObject, IDictionary<string, object>, IExpressionParser,
                                ScriptNode>>(CreateIdentifierNameFromSyntaxNode, CreateIdentifierNameFromDictionary)
                    }
                };

        #endregion

        #region METHODS

        /// <summary>
        /// Used for freshly parsed source. The caller supplies the kind, and it is not compared
        /// with the node's own kind, so a mismatched pair builds whatever class the given kind maps
        /// to. This overload and the dictionary one differ only in their fourth parameter, and
        /// neither SyntaxNode nor IDictionary&lt;string, object&gt; converts to the other. A bare
        /// null argument there is therefore ambiguous and will not compile without a cast.
        /// </summary>
        public static ScriptNode Create(Microsoft.CodeAnalysis.CSharp.SyntaxKind kind, ITargetService service,
            IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
        {
            // TryGetValue turns an unsupported kind into an ordinary branch instead of a
            // KeyNotFoundException. Kinds with no entry include ConditionalExpression (a ? b : c),
            // ConditionalAccessExpression (a?.b), NullLiteralExpression (null),
            // InterpolatedStringExpression ($"...") and ReturnStatement.
            if (createScriptNodeFuncDictionary.TryGetValue(kind, out var funcs))
            {
                // Item1 is the syntax-node delegate. Each entry's tuple type fixes SyntaxNode as
                // the first delegate's third parameter, so putting an entry's two methods in the
                // wrong order is a compile error rather than a wrong call at run time.
                return funcs.Item1(service, rootNode, node, parser);
            }

            // Unsupported syntax still yields a node: an EmptyExpressionNode built from the same
            // service, root object, syntax node and parser. This method therefore does not throw
            // for an unknown kind.
            return CreateEmptyExpressionFromSyntaxNode(service, rootNode, node, parser);
        }

        /// <summary>
        /// Used when rebuilding nodes from serialized data. It reads the same table as the syntax
        /// overload, and every entry holds both delegates. Any kind that can be built from syntax
        /// can therefore also be rebuilt from data, although for member access each path picks
        /// between its two classes by its own test.
        /// </summary>
        public static ScriptNode Create(Microsoft.CodeAnalysis.CSharp.SyntaxKind kind, ITargetService service,
            IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
        {
            // The table is a Dictionary filled by a collection initializer, which calls Add for
            // each entry. Listing one SyntaxKind twice would make Add throw while the static field
            // is initialized. That surfaces as a TypeInitializationException the first time this
            // class is used.
            if (createScriptNodeFuncDictionary.TryGetValue(kind, out var func))
            {
                // Item2 receives data exactly as given, null included; apart from the member
                // access factory, nothing in this class checks it before a node constructor sees
                // it.
                return func.Item2(service, rootNode, data, parser);
            }

            // The fallback keeps the dictionary with the EmptyExpressionNode, so this method
            // carries the data of an unknown kind rather than dropping it.
            return CreateEmptyExpressionFromDictionary(service, rootNode, data, parser);
        }

        /// <summary>
        /// Not registered in the table; reached only from the dictionary overload of Create after a
        /// failed lookup.
        /// </summary>
        private static ScriptNode CreateEmptyExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new EmptyExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Syntax-path twin of the fallback above, likewise reached only when Create finds no entry
        /// for the kind.
        /// </summary>
        private static ScriptNode CreateEmptyExpressionFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new EmptyExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Block is a braced statement list such as { a = 1; b = 2; }, which is what the body of an
        /// if, for or while statement is when written with braces.
        /// </summary>
        private static ScriptNode CreateBlockFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new BlockNode(s, o, d, p);
        }

        /// <summary>
        /// Registered as Item1 for SyntaxKind.Block; it passes the block on as the base SyntaxNode
        /// without casting it.
        /// </summary>
        private static ScriptNode CreateBlockFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new BlockNode(s, o, d, p);
        }

        /// <summary>
        /// ElseClause is the else part of an if statement, such as else b = 0;, which Roslyn keeps
        /// as a separate child of the if statement.
        /// </summary>
        private static ScriptNode CreateElseClauseFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ElseClauseNode(s, o, d, p);
        }

        /// <summary>
        /// Receives the else clause itself, not its inner statement; in an else if chain, that
        /// inner statement is another IfStatement.
        /// </summary>
        private static ScriptNode CreateElseClauseFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new ElseClauseNode(s, o, d, p);
        }

        /// <summary>
        /// EqualsValueClause is the = 5 part of int x = 5;, holding the initializer value of one
        /// declarator.
        /// </summary>
        private static ScriptNode CreateEqualsValueClauseFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new EqualsValueClauseNode(s, o, d, p);
        }

        /// <summary>
        /// Only a declarator that has an initializer has this child; y in int x = 5, y; has none.
        /// </summary>
        private static ScriptNode CreateEqualsValueClauseFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new EqualsValueClauseNode(s, o, d, p);
        }

        /// <summary>
        /// ExpressionStatement is an expression followed by a semicolon, such as x += 1; or
        /// Show();, wrapping the assignment or invocation node.
        /// </summary>
        private static ScriptNode CreateExpressionStatementFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ExpressionStatementNode(s, o, d, p);
        }

        /// <summary>
        /// The statement arrives whole; its inner expression is a separate node with its own kind,
        /// such as SimpleAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateExpressionStatementFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ExpressionStatementNode(s, o, d, p);
        }

        /// <summary>
        /// ForStatement covers the whole loop, for example for (int i = 0; i &lt; 3; i++) { ... },
        /// including its declaration, condition, incrementors and body.
        /// </summary>
        private static ScriptNode CreateForStatementFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ForStatementNode(s, o, d, p);
        }

        /// <summary>
        /// The loop's parts are child nodes of kinds such as VariableDeclaration,
        /// LessThanExpression, PostIncrementExpression and Block, each of which has its own table
        /// entry.
        /// </summary>
        private static ScriptNode CreateForStatementFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ForStatementNode(s, o, d, p);
        }
        /// <summary>
        /// IfStatement is if (a &gt; b) { ... } together with any else clause attached to it.
        /// </summary>
        private static ScriptNode CreateIfStatementFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new IfStatementNode(s, o, d, p);
        }

        /// <summary>
        /// The condition, the statement and the optional ElseClause are child nodes with their own
        /// kinds.
        /// </summary>
        private static ScriptNode CreateIfStatementFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new IfStatementNode(s, o, d, p);
        }

        /// <summary>
        /// LocalDeclarationStatement is a complete declaration such as int x = 5; including the
        /// semicolon and any modifier like const.
        /// </summary>
        private static ScriptNode CreateLocalDeclarationStatementFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LocalDeclarationStatementNode(s, o, d, p);
        }

        /// <summary>
        /// Its declaration part is a VariableDeclaration node, which has its own entry below.
        /// </summary>
        private static ScriptNode CreateLocalDeclarationStatementFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LocalDeclarationStatementNode(s, o, d, p);
        }

        /// <summary>
        /// VariableDeclaration is the type plus the declarator list inside a declaration, for
        /// example int x = 5, y without the semicolon. The same kind also appears in the first part
        /// of a for statement.
        /// </summary>
        private static ScriptNode CreateVariableDeclarationFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new VariableDeclarationNode(s, o, d, p);
        }

        /// <summary>
        /// One VariableDeclaration can hold several declarators, and each of them goes through the
        /// VariableDeclarator entry.
        /// </summary>
        private static ScriptNode CreateVariableDeclarationFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new VariableDeclarationNode(s, o, d, p);
        }

        /// <summary>
        /// VariableDeclarator is a single declared name with its optional initializer, for example
        /// x = 5 in int x = 5, y;.
        /// </summary>
        private static ScriptNode CreateVariableDeclaratorFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new VariableDeclaratorNode(s, o, d, p);
        }

        /// <summary>
        /// The declarator's name is a token rather than an IdentifierName node, so no
        /// IdentifierName node, and no identifier tag, exists for it.
        /// </summary>
        private static ScriptNode CreateVariableDeclaratorFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new VariableDeclaratorNode(s, o, d, p);
        }

        /// <summary>
        /// WhileStatement is a loop such as while (i &lt; 10) { ... }, holding a condition and a
        /// body.
        /// </summary>
        private static ScriptNode CreateWhileStatementFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new WhileStatementNode(s, o, d, p);
        }

        /// <summary>
        /// A do-while loop has the separate kind DoStatement, which has no entry and falls back to
        /// EmptyExpressionNode.
        /// </summary>
        private static ScriptNode CreateWhileStatementFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new WhileStatementNode(s, o, d, p);
        }

        /// <summary>
        /// PostDecrementExpression is i--, with the operator after the operand.
        /// </summary>
        private static ScriptNode CreatePostDecrementExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new PostDecrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Registered under SyntaxKind.PostDecrementExpression; the prefix form --i has its own
        /// entry and class.
        /// </summary>
        private static ScriptNode CreatePostDecrementExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new PostDecrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// PostIncrementExpression is i++, the form usually found in the last part of a for loop.
        /// </summary>
        private static ScriptNode CreatePostIncrementExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new PostIncrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Registered under SyntaxKind.PostIncrementExpression; ++i goes to the PreIncrement entry
        /// instead.
        /// </summary>
        private static ScriptNode CreatePostIncrementExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new PostIncrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// PreDecrementExpression is --i, with the operator before the operand.
        /// </summary>
        private static ScriptNode CreatePreDecrementExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new PreDecrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Roslyn uses one syntax class for the prefix forms --i, ++i, -x, +x, ~x and !x. Only the
        /// kind tells them apart, and here the kind is what chooses the node class.
        /// </summary>
        private static ScriptNode CreatePreDecrementExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new PreDecrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// PreIncrementExpression is ++i.
        /// </summary>
        private static ScriptNode CreatePreIncrementExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new PreIncrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// SyntaxKind.PreIncrementExpression selects PreIncrementExpressionNode, even though the
        /// syntax class is shared with the other prefix forms.
        /// </summary>
        private static ScriptNode CreatePreIncrementExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new PreIncrementExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// UnaryMinusExpression is -x. A negative literal such as -5 is parsed the same way, as
        /// unary minus applied to the NumericLiteral 5.
        /// </summary>
        private static ScriptNode CreateUnaryMinusExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new UnaryMinusExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// So -5 arrives here, and the 5 inside it is a separate NumericLiteralExpression node.
        /// </summary>
        private static ScriptNode CreateUnaryMinusExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new UnaryMinusExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// UnaryPlusExpression is +x.
        /// </summary>
        private static ScriptNode CreateUnaryPlusExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new UnaryPlusExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Registered under SyntaxKind.UnaryPlusExpression and built from the prefix syntax node as
        /// received.
        /// </summary>
        private static ScriptNode CreateUnaryPlusExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new UnaryPlusExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Argument is one entry of an argument list, such as a in Show(a, b) or i in items[i];
        /// both parenthesized and bracketed lists use it.
        /// </summary>
        private static ScriptNode CreateArgumentFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ArgumentNode(s, o, d, p);
        }

        /// <summary>
        /// The argument's expression is a separate child node with its own kind.
        /// </summary>
        private static ScriptNode CreateArgumentFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new ArgumentNode(s, o, d, p);
        }

        /// <summary>
        /// ArgumentList is the parenthesized list (a, b) after an invoked expression, as in Show(a,
        /// b).
        /// </summary>
        private static ScriptNode CreateArgumentListFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ArgumentListNode(s, o, d, p);
        }

        /// <summary>
        /// An empty list () still reaches this entry, with no Argument children.
        /// </summary>
        private static ScriptNode CreateArgumentListFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new ArgumentListNode(s, o, d, p);
        }

        /// <summary>
        /// BracketedArgumentList is the [i] or [i, j] part of an element access.
        /// </summary>
        private static ScriptNode CreateBracketedArgumentListFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new BracketedArgumentListNode(s, o, d, p);
        }

        /// <summary>
        /// Its entries go through the same Argument entry as ordinary call arguments.
        /// </summary>
        private static ScriptNode CreateBracketedArgumentListFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new BracketedArgumentListNode(s, o, d, p);
        }

        /// <summary>
        /// CastExpression is (int)x. Nodes rebuilt from data go through the four-argument
        /// constructor.
        /// </summary>
        private static ScriptNode CreateCastExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new CastExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Syntax path for casts; unlike the dictionary path just above, it passes a fifth
        /// argument.
        /// </summary>
        private static ScriptNode CreateCastExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            // The constant true is passed only here and only for casts. Whatever that flag selects
            // lies inside CastExpressionNode, and the two construction paths for casts call
            // different constructor overloads.
            return new CastExpressionNode(s, o, d, p, true);
        }

        /// <summary>
        /// ElementAccessExpression is items[i], an expression followed by a bracketed argument
        /// list.
        /// </summary>
        private static ScriptNode CreateElementAccessExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ElementAccessExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The target and the [i] part are children with their own entries.
        /// </summary>
        private static ScriptNode CreateElementAccessExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ElementAccessExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// InvocationExpression is a call such as Show(a) or form.Close(), combining the invoked
        /// expression with its ArgumentList.
        /// </summary>
        private static ScriptNode CreateInvocationExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new InvocationExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The invoked part of this node is what InvocationCheck below compares an identifier
        /// against.
        /// </summary>
        private static ScriptNode CreateInvocationExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new InvocationExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// ParenthesizedExpression is (a + b), with the parentheses kept as their own node around
        /// the inner expression.
        /// </summary>
        private static ScriptNode CreateParenthesizedExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ParenthesizedExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Registered under SyntaxKind.ParenthesizedExpression; (int)x is a CastExpression, not
        /// this kind.
        /// </summary>
        private static ScriptNode CreateParenthesizedExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ParenthesizedExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// AddExpression is a + b; Roslyn uses this same kind for string concatenation such as "A"
        /// + name.
        /// </summary>
        private static ScriptNode CreateAddExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new AddExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// a + b + c parses as (a + b) + c, so the outer AddExpression has another AddExpression as
        /// its left side.
        /// </summary>
        private static ScriptNode CreateAddExpressionFromSyntaxNode(ITargetService s, IPropertyObject o, SyntaxNode d,
            IExpressionParser p)
        {
            return new AddExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// BitwiseAndExpression is a &amp; b; the short-circuit form a &amp;&amp; b is
        /// LogicalAndExpression.
        /// </summary>
        private static ScriptNode CreateBitwiseAndExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new BitwiseAndExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound form a &amp;= b is AndAssignmentExpression, with its own entry.
        /// </summary>
        private static ScriptNode CreateBitwiseAndExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new BitwiseAndExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// BitwiseNotExpression is ~x, a one-operand prefix form even though the table lists it
        /// among the binary kinds.
        /// </summary>
        private static ScriptNode CreateBitwiseNotExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new BitwiseNotExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Registered under SyntaxKind.BitwiseNotExpression and built from the prefix unary syntax
        /// node.
        /// </summary>
        private static ScriptNode CreateBitwiseNotExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new BitwiseNotExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// BitwiseOrExpression is a | b; a || b is LogicalOrExpression.
        /// </summary>
        private static ScriptNode CreateBitwiseOrExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new BitwiseOrExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound a |= b maps to OrAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateBitwiseOrExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new BitwiseOrExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// DivideExpression is a / b.
        /// </summary>
        private static ScriptNode CreateDivideExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new DivideExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound a /= b maps to DivideAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateDivideExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new DivideExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// EqualsExpression is the comparison a == b, distinct from the assignment a = b, which is
        /// SimpleAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateEqualsExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new EqualsExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateEqualsExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new EqualsExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// ExclusiveOrExpression is a ^ b.
        /// </summary>
        private static ScriptNode CreateExclusiveOrExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ExclusiveOrExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound a ^= b maps to ExclusiveOrAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateExclusiveOrExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ExclusiveOrExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// GreaterThanExpression is a &gt; b.
        /// </summary>
        private static ScriptNode CreateGreaterThanExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new GreaterThanExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateGreaterThanExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new GreaterThanExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// GreaterThanOrEqualExpression is a &gt;= b.
        /// </summary>
        private static ScriptNode CreateGreaterThanOrEqualExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new GreaterThanOrEqualExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateGreaterThanOrEqualExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new GreaterThanOrEqualExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LeftShiftExpression is a &lt;&lt; b; the compound a &lt;&lt;= b has no entry and becomes
        /// an EmptyExpressionNode.
        /// </summary>
        private static ScriptNode CreateLeftShiftExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LeftShiftExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLeftShiftExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LeftShiftExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LessThanExpression is a &lt; b, as in the condition of for (int i = 0; i &lt; 3; i++).
        /// </summary>
        private static ScriptNode CreateLessThanExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LessThanExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLessThanExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LessThanExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LessThanOrEqualExpression is a &lt;= b.
        /// </summary>
        private static ScriptNode CreateLessThanOrEqualExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LessThanOrEqualExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLessThanOrEqualExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LessThanOrEqualExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LogicalAndExpression is a &amp;&amp; b.
        /// </summary>
        private static ScriptNode CreateLogicalAndExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LogicalAndExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLogicalAndExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LogicalAndExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LogicalNotExpression is !x, a one-operand prefix form listed with the binary kinds.
        /// </summary>
        private static ScriptNode CreateLogicalNotExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LogicalNotExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLogicalNotExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LogicalNotExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// LogicalOrExpression is a || b.
        /// </summary>
        private static ScriptNode CreateLogicalOrExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new LogicalOrExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateLogicalOrExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new LogicalOrExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// ModuloExpression is a % b.
        /// </summary>
        private static ScriptNode CreateModuloExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ModuloExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateModuloExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ModuloExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// MultiplyExpression is a * b.
        /// </summary>
        private static ScriptNode CreateMultiplyExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new MultiplyExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateMultiplyExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new MultiplyExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// NotEqualsExpression is a != b.
        /// </summary>
        private static ScriptNode CreateNotEqualsExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new NotEqualsExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateNotEqualsExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new NotEqualsExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// RightShiftExpression is a &gt;&gt; b; the compound a &gt;&gt;= b has no entry and
        /// becomes an EmptyExpressionNode.
        /// </summary>
        private static ScriptNode CreateRightShiftExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new RightShiftExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateRightShiftExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new RightShiftExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// Rebuilds a member access such as a.b from data. The class is chosen from the value
        /// stored under the exact key NodeType: the variable variant is built when that value's
        /// string form is VariableSimpleMember, and the plain one otherwise.
        /// </summary>
        private static ScriptNode CreateSimpleMemberAccessExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            // Starts as null, so a missing key or a null dictionary leaves nothing to compare.
            object nodeType = null;
            // A null dictionary skips the lookup and falls through to the plain node instead of
            // throwing here.
            if (d != null && d.TryGetValue("NodeType", out nodeType))
            {
                // Calling ToString lets a non-string value match by its text, while a null value
                // gives null and fails the test. The comparison is ordinal and case-sensitive, so
                // variableSimpleMember does not match.
                if (nodeType?.ToString() == "VariableSimpleMember")
                {
                    // Chosen from the stored NodeType alone; unlike the syntax path below, the
                    // variable service is not asked.
                    return new VariableSimpleMemberAccessExpressionNode(s, o, d, p);
                }
            }

            // Reached for a null dictionary, a missing NodeType key, or any other NodeType value.
            return new SimpleMemberAccessExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateSimpleMemberAccessExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            // This is the one factory that rejects a null node straight away, since the test below
            // needs the node's text.
            if (d == null)
            {
                throw new ArgumentNullException("SyntaxNode is null");
            }

            // ToString gives the node's source text without surrounding trivia and keeps any
            // verbatim @ prefix. That text goes to the helper, and the helper's result is the name
            // looked up in the variable service.
            var nodeName = TOAHelper.GetNameWithoutNamespace(d?.ToString());

            // Throws NullReferenceException when s is null; a null VariableService makes the test
            // false, so the plain node is built.
            if (s.VariableService?.FindByName(nodeName) != null)
            {
                // Both string tests are ordinal. StartsWith accepts any text beginning with
                // @Variable, including a longer name such as @VariableList.Total. Text with an @
                // anywhere else, such as a.@b, fails both tests.
                if (d.ToString()
                    .StartsWith("@Variable",
                        StringComparison.Ordinal) || !d.ToString().Contains("@"))
                {
                    // Reached only when both the service lookup and the text test pass.
                    return new VariableSimpleMemberAccessExpressionNode(s, o, d, p);
                }
            }

            // Reached when no variable matches, when there is no variable service, or when the
            // text has an @ but does not start with @Variable.
            return new SimpleMemberAccessExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// SubtractExpression is a - b; the one-operand -x is UnaryMinusExpression instead.
        /// </summary>
        private static ScriptNode CreateSubtractExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new SubtractExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound a -= b maps to SubtractAssignmentExpression.
        /// </summary>
        private static ScriptNode CreateSubtractExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new SubtractExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// UnsignedRightShiftExpression is a &gt;&gt;&gt; b.
        /// </summary>
        private static ScriptNode CreateUnsignedRightShiftExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new UnsignedRightShiftExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The compound a &gt;&gt;&gt;= b has no entry and falls back to EmptyExpressionNode.
        /// </summary>
        private static ScriptNode CreateUnsignedRightShiftExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new UnsignedRightShiftExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// AddAssignmentExpression is x += 1, which also covers string appends such as text +=
        /// name.
        /// </summary>
        private static ScriptNode CreateAddAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new AddAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// When written as a statement, x += 1; sits inside an ExpressionStatement node, which has
        /// its own entry.
        /// </summary>
        private static ScriptNode CreateAddAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new AddAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// AndAssignmentExpression is x &amp;= y.
        /// </summary>
        private static ScriptNode CreateAndAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new AndAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateAndAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new AndAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// DivideAssignmentExpression is x /= 2.
        /// </summary>
        private static ScriptNode CreateDivideAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new DivideAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateDivideAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new DivideAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// ExclusiveOrAssignmentExpression is x ^= y.
        /// </summary>
        private static ScriptNode CreateExclusiveOrAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ExclusiveOrAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateExclusiveOrAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ExclusiveOrAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// ModuloAssignmentExpression is x %= 3.
        /// </summary>
        private static ScriptNode CreateModuloAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new ModuloAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateModuloAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new ModuloAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// MultiplyAssignmentExpression is x *= 2.
        /// </summary>
        private static ScriptNode CreateMultiplyAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new MultiplyAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateMultiplyAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new MultiplyAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// OrAssignmentExpression is x |= y.
        /// </summary>
        private static ScriptNode CreateOrAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new OrAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateOrAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new OrAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// SimpleAssignmentExpression is x = 1 used as an expression; an initializer such as the =
        /// 1 in int x = 1 is an EqualsValueClause instead.
        /// </summary>
        private static ScriptNode CreateSimpleAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new SimpleAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// The left and right sides of the assignment are child nodes, each built through its own
        /// kind.
        /// </summary>
        private static ScriptNode CreateSimpleAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new SimpleAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// SubtractAssignmentExpression is x -= 1.
        /// </summary>
        private static ScriptNode CreateSubtractAssignmentExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new SubtractAssignmentExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateSubtractAssignmentExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new SubtractAssignmentExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// CharacterLiteralExpression is a char literal such as 'a'.
        /// </summary>
        private static ScriptNode CreateCharacterLiteralExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new CharacterLiteralExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateCharacterLiteralExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new CharacterLiteralExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// FalseLiteralExpression is the keyword false; true has its own kind and class.
        /// </summary>
        private static ScriptNode CreateFalseLiteralExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new FalseLiteralExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateFalseLiteralExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new FalseLiteralExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// NumericLiteralExpression covers integer and real literals such as 42, 0x1F or 1.5, all
        /// under one kind; a leading minus is a separate UnaryMinus node.
        /// </summary>
        private static ScriptNode CreateNumericLiteralExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new NumericLiteralExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateNumericLiteralExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new NumericLiteralExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// StringLiteralExpression covers regular and verbatim string literals; interpolated
        /// strings have a different kind with no entry.
        /// </summary>
        private static ScriptNode CreateStringLiteralExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new StringLiteralExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateStringLiteralExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new StringLiteralExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// TrueLiteralExpression is the keyword true.
        /// </summary>
        private static ScriptNode CreateTrueLiteralExpressionFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new TrueLiteralExpressionNode(s, o, d, p);
        }

        private static ScriptNode CreateTrueLiteralExpressionFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            return new TrueLiteralExpressionNode(s, o, d, p);
        }

        /// <summary>
        /// IdentifierName is a bare name such as count, including each side of a.b when both sides
        /// are simple names. The dictionary path uses the four-argument constructor, with no tag.
        /// </summary>
        private static ScriptNode CreateIdentifierNameFromDictionary(ITargetService s, IPropertyObject o,
            IDictionary<string, object> d, IExpressionParser p)
        {
            return new IdentifierNameNode(s, o, d, p);
        }

        /// <summary>
        /// Syntax path for names: it passes a fifth argument, the tag string that IsSimpleProperty
        /// computes from where the name sits in the tree.
        /// </summary>
        private static ScriptNode CreateIdentifierNameFromSyntaxNode(ITargetService s, IPropertyObject o,
            SyntaxNode d, IExpressionParser p)
        {
            // Examples of the tag: Count in @Variable.Count gives @Variable, Count in item.Count
            // gives @Property, Show in Show() gives @Property, and x in x + 1 gives an empty
            // string.
            return new IdentifierNameNode(s, o, d, p, IsSimpleProperty(d));
        }

        private static string GetNamespace(MemberAccessExpressionSyntax d)
        {
            // A missing left side gives an empty string, which fails the @ test below and stays
            // empty.
            var expressionType = d.Expression?.ToString() ?? string.Empty;
            // The source text keeps the verbatim @ prefix, so this is a test on text rather than
            // on the identifier's value; the StartsWith test is ordinal.
            if (expressionType.Contains(".") || !expressionType.StartsWith("@", StringComparison.Ordinal))
            {
                // Every rejected case is reported with the same value, the empty string.
                expressionType = string.Empty;
            }

            return expressionType;
        }

        private static string InvocationCheck(SyntaxNode d)
        {
            // Only the direct parent is checked; a null d makes the pattern fail and the result
            // empty.
            if (d?.Parent is InvocationExpressionSyntax invocationExpressionSyntax)
            {
                // GetText returns the text together with its trivia, and then only space
                // characters are removed. For Show (), the invoked expression's text is Show
                // followed by a space, which becomes Show and still matches.
                var nameInInvocation = invocationExpressionSyntax.Expression?.GetText()?.ToString()?.Replace(" ", string.Empty);
                // d.ToString() has no surrounding trivia, so the two texts match when d is exactly
                // the invoked expression.
                if (nameInInvocation == d?.ToString())
                {
                    // This is the same tag that MemberAccessCheck gives a member name that has no
                    // @ namespace.
                    return "@Property";
                }
            }

            // Empty means the node is not the called expression.
            return string.Empty;
        }

        /// <summary>
        /// Computes the tag for an IdentifierName built from syntax and returns a string, not a
        /// bool. The member access test runs first, and the invocation test is tried only when the
        /// first gives nothing.
        /// </summary>
        private static string IsSimpleProperty(SyntaxNode d)
        {
            // For a null d, both checks return an empty string, so the tag is empty.
            var memberAccessCheckResult = MemberAccessCheck(d) ?? string.Empty;
            if (!string.IsNullOrEmpty(memberAccessCheckResult))
            {
                // A member access result takes precedence: for Count in @Variable.Count(), the tag
                // is @Variable even though that member access is being called.
                return memberAccessCheckResult;
            }

            // Reached when the name is not part of a member access, or when it is an uncalled left
            // side; for Show in Show() this gives @Property.
            return InvocationCheck(d);
        }

        private static string MemberAccessCheck(SyntaxNode d)
        {
            // Only the direct parent counts, so in a.b.c the name c sees the member access a.b.c,
            // whose left side is a.b.
            if (d?.Parent is MemberAccessExpressionSyntax memberAccessExpressionSyntax)
            {
                // Name is the right side of the dot; the == true guard turns a null Name into
                // false.
                if (memberAccessExpressionSyntax.Name?.Equals(d) == true)
                {
                    // @Variable.Count yields @Variable here; a deeper or non-@ left side yields
                    // empty.
                    var expressionType = GetNamespace(memberAccessExpressionSyntax);
                    if (!string.IsNullOrEmpty(expressionType))
                    {
                        return expressionType;
                    }

                    // Count in item.Count gets @Property because item has no @ prefix.
                    return "@Property";
                }
            }

            // A second test on the same parent, for a name on the left side of the dot, such as
            // form in form.Close.
            if (d?.Parent is MemberAccessExpressionSyntax expSyntax)
            {
                // Expression is the left side, and the test passes only when that side is this
                // node itself.
                if (expSyntax.Expression?.Equals(d) == true)
                {
                    // Passes the whole member access up, so the invocation test asks whether
                    // form.Close is the called expression: form.Close() gives @Property and
                    // form.Text gives empty.
                    return InvocationCheck(d.Parent);
                }
            }

            // Reached when the parent is not a member access at all.
            return string.Empty;
        }

        #endregion
    }
}
