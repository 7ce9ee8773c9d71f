/*
 * Runs the user-defined data type tab of the variables view: it loads the project's user-defined
 * variable types into item view models, keeps one of them selected and pushes that selection into
 * the shared property inspector. Reloads happen when the tab is selected and the folder changes,
 * and after a type is removed. An added variable-type member is selected automatically.
 * Subscriptions to the variable-type service are kept as tokens so Dispose can release them.
 * CleanUp disposes all item view models and clears the selection; it runs before every reload,
 * when the collection is replaced and when a project closes. Copy, cut, paste and delete are
 * reported as unavailable and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.ViewModels;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Bellero.Utilities;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
  public class UserDefinedDataTypeViewModel : Infrastructure.Helpers.FocusableBindableBase, IVariablesTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
  {
    #region Constructor(s)

    /// <summary>
    /// Builds the type list right away, then wires service and aggregator events. Because
    /// _mEventAggregator is used by those subscriptions, it and the other services are assigned
    /// before any event is hooked.
    /// </summary>
    public UserDefinedDataTypeViewModel(IVariableTypeService variableTypeService, IEventAggregator eventAggregator, ITargetService targetService, ISelectedObjectViewModel selectedObjectViewModel
      , IUndoRedoFactory undoRedoFactory, IVariableService variableService)
    {
      this._variableTypeService = variableTypeService;
      _mTargetService = targetService;
      _mEventAggregator   = eventAggregator;
      this.undoRedoFactory = undoRedoFactory;
      ItemType = VariableUniverseItems.VariableFolder;

      SelectedItems = new List<object>();

      // The limit is read once here and handed to every item view model that LoadVariableTypes
      // creates.
      _variableApplicationLimit = targetService.VariableService.VariableApplicationLimit;

      _variableTypes = new ObservableCollection<VariableTypeItemViewModel>();
      SetVariableTypes();

      SelectionChangedCommand = new DelegateCommand<System.Collections.IEnumerable>(list => { OnSelectionChanged(list); }, _ => true);

      var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
      this.selectedObjectViewModel = selectedObjectViewModel;
      // The direct cast is used without a null check, so the IocContainer resource must hold a
      // Unity container or this line throws.
      propertyInspectorMetadataFactory = container.Resolve<IPropertyInspectorMetadataFactory>("VariableTypePropertyInspectorMetadataFactory");

      variableTypeServiceSubscriptions = new List<IEventSubscriptionToken>();

      // If the service has no event handler, null is added to the list; Dispose tolerates this
      // through its null-conditional calls.
      variableTypeServiceSubscriptions.Add(_variableTypeService.EventHandler?.Subscribe<VariableTypeRemovedEvent>(e => { OnVariableTypesRemoved(e.EventArgs); }));

      var eventHandler = _variableTypeService.EventHandler;
      if (eventHandler != null)
      {
        variableTypeServiceSubscriptions.Add(eventHandler.Subscribe<VariableTypeAddedEvent>(OnVariableTypesAdded));

        // Runs only while this tab is selected. It reloads the types and replaces the
        // header-properties subscription, unsubscribing the previous token first so only one is
        // ever active.
        _mEventAggregator.GetEvent<SelectedVariableFolderChanged>()?.Subscribe(e =>
        {
          if (IsSelected)
          {
            this.SetVariableTypes();

            _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
            dataChangedToken = _variableTypeService?.EventHandler.Subscribe<VariableTypeHeaderPropertiesUpdatedEvent>(x =>
            {
              // Header property updates from the service are forwarded to the selected item under
              // the same property name, so its displayed values refresh.
              SelectedTypeItemViewModel?.OnPropertiesPropertyChanged(this, new PropertyChangedWithNameEventArgs(x.PropertyName) { ActualPropertyName = x.PropertyName });
            });
          }
          else
          {
            _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
          }
        });
      }

      _mEventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(e => { this.CleanUp(); });
    }

    #endregion

    #region Public Properties

    #region ItemType

    public VariableUniverseItems ItemType { get; set; }

    #endregion
    /// <summary>
    /// Besides notifying the view, every assignment, including null, goes through
    /// OnSelectedVariableTypeChanged; a non-null value clears the previous object selection and
    /// fills the property inspector.
    /// </summary>
    public VariableTypeItemViewModel SelectedTypeItemViewModel
    {
      get { return _selectedTypeItemViewModel; }
      set
      {
        _selectedTypeItemViewModel = value;
        this.OnPropertyChanged("SelectedTypeItemViewModel");
        OnSelectedVariableTypeChanged(this._selectedTypeItemViewModel);
      }
    }

    #region SelectionChangedCommand

    public DelegateCommand<System.Collections.IEnumerable> SelectionChangedCommand { get; set; }

    #endregion

    #endregion

    #region Private Members

    #region OnSelectionChanged

    private void OnSelectionChanged(System.Collections.IEnumerable items)
    {
      // Set by OnVariableTypesAdded while it raises its own SelectedItems notification, so the
      // UI's echoed selection change is ignored.
      if (suppressSelectedItemsChangedNotification) return;
      if (items == null) return;
      // Take(2) is enough to tell whether exactly one type item is selected; multi-selection or an
      // empty selection changes nothing.
      var variableItemList = items.OfType<VariableTypeItemViewModel>().Take(2).ToList();
      if (variableItemList.Count != 1) return;

      var variableItem = variableItemList.First();
      // Only items of kind Variable become the selection; choosing any other kind of row leaves
      // the previous selection in place.
      if(variableItem.Type == UdtTypes.Variable)
        SelectedTypeItemViewModel = variableItem;
    }

    #endregion

    #endregion

    /// <summary>
    /// Picks the item that follows the given one. When the given item is last (index + 1 equals
    /// Count), the index becomes IndexOf(first) - 1 = -1 and null is returned. An item not in the
    /// list gives IndexOf -1 + 1 = 0, so the first item is chosen. With three items and the second
    /// given, index 2 picks the third.
    /// </summary>
    private VariableTypeItemViewModel GetSelectedItem(VariableTypeItemViewModel lastSelectedVariable)
    {
      int index = this.VariableTypes.IndexOf(lastSelectedVariable) + 1;

      if (index == this.VariableTypes.Count)
      {
        VariableTypeItemViewModel variable = this.VariableTypes.FirstOrDefault();
        index = this.VariableTypes.IndexOf(variable) - 1;
      }

      VariableTypeItemViewModel selectVariable = null;

      if (index >= 0)
      {
        selectVariable = this.VariableTypes[index];
      }

      return selectVariable;
    }

    private void OnSelectedVariableTypeChanged(VariableTypeItemViewModel selectedTypeItemViewModel)
    {
      if (selectedTypeItemViewModel != null)
      {
        _mEventAggregator.GetEvent<UnselectObjectEvent>()?.Publish(null);
        SetSelectedObjectViewModel(this.SelectedTypeItemViewModel);
      }
    }
    #region OnVariableTypesAdded

    /// <summary>
    /// Selects the newly added member only when this tab is selected, the event reports a Variable
    /// with a parent, and the parent's view model has a child of the same name. If either lookup
    /// fails, null is selected and stored in SelectedItems.
    /// </summary>
    private void OnVariableTypesAdded(VariableTypeAddedEvent e)
    {
      if (IsSelected)
      {
        VariableTypeItemViewModel selectedSegmentViewModel = null;
        var selectedItems = new List<VariableTypeItemViewModel>();

        if (e.EventArgs.FirstOrDefault()?.Parent != null && e.AddedVariableType == AddedUdtType.Variable)
        {
          var item = e.EventArgs.FirstOrDefault();
          selectedSegmentViewModel =
            this.VariableTypes
              .FirstOrDefault(x => Equals(x.Model, item?.Parent))?
              .Children.FirstOrDefault(x => x.Model.Name == item?.Name);

          this.SelectedTypeItemViewModel = selectedSegmentViewModel;

          selectedItems.Add(selectedSegmentViewModel);
          this.SelectedItems = selectedItems.ToList<object>();

          //Since the UI will actually change the SelectedItems for its own purposes when an item is selected,
          //we're making 2 changes to the property within a single call to OnSelectedVariableTypeChanged, which is apparently causing
          //problems downstream. Since the UI setting it will kind of "work" anyhow, I'm adding a flag and just suppressing that one
          //notification.

          suppressSelectedItemsChangedNotification = true;
          this.OnPropertyChanged(() => this.SelectedItems);
          suppressSelectedItemsChangedNotification = false;
        }
      }
    }

    #endregion

    #region OnVariableTypesRemoved

    private void OnVariableTypesRemoved(IEnumerable<IVariableType> eventArgs)
    {
      VariableTypeItemViewModel selectVariableItem = null;
      // The item for the first removed model is looked up before the reload, because
      // LoadVariableTypes disposes and rebuilds all item view models.
      VariableTypeItemViewModel lastSelectedVariable = this.VariableTypes.Where(x => x.Model == eventArgs.FirstOrDefault()).FirstOrDefault();

      LoadVariableTypes();

      // Contains compares against the freshly rebuilt collection. When it matches, the following
      // item is selected; otherwise the selection current after the reload is reassigned, which
      // raises the change notifications again.
      if (this.VariableTypes.Contains(lastSelectedVariable))
        selectVariableItem = this.GetSelectedItem(lastSelectedVariable);
      else
        selectVariableItem = this.SelectedTypeItemViewModel;

      this.SelectedTypeItemViewModel = selectVariableItem;
    }

    #endregion

    #region SetSelectedObjectViewModel

    /// <summary>
    /// Does nothing unless this tab is selected, so a hidden tab never overwrites the shared
    /// inspector.
    /// </summary>
    private void SetSelectedObjectViewModel(VariableTypeItemViewModel selectedTypeItemViewModel)
    {
      if (selectedTypeItemViewModel != null)
      {
        if (this.IsSelected)
        {
          this.TryFocusMe();
          IVariableType selectedItemModel = selectedTypeItemViewModel.Model;
          // Presentation properties and category info are set before the object models, so they
          // already describe the new model when the models change.
          selectedObjectViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(selectedItemModel);
          selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(selectedItemModel);

          // The models are cleared first and then replaced with a one-element collection holding
          // only this type's model.
          selectedObjectViewModel.SelectedObjectModels = null;
          selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>(){selectedItemModel};
        }
      }
    }

    #endregion

    #region IVariablesTabViewModel Implemenatation

    #region CanCopy

    public bool CanCopy => false;

    #endregion

    #region CanCut

    public bool CanCut => false;

    #endregion

    #region CanPaste

    public bool CanPaste => false;

    #endregion

    #region IsSelected

    public bool IsSelected
    {
      get => this._isSelected;
      set
      {
        if (!this._isSelected.Equals(value))
        {
          this._isSelected = value;
          OnPropertyChanged(() => IsSelected);
        }
      }
    }

    #endregion

    #region Name

    public string Name { get; set; }

    #endregion

    #region VariableTypes

    /// <summary>
    /// Assigning a new collection first disposes and clears the old items through CleanUp.
    /// </summary>
    public ObservableCollection<VariableTypeItemViewModel> VariableTypes
    {
      get { return _variableTypes; }

      set
      {
        this.CleanUp();

        this._variableTypes = value;
      }
    }

    #endregion

    public List<object> SelectedItems { get; set; }

    #endregion


    #region ICopyPaste Implementation

    public void Copy()
    {
    }

    public void Cut()
    {
    }

    public void Paste()
    {
    }

    #endregion

    #region IDelete Implementation

    public bool CanDelete => false;

    public void Delete()
    {
    }

    #endregion

    public void Deactivate()
    {
    }

    #region IUndoable

    /// <summary>
    /// The stack is fetched from the factory on every read, for the Variable module with the
    /// Tolerance stack type.
    /// </summary>
    public IUndoRedoStack UndoRedoStack => undoRedoFactory.GetUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.Tolerance);

    private ISelectedObjectViewModel selectedObjectViewModel;
    private bool _isSelected;
    #endregion

    #region IDisposable Support

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion


    public void LoadData(IVariableUniverseItem variableUniverseItem)
    {
    }

    #region CleanUp

    /// <summary>
    /// Clearing selection here also runs OnSelectedVariableTypeChanged with null, which does
    /// nothing. SelectedItems entries may also be in _variableTypes, so an item can be disposed
    /// twice.
    /// </summary>
    public void CleanUp()
    {
      if (SelectedItems != null)
      {
        foreach (var selectedItem in SelectedItems)
        {
          if (selectedItem is VariableTypeItemViewModel typeItemViewModelable)
            typeItemViewModelable.Dispose();
        }

        SelectedItems.Clear();
      }

      SelectedTypeItemViewModel = null;      

      if (this._variableTypes != null && this._variableTypes.Count > 0)
      {
        foreach (var item in this._variableTypes)
        {
          item.Dispose();
        }
        this._variableTypes.Clear();
      }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Dispose of the managed resources

        foreach (var variableTypeServiceSubscription in variableTypeServiceSubscriptions)
        {
          _variableTypeService?.EventHandler?.Unsubscribe(variableTypeServiceSubscription);
          variableTypeServiceSubscription?.Dispose();
        }
        variableTypeServiceSubscriptions.Clear();

        // The aggregator, inspector and target service references are cleared only when the
        // variable-type service was still set.
        if (_variableTypeService != null)
        {
          _variableTypeService.EventHandler?.Unsubscribe(dataChangedToken);
          dataChangedToken?.Dispose();
          dataChangedToken    = null;
          _mEventAggregator         = null;
          selectedObjectViewModel = null;
          _mTargetService         = null;
        }

        _variableTypeService = null;
      }
    }

    #endregion

    #region Fields

    private readonly IVariableApplicationLimit _variableApplicationLimit;
    private bool suppressSelectedItemsChangedNotification;
    private IEventAggregator _mEventAggregator;
    private ITargetService _mTargetService;
    private VariableTypeItemViewModel _selectedTypeItemViewModel;
    private ObservableCollection<VariableTypeItemViewModel> _variableTypes;

    #endregion

    #region Private Methods

    /// <summary>
    /// Every reload starts from CleanUp, so old item view models are disposed and selection is lost
    /// before the new items are created.
    /// </summary>
    private void LoadVariableTypes()
    {
      this.CleanUp();

      var variableTypes = _variableTypeService.GetUserDefinedVariableTypes();

      // Each type is wrapped with shared services and a predicate that accepts every input.
      this.VariableTypes.AddRange(variableTypes.Select(x => new VariableTypeItemViewModel(x, _mEventAggregator, _variableTypeService, undoRedoFactory, _variableApplicationLimit, _ => true)).ToObservableCollection());

      foreach (var variableType in this.VariableTypes)
      {
        // The details button is shown only for types that have at least one child.
        if (variableType.Children != null && variableType.Children.Count > 0)
        {
          variableType.IsDetailsButtonVisible = true;
        }
      }

      this.OnPropertyChanged(() => this.VariableTypes);
    }

    private void SetVariableTypes()
    {
      this.LoadVariableTypes();
    }

    #endregion

    #region IFocusableView

    /// <summary>
    /// On focus, the current selection is pushed back into the property inspector; with nothing
    /// selected, the inspector is emptied.
    /// </summary>
    public void Focus()
    {
      if (this._selectedTypeItemViewModel != null)
        OnSelectedVariableTypeChanged(this._selectedTypeItemViewModel);
      else
      {
        selectedObjectViewModel.PresentationProperties = null;
        selectedObjectViewModel.CategoryInfo = null;
        selectedObjectViewModel.SelectedObjectModels = null;
      }
    }

    #endregion

    private IVariableTypeService _variableTypeService;
    private IEventSubscriptionToken dataChangedToken;
    private readonly IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

    private List<IEventSubscriptionToken> variableTypeServiceSubscriptions;
    private readonly IUndoRedoFactory undoRedoFactory;

    public void SetObjectModels()
    {
      if(IsSelected==false)
      {
        selectedObjectViewModel.SelectedObjectModels = null;
        return;
      }

      // Falls back to the first entry of SelectedItems when no type is selected. The explicit cast
      // needs that entry to be null or a VariableTypeItemViewModel, and an empty list gives null,
      // which SetSelectedObjectViewModel ignores.
      var vm = SelectedTypeItemViewModel ?? (VariableTypeItemViewModel)SelectedItems.FirstOrDefault();
      SetSelectedObjectViewModel(vm);

    }
  }
}
