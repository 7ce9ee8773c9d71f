/*
 * A data-grid row for one logging record. The constructor looks up the record's variable by its
 * trimmed name through the target's variable service. When no variable is found it stops early, so
 * the group is left exactly as passed in. For an array variable, ReloadChildren builds one child
 * row per element; each child gets a fresh logging record from the logging service. A missing
 * group is resolved from the record's LoggingGroupId. CleanUp and Dispose tear the child tree down
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public sealed class AllLoggingGroupItemViewModel : BindableBase, IDataLoggingItemViewModel, IDisposable
    {
        #region Private Members
        private ObservableCollection<AllLoggingGroupItemViewModel> _children;
        private ILoggingGroup _group;
        private ILoggingService _loggingService;
        private ILoggingRecord _record;
        private ITargetService _targetService;
        private IVariable _variable;
        #endregion Private Members

        #region Public Properties
        public ObservableCollection<AllLoggingGroupItemViewModel> Children
        {
            get { return _children;}
            set { SetProperty(ref _children, value); }
        }
        public string Comment => Variable?.Comments;
        public string DeviceAddress => Variable?.Address;
        public string GroupName => LoggingGroup?.Name;
        
        /// <summary>
        /// True only when a child collection exists and holds at least one row, which happens only
        /// for array variables with children.
        /// </summary>
        public bool IsDetailsButtonVisible => Children != null && Children.Any();
        public ILoggingGroup LoggingGroup => _group;
        public ILoggingRecord LoggingRecord => _record;
        public ILoggingRecord Record
        {
            get { return _record;}
            set { _record = value;}
        }
        public string Source => Variable?.Source;
        public IVariable Variable
        {
            get { return _variable; }
            set { _variable = value; }
        }
        public string VariableName
        {
            get
            {
                // A null or empty trimmed name comes back as string.Empty, so bindings and the
                // variable lookup in the constructor never receive null.
                string name = CommonHelper.TrimValueSuffix(_record?.VariableName);
                return string.IsNullOrEmpty(name) ? string.Empty : name;
            }
        }
        #endregion Public Properties

        #region Clean Up
        /// <summary>
        /// Lets outside callers raise PropertyChanged for any named property, for example after
        /// changing Record or Variable, whose setters raise nothing.
        /// </summary>
        public void UpdateProperty(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        #endregion Clean Up

        #region Ctors
        public AllLoggingGroupItemViewModel(ILoggingGroup group, ILoggingRecord record, ITargetService targetService)
        {
            _group = group;
            _record = record;
            _targetService = targetService;
            _loggingService = targetService.DataLoggingService;
            // The name comes from VariableName, so _record must be set before this line.
            _variable = _targetService?.VariableService?.FindByName(VariableName);
            if (_variable == null)
                return;
            if (_variable?.ArrayEnabled == true)
            {
                ReloadChildren();
            }
            // This runs only after a variable was found; the early return above skips it.
            if (group == null)
            {
                _group = _loggingService.FindLoggingGroupByID(record.LoggingGroupId);
            }
        }
        #endregion Ctors

        #region Public Methods
        public void CleanUp()
        {
            // Each child's Dispose calls its own CleanUp, so nested rows are released depth-first
            // before this collection is emptied.
            Children?.ForEach(x=>x.Dispose());
            Children?.Clear();
            // Assigning null through SetProperty raises a change notification for Children.
            Children = null;
        }
        #endregion Public Methods

        #region IDisposable Implementation
        public void Dispose()
        {
            CleanUp();
        }
        #endregion IDisposable Implementation

        private void ReloadChildren()
        {
            // Clearing first disposes any earlier children, so a reload never leaves stale rows
            // behind.
            CleanUp();
            var serviceWrapper = new VariableServiceWrapper(Variable);
            List<IVariable> variableChildren = serviceWrapper.GetAllChildren();
            // With no children, Children stays null after CleanUp, which keeps the details button
            // hidden.
            if (variableChildren != null && variableChildren.Any())
            {
                Children = new ObservableCollection<AllLoggingGroupItemViewModel>();
                variableChildren.ForEach(variable =>
                {
                    var record = _loggingService.CreateLoggingRecord(null);
                    // The object initializer runs after the child's constructor, replacing
                    // whatever variable that constructor looked up with the array element.
                    Children.Add(new AllLoggingGroupItemViewModel(_group, record, _targetService) { Variable = variable });
                });
            }
        }

        internal void UpdateVariableName()
        {
            // The notification is raised only when the record exists and has Properties.
            if (_record?.Properties != null)
            {
                OnPropertyChanged("VariableName");
            }
        }
    }
}
