using System;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// This class holds all the content information.
    /// </summary>
    public sealed class ScreenBindingData : IUnloadedBindingData
    {
        /// <inheritdoc/>
        public IBindingSource BindingSource { get; set; }

        /// <inheritdoc/>
        public string ElementName { get; set; }

        /// <inheritdoc/>
        public string GraphicalObjectName { get; set; }

        /// <inheritdoc/>
        public int Id { get; set; }

        /// <inheritdoc/>
        public bool IsScript { get; set; }

        /// <inheritdoc/>
        public string ScreenType { get; set; }

        /// <inheritdoc/>
        public Guid SourceGuid { get; set; }

        /// <inheritdoc/>
        public string TargetProperty { get; set; }

        /// <inheritdoc/>
        public int TokenId { get; set; }
    }
}
