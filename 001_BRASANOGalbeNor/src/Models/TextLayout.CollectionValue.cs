/*
 * Exposes a text layout's properties by index and by name, takes no error subscribers, and gathers
 * its spacing, direction, wrap, rich-text, alignment and padding values into a dictionary for
 * saving.
 */
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace BRASANO.GalbeNor.Models
{
    /// <summary>
    /// The struct-value members of a text layout: values are read by name through the indexer, and
    /// saved under the same names the constructor reads.
    /// </summary>
    public sealed partial class TextLayout
    {
        public Func<IPropertyObject> GetPropertyObject { get; set; }

        /// <summary>
        /// Handlers passed to add or remove are discarded, so subscribers never receive an error
        /// from this object.
        /// </summary>
        public event EventHandler<ErrorIdentifierArgs> NotifyError
        {
            add { }
            remove { }
        }

        public IProperty this[int index]
        {
            get { return properties[index]; }
        }

        public object FindBy(string lookup)
        {
            // Forwards to the string indexer, so a name lookup follows that indexer's rules.
            return this[lookup];
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            // Each call builds a fresh dictionary of the ten current values.
            return new Dictionary<string, object>
            {
                { "LineSpacing", LineSpacing },
                { "Direction", Direction },
                { "Wrap", Wrap },
                { "RichText", RichText },
                { "HorizontalAlignment", HorizontalAlignment },
                { "VerticalAlignment", VerticalAlignment },
                { "PaddingLeft", PaddingLeft },
                { "PaddingTop", PaddingTop },
                { "PaddingRight", PaddingRight },
                { "PaddingBottom", PaddingBottom }
            };
        }
    }
}
