/*
 * Moves a screen explorer item as an undoable command. The first redo is the user action: before
 * moving it records the item's parent folder and index. If a folder crosses between folders of
 * different navigation types, it also backs up the editable system switches of that folder's
 * master screen. After the move it adjusts folders' initial screen ids and records each change.
 * Later redos replay only the move and the recorded new ids. Undo moves the item back, restores
 * any switch backup, and reapplies the recorded old ids. Both directions publish a moved event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Shared;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using PropertyObject = Domain.Core.PropertySystem.PropertyObject;
using LanguageResource = Bellero.Core.Localization.LocalizationTextProvider;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
	using Bellero.Core.TabManagement;

	internal class ScreenItemMoveCommand : ScreenDesignExplorerMoveCommandBase
	{
		/// <summary>
		/// Set only during the first redo when IsBackUpRequired holds and switches exist; while
		/// null, undo skips the switch restore.
		/// </summary>
		private MasterScreenBackupProviderInfo _masterScreenBackupProviderInfo;
		/// <summary>
		/// True until the first redo ends; later redos replay recorded initial ids instead of
		/// working them out again.
		/// </summary>
		private bool _isUserAction = true;
		/// <summary>
		/// Filled only in the first redo, with at most one entry for the source folder and one for
		/// the target; never cleared.
		/// </summary>
		private readonly IList<FolderInitialIdInfo> _folderInitialIdsInfo = new List<FolderInitialIdInfo>(2);

		public ScreenItemMoveCommand([NotNull] MoveCommandArgs moveCommandArgs, [NotNull] IEventManager eventManager) : base(moveCommandArgs, eventManager) { }

		public override string CommandDescription => string.Format(CultureInfo.InvariantCulture, LanguageResource.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CMB_UNDOSTACK_MOVE_OBJECT"), MoveCommandArgs.Name);

		protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = new CancellationToken())
		{
			// The item goes back after ItemIdBeforeSourceId at CurrentOrder before the switches
			// and initial ids are restored.
			await MoveCommandArgs.Service
			.MoveScreenNavigationItemAsync(MoveCommandArgs.SourceId, MoveCommandArgs.ItemIdBeforeSourceId, MoveCommandArgs.CurrentOrder, cancellationToken)
			.ConfigureAwait(true);

			if (_masterScreenBackupProviderInfo != null)
			{
				// The backup is deserialized into property objects, and these replace the master
				// screen's editable switches.
				var ps = await FolderNavigationTypeChangeCommand.GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(
									new Dictionary<Guid, BackupProvider> { { _masterScreenBackupProviderInfo.MasterScreenId, _masterScreenBackupProviderInfo.BackupProvider } },
									cancellationToken)
								.ConfigureAwait(true);

				await FolderNavigationTypeChangeCommand.ReplaceEditableSwitchesAsync(
						MoveCommandArgs.Service, MoveCommandArgs.ServiceFactory, MoveCommandArgs.StoreInfo, ps, cancellationToken)
					.ConfigureAwait(true);
			}

			// isUndo true picks each folder's OldInitialId.
			await UpdateInitialIdsAsync(true, cancellationToken).ConfigureAwait(true);

			EventManager.Publish(new ScreenExplorerMovedEventArgs(MoveCommandArgs.SourceId, MoveCommandArgs.ItemIdBeforeSourceId, true));

			return true;
		}

		protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = new CancellationToken())
		{
			INavigationFolderObjectInfo sourceFolder = null;
			int currentIndex = -1;
			if (_isUserAction)
			{
				// The parent folder and index are read before the move, which changes them.
				var ssr = MoveCommandArgs.Service.GetNavigationObject(MoveCommandArgs.SourceId);
				sourceFolder = ssr.GetParentFolder();

				currentIndex = MoveCommandArgs.Service.GetNavigationObjectIndexByUniqueId(ssr.UniqueId);

				// Only folders can need a switch backup; screens skip it.
				if (ssr is ScreenFolderInfo vvr && IsBackUpRequired(vvr, MoveCommandArgs.TargetId))
				{
					var mvpi = await TakeBackForSystemEditableObjectsAsync(vvr).ConfigureAwait(true);
					_masterScreenBackupProviderInfo = mvpi;
				}
			}

			await MoveCommandArgs.Service.MoveScreenNavigationItemAsync(MoveCommandArgs.SourceId, MoveCommandArgs.TargetId, -1, cancellationToken)
				.ConfigureAwait(true);

			if (_isUserAction)
			{
				// Only the first run computes initial ids from the pre-move folder and index;
				// replays apply the stored NewInitialId values.
				await UpdateInitialIdsOnMoveAsync(MoveCommandArgs.SourceId, sourceFolder, currentIndex, cancellationToken).ConfigureAwait(true);
			}
			else
			{
				await UpdateInitialIdsAsync(false, cancellationToken).ConfigureAwait(true);
			}

			// Cleared so that a redo after undo takes no new backup and appends no duplicate
			// initial id records.
			_isUserAction = false;

			EventManager.Publish(new ScreenExplorerMovedEventArgs(MoveCommandArgs.SourceId, MoveCommandArgs.TargetId, true));

			return true;
		}

		private async Task UpdateInitialIdsAsync(bool isUndo, CancellationToken cancellationToken)
		{
			foreach (var folderInitialIdInfo in _folderInitialIdsInfo)
			{
				var ps = ScreenExplorerCommandHelper.CreateInitialIdPatches(folderInitialIdInfo.FolderId, isUndo ? folderInitialIdInfo.OldInitialId : folderInitialIdInfo.NewInitialId, MoveCommandArgs.PatchFactory);
				await MoveCommandArgs.Service.ApplyPatchesAsync(ps, ObjectType.ScreenFolder, cancellationToken: cancellationToken).ConfigureAwait(true);
			}
		}

		/// <summary>
		/// Compares the parent folders of the moved folder and of the target. Same parent: false.
		/// Source has a parent, target has none: false. Source at root: true only if the target's
		/// parent has the moved folder's navigation type. Otherwise both parents must be screen
		/// folders with different navigation types, and the moved folder must match the target's.
		/// Throws if targetId is given but not found.
		/// </summary>
		private bool IsBackUpRequired(ScreenFolderInfo screenFolderInfo, Guid? targetId)
		{
			UniqueObjectInfoBase target = null;

			if (targetId.HasValue)
			{
				target = MoveCommandArgs.Service.GetNavigationObject(targetId.Value);
				if (target == null)
				{
					throw Exceptions.InvalidOperation($"target object not found with {targetId} id for Move");
				}
			}

			var sourceFolder = screenFolderInfo.GetParentFolder();
			var targetFolder = target?.GetParentFolder();

			if (sourceFolder == targetFolder)
			{
				return false;
			}
			if (sourceFolder != null && targetFolder == null)
			{
				return false;
			}
			if (sourceFolder == null)
			{
				return targetFolder is ScreenFolderInfo rootTargetInfo && rootTargetInfo.NavigationType == screenFolderInfo.NavigationType;
			}

			return sourceFolder is ScreenFolderInfo sourceInfo && 
					targetFolder is ScreenFolderInfo targetInfo && sourceInfo.NavigationType != targetInfo.NavigationType && 
					screenFolderInfo.NavigationType == targetInfo.NavigationType;
		}
		private async Task<MasterScreenBackupProviderInfo> TakeBackForSystemEditableObjectsAsync(ScreenFolderInfo navigationFolder)
		{
			// Only Custom and Standard folders are backed up; other types and a master screen with
			// no editable system switches return null.
			if (navigationFolder.NavigationType != NavigationType.Custom && navigationFolder.NavigationType != NavigationType.Standard)
			{
				return null;
			}
			// First throws if the folder has no master screen child.
			var navigationcomponent = navigationFolder.Children.First(x => x.ObjectType == ObjectType.MasterScreen);
			var so = (MasterScreen)await MoveCommandArgs.Service.GetPropertyObjectAsync(navigationcomponent.UniqueId, navigationcomponent.ObjectType, default).ConfigureAwait(true);
			var esids = ScreenExplorerCommandHelper.GetEditableSystemSwitches(so).Select(x => x.UniqueId).ToList();
			if (esids.Count == 0)
			{
				return null;
			}

			var id = so.UniqueId;
			var backupProvider = await ScreenExplorerCommandHelper.CreateBackupAsync(StoreInfo, so.UniqueId, esids).ConfigureAwait(true);
			return new MasterScreenBackupProviderInfo(id, backupProvider);
		}
		private async Task UpdateInitialIdsOnMoveAsync(Guid sourceId, INavigationFolderObjectInfo sourceFolderInfo, int currentIndex, CancellationToken cancellationToken = default)
		{
			var sourceItem = MoveCommandArgs.Service.GetNavigationObject(sourceId);
			// Folder moves leave initial ids unchanged.
			if (sourceItem is ScreenObjectInfoBase screenObjectInfo) // Move screen object.
			{
				var targetFolderInfo = screenObjectInfo.GetParentFolder();

				// The parent is read after the move and compared by UniqueId with the pre-move
				// parent.
				if (sourceFolderInfo?.UniqueId == targetFolderInfo?.UniqueId) // No need to update initial if moving inside the same folder.
				{
					return;
				}

				// If the moved screen was the source folder's initial screen, a replacement is
				// chosen. With 3 siblings and currentIndex 0 it is siblings[0]. With 2 siblings
				// and currentIndex 2 it is the last sibling. With one sibling or none it is -1.
				if (sourceFolderInfo is ScreenFolderInfo sourceInfo && sourceInfo.InitialScreenId == screenObjectInfo.Id)
				{
					var oldInitialId = -1;
					var siblings = sourceInfo.Children.OrderBy(x => x.Order).ToArray();
					if (siblings.Length > 1)
					{
						oldInitialId = currentIndex >= siblings.Length
							? siblings.Last().Id
							: siblings[currentIndex].Id;
					}
					var folderSourceInitialIdPatches = ScreenExplorerCommandHelper.CreateInitialIdPatches(sourceInfo.UniqueId, oldInitialId, MoveCommandArgs.PatchFactory);
					// Old and new ids are recorded before applying, for undo and replay.
					_folderInitialIdsInfo.Add(new FolderInitialIdInfo(sourceInfo.UniqueId, sourceInfo.InitialScreenId, oldInitialId));
					await MoveCommandArgs.Service.ApplyPatchesAsync(folderSourceInitialIdPatches, sourceInfo.ObjectType, cancellationToken: cancellationToken).ConfigureAwait(true);
				}

				// A target folder whose InitialScreenId is -1 gets the moved screen as its initial
				// screen.
				if (targetFolderInfo is ScreenFolderInfo targetInfo && targetInfo.InitialScreenId == -1)
				{
					var folderTargetInitialIdPatches = ScreenExplorerCommandHelper.CreateInitialIdPatches(targetInfo.UniqueId, screenObjectInfo.Id, MoveCommandArgs.PatchFactory);
					_folderInitialIdsInfo.Add(new FolderInitialIdInfo(targetInfo.UniqueId, targetInfo.InitialScreenId, screenObjectInfo.Id));
					await MoveCommandArgs.Service.ApplyPatchesAsync(folderTargetInitialIdPatches, targetInfo.ObjectType, cancellationToken: cancellationToken).ConfigureAwait(true);
				}
			}
		}

		protected override NavigateToViewEventArgs GetViewToNavigateOverride()
		{
			// Null means no view is opened after this command.
			return null;
		}

		protected override ObjectType ObjectType => ObjectType.Screen;

		/// <summary>
		/// Pairs the master screen id with the backup that undo restores.
		/// </summary>
		private class MasterScreenBackupProviderInfo
		{
			public MasterScreenBackupProviderInfo(Guid masterScreenId, [NotNull] BackupProvider backupProvider)
			{
				BackupProvider = backupProvider ?? throw new ArgumentNullException(nameof(backupProvider));
				MasterScreenId = masterScreenId;
			}

			public Guid MasterScreenId { get; }

			public BackupProvider BackupProvider { get; }
		}

		/// <summary>
		/// One folder's initial screen id before and after the move; undo applies OldInitialId and
		/// replay applies NewInitialId.
		/// </summary>
		private class FolderInitialIdInfo
		{
			public FolderInitialIdInfo(Guid folderId, int oldInitialId, int newInitialId)
			{
				FolderId = folderId;
				OldInitialId = oldInitialId;
				NewInitialId = newInitialId;
			}
			public Guid FolderId { get; }

			public int NewInitialId { get; }

			public int OldInitialId { get; }
		}
	}
}
