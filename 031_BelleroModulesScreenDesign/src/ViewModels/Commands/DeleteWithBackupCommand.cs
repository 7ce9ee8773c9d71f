/*
 * Deletes graphic elements from a screen as an undoable command whose backup data is keyed by the
 * element ids. Restoring and deleting both go through UndoHelper with the same screen and parent
 * container, and restoring uses the backup folder path. The description tells Cut apart from
 * Delete, and a single named element from several.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.Localization;
    using Bellero.Core.UndoRedo;
    using BelleRo.ScreenDesigner.Core.Contracts;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Domain.Core.Common;
    using Domain.Core.ScreenDesign;
    using BRASANO.Core.GraphicObjects;

    /// <summary>
    /// Objects deletion with backups.
    /// </summary>
    internal class DeleteWithBackupCommand : DeletePropertyObjectUndoCommandByBackup<GraphicObject>
    {
        /// <summary>
        /// Set only when exactly one element is deleted; otherwise it stays null, and
        /// GetDescription then picks the plural text.
        /// </summary>
        private readonly string _objectNameIfSingleDelete;
        private readonly Guid? _parentContainerId;
        private readonly Guid _screenId;

        public DeleteWithBackupCommand(Guid screenId, Guid? parentContainerId, IList<IElement> elements, UndoableAction undoableAction)
            : base(serviceBase: null,
                   new GraphicObjectBackupData(AppContextProvider.CurrentContext.CurrentStoreInfo, screenId, elements.Select(x => x.Id).ToList(), true),
                   undoableAction)
        {
            this._screenId = screenId;
            this._parentContainerId = parentContainerId;

            // With zero or several elements, no single name is stored.
            if (elements.Count != 1)
            {
                return;
            }

            // A single element must be a GraphicVisualBase to supply its model name; any other
            // element type makes construction throw.
            if (elements.First() is not GraphicVisualBase element)
            {
                throw new InvalidOperationException("Expected Element type is GraphicVisualBase");
            }

            this._objectNameIfSingleDelete = element.Model.Name;
        }

        public override string CommandDescription => this.GetDescription();

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetGraphicObjectNavigationArgs(this._screenId);
        }

        protected override ObjectType ObjectType => ObjectType.GraphicObject;

        protected override void InternalCleanUp() {}

        protected override Task<ChangeInfoCollection> AddAsync(IList<GraphicObject> models, CancellationToken cancellationToken = default)
        {
            // Restores the deleted objects from the backup folder, passing a null path when there
            // is no backup provider.
            return UndoHelper.AddAsync(this._screenId, this._parentContainerId, models, this.BackupProvider?.BackupFolderPath, cancellationToken);
        }

        protected override Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            return UndoHelper.DeleteAsync(this._screenId, this._parentContainerId, ids, cancellationToken);
        }

        protected string GetDescription()
        {
            // An empty object name also falls back to the plural cut or delete text.
            if (String.IsNullOrEmpty(this._objectNameIfSingleDelete))
            {
                return LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.ScreenDesign.Localization",
                    UndoActionType == UndoableAction.Cut ? "CMB_UNDOSTACK_CUTOBJECTS" : "CMB_UNDOSTACK_DELETEOBJECTS");
            }

            return $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", (UndoActionType == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL"))} {this._objectNameIfSingleDelete}";
        }
    }
}
