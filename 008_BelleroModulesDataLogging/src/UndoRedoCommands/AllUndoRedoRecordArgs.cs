/*
 * Bundles everything one undo or redo step on logging records needs: the action, a map of record
 * ids keyed by string with int values, the group name, editor type, localization factory, old and
 * new values and the property name. The constructor resolves ITargetService and IEventAggregator
 * from the Unity container once. It also keeps the container, so the named DataLoggingViewModel is
 * resolved again on every read of DataLoggingViewModel, CurrentViewModel and ShouldRefreshGrid.
 * Stored values have getters only, so they stay as passed in.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.DataLogging.ViewModels;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    public class AllUndoRedoRecordArgs
    {
        #region Fields

        private UndoRedoEditorType _editorType;
        private IEventAggregator _eventAggregator;
        private string _groupName;
        private ILocalizationFactory _localizationFactory;
        private object _newValue;
        private object _oldValue;
        private string _parameterName;
        private IDictionary<string, int> _recordIds;
        private ITargetService _targetService;
        private UndoableAction _undoAction;
        private IUnityContainer _unityContainer;

        #endregion

        #region Constructros

        /// <summary>
        /// unityContainer must not be null, because Resolve is called on it straight away.
        /// recordModelIds is kept as a reference, so later changes the caller makes to that
        /// dictionary show through RecordIds.
        /// </summary>
        public AllUndoRedoRecordArgs(UndoableAction undoAction, IUnityContainer unityContainer,
            IDictionary<string, int> recordModelIds,
            string groupName, UndoRedoEditorType editorType, ILocalizationFactory localizationFactory, object oldValue = null, object newValue = null,
            string parameterName = null)
        {
            _undoAction = undoAction;
            _targetService = unityContainer.Resolve<ITargetService>();
            _groupName = groupName;
            _newValue = newValue;
            _oldValue = oldValue;
            _editorType = editorType;
            _parameterName = parameterName;
            _localizationFactory = localizationFactory;
            _eventAggregator = unityContainer.Resolve<IEventAggregator>();
            _unityContainer = unityContainer;
            _recordIds = recordModelIds;
        }

        #endregion Constructros
        #region Properties
        /// <summary>
        /// Evaluated on each read, so it follows whichever grid the resolved view model holds at
        /// that moment, or gives null when there is none.
        /// </summary>
        public IDataLoggingEditorViewModel CurrentViewModel => GetCurrentViewModel();
        public IDataLoggingViewModel DataLoggingViewModel
        {
            get
            {
                // The as cast turns an instance that does not implement IDataLoggingViewModel into
                // null instead of throwing.
                return _unityContainer.Resolve<object>("DataLoggingViewModel") as IDataLoggingViewModel;
            }
        }

        public UndoRedoEditorType EditorType
        {
            get
            {
                return _editorType;
            }
        }
        public IEventAggregator EventAggregator
        {
            get
            {
                return _eventAggregator;
            }
        }

        public string GroupName
        {
            get
            {
                return _groupName;
            }
        }

        public ILocalizationFactory LocalizationFactory
        {
            get
            {
                return _localizationFactory;
            }
        }

        public object NewValue
        {
            get
            {
                return _newValue;
            }
        }

        public object OldValue
        {
            get
            {
                return _oldValue;
            }
        }

        public string ParameterName
        {
            get
            {
                return _parameterName;
            }
        }
        public IDictionary<string, int> RecordIds
        {
            get
            {
                return _recordIds;
            }
        }
        /// <summary>
        /// Recomputed on every read, not cached.
        /// </summary>
        public bool ShouldRefreshGrid => RefreshGridOnType();
        public ITargetService TargetService
        {
            get
            {
                return _targetService;
            }
        }

        public UndoableAction UndoAction
        {
            get
            {
                return _undoAction;
            }
        }

        #endregion Properties


        #region Private Methods

        /// <summary>
        /// Reads DataLoggingViewModel twice, so one call resolves the view model from the container
        /// twice.
        /// </summary>
        private IDataLoggingEditorViewModel GetCurrentViewModel()
        {
            if (DataLoggingViewModel != null)
                return DataLoggingViewModel.CurrentGridViewModel;
            return null;
        }

        private bool RefreshGridOnType()
        {
            // The test is an exact type match, so a subclass of AllDataLoggingGroupGridViewModel
            // still yields true. A missing view model or grid yields true as well, because null
            // never equals the typeof value.
            if (DataLoggingViewModel?.CurrentGridViewModel?.GetType() != typeof(AllDataLoggingGroupGridViewModel))
                return true;
            return false;
        }

        #endregion Private Methods
    }
}
