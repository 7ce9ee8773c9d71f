/*
 * Presents a data-location choice as a combo box for one property of a screen object. The
 * constructor reads the object's "ActiveMode" default. It then fills the choice list with an
 * Internal entry, adding SD card and USB storage entries only when the target device reports at
 * least one card slot or USB port, and selects the entry that matches the current value. Picking
 * an entry runs ComboBoxSelectionChangedCommand, which writes through the Data setter; that setter
 * updates the object, records an undo step and raises modification notices. Any change raised on
 * the underlying property re-syncs the selection and re-notifies the bound members.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Helpers;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.PropertyInspector.ViewModels
{
  public sealed class TargetToDataLocationViewModel : AbstractPropertyViewModel
  {
    public const string ColumnName = "ColumnName";
    public const string Columns = "Columns";
    public const string ColumnsActive = "ColumnsActive";
    public const string Source = "Source";
    private const string INTERNAL = "Internal";

    /// <summary>
    /// Holds the integer that UpdateSelectedItem parses from Data, which matches the numeric
    /// DataLocation value given to each entry in Items.
    /// </summary>
    private int comboBoxSelectedItem;
    private ObservableCollection<EnumValueItem> items;
    private IProperty property;
    private IPropertyObject graphicObject;
    private bool isActiveMode;
    public TargetToDataLocationViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
      IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
      IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer,string localStorage)
      : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
    {
      this.property = property;
      graphicObject = graphicObj;
      ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
      // If the object, its defaults or an "ActiveMode" entry is missing, or its value is not a
      // BoolValue, active mode starts as false.
      var activeModeProperty = graphicObject?.Properties?.Defaults?.FirstOrDefault(s => s.Name == "ActiveMode");
      isActiveMode = ((activeModeProperty != null ? activeModeProperty.Value : null) is BoolValue ? ((BoolValue)activeModeProperty.Value).Value : false);
      // Runs after the base constructor because it reads TargetService and the current Data.
      SetInitialPropertyValue(localStorage);
    }

    public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

    public int ComboBoxSelectedItem
    {
      get { return this.comboBoxSelectedItem; }
      set { this.SetProperty<int>(ref this.comboBoxSelectedItem, value, "ComboBoxSelectedItem"); }
    }

    /// <summary>
    ///     Property data model object name
    /// </summary>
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
        // Null and unchanged values are ignored, so clearing the combo box selection leaves the
        // property as it is.
        if (!Equals(Data, value) && value != null)
        {
          // The old value is built before anything is written so the undo step can restore it.
          var oldPropertyValue = PropertyHelper.GetPropertyValue(Data, Type, null);
          var newPropertyValue = PropertyHelper.GetPropertyValue(value, Type, null);
          IsValueChangedFromPropertyInspector = true;
          this.UpdatePropertyAndValue(newPropertyValue);
          this.GraphicObject.SetPropertyValue(this.Property, newPropertyValue);
          // An undo step is recorded only when an undo group exists; the focus manager's own undo
          // handler is preferred, and a CommonUpdatePropertyCommand holding the raw old and new
          // data is pushed otherwise.
          if (this.UndoGroup != null)
          {
            if (FocusManager?.UpdateUndoStack != null)
            {
              FocusManager.UpdateUndoStack(this.GraphicObject, Property?.GetFullName(), oldPropertyValue, newPropertyValue);
            }
            else
            {
              CommonUpdatePropertyCommand command = new CommonUpdatePropertyCommand(this.GraphicObject, Property, Property?.GetFullName(),
                UndoRedoHelper.GetValueData(oldPropertyValue), UndoRedoHelper.GetValueData(newPropertyValue),FocusManager);
              UndoGroup.Push(command);
            }
          }
          // The graphic object has already been updated at this point; only the property
          // assignment and the notices need Property.
          if (Property == null) return;
          this.Property.Value = newPropertyValue;
          // A nested property raises "P_" plus its parent's name (parent "Settings" gives
          // "P_Settings") and sets IsChecked; a top-level one raises its own name and clears
          // IsChecked.
          if (this.Property.Parent != null)
          {
            var parentName = "P_" + this.Property.Parent.Name;
            OnPropertyModified(new PropertyChangedEventArgs(parentName));
            IsChecked = true;
          }
          else
          {
            IsChecked = false;
            OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
          }
        }
      }
    }
    public bool IsActiveMode
    {
      get { return this.isActiveMode; }
      set { this.SetProperty<bool>(ref this.isActiveMode, value, "IsActiveMode"); }
    }

    public ObservableCollection<EnumValueItem> Items
    {
      get
      {
        return items;
      }
      set
      {
        SetProperty(ref items, value);
      }
    }

    public override System.Collections.IEnumerable GetErrors(string propertyName)
    {
      // Only the two bound members report errors; the lookup key joins the ancestor names with
      // dots, skipping any property whose parent is a StructList.
      if (propertyName == "ComboBoxSelectedItem" || propertyName == "Data")
      {
        var name = PropertyExtensions.AncestorsAndSelf(Property)
          .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
          .Select(x => x.Name)
          .Aggregate((s, ss) => ss + "." + s)
          .TrimStart(".".ToCharArray());
        // Yields null when the target object does not implement INotifyDataErrorInfo.
        return (TargetObject as INotifyDataErrorInfo)?.GetErrors(name);
      }
      return null;
    }

    public override void UpdateItemsOnLanguageChange()
    {
      if (Items == null)
        return;
      foreach (var item in Items)
      {
        // Refreshes each entry's localized text for the new locale.
        item.UpdateEnumItemsOnLocaleChange();
      }
    }
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The command is cleared and announced so bindings drop their reference to it.
      ComboBoxSelectionChangedCommand = null;
      OnPropertyChanged(() => ComboBoxSelectionChangedCommand);
      items = null;
    }
    protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(sender, e);
      // The selection is re-parsed first so the notices that follow carry the fresh index.
      UpdateSelectedItem();
      OnPropertyChanged(() => Data);
      OnPropertyChanged(() => Items);
      OnPropertyChanged(() => ComboBoxSelectedItem);
    }
    private void ComboBoxSelectionChanged(object args)
    {
      // Anything other than an EnumValueItem yields null, which the Data setter ignores.
      Data = (args as EnumValueItem)?.Value;
    }
    private void SetInitialPropertyValue(string localStorage)
    {
      Items = new ObservableCollection<EnumValueItem>();
      // localStorage is passed in the same position as the resource keys used for the other two
      // entries.
      Items.Add(new EnumValueItem((int)DataLocation.Internal, DataLocation.Internal.ToString(), localStorage));
      // A null anywhere in the chain makes the comparison false, so the entry is left out.
      if (TargetService?.Target?.TargetDeviceInfo?.SDCard > 0)
      {
        Items.Add(new EnumValueItem((int)DataLocation.SDCard, DataLocation.SDCard.ToString(), "PI_SAVEIN_SDCARD"));
      }
      if (TargetService?.Target?.TargetDeviceInfo?.UsbPortCount > 0)
      {
        Items.Add(new EnumValueItem((int)DataLocation.USBStorage, DataLocation.USBStorage.ToString(), "PI_SAVEIN_USB"));
      }
      UpdateSelectedItem();
    }

    private void UpdateSelectedItem()
    {
      int selectedItem;
      // When Data is null or not an integer string, the previous selection is kept.
      if (int.TryParse(Data?.ToString(), out selectedItem))
      {
        ComboBoxSelectedItem = selectedItem;
      }
    }
  }
}
