/*
 * Base for binding sources: stores the source's settings as a read-only dictionary and keeps the
 * target property weakly. It raises BindingSourceValueUpdated when a value is set or a target
 * attached, but only while SourceValue is not null. Binding subscribes to that event through
 * WeakEventManager and resynchronizes on it. Dispose clears SourceValue, after which no update
 * event is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services.Device;

namespace Bellero.DomainLayer.Models.Binding
{
    [Serializable]
    internal class BindingSource
    {
        /// <summary>
        /// Weak, so the source does not keep the target property alive.
        /// </summary>
        private WeakReference<IProperty> _targetPropertyWeak;

        #region Properties
        /// <summary>
        /// Target Processor's property
        /// </summary>
        public IProperty TargetProperty
        {
            get
            {
                IProperty target = null;
                _targetPropertyWeak?.TryGetTarget(out target);
                return target;
            }
        }

        /// <summary>
        /// Runtime target
        /// </summary>
        protected static ITargetService TargetService => DomainServiceLocator.Default.Resolve<ITargetService>();

        protected IDriverService DriverService => DomainServiceLocator.Default.Resolve<IDriverService>();
        #endregion

        [field: NonSerialized]
        public event EventHandler SourceUpdated;

        /// <summary>
        /// A null property is ignored, and nothing is raised when raiseSourceValueEvent is false or
        /// SourceValue is still null.
        /// </summary>
        public void SetTargetProperty(IProperty property, bool raiseSourceValueEvent=true)
        {
            if (property == null)
                return;

            _targetPropertyWeak = new WeakReference<IProperty>(property);
            if (raiseSourceValueEvent)
            {
                RaiseSourceValueChanged();
            }
        }

        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            return SourceValue.ToDictionary();
        }

        /// <summary>
        /// The save dictionary with the source ("Source") replaced by the new binding value, as a
        /// reference to a renamed source is saved.
        /// </summary>
        public virtual Dictionary<string, object> GetSaveDictionary(string newBindingValue)
        {
            // Example: with newBindingValue "Label2" the returned dictionary has "Source" set to
            // "Label2" and every other entry as in SourceValue.
            var saveDictionary = SourceValue.ToDictionary();
            saveDictionary["Source"] = newBindingValue;
            return saveDictionary;
        }

        public virtual TSource GetSourceClass<TSource>() where TSource: class
        {
            // In this class, always null for any TSource.
            return default(TSource);
        }

        public IReadOnlyDictionary<string, object> SourceValue { get; protected set; }

        /// <summary>
        /// The backing field is excluded from serialization, so subscribers are not serialized.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler BindingSourceValueUpdated;

        void OnSourceValueUpdated()
        {
            BindingSourceValueUpdated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SetSourceValue(IDictionary<string, object> sourceValue)
        {
            SetSourceValue(sourceValue, true);
        }

        public void SetSourceValue(IDictionary<string, object> sourceValue, bool raiseSynchronizeEvent)
        {
            // This copies the given dictionary, so later changes made by the caller are not
            // visible through SourceValue.
            SourceValue = new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(
                new Dictionary<string, object>(sourceValue, (sourceValue as Dictionary<string, object>)?.Comparer));
            if (raiseSynchronizeEvent)
            {
                RaiseSourceValueChanged();
            }
        }

        protected void RaiseSourceValueChanged()
        {
            // Without a value there is nothing for subscribers to synchronize, so the event is
            // suppressed.
            if (SourceValue != null)
            {
                OnSourceValueUpdated();
            }
        }

        protected void ResetSourceValue()
        {
            SourceValue = null;
        }

        protected void OnBaseSourceUpdated(object sender, PropertyChangedEventArgs e)
        {
            SourceUpdated?.Invoke(sender, e);
        }

        protected virtual void ResetSourceUpdated()
        {
            SourceUpdated = null;
        }

        /// <summary>
        /// Does nothing without a target. Records ERROR_MESSAGE_UNDEFINED at Error level when
        /// either the source object or the source property is null, and at None level otherwise.
        /// </summary>
        protected void UndefinedValidation(IPropertyObject SourceObject, IProperty SourceProperty)
        {
            if (TargetProperty == null)
            {
                return;
            }

            var eventID = ErrorLevels.None;
            if (SourceObject == null || SourceProperty == null)
            {
                eventID = ErrorLevels.Error;
            }

            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(eventID, "ERROR_MESSAGE_UNDEFINED", TargetProperty.Name));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// SourceValue is cleared only on an explicit Dispose, not when the finalizer calls this
        /// with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ResetSourceValue();
            }
        }

        ~BindingSource()
        {
            Dispose(false);
        }
    }
}
