using System.Collections.Generic;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Converters.ViewModels;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>
  /// Adds converters (the add and paste of the converter editor): the first redo adds the given converters, the undo backs
  /// them up and deletes them, a later redo adds them back from the backup with their ids.
  /// </summary>
  internal class AddConverterWithBackupCommand : AddPropertyObjectUndoCommandByBackup<Converter>
  {
    public AddConverterWithBackupCommand(IConverterService converterService, IList<Converter> converters, ConverterBackupData backupData, UndoableAction undoableAction)
      : base(converterService, converters, backupData, undoableAction)
    {
    }

    protected override string ModuleDescriptionSingular => ConverterHelper.ModuleDescriptionSingular;

    protected override string ModuleDescriptionPlural => ConverterHelper.ModuleDescriptionPlural;

    protected override ObjectType ObjectType => ObjectType.Converter;

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => ConverterHelper.GetNavigationArgs();
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.AddConverterWithBackupCommand.cs
