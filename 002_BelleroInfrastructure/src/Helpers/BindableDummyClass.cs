using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
using IService = Bellero.DomainLayer.Interface.Services.ITargetService;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// Class for Bindable dummy object.
    /// </summary>
    public class BindableDummyClass : IBindablePropertyObject
    {
        #region method

        /// <summary>
        /// Add error for error validation check.
        /// </summary>
        /// <param name="errorIdentifier">The error identifier.</param>
        public void AddError(Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier errorIdentifier)
        {
        }

        /// <summary>
        /// Clears the current binding.
        /// </summary>
        public void ClearBinding()
        {
        }

        /// <summary>
        ///  Clone its value into new one.
        /// </summary>
        /// <returns>The Iproperty object.</returns>
        public IProperty Clone()
        {
            // This placeholder object does nothing. Its methods are no-ops, its events are never
            // raised, and its getter-only properties keep their defaults. Clone returns null, so
            // callers must not expect a copy.
            return null;
        }

        /// <summary>
        /// Gets dictionary with values to be saved when state should be kept.
        /// </summary>
        /// <returns> Dictionary with values to be saved when state should be kept.</returns>
        public IDictionary<string, object> GetSaveDictionary()
        {
            // A new empty dictionary is returned on each call, so there is never state to save or
            // restore.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Set binding to the bindable object.
        /// </summary>
        /// <param name="binding">The IBinding.</param>
        public void SetBinding(IBinding binding)
        {
        }

        /// <summary>
        /// Synchronize the object values.
        /// </summary>
        /// <param name="accessor">The Itargetservice.</param>
        /// <param name="root">The root object.</param>
        public void Synchronize(IService accessor, IPropertyObject root)
        {
        }

        /// <summary>
        /// The method used to update the source accroding to its configuration.
        /// </summary>
        public void UpdateSource()
        {
        }

        /// <summary>
        /// Reset the value.
        /// </summary>
        public void Reset()
        {
        }

        #endregion method

        #region event

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion event
        
        /// <summary>
        /// Occurs when an error is notified.
        /// </summary>
        public event System.EventHandler<ErrorIdentifierArgs> NotifyError;

        /// <summary>
        /// Gets or sets a value indicating whether the IBindableProperty is default or not.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the GetPropertyObject function.
        /// </summary>
        public System.Func<Bellero.SharedInterfaces.Interfaces.IPropertyObject> GetPropertyObject { get; set; }

        /// <summary>
        /// Gets the binding.
        /// </summary>
        public Bellero.DomainLayer.Interface.Models.Binding.IBinding Binding { get; }

        /// <summary>
        /// Gets the children enuemration bindable object.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Bellero.SharedInterfaces.Interfaces.IProperty> Children { get; }

        /// <summary>
        /// Gets a value indicating whether the object is data bound or not.
        /// </summary>
        public bool IsDataBound { get; }

        /// <summary>
        /// Gets the Name of the bindable object.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the parent bindable object.
        /// </summary>
        public Bellero.SharedInterfaces.Interfaces.IProperty Parent { get; set; }

        /// <summary>
        /// Gets the target property object.
        /// </summary>
        public Bellero.SharedInterfaces.Interfaces.IPropertyObject TargetObject { get; }

        /// <summary>
        /// Gets or sets the Type (class type).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the bindable object value.
        /// </summary>
        public Bellero.SharedInterfaces.Interfaces.IPropertyValue Value { get; set; }

        /// <summary>
        /// Gets or sets the bindable value.
        /// </summary>
        public Bellero.SharedInterfaces.Defines.Bindable Bindable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the object is hidden or not.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets the function to be called on Add.
        /// </summary>
        public System.Func<Bellero.SharedInterfaces.Interfaces.IProperty, Bellero.SharedInterfaces.Interfaces.IPropertyValue, Bellero.SharedInterfaces.Interfaces.IProperty> CheckAndClone { get; set; }

        /// <summary>
        /// Adds a child element to the current Property.
        /// </summary>
        /// <param name="item">The object as Iproperty.</param>
        public void Add(Bellero.SharedInterfaces.Interfaces.IProperty item)
        {
        }
    }
}
