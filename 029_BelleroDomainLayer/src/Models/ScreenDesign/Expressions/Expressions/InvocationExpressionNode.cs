/*
 * Declares the state of an intermediate expression node: an instance-level expression generator
 * service, plus static lookup tables that map string names or enum values to strings, string lists
 * or delegates over ScriptNode.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.Utilities;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        private const string RecipeOperation = "RecipeOperation";
        /// <summary>
        /// Each node keeps the service of the target service it was built with; the tables below
        /// are shared by every InvocationExpressionNode.
        /// </summary>
        private IExpressionGeneratorService expressionService;

        /// <summary>
        /// Each entry pairs a delegate, which builds a name-to-object dictionary from a ScriptNode,
        /// with an accompanying string; sourceDicFuncs below has the same shape.
        /// </summary>
        private static IDictionary<string, Tuple<Func<ScriptNode, IDictionary<string, Object>>, string>> exprSourceDicFuncs;
        /// <summary>
        /// This table and functions both map a name to a delegate that takes two ScriptNode
        /// arguments and returns a string.
        /// </summary>
        private static IDictionary<string, Func<ScriptNode, ScriptNode, string>> funcExpressions;
        private static IDictionary<string, Func<ScriptNode, ScriptNode, string>> functions;
        private static IDictionary<string, IList<string>> KEApiMembers;
        private static IDictionary<string, string> mathFuncList;
        private static IDictionary<string, string> operatorName;
        /// <summary>
        /// This table is keyed by enum values rather than strings, as is PhysicalLedGeneratedKey.
        /// </summary>
        private static IDictionary<SlideFrameOperations, string> SlideContentTable;
        private static IDictionary<string, Tuple<Func<ScriptNode, IDictionary<string, Object>>, string>> sourceDicFuncs;
        private static IDictionary<PhysicalLedTypes, string> PhysicalLedGeneratedKey;
    }
}
