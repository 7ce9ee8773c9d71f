/*
 * Mutable EventArgs describing a favorite change. It holds an element name, a property name and
 * type, an integer category and a bool value, all settable, and is the OnFavoriteChanged payload.
 */
using System;

namespace Bellero.Infrastructure.Events
{
    public class FavoriteChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The backing fields start at zero, null and false until a setter runs.
        /// </summary>
        private int _category;
        private string _elementName;
        private string _propertyName;
        private string _propertyType;
        private bool _value;

        public int Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string ElementName
        {
            get { return _elementName; }
            set { _elementName = value; }
        }

        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public string PropertyType
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }

        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
