/*
 * Undoes and redoes a converter edit by keeping a full copy of the converter instead of old and
 * new property values. Each redo first has the backup provider save the converter, then applies
 * the one stored patch through the converter service. Each undo reads the saved converters back
 * and writes them over the current ones with UpdateRangeAsync. Both directions end by selecting
 * the changed converters. The continuations resume on the captured context because of
 * ConfigureAwait(true).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.Converters.ViewModels;
using Domain.Core.Common;
using Domain.Core.ConverterManagement;
using Domain.Core.Serialization;

namespace Bellero.Modules.Converters.UndoRedoCommands
{
  /// <summary>
  /// An edit that changes the shape of a converter (its type, from and to types, the items of a
  /// list): the redo backs the converter up and applies the patch, the undo writes the backup back.
  /// </summary>
  internal class UpdateConverterByBackupCommand : PropertyObjectUndoCommandByBackup<Converter>
  {
    private readonly IPatch<Converter> _patch;
    private readonly ConverterBackupCommandInfo _info;

    public UpdateConverterByBackupCommand(IConverterService converterService, ConverterBackupData backupData, IPatch<Converter> patch, IPropertyObjectSerializer serializer, ConverterBackupCommandInfo info)
      : base(converterService, backupData, UndoableAction.Edit)
    {
      _patch = patch;
      _info = info;
    }

    /// <summary>
    /// Fills the localized undo/redo message format with the converter's name and property name.
    /// When _info is null, both arguments are null, and string.Format renders them as empty text.
    /// </summary>
    public override string CommandDescription =>
      string.Format(CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"), _info?.ConverterName, _info?.ConverterPropertyName);

    protected override ObjectType ObjectType => ObjectType.Converter;

    protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
    {
      // The backup must be taken before the patch is applied. The undo reads this backup, so it
      // restores the converter as it was before this redo, and each redo refreshes the copy.
      await BackupProvider.CreateBackup(cancellationToken).ConfigureAwait(true);
      var changes = await ServiceBase.ApplyPatchesAsync(new List<IPatch<Converter>> { _patch }, cancellationToken).ConfigureAwait(true);
      await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
      return true;
    }

    protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
    {
      // Reads back the converters that the last redo serialized into the backup. The whole
      // sequence is collected into a list before the service updates them.
      var oldValues = await DeserializePropertyObjectsAsync<Converter>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
      var changes = await ServiceBase.UpdateRangeAsync(oldValues, null, cancellationToken).ConfigureAwait(true);
      await PerformObjectSelectionAsync(ChangeType.Update, changes, cancellationToken).ConfigureAwait(true);
      return true;
    }

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => new NavigateToViewEventArgs(ViewKeys.UserDefinedConverterEditor);
  }
} // namespace Bellero.Modules.Converters.UndoRedoCommands.UpdateConverterByBackupCommand.cs
