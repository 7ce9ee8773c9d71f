using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    /// Interface for Imbedded Binding classes.
    /// </summary>
    public interface IConverterBindingImp
    {
        /// <summary>
        /// Clear Target which is already loaded
        /// </summary>
        void Clear();

        /// <summary>
        /// Creates the terminal Binding.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>IBindingSource.</returns>
        IBindingSource CreateBindingSource(IDictionary<string, object> dictionary);

        /// <summary>
        /// Creates a converter binding source from serialized data.
        /// </summary>
        IBindingSource CreateSource(IDictionary<string, object> data);

        /// <summary>
        /// Converter binding sources for a converter id and name; the sources are held in a weak
        /// collection.
        /// </summary>
        IDictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetConverterBindingSources(int id, string name);

        /// <summary>
        /// Synchronizes all.
        /// </summary>
        void SynchronizeAll();
    }
}
