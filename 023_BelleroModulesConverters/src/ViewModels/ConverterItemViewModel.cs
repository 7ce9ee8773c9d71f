/*
 * Wraps one converter model for editing in a grid and the property inspector. Name and Type edits
 * are checked and pushed onto the shared undo stack as ConverterUndoableCommand entries, and then
 * the model is changed. A Type change also asks the converter service to refresh the model and its
 * validation. It then re-publishes this converter to the selected-object view model. Name changes
 * made directly on the model are vetoed through its cancel event when the name already exists.
 * Dispose must run so that the localization subscription is removed and the references are
 * dropped.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Converters;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using WPFLocalizeExtension.Engine;

namespace Bellero.Modules.Converters.ViewModels
{
    public sealed class ConverterItemViewModel : WeakViewModelBase<IConverterData>, IDisposable
    {
        IConverterData _model;
        IConverterService _converterService;
        ConvertersViewModel _convertersViewmodel;
        ObservableCollection<IConvertTypeValue> _converterTypeCollection;
        ISelectedObjectViewModel _selectedObjectViewModel;
        IUndoRedoStack _undoRedoStack;
        /// <summary>
        /// Resolved once per instance from the IocContainer resource; when that resource is not a
        /// Unity container the field stays null and nothing is published.
        /// </summary>
        IEventAggregator eventAggregator = ResourceHelper.GetResource("IocContainer") is IUnityContainer container ? container.Resolve<IEventAggregator>() : null;

        #region Public Properties

        public IConverterData ConverterData
        {
            get { return _model; }
            set
            {
                if (_model != value)
                {
                    _model = value;
                    OnPropertyChanged(() => ConverterData);
                }
            }
        }

        public ObservableCollection<IConvertTypeValue> ConverterTypeCollection
        {
            get { return _converterTypeCollection; }
            set { SetProperty(ref _converterTypeCollection, value); }
        }

        public int Id
        {
            get { return _model.Id; }
            set
            {
                if (_model.Id != value)
                {
                    _model.Id = value;
                    OnPropertyChanged(() => Id);
                }
            }
        }
        public string Name
        {
            get { return _model.Name; }
            set
            {
                // A name is accepted only when the current name is non-null and differs from it,
                // and the new one is not blank. IsValidMultiByteName must return an empty or null
                // message, NameValidation must return false, and the service must not already hold
                // the name. Otherwise the assignment is ignored without any feedback.
                if ((_model.Name != null) && (_model.Name != value) && (!string.IsNullOrWhiteSpace(value)) &&
                   (string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value))) && (!ValidationHelper.NameValidation(value)) && (!_converterService.QueryProvider.ContainsName(value)) )
                {
                    // The undo command is pushed before the model changes so that it records the
                    // old name. CallerMemberName fills viewModelPropertyName with "Name" here.
                    PushPropertyChangedUndoableCommand("Name", base.Model.Name, value, null, null, false);
                    _model.Name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }

        public string Type
        {
            get { return _model.Type; }
            set
            {
                if (value == null)
                    return;

                if (_model.Type != value)
                {
                    // Whole save dictionaries are captured before and after the change, because
                    // RefreshModel can alter other properties too, and undoing the type must
                    // restore all of them.
                    IDictionary<string,object> oldDictionary = _model.GetSaveDictionary();
                    var oldType = _model.Type;

                    _model.Type = value;
                    var newType = value;
                    OnPropertyChanged(() => Type);
                    OnPropertyChanged(() => TypeDisplayName);

                    _converterService.RefreshValidationMessage(ConverterData);
                    _converterService.RefreshModel(ConverterData);

                    IDictionary<string, object> newDictionary = _model.GetSaveDictionary();

                    PushPropertyChangedUndoableCommand("Type", oldType, newType, oldDictionary, newDictionary, false);
                    // The selection is cleared and then set to a new single-item collection
                    // holding this converter, so subscribers see a change even though it is the
                    // same object. Inspector edits are routed to the ConvertersViewModel undo
                    // callback.
                    _selectedObjectViewModel.SelectedObjectModels = null;
                    _selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>() { ConverterData };
                    _selectedObjectViewModel.UpdateUndoStack = _convertersViewmodel.UpdateUndoStackFromPropertyInspector;
                }
            }
        }
        public string TypeDisplayName
        {
            get
            {
                // Type is matched against item Name, which is the enum member's ToString. A Custom
                // converter, or a null collection after DeregisterEvents, has no match and yields
                // an empty string.
                var value = ConverterTypeCollection
                        .FirstOrDefault(x => x.Name == Type);

                return value?.DisplayName ?? "";
            }
        }
        public IUndoRedoStack UndoRedoStack { get { return _undoRedoStack; } }

        /// <summary>
        /// Deregister Events
        /// </summary>
        public void DeregisterEvents()
        {
            LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
            // This must run while base.Model is still set, because the handler is removed from
            // that model instance.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler((IDataModel)base.Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);

            if (_converterTypeCollection != null)
            {
                _converterTypeCollection.Clear();
                _converterTypeCollection = null;
            }
        }

        #endregion

        #region Constructors

        public ConverterItemViewModel(IConverterData model, IUndoRedoStack undoRedoStack, IConverterService converterService, ISelectedObjectViewModel selectedObjectViewModel, ConvertersViewModel convertersViewModel)
            : base(model)
        {
            _model = model;
            _undoRedoStack = undoRedoStack;
            _converterService = converterService;
            _selectedObjectViewModel = selectedObjectViewModel;
            CreateConverterTypeCollection();
            _convertersViewmodel = convertersViewModel;
            // WeakEventManager holds this view model weakly, so the model's event does not keep it
            // alive. The LocalizeDictionary subscription is a strong one and must be removed in
            // DeregisterEvents.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler((IDataModel)model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
        }
 
        #endregion

        #region Public Methods

        public void Dispose()
        {
            // The references are cleared before deregistration. DeregisterEvents still needs
            // base.Model, so the model is released last.
            _selectedObjectViewModel = null;
            _converterService = null;
            _convertersViewmodel = null;
            DeregisterEvents();
            base.CleanUp();
            base.Model = null;
        }
        public void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only args carrying an actual property name are handled. The actual name is raised on
            // this view model, and the published event carries the plain PropertyName, which can
            // differ from it.
            if (e is PropertyChangedWithNameEventArgs args)
            {
                var changedPropertyName = args.ActualPropertyName;
                base.OnPropertyChanged(changedPropertyName);
                eventAggregator?.GetEvent<ConverterItemPropertyChanged>()
                               ?.Publish(new DataGridItemPropertyChangeEventArgs(this, (e as PropertyChangedEventArgs).PropertyName));
            }
        }
        #endregion

        #region Private methods


        /// <summary>
        /// Get converter types
        /// </summary>
        private void CreateConverterTypeCollection()
        {
            // Built from the enum like the AddConvertersViewModel list, with Custom left out, so
            // each item gets its display text in the current UI language.
            _converterTypeCollection = null;
            ConverterTypeCollection = new ObservableCollection<IConvertTypeValue>(Enum.GetValues(typeof(ConverterTypes))
                                                                                      .OfType<ConverterTypes>()
                                                                                      .Where(x => x != ConverterTypes.Custom) //Exclude Custom type
                                                                                      .Select(x => new ConverterTypeItem(x, x.ToString())));
        }

        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            // Only renames are checked. The change is cancelled when the service already has a
            // converter with that name, which keeps names unique across edits that bypass the Name
            // setter.
            if (e.Name == "Name")
            {
                var value = e.Value.ToString();
                e.Cancel = _converterService.QueryProvider.ContainsName(value);
            }
        }


        /// <summary>
        /// Push undo command if Model is created
        /// </summary>
        private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue,
                                                   IDictionary<string, object> oldProperties = null, IDictionary<string, object> newProperties = null,
                                                   bool isUnderPropertyCollection = true, bool isOnlyViewModelChange = false,
                                                   [CallerMemberName]string viewModelPropertyName = null)
        {
            // Nothing is recorded once Dispose has cleared the model. The command targets the
            // model through a one-element Id list, and the values pass through
            // UndoRedoHelper.GetValueData.
            if (base.Model != null)
            {
                var undoAction = UndoableAction.PropertyChangedUpdateModel;
                var converterService = _converterService;

                var undoRedoCommand = new ConverterUndoableCommand(new ConverterUndoableCommandArgs(undoAction, converterService, new List<int>() { base.Model.Id })
                {
                    ConvertersViewModel = _convertersViewmodel,
                    PropertyName = propertyName,
                    OldValue = UndoRedoHelper.GetValueData(oldValue),
                    NewValue = UndoRedoHelper.GetValueData(newValue),
                    IsUnderPropertyCollection = isUnderPropertyCollection,
                    ViewModelPropertyName = viewModelPropertyName,
                    IsOnlyViewModelChange = isOnlyViewModelChange,
                    OldProperties = oldProperties,
                    NewProperties = newProperties
                }, _selectedObjectViewModel);

                UndoRedoStack.Push(undoRedoCommand, false, false);
            }
        }

        #endregion events
        /// <summary>
        /// The list is rebuilt first, so that TypeDisplayName reads the new language's texts.
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            CreateConverterTypeCollection();
            OnPropertyChanged(() => TypeDisplayName);
        }
    }
}
