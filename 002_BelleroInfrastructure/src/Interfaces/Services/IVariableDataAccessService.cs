#region Using Directives

using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Variable;

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Represents the Interface of the VariableDataAccessService.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IVariableDataAccessService<T> : IDataAccessService<T>
    {
        #region Properties

        /// <summary>
        /// Gets all objects of the container.
        /// </summary>
        /// <value>All container objects.</value>
        IEnumerable<T> Elements { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the variable by the specified name
        /// </summary>
        /// <param name="name">Specifies the name.</param>
        /// <returns>The variable with the given name; otherwise null</returns>
        IVariable GetElement(string name);

        #endregion Methods
    }
}
