using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Models
{
    /// <summary>
    /// Dimension
    /// </summary>
    [Serializable]
    public struct Dimension : IDimension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Dimension"/> struct.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        public Dimension(int from, int to): this() 
        {
            From = from;
            To = to;
        }

        #region IDimension Members
        /// <summary>
        /// Number of elements in the dimension
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public int Count
        {
            get
            {
                // For example, From 3 and To 7 give 5. When To is less than From the result is
                // zero or negative. The subtraction can overflow for extreme bounds.
                return (this.To - this.From + 1);
            }
        }
        
        /// <summary>
        /// Dimension start index
        /// </summary>
        public int From { get; private set; }
        
        /// <summary>
        /// Dimension end index
        /// </summary>
        public int To { get; private set; }

        #endregion //IDimension Members

        #region Operators
        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(Dimension from, Dimension to)
        {
            return !(from == to);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(Dimension from, Dimension to)
        {
            // Equal only when both bounds match.
            return (from.From == to.From && from.To == to.To);
        }

        #endregion //Operators

        #region Object-overrides
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj is Dimension)
            {
                var x = (Dimension)obj;
                return (this == x);
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode()
        {
            // XOR makes swapped bounds hash alike, so 1..5 and 5..1 share a hash code but are not
            // equal.
            return (this.From.GetHashCode() ^ this.To.GetHashCode());
        }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // Uses the keys "From" and "To", taken from the property names, so renaming a property
            // changes the saved key.
            var saveDict = new Dictionary<string, object>();
            saveDict[nameof(From)] = this.From;
            saveDict[nameof(To)] = this.To;
            return saveDict;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
        public override string ToString()
        {
            // Written as "from..to", for example "0..9".
            return this.From + ".." + this.To;
        }
        #endregion //Object-overrides
    }
}
