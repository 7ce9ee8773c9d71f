using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.Expression
{
    /// <summary>
    ///     Represents Expression.
    /// </summary>
    public interface IExpression: IDictionarySerializer
    {
        /// <summary>
        ///     Gets the name of the element.
        /// </summary>
        /// <value>The name of the element.</value>
        string ElementName { get; }
    }
}
