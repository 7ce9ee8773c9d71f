/*
 * Edits an alarm criteria value: two flags and the set of alarm groups to show. AlarmGroups builds
 * one selectable item per group known to the alarm service, each flagged by whether its model id
 * is in the criteria. The view model listens to those items, so ticking one writes the new id list
 * back. Every write clones the old value, mutates the CriteriaValue in place, reassigns
 * Property.Value, records undo and clears IsDefault.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    public class CriteriaPropertyViewModel : AbstractPropertyViewModel
    {

        /// <summary>
        /// Items last handed to the view, kept so their PropertyChanged handlers can be detached
        /// before a rebuild and on dispose.
        /// </summary>
        private List<AlarmGroupItem> alarmGloups;

        #region constructors 

        public CriteriaPropertyViewModel(Bellero.SharedInterfaces.Interfaces.IProperty property, IUndoRedoGroup undoGroup, Bellero.SharedInterfaces.Interfaces.IPropertyObject graphicObj, Bellero.SharedInterfaces.Interfaces.IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : 
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            alarmGloups = new List<AlarmGroupItem>();
        }

        #endregion 

        #region properties 

        public IEnumerable<AlarmGroupItem> AlarmGroups
        {
            get {
                var criteria = Property.Value as CriteriaValue;

                if (criteria == null)
                {
                    // Without a CriteriaValue a fresh empty list is returned, and the stored items
                    // and their handlers stay as they were.
                    return new List<AlarmGroupItem>();
                }

                // Each read rebuilds the items, so the old ones are unhooked first; only the
                // current items can write back.
                DetachPropertyChanged();

                // An item starts selected when its group's ModelId appears in ShownAlarmGroups.
                alarmGloups = ExternalResourceAccessService.AlarmService.AlarmGroups.Select(
                      x => new AlarmGroupItem(criteria.ShownAlarmGroups.Any(id => x.ModelId == id), x)).ToList();

                AttachPropertyChanged();

                return alarmGloups;
            }
        }



        public bool ExceptReturn
        {
            get {

                var criteria = Property.Value as CriteriaValue;
                if (criteria == null)
                {
                    return false;
                }

                return criteria.ExceptReturn;
            }
            set {

                var criteria = Property.Value as CriteriaValue;
                if (criteria == null)
                {
                    return;
                }

                if (criteria.ExceptReturn == value)
                {
                    return;
                }

                // The clone is the undo snapshot and must be taken before the flag is mutated in
                // place.
                var oldValue = criteria.Clone();

                if (oldValue == null)
                {
                    throw new InvalidOperationException();
                }

                criteria.ExceptReturn = value;

                Property.Value = criteria; //wrapped by complex prpoerty

                // The old snapshot and the mutated value go to UndoRedo, and then the property is
                // marked non-default.
                UndoRedo(oldValue, criteria, false, true);

                Property.IsDefault = false;
            }
        }

        public bool ShowSystemError
        {
            get
            {
                var criteria = Property.Value as CriteriaValue;

                if (criteria == null)
                {
                    return false;
                }

                return criteria.ShowSystemError;
            }
            set
            {
                var criteria = Property.Value as CriteriaValue;
                if (criteria == null)
                {
                    return;
                }

                if (criteria.ShowSystemError == value)
                {
                    return;
                }

                var oldValue = criteria.Clone();

                if (oldValue == null)
                {
                    throw new InvalidOperationException();
                }

                criteria.ShowSystemError = value;

                Property.Value = criteria; //wrapped by complex prpoerty

                // Same write sequence as ExceptReturn: snapshot, mutate, reassign, record undo,
                // mark non-default.
                UndoRedo(oldValue, criteria, false, true);

                Property.IsDefault = false;
            }
        }

        #endregion //properties 

        #region disposable 

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Handlers are detached after base disposal and the list is dropped;
            // DetachPropertyChanged returns early on the null list if it is called again.
            base.Dispose(disposing);
            DetachPropertyChanged();
            alarmGloups = null;
        }

        #endregion //disposable

        #region PropertyViewModel 

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => ExceptReturn);
            OnPropertyChanged(() => ShowSystemError);
            // Raising AlarmGroups makes a bound view read the getter again, which rebuilds the
            // items from the current criteria.
            OnPropertyChanged(() => AlarmGroups);
        }

        #endregion

        #region private/internal methods 

        private void AttachPropertyChanged()
        {
            foreach (var alarmGroup in alarmGloups)
            {
                alarmGroup.PropertyChanged += OnAlarmGroupItemPropertyChanged;
            }
        }

        private void DetachPropertyChanged()
        {
            if (alarmGloups == null)
            {
                return;
            }

            foreach (var alarmGroup in alarmGloups)
            {
                alarmGroup.PropertyChanged -= OnAlarmGroupItemPropertyChanged;
            }
        }

        private void OnAlarmGroupItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            var criteria = Property.Value as CriteriaValue;
            
            if (criteria == null)
            {
                return;
            }

            // Selected ids are sorted so the comparison ignores order: selecting groups 3 and 1
            // matches stored ids 1,3, and nothing is written.
            var modelIds = alarmGloups.Where(x => x.IsSelected)
                .Select(x => x.AlarmGroup.ModelId).OrderBy(x => x).ToArray();

            if (criteria.ShownAlarmGroups.OrderBy(x => x).SequenceEqual(modelIds))
            {
                return;
            }

            var oldValue = criteria.Clone();

            if (oldValue == null)
            {
                throw new InvalidOperationException();
            }

            // The stored ids are replaced with the sorted selection.
            criteria.ShownAlarmGroups = modelIds;

            Property.Value = criteria; //wrapped by complex prpoerty

            UndoRedo(oldValue, criteria, false, true);

            Property.IsDefault = false;
        }


        #endregion

        #region internall classes (AlarmGroupItem)

        /// <summary>
        /// One alarm group plus its checked state. Setting IsSelected through SetProperty raises
        /// PropertyChanged only when the value changes, and that event drives
        /// OnAlarmGroupItemPropertyChanged.
        /// </summary>
        public class AlarmGroupItem : BindableBase
        {
            private bool isSelected;
            public AlarmGroupItem(bool selected, IAlarmGroup alarmGroup)
            {
                // The initial state is set on the field, so construction raises no change and
                // writes nothing back.
                isSelected = selected;
                AlarmGroup = alarmGroup;
            }

            public IAlarmGroup AlarmGroup { get; private set; }

            public bool IsSelected
            {
                get
                {
                    return isSelected;
                }
                set
                {
                    SetProperty(ref isSelected, value);
                }
            }
        }

        #endregion
    }
}
