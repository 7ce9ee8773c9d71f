/*
 * Wraps one alarm model as an editable grid row and turns each edit into an undoable command
 * before it writes the model. Scalar setters compare with the model value first. They push an
 * AlarmEditorUndoableCommand through PushPropertyChangedUndoableCommand, then assign the new
 * value. Changes raised by the model's property collection come back through
 * OnPropertiesPropertyChanged and are re-raised as view-model notifications, so the view refreshes
 * after an edit and after an undo or redo. Two nested view models, one for the trigger and one for
 * the message, read and write through this parent rather than holding their own copy. The
 * constructor hooks the handlers and Dispose unhooks them, so an instance must be disposed to
 * release its subscription on the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xaml;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Modules.Alarm.UndoableCommands;
using Bellero.PropertyInspector;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Alarm.ViewModels
{
    /// <summary>
    /// Abstract base for alarm rows; each subclass supplies the Triggers list that limits which
    /// variable names may be chosen.
    /// </summary>
    public abstract class AbstractAlarmGridItemViewModel : Infrastructure.Helpers.WeakViewModelBase<IAlarm>, IAlarmGridItemViewModel, IDisposable
    {
        /// <summary>
        /// Source of the alarm, variable, binding and multilanguage services used throughout; the
        /// constructor rejects null.
        /// </summary>
        private readonly ITargetService resService;
        private IAlarmGridViewModel _alarmGridViewModel;
        private string alarmGroup;
        private IEventAggregator eventAggregator;
        private bool isSelected;
        private IMessageViewModel messageVM;
        private ITriggerViewModel triggerVM;
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "<Pending>")]
        private IUndoRedoStack undoRedoStack = null;
        private IVariable _variable;
        private string highlightProperty;

        /// <summary>
        /// Only service is null-checked; the event aggregator, undo stack and grid view model are
        /// stored as passed.
        /// </summary>
        protected AbstractAlarmGridItemViewModel(IAlarm alarm, bool isSelected, ITargetService service, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IAlarmGridViewModel alarmGridViewModel) : base(alarm)
        {
            if (service == null)
            {
                throw new ArgumentNullException();
            }

            this.resService = service;
            this.isSelected = isSelected;
            this.eventAggregator = eventAggregator;
            this.undoRedoStack = undoRedoStack;
            this._alarmGridViewModel = alarmGridViewModel;
            this.triggerVM = new TriggerViewModel(this);
            // The message view model gets a setter and a getter bound to this row's Message
            // property, so its edits land on the model through that setter.
            this.messageVM = new MessageViewModel(this.resService.MultiLanguageManager, this.resService.AlarmService, value => { Message = value; }, () => Message);
            
            // Listens to its own notifications so a "Severity" change can be re-raised as
            // SeverityChanged.
            this.PropertyChanged += OnPropertyChanged;
            // Hooks the model's property collection so model-side changes reach
            // OnPropertiesPropertyChanged.
            SubscribePropertyChange();
        }

        public event EventHandler SeverityChanged;

        public IAlarm AlarmModel
        {
            get { return this.Model; }
        }

        public abstract IEnumerable<string> Triggers { get; }

        public AlarmType AlarmType
        {
            get
            {
                return this.Model.AlarmType;
            }

            set
            {
                // The equality check keeps a same-value assignment from adding an empty undo
                // entry.
                if (this.Model.AlarmType != value)
                {
                    // The undo entry uses the collection property name "Type" while the view-model
                    // name is "AlarmType"; OnPropertiesPropertyChanged maps "Type" back to
                    // "AlarmType".
                    this.PushPropertyChangedUndoableCommand("Type", this.Model.AlarmType, value, isUnderPropertyCollection:true, isOnlyViewModelChange:false, viewModelPropertyName:"AlarmType");
                    this.Model.AlarmType = value;
                }
            }
        }

        public string HighlightProperty
        {
            get { return this.highlightProperty; }

            set { this.highlightProperty = value; }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.SetProperty(ref this.isSelected, value);
            }
        }

        public int? Parameter
        {
            get
            {
                return this.Model.Parameter;
            }

            set
            {
                // Nullable comparison, so a change from null to 0 counts as a change and is
                // recorded.
                if (this.Model.Parameter != value)
                {
                    // The remaining arguments take their defaults, so the view-model property name
                    // comes from CallerMemberName as "Parameter".
                    this.PushPropertyChangedUndoableCommand("Parameter", this.Model.Parameter, value);
                    this.Model.Parameter = value;
                }
            }
        }

        public int Severity
        {
            get
            {
                return this.Model.Severity;
            }

            set
            {
                if (this.Model.Severity != value)
                {
                    // This setter doesn't raise SeverityChanged directly; that happens only when a
                    // "Severity" PropertyChanged notification arrives.
                    this.PushPropertyChangedUndoableCommand("Severity", this.Model.Severity, value);
                    this.Model.Severity = value;
                }
            }
        }

        public ITriggerViewModel Trigger
        {
            get
            {
                return this.triggerVM;
            }

            set
            {
                this.SetProperty(ref this.triggerVM, value);
            }
        }

        public IVariable Variable
        {
            get
            {
                return this._variable;
            }

            set
            {
                if (!Equals(this._variable, value))
                {
                    // The field is stored first; SetVariable then writes the binding into the
                    // model and records the undo entry.
                    this._variable = value;
                    this.SetVariable(value);
                    // The trigger view shows the variable name, so it is told to refresh.
                    this.OnPropertyChanged(() => this.Trigger);
                }
            }
        }

        public string VariableName
        {
            // A null Model passes null to TrimValueSuffix.
            get { return CommonHelper.TrimValueSuffix(this.Model?.VariableName); }
        }

        /// <summary>
        /// Throws InvalidOperationException when resService is null, a case the constructor already
        /// excludes.
        /// </summary>
        protected IVariableService VariableManager
        {
            get
            {
                if (this.resService == null)
                {
                    throw new InvalidOperationException();
                }

                return this.resService.VariableService;
            }
        }

        private IMultiLanguageManager MultiLanguageManager
        {
            get
            {
                if (this.resService == null)
                {
                    throw new InvalidOperationException();
                }

                return this.resService.MultiLanguageManager;
            }
        }

        /// <summary>
        /// Unsubscribes before the swap so the old model's collection stops calling back into this
        /// row, then subscribes to the new one.
        /// </summary>
        public void ReplaceWithNewModelInstance(IAlarm alarm)
        {
            UNSubscribePropertyChange();
            this.Model = alarm;
            SubscribePropertyChange();
        }

        public void SubscribePropertyChange()
        {
            // The cast plus null-conditional skips the subscription when there is no model or no
            // property collection.
            if (((IPropertyObject)this.Model)?.Properties != null)
            {
                this.Model.Properties.PropertyChanged += OnPropertiesPropertyChanged;
            }
        }

        public void UNSubscribePropertyChange()
        {
            if (((IPropertyObject)this.Model)?.Properties != null)
            {
                this.Model.Properties.PropertyChanged -= OnPropertiesPropertyChanged;
            }
        }

        /// <summary>
        /// Returns null when the current model isn't of type T.
        /// </summary>
        protected T GetModel<T>() where T : class, IAlarm
        {
            var model = this.Model as T;
            return model;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Severity")
            {
                this.SeverityChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does nothing when the model has no "VariableName" property; otherwise the variable is
        /// dereferenced for its full name and id.
        /// </summary>
        private void SetVariable(IVariable variable)
        {
            if (!this.Model.Properties.Any(x => x.Name == "VariableName"))
            {
                return;
            }

            // Builds a two-way binding from the variable's full name and id.
            var binding = BindingHelper.CreateVariableBindingData(variable.FullName, variable.Id, this.resService.BindingService, BindingMode.TwoWay);

            // Captured before AlarmService.SetVariable so the undo entry holds the state that
            // existed before the change.
            var oldProperty = this.Model.Properties.FirstOrDefault(x => x.Name == "VariableName");

            this.resService.AlarmService.SetVariable(this.Model, binding);

            var newProperty = binding;

            // The new value is the binding itself; the view-model name "Trigger" tells undo and
            // redo which row notification to raise.
            var command = this.PushPropertyChangedUndoableCommand("VariableName", oldProperty, newProperty, isUnderPropertyCollection:true, isOnlyViewModelChange:false, viewModelPropertyName:"Trigger");
            // The command is null when there is no model or service, so nothing was pushed.
            if (command != null)
            {
                // The description is "Triggers ", then the localized "changed to" text, then the
                // variable's full name.
                command.Description = $"Triggers {LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + Infrastructure.Constants.Localization.ChangedTo)}{variable.FullName}";
            }
        }

        public string AlarmGroup
        {
            get
            {
                return this.alarmGroup;
            }

            set
            {
                this.SetProperty(ref this.alarmGroup, value);
            }
        }

        public IMessage Message
        {
            get
            {
                return this.Model.Message;
            }

            set
            {
                // The message setter records no undo entry; it only writes the model and refreshes
                // MessageData.
                if (!Equals(this.Model.Message, value))
                {
                    this.Model.Message = value;
                    this.OnPropertyChanged(() => this.MessageData);
                }
            }
        }

        public IMessageViewModel MessageData
        {
            get
            {
                return this.messageVM;
            }

            set
            {
                this.SetProperty(ref this.messageVM, value);
            }
        }

        /// <summary>
        /// Handles only PropertyChangedWithNameEventArgs; plain PropertyChangedEventArgs are
        /// ignored. The actual property name is always re-raised, and some names also refresh a
        /// nested view model. For example, a change to "Type" raises both "Type" and "AlarmType".
        /// </summary>
        public void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e is PropertyChangedWithNameEventArgs args)
            {
                this.OnPropertyChanged(args.ActualPropertyName);
                if (args.PropertyName == "MessageData")
                {
                    this.messageVM.OnPropertiesChanged();
                }

                if (args.ActualPropertyName == "Type")
                {
                    this.OnPropertyChanged("AlarmType");
                }

                if (args.PropertyName == "Trigger" || args.PropertyName == "VariableName")
                {
                    this.triggerVM.OnPropertiesChanged();
                }
                // When the sender is the "Message" property itself, its string value is copied
                // into the message view model.
                if (sender is Property proptery)
                {
                    if (proptery.Name == "Message")
                    {
                        // A value that isn't a ValueProperty<string> yields null, which keeps the
                        // current DirectMessage but still refreshes the view.
                        var msg = ((proptery?.Value as ValueProperty<string>))?.Value;
                        if (msg != null && messageVM.DirectMessage != msg)
                        {
                            messageVM.DirectMessage = msg;
                        }
                        messageVM.OnPropertiesChanged();
                    }

                    if (proptery.Name == "VariableName")
                    {
                        triggerVM.OnPropertiesChanged();
                    }
                }
            }
        }

        internal void UpdateVariableName()
        {
            // Null-conditional because Dispose sets triggerVM to null.
            this.triggerVM?.OnPropertiesChanged();
        }

        /// <summary>
        /// Publishes this row and the changed property name through the event aggregator so
        /// listeners can react to an undo or redo.
        /// </summary>
        public void PropertiesPropertyChangedOnUndoRedo(object sender, PropertyChangedEventArgs e)
        {
            this.eventAggregator.GetEvent<AlarmPropertyChanged>().Publish(new DataGridItemPropertyChangeEventArgs(this, e.PropertyName));
        }

        /// <summary>
        /// Returns null and pushes nothing when the model or resService is null. Old and new values
        /// are converted through UndoRedoHelper.GetValueData before they are stored.
        /// </summary>
        protected AlarmEditorUndoableCommand PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isUnderPropertyCollection = true, bool isOnlyViewModelChange = false, [CallerMemberName] string viewModelPropertyName = null)
        {
            var model = this.Model;
            AlarmEditorUndoableCommand command = null;
            if (model != null && this.resService != null)
            {
                var action = UndoableAction.MemberValueChanged;
                var alarmService = this.resService.AlarmService;
                // A single entry that maps this alarm's id to its alarm group id.
                var ids = new Dictionary<int, int> { { this.AlarmModel.Id, this.AlarmModel.AlarmGroupId } };
                command = new AlarmEditorUndoableCommand(
                    new AlarmUndoableCommandArgs(action, alarmService, ids)
                    {
                        AlarmGridViewModel = this._alarmGridViewModel,
                        PropertyName = propertyName,
                        OldValue = UndoRedoHelper.GetValueData(oldValue),
                        NewValue = UndoRedoHelper.GetValueData(newValue),
                        IsUnderPropertyCollection = isUnderPropertyCollection,
                        ViewModelPropertyName = viewModelPropertyName,
                        IsOnlyViewModelChange = isOnlyViewModelChange
                    });
                this.undoRedoStack.Push(command, false, false);
            }

            return command;
        }

        #region Dispose

        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~AbstractAlarmGridItemViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected virtual void Dispose(bool disposing)
        {
            // The handlers are unhooked before Model is set to null, because
            // UNSubscribePropertyChange reads Model to find the collection.
            if (disposing)
            {
                this.PropertyChanged -= OnPropertyChanged;
                UNSubscribePropertyChange();
                this.triggerVM = null;
                this.messageVM = null;
                this.undoRedoStack = null;
                this._alarmGridViewModel = null;
                // The base cleanup runs while the model is still set; the model is cleared last.
                base.CleanUp();
                this.Model = null;
            }
        }

        #endregion Dispose

        /// <summary>
        /// Holds no message of its own; the getter and setter delegates read and write the parent
        /// row's Message, and the setter raises "Message" afterwards.
        /// </summary>
        private class MessageViewModel : AbstractMessageViewModel
        {
            private Func<IMessage> getter;
            private Action<IMessage> setter;

            public MessageViewModel(IMultiLanguageManager mgr, IAlarmService alarmService, Action<IMessage> action, Func<IMessage> func) : base(mgr, alarmService)
            {
                this.setter = action;
                this.getter = func;
            }

            protected override IMessage Message
            {
                get
                {
                    return this.getter.Invoke();
                }

                set
                {
                    this.setter.Invoke(value);
                    this.OnPropertyChanged("Message");
                }
            }

            /// <summary>
            /// Direct message text takes priority. Otherwise an index is formatted with its
            /// localized text; for example, index 12 with text "Overheat" gives "12 : Overheat".
            /// With neither, the result is empty.
            /// </summary>
            public override string ToString()
            {
                if (Message == null)
                {
                    return string.Empty;
                }

                if (Message.Message != null)
                {
                    return Message.Message;
                }
                else if (Message.Index.HasValue)
                {
                    var msg = this.MultilanguageManager.GetText(Message.Index.Value);
                    return (string.Format(CultureInfo.InvariantCulture, "{0} : {1}", Message.Index, msg));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Trigger column view model; it reads the name and trigger list from the parent row and
        /// changes the variable through it.
        /// </summary>
        private class TriggerViewModel : BindableBase, ITriggerViewModel
        {
            private AbstractAlarmGridItemViewModel alarmVM;
            private bool isBoolAlarm;

            /// <summary>
            /// Whether the alarm is a bool alarm is decided once here from the model type at
            /// construction.
            /// </summary>
            public TriggerViewModel(AbstractAlarmGridItemViewModel vm)
            {
                this.alarmVM = vm;
                if (this.alarmVM != null)
                {
                    if (alarmVM.AlarmModel is IBoolAlarm)
                    {
                        this.isBoolAlarm = true;
                    }
                    else
                    {
                        this.isBoolAlarm = false;
                    }
                }

                this.VariableSelectorCommand = new DelegateCommand(this.OnVariableSelector_Clicked);
            }

            public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
            {
                get
                {
                    // Empty text returns the incoming items unchanged; otherwise the parent's
                    // Triggers are filtered by a case-insensitive prefix, so "mo" matches
                    // "Motor1".
                    return new Func<string, IEnumerable<object>, IEnumerable<object>>((text, items) => string.IsNullOrEmpty(text) ? items : Triggers.Where(x => x.StartsWith(text, StringComparison.OrdinalIgnoreCase)));
                }
            }

            public IEnumerable<string> Triggers
            {
                get
                {
                    return this.alarmVM.Triggers;
                }
            }

            public string VariableName
            {
                get
                {
                    return this.alarmVM.VariableName;
                }

                set
                {
                    // Ignores the current name, names outside Triggers and names the variable
                    // service can't resolve; a valid name sets the parent's Variable, which binds
                    // it and records the undo entry.
                    if (string.Equals(this.alarmVM.VariableName, value))
                    {
                        return;
                    }

                    if (!this.Triggers.Contains(value))
                    {
                        return;
                    }

                    var variable = this.alarmVM.resService.VariableService.FindByName(value);
                    if (variable == null)
                    {
                        return;
                    }

                    this.alarmVM.Variable = variable;
                    this.OnPropertyChanged(() => this.VariableName);
                }
            }

            public DelegateCommand VariableSelectorCommand { get; private set; }

            public void OnPropertiesChanged()
            {
                OnPropertyChanged(() => VariableName);
            }

            /// <summary>
            /// Opens the property selector dialog from the container stored as the "IocContainer"
            /// resource, and does nothing when that resource is absent.
            /// </summary>
            private void OnVariableSelector_Clicked()
            {
                var container = ResourceHelper.GetResource("IocContainer") as Microsoft.Practices.Unity.IUnityContainer;
                if (container != null)
                {
                    var parentbindableClass = new BindableDummyClass();
                    var dialogService = container.Resolve<IDialogService>();
                    var propertySelectorView = container.Resolve<IPropertySelectorView>();
                    var options = new Dictionary<string, object>
                    {
                        { "DisplayConverter", false },
                        { "CanSelectUserDataType", false }
                    };
                    // Bool alarms ask the selector for bool variables; other alarms ask for
                    // non-bool variables.
                    if (this.isBoolAlarm)
                    {
                        options.Add("BoolVariable", true);
                    }
                    else
                    {
                        options.Add("BoolNotVariable", true);
                    }

                    var propertySelectorViewModel = container.Resolve<IPropertySelectorViewModel>();
                    propertySelectorViewModel.SetParameters(BindingMarkerType.VariableForOtherPurpose, parentbindableClass, options);
                    var result = dialogService.ShowResizableDialogWindow(propertySelectorView, propertySelectorViewModel, string.Empty);
                    if (result)
                    {
                        var propertyResult = (propertySelectorViewModel as PropertySelectorViewModel)?.SelectedDisplayText;
                        var pathParts = propertyResult?.Split('.');
                        // Split returns at least one element for any non-null string, so this
                        // check only filters out a null selection.
                        if (pathParts != null && pathParts.Length != 0)
                        {
                            // Assigning through VariableName applies the same trigger-list and
                            // lookup checks as typing a name.
                            VariableName = CommonHelper.TrimValueSuffix(propertyResult);
                        }
                    }
                }
            }
        }
    }
}
