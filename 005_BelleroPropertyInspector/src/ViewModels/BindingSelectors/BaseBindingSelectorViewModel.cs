using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
  using System.ComponentModel;
  using Bellero.Utilities;
  using Microsoft.Practices.Unity;

  /// <summary>
  /// Base for binding-picker dialogs. Subclasses supply the initialization, the selection of the
  /// current property and the creation of the binding source.
  /// </summary>
  [CoverageExcludeAttribute]
  public abstract class BaseBindingSelectorViewModel : BindableBase, IBindingSelectorViewModel
  {
    #region fields

    private readonly IUnityContainer _unityContainer;
    private IFilterDataProvider<string> _dataSource;
    private bool _isCrossReferenceViewSelected;
    #endregion

    #region constructors

    public BaseBindingSelectorViewModel(ITargetService service, IFactoryAggregator factoryAggregator, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
    {
      _unityContainer = unityContainer;
      Factories = factoryAggregator;
      PropertyMarkerContainer = propertyMarkerContainer;

      TargetService = service;
    }

    #endregion

    #region properties

    public IFilterDataProvider<string> DataSource
    {
      get
      {
        // Created on first access, then cached for the life of the instance. Changing
        // IntellisenseType after that has no effect.
        return _dataSource ?? (_dataSource = CreateDataSource());
      }
    }

    protected virtual IntellisenseFilterType IntellisenseType { get; }

    #endregion

    #region delegates

    /// <summary>
    /// Occurs when [execute ok command].
    /// </summary>
    public event EventHandler ExecuteOkCommand;

    /// <summary>
    /// Occurs when a property of a selector has been changed
    /// </summary>
    public event EventHandler<SelectorPropertyChangedEventArgs> SelectorPropertyChanged;

    #endregion

    #region properties

    public IBindablePropertyObject BindablePropertyObject { get; set; }

    public string CrossReferenceSearchText { get; set; }
    public string DialogTitle { get; set; }

    public bool IsCrossReferenceViewSelected
    {
      get
      {
        return _isCrossReferenceViewSelected;
      }

      set
      {
        _isCrossReferenceViewSelected = value;
        this.OnPropertyChanged(() => IsCrossReferenceViewSelected);
      }
    }

    public Dictionary<string, Object> SelectorConfigurations { get; set; }

    /// <summary>
    /// Gets the factories.
    /// </summary>
    /// <value>The factories.</value>
    protected IFactoryAggregator Factories { get; }

    /// <summary>
    /// Gets the target service.
    /// </summary>
    /// <value>The target service.</value>
    protected ITargetService TargetService { get; private set; }

    /// <summary>
    /// Gets or sets the filter.
    /// </summary>
    /// <value>The filter.</value>
    public virtual string Filter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [initialize default selection].
    /// </summary>
    /// <value><c>true</c> if [initialize default selection]; otherwise, <c>false</c>.</value>
    public bool IsDefaultSelectionEnabled { get; set; }

    /// <summary>
    /// Gets the property marker container.
    /// </summary>
    /// <value>The property marker container.</value>
    public IPropertyMarkerContainer PropertyMarkerContainer { get; private set; }

    /// <summary>
    /// Gets or sets the type of the selected bind.
    /// </summary>
    /// <value>The type of the selected bind.</value>
    public string SelectedBindType { get; set; }
    #endregion

    #region methods

    /// <summary>
    /// Adds the newly added items in editor.
    /// </summary>
    public virtual void AddNewlyAddedItemsInEditor()
    {
    }

    /// <summary>
    /// Determines whether this instance [can show property] the specified property.
    /// </summary>
    /// <param name="property">The property.</param>
    /// <returns><c>true</c> if this instance [can show property] the specified property; otherwise, <c>false</c>.</returns>
    public bool CanShowProperty(IProperty property)
    {
      // Only properties whose Bindable value is 2 or higher, as an int, are shown.
      return 2 <= (int)property.Bindable;
    }

    /// <summary>
    /// Cleanups this instance.
    /// </summary>
    public virtual void CleanUp()
    {
      CrossReferenceSearchText = string.Empty;
      Filter = string.Empty;
    }

    /// <summary>
    /// Opening a dialog turns default selection on. InitializeInternal must run before
    /// SelectRespectiveProperty, since subclasses select from the data it prepares.
    /// </summary>
    public void Initialize(IBindableProperty bindable, Dictionary<string, Object> config)
    {
      BindablePropertyObject = bindable as IBindablePropertyObject;
      SelectorConfigurations = config;

      // Note: Setting this to true will once again update the property once Dialog is opened!
      IsDefaultSelectionEnabled = true;
      InitializeInternal();
      SelectRespectiveProperty();
    }

    /// <summary>
    /// Invokes the ok command when double-clicked on data grid
    /// </summary>
    public void InvokeOkCommand()
    {
      // Listeners run before the filter is cleared, so they still see the filter text that was
      // used for the selection.
      ExecuteOkCommand?.Invoke(this, EventArgs.Empty);
      Filter = string.Empty;
    }

    /// <summary>
    /// Same sequence as Initialize, but default selection is off and the cross-reference view is
    /// switched on. This keeps the existing binding from being overwritten.
    /// </summary>
    public void LoadSelectorData(IBindableProperty data, Dictionary<string, Object> configurations)
    {
      BindablePropertyObject = data as IBindablePropertyObject;
      SelectorConfigurations = configurations;
      IsDefaultSelectionEnabled = false;
      IsCrossReferenceViewSelected = true;
      InitializeInternal();
      SelectRespectiveProperty();
    }

    public abstract IDictionary<string, object> CreateBindingSource(string propertyString, string mode, IPropertyValue fallbackValue);

    protected abstract void InitializeInternal();

    protected virtual IFilterDataProvider<string> CreateDataSource()
    {
      // Count = -1 is passed to the provider unchanged. The filter type comes from
      // IntellisenseType, which defaults to the enum's zero value unless overridden.
      return new FilterDataProvider(_unityContainer.Resolve<IFilterDataProviderFactory>().GetServiceWrapper(IntellisenseType)) { Count = -1 };
    }

    /// <summary>
    /// Raises the <see cref="E:SelectorPropertyChanged" /> event.
    /// </summary>
    /// <param name="e">The <see cref="SelectorPropertyChangedEventArgs"/> instance containing the event data.</param>
    protected virtual void OnSelectorPropertyChanged(SelectorPropertyChangedEventArgs e)
    {
      SelectorPropertyChanged?.Invoke(this, e);
    }
    protected abstract void SelectRespectiveProperty();

    #endregion

    #region classes

    /// <summary>
    /// Focus manager with no behaviour, for code that requires one but needs no focus tracking.
    /// </summary>
    private class DummyScreenManager : IScreenFocusManager
    {
      #region properties

      public Action<IPropertyObject, string, Object, Object> UpdateUndoStack { get; set; }

      public Action<string> UpdateUndoStackForDependedProperties { get; set; }
      #endregion

      #region methods

      public void ClearFocus()
      {
      }

      public void SetFocus(IPropertyObject targetObject)
      {
      }

      public void SetFocus(ObservableCollection<IPropertyObject> targetObjects)
      {
      }

      public void SetSelectionMode(ObjectSelectionMode mode)
      {
      }

      #endregion
    }
    /// <summary>
    /// Undo group with no history. Pushed update commands are applied at once through Redo unless
    /// redoOnPushed is false; undo and redo do nothing.
    /// </summary>
    private class DummyUndoGroup : IUndoRedoGroup
    {
      #region constructors

      protected virtual void OnPropertyChanged(string propertyName)
      {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion

      #region events

      public event PropertyChangedEventHandler PropertyChanged;
      #endregion

      #region properties

      public IObservableStack ActiveRedoStack { get; }

      public IUndoRedoStack ActiveUndoRedoStack { get; }

      public IObservableStack ActiveUndoStack { get; }

      public bool CanRedo => false;

      public bool CanUndo => false;

      #endregion

      #region methods

      public void Push(UndoableCommand cmd, bool merge = false, bool redoOnPushed = true)
      {
        var updateCommand = cmd as UpdatePropertyCommand;
        if (updateCommand != null && redoOnPushed)
        {
          updateCommand.Redo();
        }
      }

      public void Redo(bool reselect = false)
      {
      }

      public void SetActive(IUndoRedoStack stack)
      {
      }

      public void Undo(bool reselect = false)
      {
      }

      #endregion
    }
    /// <summary>
    ///   Comparer Class for the Equality comparison of the two IProperty objects.
    /// </summary>
    private class PropertyComparer : EqualityComparer<IProperty>
    {
      #region methods

      /// <summary>
      /// Two properties are equal when both are null or their names match exactly, with ordinal and
      /// case-sensitive comparison. A property with a null Name throws.
      /// </summary>
      public override bool Equals(IProperty property1, IProperty property2)
      {
        if (property1 == null && property2 == null)
        {
          return true;
        }

        if (property1 == null || property2 == null)
        {
          return false;
        }

        return property1.Name.Equals(property2.Name);
      }

      public override int GetHashCode(IProperty property)
      {
        if (property == null)
        {
          // Null hashes to -1, consistent with nulls being equal to each other.
          return -1;
        }

        return property.Name.GetHashCode();
      }

      #endregion
    }
    #endregion
  }
}
