/*
 * Renders a bound array variable with indirect indexes as expression text. The variable's full
 * name comes from the variable service when the binding source holds a parseable id, otherwise
 * from the stored name. It is rebuilt token by token, with each "[...]" part replaced by the text
 * of a bracketed child node. An unresolved id marks the output with an "[undefined]" prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class ArrayIndirectWrapperNode : BindSourceWrapperNode
    {
        private readonly IBinding _binding;
        public ArrayIndirectWrapperNode(ScriptNode scriptNode, IBinding binding)
            : base(scriptNode, binding)
        {
            _binding = binding;
        }

        /// <summary>
        /// Resolved from the service locator on every access, not cached.
        /// </summary>
        private IVariableService variableService
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IVariableService>();
            }
        }

        public override string ToExpressionString()
        {
            var variableExpression = new StringBuilder();
            var variableId = -1;
            // NumberStyles.None accepts digits only, so "12" parses but " 12" or "-1" fails and
            // leaves the id at -1.
            if (!int.TryParse(_binding.Source.SourceValue["Expression"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out variableId))
            {
                variableId = -1;
            }
            var variableName = _binding.Source.SourceValue["VariableName"].ToString();
            if (variableId != -1)
            {
                var variable = variableService.FindById(variableId);

                if (variable != null)
                {
                    variableName = variable.FullName;
                }
            }
            var variableElements = variableName.Split('.');
            var childCount = Children.Count;
            var headerTokenCount = variableElements.Length;
            var indirectIndexIndexes = new List<int>();

            // Collects bracketed children from last to first, so the first '[' in the name is
            // filled by the last bracketed child.
            for (var nodeIndex = childCount - 1; nodeIndex >= 0; nodeIndex--)
            {
                if (Children[nodeIndex] is BracketedExpressionWrapperNode)
                {
                    indirectIndexIndexes.Add(nodeIndex);
                }
            }
            var childIndex = 0;
            for (var tokenIndex = 0; tokenIndex < headerTokenCount; tokenIndex++)
            {
                var token = variableElements[tokenIndex];
                if (token.Contains("["))
                {
                    variableExpression.Append(token.Substring(0, token.IndexOf("[", StringComparison.Ordinal)));
                    // Each '[' in the token takes the next bracketed child; once the children run
                    // out, remaining brackets add nothing. With full name "A.B[x].C" and one
                    // bracketed child rendering "[i]", the loop builds "A.B[i].C." before the
                    // final append.
                    for (int variableId1 = token.Count(x => x == '['), j = 0; j < variableId1; j++)
                    {
                        if (indirectIndexIndexes.Count > childIndex)
                        {
                            if (Children[indirectIndexIndexes.ElementAt(childIndex)] is BracketedExpressionWrapperNode bracketedExpressionWrapperNode)
                            {
                                variableExpression.Append(bracketedExpressionWrapperNode.ToExpressionString());
                            }
                            childIndex++;
                        }
                    }
                }
                else
                {
                    variableExpression.Append(token);
                }
                variableExpression.Append(".");
            }
            if (Children.Any())
            {
                // Appends the first child's ToString text after the trailing dot.
                variableExpression.Append(Children[0]);
            }
            if (variableId == -1) { variableExpression.Insert(0, "[undefined]"); }
            return variableExpression.ToString();
        }

        public override string ToString()
        {
            return ToExpressionString();
        }
    }
}
