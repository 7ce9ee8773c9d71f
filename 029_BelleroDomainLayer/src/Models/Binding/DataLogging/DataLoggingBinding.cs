/*
 * Turns a binding's saved dictionary into a data-logging binding. The constructor builds a
 * DataLoggingSource from the "Source" entry, chooses the mode and fallback value, and keeps the
 * dictionary itself as DataSource so Clone can rebuild an equal binding from it. The element name,
 * Data and Synchronize all pass through to that source.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Models.Binding.DataLogging
{
    [Serializable]
    internal sealed class DataLoggingBinding : Bellero.DomainLayer.Models.Binding.Binding, IBinding
    {
        /// <summary>
        /// One list is shared by every instance and never added to here, so Children is the same
        /// empty sequence on all bindings.
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>();

        public DataLoggingBinding(IDictionary<string, object> data)
        {
            DataSource = data;
            IDictionary<string, object> sourceDataField = null;
            data.TryGetValue("Source", out sourceDataField);
            this.Source = new DataLoggingSource(sourceDataField);

            string mode = "";
            data.TryGetValue("Mode", out mode);
            // Only the exact text of TwoWay selects two-way; any other text, or a missing entry,
            // falls back to OneWay.
            this.Mode = mode == BindingMode.TwoWay.ToString() ? BindingMode.TwoWay : BindingMode.OneWay;

            IPropertyValue fallbackValue = null;
            data.TryGetValue("FallbackValue", out fallbackValue);
            this.FallbackValue = fallbackValue;
        }
       

        public string ElementName
        {
            get { return Source?.ElementName; }
        }

        public override string Type { get; } = "DataLogging";

        public object Data
        {
            get { return ElementName; }
            // Writes are ignored, so Data always follows the source's element name.
            set { }
        }

        public IEnumerable<IProperty> Children { get; } = children;

        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public IPropertyValue Clone()
        {
            IBinding issueBinding = new DataLoggingBinding(this.DataSource);
            CloneProperties(ref issueBinding);
            return issueBinding;
        }

        public override void Synchronize()
        {
            Source?.Synchronize();
        }
    }
}
