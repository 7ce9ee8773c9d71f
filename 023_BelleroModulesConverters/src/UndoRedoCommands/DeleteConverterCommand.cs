using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Converters.ViewModels;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>
  /// Deletes (or cuts) the converters of the backup data: the redo backs them up and deletes them, the undo adds them back
  /// from the backup with their ids.
  /// </summary>
  internal class DeleteConverterCommand : DeletePropertyObjectUndoCommandByBackup<Converter>
  {
    private readonly string _displayName;

    public DeleteConverterCommand(IConverterService converterService, ConverterBackupData backupData, string displayName, UndoableAction undoableAction)
      : base(converterService, backupData, undoableAction)
    {
      _displayName = displayName;
    }

    protected override string ModuleDescriptionSingular => ConverterHelper.ModuleDescriptionSingular;

    protected override string ModuleDescriptionPlural => ConverterHelper.ModuleDescriptionPlural;

    protected override string ObjectName => _displayName;

    protected override ObjectType ObjectType => ObjectType.Converter;

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => ConverterHelper.GetNavigationArgs();
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.DeleteConverterCommand.cs
