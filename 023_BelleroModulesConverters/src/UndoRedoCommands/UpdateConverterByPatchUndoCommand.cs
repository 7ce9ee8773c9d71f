/*
 * Undo command for property grid edits of converters. It hands the patches and a description built
 * from ConverterPatchInfo to UpdateByPatchUndoCommand. It also supplies the patch factory, the
 * converter object type and the user-defined converter editor as the view to navigate to.
 */
using System.Collections.Generic;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>A property edit of converters: the redo sets the new values, the undo the old ones.</summary>
  internal class UpdateConverterByPatchUndoCommand : UpdateByPatchUndoCommand<Converter>
  {
    /// <summary>
    /// A null converterPatchInfo gives a description with a null name and a null property, and the
    /// constructor does not throw.
    /// </summary>
    public UpdateConverterByPatchUndoCommand(IServiceBase serviceBase, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, ConverterPatchInfo converterPatchInfo)
      : base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(converterPatchInfo?.ConverterName, converterPatchInfo?.ConverterPropertyName), UndoableAction.EditPropertyGrid)
    {
      PatchFactory = patchFactory;
      ConverterPatchInfo = converterPatchInfo;
    }

    protected ConverterPatchInfo ConverterPatchInfo { get; }

    protected override IPatchFactory PatchFactory { get; }

    protected override ObjectType ObjectType => ObjectType.Converter;

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => new NavigateToViewEventArgs(ViewKeys.UserDefinedConverterEditor);
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.UpdateConverterByPatchUndoCommand.cs
