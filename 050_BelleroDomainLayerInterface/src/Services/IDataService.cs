namespace Bellero.DomainLayer.Interface.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Persists a collection of T at a path. Create prepares storage before Save and Load are used.
    /// </summary>
    public interface IDataService<T>
    {
        /// <summary>Crates the specified path.</summary>
        /// <param name="path_">Create User Table.</param>
        void Create(string path_);

        /// <summary>Loads the specified path.</summary>
        /// <param name="path_">Path to load users</param>
        /// <returns>Collection of IUser</returns>
        IEnumerable<T> Load(string path_);

        /// <summary>Saves the specified users.</summary>
        /// <param name="elements">U is saved</param>
        void Save(IEnumerable<T> elements);
    }
}
