/*
 * Wraps a uint date-and-time value in the ValueProperty base, adding value equality and a copy
 * made through the base's save dictionary. Two instances are equal only when both are
 * DateAndTimeValue and their Values match.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;

    public class DateAndTimeValue : ValueProperty<uint>, IEquatable<DateAndTimeValue>
    {
        public DateAndTimeValue(uint dateTimeValue)
            : base(dateTimeValue)
        { }

        public DateAndTimeValue(IDictionary<string, object> data)
            : base(data)
        { }

        /// <summary>
        /// Dereferences its argument, so converting a null instance throws NullReferenceException.
        /// </summary>
        public static explicit operator uint(DateAndTimeValue dateTimeValue)
        {
            return dateTimeValue.Value;
        }

        /// <summary>
        /// Builds the copy from GetSaveDictionary through the dictionary constructor, so it holds
        /// whatever the base class saves and reads back.
        /// </summary>
        public override IPropertyValue Clone()
        {
            return new DateAndTimeValue(GetSaveDictionary());
        }


        #region Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as DateAndTimeValue);
            
        }

        public bool Equals(DateAndTimeValue other)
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
