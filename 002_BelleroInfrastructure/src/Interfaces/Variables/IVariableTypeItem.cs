#region Using Directives

using Bellero.DomainLayer.Interface;

#endregion

namespace Bellero.Infrastructure.Interfaces.Variables
{
    /// <summary>
    /// Entry of the variable type list, linking a display name to a VariableTypes value.
    /// </summary>
    public interface IVariableTypeItem
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <value>
        /// The type of the variable.
        /// </value>
        VariableTypes VariableType { get; }

        /// <summary>
        /// Gets the variable type string.
        /// </summary>
        /// <value>
        /// The variable type string.
        /// </value>
        string VariableTypeName { get; }

        #endregion
    }
}
