using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    ///     Interface for Imbedded Binding classes.
    /// </summary>
    public interface IBindingImp
    {
        /// <summary>
        /// Creates an instance of the specified Binding.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>IBinding.</returns>
        IBinding Create(IDictionary<string, object> data);

        /// <summary>
        /// Creates the standard Binding.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>IBindingSource.</returns>
        IBindingSource CreateBindingSource(IDictionary<string, object> data);

        /// <summary>
        /// Clear Target that is already loaded
        /// </summary>
        void Clear();
        /// <summary>
        /// Synchronizes the incase variable is changed
        /// </summary>
        void SynchronizeAll();

    }

   
}
