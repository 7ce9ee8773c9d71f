using System;
using System.Collections.Generic;
using System.Globalization;

using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is used for Font Source class.
    /// </summary>
    public class FontResourceSource : IResourceSource, IDictionarySerializer, IEquatable<FontResourceSource>
    {
        /// <summary>
        /// Parametrized constructor of <see cref="FontResourceSource"/> class.
        /// </summary>
        /// <param name="data">Parameter for Font Source</param>
        public FontResourceSource(IDictionary<string, object> data)
        {
            // A missing FontType key leaves the font code at 0 rather than failing; a value that
            // cannot be converted to an int throws.
            if (data.TryGetValue(Defaults.FontType, out object font) == true)
            {
                this.font = Convert.ToInt32(font, CultureInfo.InvariantCulture);
            }

            // Type is always the FontType key name, so two sources compare equal only on font
            // code.
            Type = Defaults.FontType;
        }

        /// <summary>
        /// The font code.
        /// </summary>
        private int font;

        #region IResource Members

        /// <summary>
        /// Gets the resource ID.
        /// </summary>
        public int ResourceID
        {
            get
            {
                // The font code doubles as the resource ID, so two sources with the same code are
                // treated as the same resource.
                return font;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public string Type { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value for Font Code.</returns>
        public object GetValue()
        {
            return font;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value set for font.</param>
        public void SetValue(object value)
        {
            // Accepts anything Convert.ToInt32 understands, such as "12" or 12L, parsed with the
            // invariant culture; a null value gives 0.
            font = Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns>The saved dictionary values</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // The keys match what the constructor reads, so passing this dictionary back in
            // rebuilds an equal source.
            Dictionary<string, object> res = new Dictionary<string, object>
            {
                { Defaults.FontType, font },
                { Defaults.Type, Type }
            };
            return res;
        }

        /// <summary>
        /// This method returns the string value of the object
        /// </summary>
        /// <returns>The string value of font code</returns>
        public override string ToString()
        {
            return font.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This method returns a copy of an IResourceSource object.
        /// </summary>
        /// <returns>The cloned resource source</returns>
        public IResourceSource Clone()
        {
            // The copy is made by a save-and-reload round trip, so Clone stays in step with any
            // field added to the save dictionary.
            return new FontResourceSource(GetSaveDictionary());
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as FontResourceSource);
        }

        /// <summary>
        /// Determines whether the specified Font Resource is equal to the current object.
        /// </summary>
        /// <param name="other">The Font Resource to compare with the current object.</param>
        /// <returns>True if the specified Font Resource is equal to the current object; otherwise, false.</returns>
        public bool Equals(FontResourceSource other)
        {
            if (other is null)
            {
                return false;
            }

            if (Type != other.Type)
            {
                return false;
            }

            if (ResourceID != other.ResourceID)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Hashing on the font code agrees with Equals, because Type is the same for every
            // instance.
            return ResourceID;
        }
    }
}
