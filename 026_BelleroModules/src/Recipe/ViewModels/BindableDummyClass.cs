/*
 * Supplies an IBindablePropertyObject whose members carry no behaviour: its methods return without
 * changing any state, its getter-only properties keep their default values, and its two events are
 * never raised by this class. Callers can therefore hand it wherever a bindable property object is
 * required and get only neutral results back.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.Recipe.ViewModels
{
    public class BindableDummyClass : IBindablePropertyObject
    {
        public BindableDummyClass()
        {

        }

        #region IBindableProperty Members
        /// <summary>
        /// No member here raises this event, so subscribers are never notified.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        public void AddError(ErrorIdentifier errorIdentifier)
        {
            
        }

        public event EventHandler<ErrorIdentifierArgs> NotifyError;

        public Func<IPropertyObject> GetPropertyObject { get; set; }

        /// <summary>
        /// Getter-only with no initializer, so this always reads null, as do Children, Name and
        /// TargetObject.
        /// </summary>
        public IBinding Binding { get; }

        public IEnumerable<IProperty> Children { get; }

        /// <summary>
        /// No initializer, so this always reads false.
        /// </summary>
        public bool IsDataBound { get; }

        public bool IsDefault { get; set; }

        public string Name { get; }

        public IProperty Parent { get; set; }

        public IPropertyObject TargetObject { get; }

        public string Type { get; set; }

        public IPropertyValue Value { get; set; }        

        public Bindable Bindable { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// Stored for callers but never invoked by this class.
        /// </summary>
        public Func<IProperty, IPropertyValue, IProperty> CheckAndClone { get; set; }

        public void Add(IProperty item)
        {
            
        }

        public void ClearBinding()
        {

        }

        public IProperty Clone()
        {
            // Callers receive null rather than a copy and must handle that.
            return null;
        }        

        public IDictionary<string, object> GetSaveDictionary()
        {
            // A new empty dictionary on each call, so saving this object yields no entries and
            // callers may add to the result freely.
            return new Dictionary<string, object>();
        }
        
        public void SetBinding(IBinding binding)
        {
            
        }

        public void Synchronize(ITargetService accessor, IPropertyObject root)
        {
         
        }

        public void UpdateSource()
        {

        }

        public void Reset()
        {

        }
    }
}
