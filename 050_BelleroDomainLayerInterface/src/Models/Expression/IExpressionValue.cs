using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Expression
{
    /// <summary>
    ///     Represents Expression Value.
    /// </summary>
    public interface IExpressionValue: IPropertyValue, IDictionarySerializer
    {
        /// <summary>
        ///     Gets the expression.
        /// </summary>
        /// <value>The expression.</value>
        IExpression Expression { get; }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <value>The value.</value>
        string Value { get; }
    }
}
