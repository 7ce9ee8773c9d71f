/*
 * Wraps a uint time-of-day value in the ValueProperty base, adding value equality and a copy made
 * through the base's save dictionary. Two instances are equal only when both are TimeOfDayValue
 * and their Values match.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;

    public class TimeOfDayValue : ValueProperty<uint>, IEquatable<TimeOfDayValue>
    {
        public TimeOfDayValue(uint timeValue)
            : base(timeValue)
        { }

        public TimeOfDayValue(IDictionary<string, object> data)
            : base(data)
        { }

        /// <summary>
        /// Dereferences its argument, so converting a null instance throws NullReferenceException.
        /// </summary>
        public static explicit operator uint(TimeOfDayValue timeValue)
        {
            return timeValue.Value;
        }

        /// <summary>
        /// Builds the copy from GetSaveDictionary through the dictionary constructor, so it holds
        /// whatever the base class saves and reads back.
        /// </summary>
        public override IPropertyValue Clone()
        {
            return new TimeOfDayValue(GetSaveDictionary());
        }

        #region Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as TimeOfDayValue);
        }

        public bool Equals(TimeOfDayValue other)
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
