/*
 * Builds variable-type lists and gathers undoable commands for a change of a variable's source.
 * GetSourceChangesStack applies each change as it records it, so the returned list describes edits
 * already made and not pending ones. Each command is built by the caller's factory from the
 * target, a property name, the old value and the new value. Addresses are handled first, then
 * initial values for the variable and then for each visible child.
 */
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Infrastructure.Helpers
{
  public static class VariableHelper
  {

    /// <summary>
    /// Each key of the service's map becomes an item's display name and each value its type; every
    /// call returns a new collection.
    /// </summary>
    public static ObservableCollection<IVariableTypeItem> GetAllVariableTypes(IVariableTypeService variableTypeService)
    {
      var outputCollection = new ObservableCollection<IVariableTypeItem>();
      foreach (KeyValuePair<string, VariableTypes> systemType in variableTypeService.GetAllVariableTypes(false))
      {
        outputCollection.Add(new VariableTypeItem(systemType.Value, systemType.Key));
      }

      return outputCollection;
    }

    /// <summary>
    /// Clear the variable device address, or, if it has none, the children's device addresses.
    /// Update the variable and the children's initial value to type's default value.
    /// </summary>
    public static List<UndoableCommand> GetSourceChangesStack(IVariable variable, Func<IVariable, string, string, string, UndoableCommand> createUndoableCommand, IVariableService _variableService)
    {
      List<UndoableCommand> commands = new List<UndoableCommand>();

      // Children are cleared only when the variable itself has no address, so a variable with
      // address "X" yields one address command and its children keep theirs.
      if (variable.Address != string.Empty)
      {
        // The command is built before the update so it captures the old address; reversing the two
        // lines would record an empty old value.
        commands.Add(createUndoableCommand(variable, "DeviceAddress", variable.Address, string.Empty));
        _variableService.UpdateDeviceAddressProperty(variable, string.Empty);
      }
      else
      {
        foreach (var child in _variableService.GetAllVisibleChildren(variable))
        {
          if (child.Address != string.Empty)
          {
            commands.Add(createUndoableCommand(child, "DeviceAddress", child.Address, string.Empty));
            child.Address = string.Empty;
          }
        }
      }

      // Initial values are reset whichever address branch ran.
      updateValue(createUndoableCommand, variable, commands);

      foreach (var child in _variableService.GetAllVisibleChildren(variable))
      {
        updateValue(createUndoableCommand, child, commands);
      }

      return commands;
    }

    /// <summary>
    /// A command is added only when the default differs from the current initial value, and it is
    /// built before the assignment so the old value is kept.
    /// </summary>
    private static void updateValue(Func<IVariable, string, string, string, UndoableCommand> createUndoableCommand, IVariable child, List<UndoableCommand> commands)
    {
      var type = child.GetDefaultValue();
      if (type != child.InitialValue)
      {
        commands.Add(createUndoableCommand(child, "InitialValue", child.InitialValue, type));
        child.InitialValue = type;
      }
    }
  }
}
