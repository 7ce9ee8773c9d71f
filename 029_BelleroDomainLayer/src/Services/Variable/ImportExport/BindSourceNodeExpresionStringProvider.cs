/*
 * Supplies expression text for a bind-source node while a binding is rewritten after a rename. A
 * variable binding whose VariableName equals the old name is written as the new name plus
 * ".Property"; any other binding keeps its source element name.
 */
using System.Globalization;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.Binding.Variable;
using System;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    internal class BindSourceNodeExpresionStringProvider : ICustomBindsourceExecuter
    {
        private string oldName;
        private string name;
        public BindSourceNodeExpresionStringProvider(string oldName, string name)
        {
            this.oldName = oldName;
            this.name = name;
        }

        public string Execute(BindSourceWrapperNode bindSourceWrapperNode)
        {
            // Bindings that are not VariableBinding give null here and fall through to the element
            // name.
            var variableValue = (bindSourceWrapperNode.Binding as VariableBinding)?.VariableBindingSource.SourceValue;
            if (variableValue != null)
            {
                var varName = variableValue["VariableName"];
                var property = variableValue["Property"];

                // The stored value is converted to a string and compared exactly, so case matters.
                if (Convert.ToString(varName, CultureInfo.CurrentCulture) == this.oldName)
                {
                    return $"{this.name}.{property}";
                }
            }

            return bindSourceWrapperNode.Binding.Source.ElementName;
        }
    }
}
