using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is used for Resource Value.
    /// </summary>
    public class ResourceValue : IResourceValue, IEquatable<ResourceValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceValue"/> class.
        /// </summary>
        /// <param name="source">Source object instance.</param>
        public ResourceValue(IResourceSource source)
        {
            // A null source throws a NullReferenceException when Type is read from it.
            this.Source = source;
            this.Children = new List<IProperty>();

            // get type from source
            this.Type = source.Type;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Change notifications are discarded, because the value is read from the source each
            // time.
            add { }
            remove { }
        }

        /// <summary>
        /// Gets the collection of child properties.
        /// </summary>
        /// <value>
        /// The collection of child properties.
        /// </value>
        public IEnumerable<IProperty> Children { get; }

        /// <summary>
        /// Gets or sets the resource value.
        /// </summary>
        /// <value>
        /// The resource value.
        /// </value>
        public object Data
        {
            get 
            { 
                // Reads and writes go to the current Source, so replacing Source changes Data.
                return Source.GetValue(); 
            }
            set 
            { 
                Source.SetValue(value); 
            }
        }

        /// <summary>
        /// Gets or sets the resource source object.
        /// </summary>
        /// <value>
        /// The resource source.
        /// </value>
        public IResourceSource Source { get; set; }
        
        /// <summary>
        /// Gets the resource type.
        /// </summary>
        /// <value>
        /// The resource type.
        /// </value>
        public string Type { get; }

        /// <summary>
        /// This method returns the string value of the resource source object.
        /// </summary>
        /// <returns>The string value of resource source object.</returns>
        public static explicit operator string(ResourceValue propertyValue)
        {
            return propertyValue.Source.ToString();
        }

        #region IEnumerable Members

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <remarks>
        /// Not supported.
        /// </remarks>
        public void Add(IProperty item)
        {
            // Children is always empty and cannot be added to.
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method returns a copy of an IPropertyValue object.
        /// </summary>
        /// <returns>An copy of the IPropertyValue</returns>
        public IPropertyValue Clone()
        {
            // Cloning the source means changes to the copy's Data do not reach this value.
            return new ResourceValue(Source.Clone());
        }

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns>Database values used to populate properties in the project file.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // CreateResource reads back this same nested Value/Source layout. If Source does not
            // implement IDictionarySerializer, this throws a NullReferenceException.
            Dictionary<string, object> dict = new Dictionary<string, object>
            {
                { "Value", new Dictionary<string, object>
                        {
                            {"Type", "Resource"},
                            { "ResourceType", Type },
                            { "Source", this.Source.GetSaveDictionary()
                        }}
                }
            };
            
            return dict;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ResourceValue);
        }

        /// <summary>
        /// Determines whether the specified <cref name="ResourceValue"/> object is equal to the current <cref name="ResourceValue"/> object.
        /// </summary>
        /// <param name="other">The <cref name="ResourceValue"/> object to compare with the current <cref name="ResourceValue"/> object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public bool Equals(ResourceValue other)
        {
            if (other is null)
            {
                return false;
            }

            if (this.Type != other.Type)
            {
                return false;
            }

            if (!EqualityComparer<IResourceSource>.Default.Equals(this.Source, other.Source))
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
            // Hashing only on Type is consistent with Equals, which also compares Type.
            return (this.Type != null) ? this.Type.GetHashCode() : 1;
        }
        #endregion

    }
}
