using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents IndirectAddressWordVariable Binding Source
    /// </summary>
    public interface IVariableIndirectBindingSource : IVariableBindingSource
    {
        /// <summary>
        ///     Gets the variable binding sources.
        /// </summary>
        /// <value>The variable binding sources.</value>
        IEnumerable<IBindingSource> VariableBindingSources { get; }

        /// <summary>
        ///     Gets the expression string resolved in accordance with the variable binding source tree.
        /// </summary>
        /// <returns>Expression string resolved in accordance with the variable binding source tree.</returns>
        string ResolvedExpressionString();
    }
}
