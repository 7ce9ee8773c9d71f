using System;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>What an edit of a converter that is undone from a backup names: the converter and its property.</summary>
  public class ConverterBackupCommandInfo
  {
    public string ConverterName { get; set; }

    public string ConverterPropertyName { get; set; }

    public Guid ConverterGuid { get; set; }
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.ConverterBackupCommandInfo.cs
