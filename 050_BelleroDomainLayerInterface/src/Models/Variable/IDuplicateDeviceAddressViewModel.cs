namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using Bellero.DomainLayer.Interface.Helpers;

    using System.Collections.Generic;

    /// <summary>Interface for Duplicate Dialog viewmodel.</summary>
    public interface IDuplicateDeviceAddressViewModel
    {
        /// <summary>Gets the variable rows.</summary>
        IList<IDuplicateDeviceAddressItemViewModel> Variables { get; }

        /// <summary>Initialize the row.</summary>
        /// <param name="sourceMappers">The  source variable and  selected property pairs.</param>
        /// <param name="duplicateCount">The duplicate count.</param>
        void Initialize(IList<SourceMapper> sourceMappers, uint duplicateCount);

        /// <summary>
        /// Validate the property value.
        /// </summary>
        /// <returns>True when valid else false.</returns>
        bool Validate();
    }
}
