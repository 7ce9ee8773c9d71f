/*
 * Holds, for each key, a weak collection of binding sources; all five constructors only forward
 * capacity, comparer or serialization data to the base Dictionary.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Bellero.DomainLayer.Services.Binding
{
    internal class BindingSourceDictionary<TKey, TValue> : Dictionary<TKey, Utilities.WeakCollection<TValue>>
        where TValue : class, Bellero.DomainLayer.Interface.Models.Binding.IBindingSource
    {
        public BindingSourceDictionary()
        {
        }

        public BindingSourceDictionary(int capacity)
            : base(capacity)
        {
        }

        public BindingSourceDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        public BindingSourceDictionary(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {
        }

        /// <summary>
        /// Serialization constructor that passes its data to the base Dictionary's deserialization
        /// constructor.
        /// </summary>
        protected BindingSourceDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
