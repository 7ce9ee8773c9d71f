/*
 * Binds a property holding a user group id to the user groups listed by the target's
 * user-management service. GroupId reads the stored integer. Its setter converts old and new
 * values, records an undo step when an undo group exists, then raises a modification notice named
 * after the parent or the property itself. Any change on the underlying property re-raises
 * GroupId.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Services.ScreenDesign.Property;

namespace Bellero.PropertyInspector.ViewModels
{
  public class UserGroupPropertyViewModel : AbstractPropertyViewModel
  {

    public UserGroupPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
      : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
    {
    }

    public string DisplayName
    {
      get
      {
        // A fixed label, independent of the property.
        return "UserGroup";
      }
    }

    public int GroupId
    {
      get
      {
        // Returns -1 when the value has no container; the cast throws if the container's data is
        // not a boxed int.
        var valueContainer = Property.Value as IValueContainer;
        if (valueContainer != null)
        {
          return (int)valueContainer.Data;
        }
        return -1;
      }
      set
      {
        if (!Equals(GroupId, value))
        {
          // Both values are converted before Property is checked, so the undo step receives the
          // value from before the change.
          var oldPropertyValue = PropertyHelper.GetPropertyValue(GroupId, Type, null);
          var newPropertyValue = PropertyHelper.GetPropertyValue(value, Type, null);

          if (Property == null) return;

          if (UndoGroup != null)
          {
            // With the focus manager's undo handler the value is assigned here after recording; in
            // the pushed-command branch no direct assignment happens in this method.
            if (FocusManager?.UpdateUndoStack != null)
            {
              FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldPropertyValue, newPropertyValue);
              Property.Value = newPropertyValue;
            }
            else
            {
              CommonUpdatePropertyCommand command = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(),
               UndoRedoHelper.GetValueData(oldPropertyValue), UndoRedoHelper.GetValueData(newPropertyValue),FocusManager);
              UndoGroup.Push(command);
            }
          }
          else
          {
            // Without an undo group the value is written directly and nothing is recorded.
            Property.Value = newPropertyValue;
          }

          // A nested property raises "P_" plus its parent's name and sets IsChecked; a top-level
          // one raises its own name and clears IsChecked.
          if (Property.Parent != null)
          {
            var parentName = "P_" + Property.Parent.Name;
            OnPropertyModified(new PropertyChangedEventArgs(parentName));
            IsChecked = true;
          }
          else
          {
            IsChecked = false;
            OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
          }
        }
      }
    }

    public IEnumerable<IUserGroup> UserGroups
    {
      get
      {
        // Read straight from TargetService on every access, so the list reflects the service's
        // current groups.
        return TargetService.UserManagementService.UserGroup;
      }
    }

    protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(sender, e);

      OnPropertyChanged(() => GroupId);
    }
  }
}
