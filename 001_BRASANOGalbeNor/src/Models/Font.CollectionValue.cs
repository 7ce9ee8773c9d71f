namespace BRASANO.GalbeNor.Models
{
    using Bellero.SharedInterfaces.Events;
    using Bellero.SharedInterfaces.Interfaces;
    using System;

    /// <summary>
    /// The struct-value members of a font: its values are read by name through the indexer, and it
    /// holds no child properties of its own.
    /// </summary>
    public sealed partial class Font
    {
        public Func<IPropertyObject> GetPropertyObject { get; set; }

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
            return this[lookup];
        }
    }
}
