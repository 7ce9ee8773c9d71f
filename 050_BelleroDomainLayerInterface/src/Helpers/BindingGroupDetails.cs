namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Binding Group Details
    /// </summary>
    public class BindingGroupDetails
    {
        /// <summary>
        /// Gets or sets the binding source.
        /// </summary>
        /// <value>
        /// The binding source.
        /// </value>
        public IBindingSource BindingSource { get; set; }

        /// <summary>
        /// Gets or sets the type of the binding.
        /// </summary>
        /// <value>
        /// The type of the binding.
        /// </value>
        public string BindingType { get; set; }

        /// <summary>
        /// Gets or sets the target properties.
        /// </summary>
        /// <value>
        /// The target properties.
        /// </value>
        public IList<IProperty> TargetProperties { get; set; }
    }
}
