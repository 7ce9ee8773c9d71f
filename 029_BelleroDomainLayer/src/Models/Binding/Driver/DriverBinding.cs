/*
 * Represents a binding of type "Driver" whose source is a DriverBindingSource built from the
 * "Source" sub-dictionary of its data. ElementName, Data and Synchronize all delegate to that
 * source. Clone builds a new binding from the same DataSource dictionary and then copies
 * properties onto it through CloneProperties.
 */
namespace Bellero.DomainLayer.Models.Binding.Driver
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.SharedInterfaces.Interfaces;

    [Serializable]
    internal sealed class DriverBinding : Binding, IBinding, INotifyPropertyChanged
    {
        /// <summary>
        /// One empty list, shared by every instance, serves as Children.
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>();

        public DriverBinding(IDictionary<string, object> data)
        {
            this.DataSource = data;
            data.TryGetValue("Source", out IDictionary<string, object> source);
            this.Source = new DriverBindingSource(source);
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<IProperty> Children { get; } = children;

        public string ElementName => this.Source?.ElementName;

        public object Data
        {
            get
            {
                return this.ElementName;
            }

            // Assignments are ignored; Data always reads ElementName.
            set
            {
            }
        }

        public override string Type { get; } = "Driver";

        public IPropertyValue Clone()
        {
            IBinding bindings = new DriverBinding(this.DataSource);
            this.CloneProperties(ref bindings);
            return bindings;
        }

        public override void Synchronize()
        {
            this.Source?.Synchronize();
        }
    }
}
