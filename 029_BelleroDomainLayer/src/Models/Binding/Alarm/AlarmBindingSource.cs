/*
 * Serves as the base for alarm binding sources and as a factory for them. AlarmBindType picks
 * which of five concrete classes is built. GetBindingSource builds it from a saved dictionary, and
 * Clone builds it from this instance's own save data. The class also holds the source object and
 * property that AlarmBinding checks during synchronization, and GetSourceClass searches them for a
 * requested type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    [Serializable]
    class AlarmBindingSource : BindingSource, IAlarmBindingSource
    {
        /// <summary>
        /// Source Property : Alarm's Expression
        /// Source Source : Alarm Group or Alarm Element 
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Selects the concrete class built by Clone and GetBindingSource; it is set in the
        /// constructor but stays writable.
        /// </summary>
        public AlarmBindObjectType AlarmBindType { get; set; }
        /// <summary>
        /// Data is the element name, which is empty unless a subclass overrides ElementName.
        /// </summary>
        public object Data => ElementName;
        public virtual string ElementName => string.Empty;

        private IPropertyObject sourceObject;
        public IPropertyObject SourceObject
        {
            get => sourceObject;
            // Every assignment, including the null set in Dispose, raises a change notification
            // for ElementName.
            set
            {
                sourceObject = value;
                OnPropertyChanged(nameof(ElementName));
            }
        }

        private IProperty sourceProperty;
        public IProperty SourceProperty
        {
            get => sourceProperty;
            // Unlike SourceObject, assigning the property raises no event.
            set => sourceProperty = value;
        }
        public string SourcePropertyType
        {
            get
            {
                // Returns an empty string rather than null when no property is set.
                string sourcePropType = string.Empty;
                if (SourceProperty != null)
                {
                    sourcePropType = BindingMapper.GetPropertyType(SourceProperty, TargetService);
                }
                return sourcePropType;
            }
        }

        /// <summary>
        /// Copies by round-tripping through GetSaveDictionary into a new instance of the same kind;
        /// a type value that no case matches gives null.
        /// </summary>
        public virtual IBindingSource Clone()
        {
            IBindingSource source = null;
            switch(AlarmBindType)
            {
                case AlarmBindObjectType.AlarmGroup:
                    source = new AlarmGroupBindingSource(GetSaveDictionary(), AlarmBindType);
                    break;

                case AlarmBindObjectType.AlarmRecord:
                    source = new AlarmRecordBindingSource(GetSaveDictionary(), AlarmBindType);
                    break;

                case AlarmBindObjectType.Alarm:
                    source = new AllAlarmsBindingSource(GetSaveDictionary(), AlarmBindType);
                    break;

                case AlarmBindObjectType.OperationLog:
                    source = new OperationLogBindingSource(GetSaveDictionary(), AlarmBindType);
                    break;

                case AlarmBindObjectType.AlarmGroupObjects:
                    source = new AlarmGroupObjectsBindingSource(GetSaveDictionary(), AlarmBindType);
                    break;
            }

            return source;
        }

        //replace to new AlarmBindingSource after converts saved dictionary to binding
        public IBindingSource GetBindingSource(IDictionary<string, object> sourceData)
        {
            // Only this instance's type is used here; the new source reads everything else from
            // sourceData, and a type value that no case matches gives null.
            IBindingSource source = null;
            switch (AlarmBindType)
            {
                case AlarmBindObjectType.AlarmGroup:
                    source = new AlarmGroupBindingSource(sourceData, AlarmBindType);
                    break;

                case AlarmBindObjectType.AlarmRecord:
                    source = new AlarmRecordBindingSource(sourceData, AlarmBindType);
                    break;

                case AlarmBindObjectType.Alarm:
                    source = new AllAlarmsBindingSource(sourceData, AlarmBindType);
                    break;

                case AlarmBindObjectType.OperationLog:
                    source = new OperationLogBindingSource(sourceData, AlarmBindType);
                    break;
                case AlarmBindObjectType.AlarmGroupObjects:
                    source = new AlarmGroupObjectsBindingSource(sourceData, AlarmBindType);
                    break;
            }

            return source;
        }

        /// <summary>
        /// The source property is tried first, then SourceValue; if neither is a TSource, null is
        /// returned.
        /// </summary>
        public override TSource GetSourceClass<TSource>()
        {
            if (sourceProperty is TSource target)
            {
                return target;
            }

            //Property Value check
            if (SourceValue is TSource target1)
            {
                return target1;
            }

            return null;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public AlarmBindingSource(AlarmBindObjectType _alarmBindObjectType)
        {
            AlarmBindType = _alarmBindObjectType;
        }

        /// <summary>
        /// Does nothing at this level; it is virtual, and AlarmBinding.Synchronize calls it on its
        /// source before validating.
        /// </summary>
        public virtual void Synchronize()
        {
        }

        /// <summary>
        /// Clears both references when disposing; the finalizer is suppressed in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SourceObject = null;
                SourceProperty = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
