namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>
  /// What a property edit of a converter names in the undo list: the converter, its property and,
  /// for items added to a list property, the index after which they were added (-1 otherwise).
  /// </summary>
  public class ConverterPatchInfo
  {
    public string ConverterName { get; set; }

    public string ConverterPropertyName { get; set; }

    public int IndexToModify { get; set; } = -1;
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.ConverterPatchInfo.cs
