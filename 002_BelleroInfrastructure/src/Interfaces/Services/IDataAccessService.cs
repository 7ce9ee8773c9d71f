#region Using Directives

using System.Collections.Generic;

#endregion

namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Represents the Interface of the DataAccessService
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IDataAccessService<T>
    {
        #region Methods

        /// <summary>
        /// Executes the AddElement
        /// </summary>
        /// <param name="element">Specifies the element.</param>
        void AddElement(T element);

        /// <summary>
        /// Clears the Elements
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Executes the Connect
        /// </summary>
        /// <param name="location">Specifies the location.</param>
        /// <returns>True if the connection was successful; otherwise false.</returns>
        bool Connect(string location);

        /// <summary>
        /// Gets the element by the specified ID.
        /// </summary>
        /// <param name="id">Specifies the ID.</param>
        /// <returns>The element with the specified ID; otherwise null.</returns>
        T GetElement(int id);

        /// <summary>
        /// Gets all the element IDs.
        /// </summary>
        /// <returns>All the element IDs.</returns>
        IEnumerable<int> GetElementIds();

        /// <summary>
        /// Executes the RemoveElement
        /// </summary>
        /// <param name="element">Specifies the element.</param>
        void RemoveElement(T element);

        /// <summary>
        /// Saves this instance.
        /// </summary>
        void Save();

        #endregion Methods
    }
}
