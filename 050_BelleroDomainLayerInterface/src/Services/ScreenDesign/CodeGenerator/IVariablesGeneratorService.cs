using Bellero.DomainLayer.Interface.Models.Variable;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    ///  Defines members for variables generator service
    /// </summary>
    public interface IVariablesGeneratorService
    {
        /// <summary>
        /// Add to expression variable list
        /// </summary>
        /// <param name="data">variable attribute value</param>
        void AddExpressionVariablesList(IDictionary<string, object> data);

        /// <summary>
        /// Appends the operation log variables.
        /// </summary>
        /// <returns>all missed variable statements</returns>
        string AppendOperationLogVariables();

        /// <summary>
        /// Clears the registered variables.
        /// </summary>
        void ClearRegisteredVariables();

        /// <summary>
        /// Registers the variable.
        /// </summary>
        /// <param name="data">key value pairs</param>
        /// <param name="isDirect">whether it is direct variable or not</param>
        /// <returns>Returns the variable name</returns>
        string RegisterVariable(IDictionary<string, object> data, bool isDirect = false);

        /// <summary>
        /// Sets the variable properties.
        /// </summary>
        /// <param name="name">variable name</param>
        /// <param name="variable">variable model</param>
        void SetVarProperties(string name, IVariable variable);
    }
}
