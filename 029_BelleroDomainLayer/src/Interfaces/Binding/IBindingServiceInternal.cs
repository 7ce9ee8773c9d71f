using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.DomainLayer.Interfaces.Binding
{
    /// <summary>
    /// Interface designed to be used mainly from infrastructure implementation.
    /// </summary>
    internal interface IBindingServiceInternal : IBindingService
    {
        /// <summary>
        /// Implementor of converter binding service
        /// </summary>
        IConverterBindingImp ConverterBindingImplementor { get; }

        /// <summary>
        /// This method will decide to use the Intuitive method if the screen is unloaded or the design loader if the screen is loaded.
        /// This will be used for Save of a Custom method only.
        /// </summary>
        void ChangeBindingSourceForPanelUnloadedCase();

        /// <summary>
        /// gets binding implementor per binding type. 
        /// Will return null if the type is not defined to mapping set
        /// </summary>
        /// <param name="type">type of IDataModel</param>
        IBindingImp GetBindingImplementor(string type);

        /// <summary>
        /// Provides list of binding sources for matched converter name in project
        /// </summary>
        /// <param name="converterId">
        /// If the original graphical objects map path is available - input the converter Id
        /// Else set argument as 0
        /// </param>
        /// <param name="converterName">Name of the converter</param>
        /// <returns>List of matched binding sources</returns>
        IDictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>> GetConverterBindingSources(int converterId, string converterName);
    }
}
