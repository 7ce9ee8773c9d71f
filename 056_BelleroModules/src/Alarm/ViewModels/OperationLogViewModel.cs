namespace Bellero.Modules.Alarm.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.Alarm;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.SharedInterfaces.Interfaces;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Grid view model for the operation-log page of the alarm editor. It implements the grid and
    /// copy-paste interfaces, but the Can flags are false and those operations do nothing. LoadData
    /// builds eight OperationLogItemViewModel rows bound to the target's operation log group and to
    /// the Alarm module's active undo stack. The constructor subscribes to
    /// OperationLogPropertyChanged on the target service and to LocalizeDictionary changes, and
    /// Dispose removes both. Change events use dot-separated names; these are mapped to semicolon
    /// keys to refresh the matching row. Turning the log off ends any progress and shows a warning.
    /// CleanUp disposes the rows and drops the list, so LoadData must run again before the rows are
    /// shown.
    /// </summary>
    public class OperationLogViewModel : BindableBase, IAlarmGridViewModel, IDisposable, ICopyPaste
    {
        private readonly ILocalizationFactory _localizationFactory;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IProgressService _progressBarService;
        private readonly ISelectedObjectViewModel _selectedObjViewModel;
        private readonly ITargetService _targetService;
        private readonly IUndoRedoFactory _undoRedoFactory;
        private readonly IUnityContainer _unitContainer;
        private List<OperationLogItemViewModel> _operationLogSettingsViewModel;
        private IAlarmGroup _selectedGroup;
        private OperationLogItemViewModel _selectedOperationLog;
        private IEventSubscriptionToken _token;
        private bool _cancelRowEdit;
        private bool _canDispose = true;

        public OperationLogViewModel(ITargetService targetService, IEventAggregator eventAggregator, ISelectedObjectViewModel selectedObjViewModel, IUndoRedoFactory undoRedoFactory, IMessageBoxService _messageBoxService)
        {
            _undoRedoFactory = undoRedoFactory;
            _targetService = targetService;
            _selectedObjViewModel = selectedObjViewModel;
            // The Unity container comes from the resource named "IocContainer". The localization
            // factory and progress service are resolved from it.
            _unitContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            SelectedAlarmChanged?.Invoke(this, null);

            _localizationFactory = _unitContainer?.Resolve<ILocalizationFactory>();
            _progressBarService = _unitContainer.Resolve<IProgressService>();
            // The token is kept so Dispose can unsubscribe. Each event forwards its EventArgs,
            // which is a property name, to OperationLog_PropertyChange.
            _token = _targetService.EventHandler.Subscribe<OperationLogPropertyChanged>(args =>
            {
                OperationLog_PropertyChange(args.EventArgs);
            });

            // The constructor parameter has the same name as the field, so the qualifier on this
            // line is what assigns the field.
            this._messageBoxService = _messageBoxService;
            // LocalizeDictionary.Instance is static. Its handler keeps this instance referenced
            // until Dispose removes it.
            LocalizeDictionary.Instance.PropertyChanged += UILocalizationChanged;
        }

        /// <summary>
        /// False when the target has no alarm service or no operation log group. Otherwise this is
        /// the bool stored under "Operation Log;Enabled".
        /// </summary>
        public bool IsOperationLogEnabled
        {
            get
            {
                var operationLog = _targetService.AlarmService?.OperationLogGroup;
                return operationLog != null && (bool)operationLog["Operation Log;Enabled"];
            }
        }

        public List<OperationLogItemViewModel> OperationLogSettingsViewModel
        {
            get => _operationLogSettingsViewModel;
            set
            {
                SetProperty(ref _operationLogSettingsViewModel, value);
            }
        }

        public OperationLogItemViewModel SelectedOperationLog
        {
            get => _selectedOperationLog;
            // Choosing a different non-null row calls Focus, which clears the shared
            // selected-object state. This setter raises no change notification.
            set
            {
                if (value != null && _selectedOperationLog != value)
                {
                    this.Focus();
                }

                _selectedOperationLog = value;
            }
        }

        /// <summary>
        /// The stack is fetched from the factory on each access, so rows get the active Alarm stack
        /// at the time they are built.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => this._undoRedoFactory.GetUndoRedoStack(UndoableModule.Alarm, UndoRedoStackType.Active);

        private List<OperationLogItemViewModel> LoadItemsViewModel()
        {
            // The order of this list is the order of the rows. Each name, prefixed with "Operation
            // Log;", must exist in the row's localization map.
            var operationLogPropertyKeys = new List<string>
            {
                "GraphicalObjectsWithTouchFunction",
                "ScreenChange",
                "UserLoginStatus",
                "TargetDateTimeChange",
                "RuntimeLanguageChange",
                "HMIBootShutdownReboot",
                "HardwareConfigurationChange",
                "TransferProject"
            };
            var operationLogViewModelList = new List<OperationLogItemViewModel>();

            foreach (var propertyName in operationLogPropertyKeys)
            {
                // The group may be null, and then the row reads false and ignores writes.
                var operationLogGroup = _targetService.AlarmService?.OperationLogGroup;
                operationLogViewModelList.Add(new OperationLogItemViewModel(operationLogGroup, "Operation Log;" + propertyName, _localizationFactory, UndoRedoStack));
            }

            return operationLogViewModelList;
        }

        private void OperationLog_PropertyChange(string actualPropertyName)
        {
            // Names without "Operation Log" are ignored.
            if (actualPropertyName.Contains("Operation Log"))
            {
                // Any name that contains "Enabled" only refreshes IsOperationLogEnabled and
                // touches no row.
                if (actualPropertyName.Contains("Enabled"))
                {
                    OnPropertyChanged(() => IsOperationLogEnabled);
                }
                else
                {
                    // Events use dots and rows use semicolons, so "Operation Log.ScreenChange"
                    // refreshes the row keyed "Operation Log;ScreenChange". Nothing happens before
                    // LoadData or after CleanUp.
                    string propertyName = actualPropertyName.Replace('.', ';');
                    if (OperationLogSettingsViewModel != null)
                    {
                        OperationLogSettingsViewModel.Where(x => x.PropertyKey == propertyName).FirstOrDefault()?.RefreshValue();
                    }
                }

                // The warning is shown only for the exact name "Operation Log.Enabled", and only
                // when the log is now off. Any progress bar is ended first.
                if (actualPropertyName == "Operation Log.Enabled" && !IsOperationLogEnabled)
                {
                    _progressBarService?.EndProgress();
                    _messageBoxService?.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "MESSAGE_OPERATIONLOG_DISABLE", null, null),
                        LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_ALARM_OPERATIONLOG", null, null), MessageType.Warning, DialogButtons.OKCancel, DefaultMessageActionButton.Ok);
                }
            }
        }

        /// <summary>
        /// Any LocalizeDictionary property change makes every row re-raise its Name.
        /// </summary>
        private void UILocalizationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (OperationLogSettingsViewModel != null)
            {
                foreach (var item in OperationLogSettingsViewModel)
                {
                    item.OnLocalizationChange();
                }
            }
        }

        public event EventHandler SelectedAlarmChanged;

        /// <summary>
        /// This and the other false Can flags mark add, copy, cut, paste and remove as unavailable;
        /// their methods below do nothing.
        /// </summary>
        public bool CanAdd => false;

        public bool CancelRowEdit
        {
            get => _cancelRowEdit;
            set
            {
                SetProperty(ref _cancelRowEdit, value);
            }
        }

        public bool CanCopy => false;

        public bool CanCut => false;

        public bool CanPaste => false;

        public bool CanRemove => false;

        public IAlarmGroup SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                SetProperty(ref _selectedGroup, value);
            }
        }

        public void Add()
        {
        }

        public void CleanUp()
        {
            // Flipping the flag raises a change on every call, whatever its previous value.
            this.CancelRowEdit = !this.CancelRowEdit;
            if (_operationLogSettingsViewModel != null)
            {
                foreach (var item in _operationLogSettingsViewModel)
                {
                    item.Dispose();
                }

                // The field is cleared directly, so no PropertyChanged is raised for
                // OperationLogSettingsViewModel.
                _operationLogSettingsViewModel = null;
            }
        }

        public void Copy()
        {
        }

        public void Cut()
        {
        }

        public void Dispose()
        {
            // After the first Dispose, _canDispose is false and later calls return here.
            if (!_canDispose)
            {
                return;
            }

            var o = (object)this;
            if (o == null)
            {
                return;
            }

            // _canDispose is still true here, so Dispose(bool) runs its cleanup branch.
            this.Dispose(this._canDispose);
            this._canDispose = false;
            GC.SuppressFinalize(o);
        }

        public AbstractAlarmGridItemViewModel GetItemViewModel(int id)
        {
            // This page has no alarm rows, so every id gives null.
            return null;
        }

        public void LoadData()
        {
            // Fresh rows replace the list through the setter, which raises the change for
            // bindings.
            OperationLogSettingsViewModel = LoadItemsViewModel();
        }

        public void UpdateVariableNameInEditor()
        {
        }

        public void OnAlarmsAdded(AlarmsAddedEvent args)
        {
        }

        public void OnAlarmsRemoved(Tuple<IEnumerable<string>, IEnumerable<int>> alarms)
        {
        }

        public void Paste()
        {
        }

        public void Remove()
        {
        }

        public void SetAlarmGroup(IAlarmGroup alarmGroup)
        {
        }

        public void SetAlarmSelectedObjectViewModel()
        {
        }

        public void SetErrorAlarm(int alarmID, string propertyName)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes both subscriptions made in the constructor. The token is disposed and
                // cleared, so this branch must not run twice, and the _canDispose guard prevents
                // that.
                LocalizeDictionary.Instance.PropertyChanged -= this.UILocalizationChanged;

                _targetService.EventHandler.Unsubscribe(_token);
                _token.Dispose();

                _token = null;
            }
        }

        public void Focus()
        {
            // Clears the selected objects, category and presentation properties on the shared
            // selected-object view model, if there is one.
            if (_selectedObjViewModel != null)
            {
                _selectedObjViewModel.SelectedObjectModels = null;
                _selectedObjViewModel.CategoryInfo = null;
                _selectedObjViewModel.PresentationProperties = null;
            }
        }
    }
}
