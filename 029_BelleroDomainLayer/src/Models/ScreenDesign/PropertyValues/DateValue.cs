/*
 * Wraps a uint date value in the ValueProperty base and is marked Serializable. Equality compares
 * Value and only succeeds against another DateValue, and the hash is the hash of Value, so the two
 * stay consistent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;

    [Serializable]
    public class DateValue : ValueProperty<uint>, IEquatable<DateValue>
    {
        public DateValue(uint dateValue)
            : base(dateValue)
        { }

        public DateValue(IDictionary<string, object> data)
            : base(data)
        { }

        /// <summary>
        /// Dereferences its argument, so converting a null instance throws NullReferenceException.
        /// </summary>
        public static explicit operator uint(DateValue dateValue)
        {
            return dateValue.Value;
        }

        public override IPropertyValue Clone()
        {
            // The copy goes through the base's save dictionary and the dictionary constructor, so
            // it holds only what that round trip keeps.
            return new DateValue(GetSaveDictionary());
        }


        #region Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as DateValue);
        }

        public bool Equals(DateValue other)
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
