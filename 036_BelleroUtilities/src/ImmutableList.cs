using System;
using System.Collections.Generic;

namespace Bellero.Utilities
{
    /// <summary>
    /// A list that never changes once built: Add and Remove hand back a new list and leave this
    /// one as it is, so a reader may go through Data while writers swap in new lists.
    /// </summary>
    [Serializable]
    public sealed class ImmutableList<T>
    {
        public static readonly ImmutableList<T> Empty = new ImmutableList<T>(new T[0]);

        private readonly T[] data;

        private ImmutableList(T[] data)
        {
            this.data = data;
        }

        /// <summary>The items, in the order they were added.</summary>
        public IReadOnlyList<T> Data => this.data;

        /// <summary>A new list with the item added at the end.</summary>
        public ImmutableList<T> Add(T value)
        {
            var newData = new T[this.data.Length + 1];
            Array.Copy(this.data, newData, this.data.Length);
            newData[this.data.Length] = value;
            return new ImmutableList<T>(newData);
        }

        /// <summary>A new list without the first item equal to the value; this list when there is none.</summary>
        public ImmutableList<T> Remove(T value)
        {
            var index = Array.IndexOf(this.data, value);
            if (index < 0)
            {
                return this;
            }

            var newData = new T[this.data.Length - 1];
            Array.Copy(this.data, 0, newData, 0, index);
            Array.Copy(this.data, index + 1, newData, index, this.data.Length - index - 1);
            return new ImmutableList<T>(newData);
        }
    }
}
