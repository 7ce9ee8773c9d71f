namespace Bellero.DomainLayer.Interface.Models.Converter
{
    /// <summary>
    ///     Represents invocation expression for converter strategy implementation.
    /// </summary>
    public interface IInvocationExpression
    {
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        ///     Gets or sets the expression.
        /// </summary>
        /// <value>The expression.</value>
        string Expression { get; set; }

        /// <summary>
        ///     Gets or sets the parameter count.
        /// </summary>
        /// <value>The parameter count.</value>
        int ParameterCount { get; set; }
    }
}
