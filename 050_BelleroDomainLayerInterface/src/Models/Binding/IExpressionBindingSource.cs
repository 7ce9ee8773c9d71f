using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Binding
{
    /// <summary>
    ///     Represents an expression binding source
    /// </summary>
    public interface IExpressionBindingSource : IBindingSource
    {
        /// <summary>
        ///     Gets the source.
        /// </summary>
        /// <value>The source.</value>
        IEnumerable<IBinding> Sources { get; }

        /// <summary>
        ///     Gets the expression recipes list.
        /// </summary>
        /// <returns>Set of the expression recipes list dictionary.</returns>
        List<IDictionary<string, object>> GetExpressionRecipesList();

        /// <summary>
        ///     Gets the lua string for this expression.
        /// </summary>
        /// <param name="binding">The parent binding that contains the source value.</param>
        /// <returns>Lua representation of the expression.</returns>
        IDictionary<string, object> GetLuaString(IBinding binding);

        /// <summary>
        ///     Sources the expression string.
        /// </summary>
        /// <returns>System.String.</returns>
        string SourceExpressionString();

        /// <summary>
        ///     Gets the expression variables list.
        /// </summary>
        /// <returns>Set of the expression variables list dictionary.</returns>
        List<IDictionary<string, object>> GetExpressionVariablesList();
    }
}
