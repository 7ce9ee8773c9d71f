using System.Collections.Generic;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>
  /// Adds items to a list property of a converter: the patch gives the list the new item count,
  /// the undo gives it back the old one. <see cref="ConverterPatchInfo.IndexToModify"/> is the
  /// last item before the added ones.
  /// </summary>
  internal class UpdateConverterByPatchUpdateCommand : UpdateConverterByPatchUndoCommand
  {
    public UpdateConverterByPatchUpdateCommand(IServiceBase serviceBase, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, ConverterPatchInfo converterPatchInfo)
      : base(serviceBase, patchesInfo, patchFactory, converterPatchInfo)
    {
    }
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.UpdateConverterByPatchUpdateCommand.cs
