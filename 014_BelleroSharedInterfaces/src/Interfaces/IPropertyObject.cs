using Bellero.SharedInterfaces.Defines;
using System;
using System.Collections.ObjectModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// IPropertyObject define how our model values are sent from the media designer to 
    /// our IDesignObjectBehaviorCore and how they are serialized out appropriately.
    /// 
    /// Where it used to be the Value of a Property had to implement both the Save() 
    /// method of the IDictionarySerializer to populate it's serialized representation 
    /// as well as a function extension within each IPropertyObject of the ToSavableObject,
    /// that no longer is the case.
    ///
    /// We have began implementing this interface to contain all the required functions of the 
    /// IPropertyObject itself.  Where a RelativeContainer or BelleroPropertyObject used to 
    /// implement this, and then one would use a bunch of boiler-plate lambdas to modify the
    /// object directly, now all that logic is encapsulated within the IPropertyObject and a
    /// clean interface is exposed through it.
    ///
    /// This should allow us to implement a headless sample where we can just do lookups against
    /// an IPropertyObject's exposed items.
    /// </summary>
    public interface IPropertyObject : IDictionarySerializer, IDisposable
    {
        string BaseType { get; set; }

        /// <summary>
        /// When NameSupported is false, Name may be ignored.
        /// </summary>
        string Name { get; set; }

        bool NameSupported { get; set; }

        /// <summary>
        /// Parent should be the object whose PropertyObjects contains this one.
        /// </summary>
        IPropertyObject Parent { get; set; }

        IPropertyCollection Properties { get; }

        /// <summary>
        /// Settable, so anything subscribed to the old collection instance misses later changes.
        /// </summary>
        ObservableCollection<IPropertyObject> PropertyObjects { get; set; }

        /// <summary>
        /// Script is untyped and read-only.
        /// </summary>
        object Script { get; }

        string Theme { get; set; }

        string Type { get; set; }

        /// <summary>
        /// Identifier is read-only, unlike Name.
        /// </summary>
        string Identifier { get; }

        void Add(IPropertyObject model);

        /// <summary>
        /// Index follows ObservableCollection rules: from 0 up to Count inclusive.
        /// </summary>
        void Insert(int index, IPropertyObject model);

        /// <summary>
        /// The bool reports whether the value was applied.
        /// </summary>
        bool SetPropertyValue(IProperty property, IPropertyValue value);
    }
}
