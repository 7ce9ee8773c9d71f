using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// To register & generate expression libs through given data.
    /// </summary>
    public interface IExpressionGeneratorService
    {
        /// <summary>
        /// Clears the registered expressions.
        /// </summary>
        void ClearRegisteredExpressions();

        /// <summary>
        /// Registers the expression.
        /// </summary>
        /// <param name="data">key value pairs</param>
        /// <returns>Returns the expression name</returns>
        string RegisterExpression(IDictionary<string, object> data);

        /// <summary>
        /// Updates the expression through given values
        /// </summary>
        /// <param name="name">expression name</param>
        /// <param name="decimalPoint">decimal point</param>
        /// <param name="round">round</param>
        /// <param name="isUnaryMinus">is unary minus operator</param>
        void UpdateRegisteredExpression(string name, object decimalPoint, object round, bool isUnaryMinus = false);
    }
}
