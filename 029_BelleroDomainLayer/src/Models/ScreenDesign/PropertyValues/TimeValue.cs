/*
 * Wraps a signed int time value in the ValueProperty base. Equality compares Value and only
 * succeeds against another TimeValue, and the hash is the hash of Value, so the two stay
 * consistent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;

    public class TimeValue : ValueProperty<int>, IEquatable<TimeValue>
    {
        public TimeValue(int timeValue)
            : base(timeValue)
        { }

        public TimeValue(IDictionary<string, object> data)
            : base(data)
        { }
        /// <summary>
        /// Dereferences its argument, so converting a null instance throws NullReferenceException.
        /// </summary>
        public static explicit operator int(TimeValue timeValue)
        {
            return timeValue.Value;
        }

        /// <summary>
        /// The copy goes through the base's save dictionary and the dictionary constructor, so it
        /// holds only what that round trip keeps.
        /// </summary>
        public override IPropertyValue Clone()
        {
            return new TimeValue(GetSaveDictionary());
        }

        #region Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as TimeValue);
        }

        public bool Equals(TimeValue other)
        {
            if (other == null)
            {
                return false;
            }

            if (Value != other.Value)
            {
                return false;
            }

            return true;
        }
        #endregion

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
