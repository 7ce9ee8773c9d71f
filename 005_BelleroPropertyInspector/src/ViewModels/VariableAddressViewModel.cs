/*
 * Edits a variable's address property and relays a device-address panel through the event
 * aggregator. The constructor subscribes to VariableAddressEvent, whose payload, a collection of
 * child view models, becomes SelectedVariableDeviceAddressProperties. Reading that collection sets
 * IsDeviceAddress to true whenever it has items. PopupCommand publishes the variable on
 * UpdateVariableDeviceAddressPropertiesEvent, and OkCommand publishes true on
 * UpdateVariableAddressEvent. The Data setter writes the new address with an undo entry and clears
 * the property's default flag.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;

namespace Bellero.PropertyInspector.ViewModels
{
  public class VariableAddressViewModel : AbstractPropertyViewModel
  {
    #region Private Fields

    /// <summary>
    /// Resolved from the Unity container in the constructor and used for every subscribe and
    /// publish here.
    /// </summary>
    private readonly IEventAggregator _aggregator;
    private bool _isDeviceAddress;
    private ObservableCollection<AbstractPropertyViewModel> _selectedVariableDeviceAddressProperties;

    /// <summary>
    /// Null when the edited object is not an IVariable; it is then published as null by
    /// PopupCommand.
    /// </summary>
    private IVariable Variable;

    #endregion Private Fields

    #region Public Constructors

    public VariableAddressViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject variable,
      IScreenFocusManager focusManager,
      IFactoryAggregator factoryAggregator, ITargetService targetService,
      IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
      : base(property, undoGroup, variable, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
    {
      _aggregator = unityContainer.Resolve<IEventAggregator>();
      Variable = variable as IVariable;
      // Each event payload replaces the device-address child collection through its setter, which
      // raises a change notice.
      _aggregator.GetEvent<VariableAddressEvent>().Subscribe(x =>
      {
        GetSelectedVariableItemViewModel(x);
      });
      OkCommand = new DelegateCommand(OkCommandExecuted);
      PopupCommand = new DelegateCommand(PopupCommandExecuted);
      PopupCommand = new DelegateCommand(() => { PopupCommandExecuted(); });

    }
    private void PopupCommandExecuted()
    {
      _aggregator.GetEvent<UpdateVariableDeviceAddressPropertiesEvent>().Publish(Variable);
    }
    #endregion Public Constructors

    #region Public Properties

    public override object Data
    {
      get
      {
        var valueContainer = Property.Value as IValueContainer;
        if (valueContainer != null)
        {
          return valueContainer.Data;
        }
        return null;
      }

      set
      {
        // Only a real change does any work.
        if (!Equals(Data, value))
        {
          var oldPropertyValue = PropertyHelper.GetPropertyValue(Data, Type, null);
          var newPropertyValue = PropertyHelper.GetPropertyValue(value, Type, null);

          // Undo is recorded only when both values convert to non-null; the new value is still
          // assigned even when that record is skipped.
          if (oldPropertyValue != null && newPropertyValue != null)
          {
            if (FocusManager?.UpdateUndoStack != null)
            {
              FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldPropertyValue, newPropertyValue);
            }
            else
            {
              CommonUpdatePropertyCommand command = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(),
                UndoRedoHelper.GetValueData(oldPropertyValue), UndoRedoHelper.GetValueData(newPropertyValue),FocusManager);
              // Without a focus-manager undo handler or an undo group, no entry is recorded.
              UndoGroup?.Push(command);
            }
          }

          if (Property == null) return;

          Property.Value = newPropertyValue;
          // Marks the property as explicitly set rather than left at its default.
          Property.IsDefault = false;
        }
      }
    }

    public bool IsDeviceAddress
    {
      get { return _isDeviceAddress; }
      set { this.SetProperty(ref _isDeviceAddress, value, nameof(IsDeviceAddress)); }
    }

    public DelegateCommand OkCommand { get; private set; }

    public DelegateCommand PopupCommand { get; private set; }

    public ObservableCollection<AbstractPropertyViewModel> SelectedVariableDeviceAddressProperties
    {
      get
      {
        // Each read recomputes IsDeviceAddress; a null or empty collection gives false, so
        // bindings that read this property drive that flag.
        if (_selectedVariableDeviceAddressProperties?.Count > 0)
        {
          IsDeviceAddress = true;
        }
        else
        {
          IsDeviceAddress = false;
        }
        return _selectedVariableDeviceAddressProperties;
      }
      set
      {
        this.SetProperty(ref _selectedVariableDeviceAddressProperties, value, nameof(SelectedVariableDeviceAddressProperties));
      }
    }

    #endregion Public Properties

    public void GetSelectedVariableItemViewModel(ObservableCollection<AbstractPropertyViewModel> args)
    {

      SelectedVariableDeviceAddressProperties = args;
    }

    #region Protected Methods

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);


      // Each child view model is disposed before the collection is emptied and released.
      if (_selectedVariableDeviceAddressProperties != null)
      {
        foreach (var child in _selectedVariableDeviceAddressProperties)
        {
          child.Dispose();
        }

        _selectedVariableDeviceAddressProperties.Clear();
        _selectedVariableDeviceAddressProperties = null;
      }
    }

    protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(sender, e);

      // Any change on the underlying property re-raises Data so the bound address refreshes.
      OnPropertyChanged(() => Data);
    }

    #endregion Protected Methods

    #region Private Methods

    private void OkCommandExecuted()
    {
      _aggregator.GetEvent<UpdateVariableAddressEvent>().Publish(true);
    }

    #endregion Private Methods
  }
}
