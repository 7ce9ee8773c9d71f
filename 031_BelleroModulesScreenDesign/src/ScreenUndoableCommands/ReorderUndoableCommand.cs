/*
 * Records selected screen-design tree items as (folder flag, id, type string) tuples, so that a
 * move up or move down can be redone and undone later. GetReorderUndoableCommandArgs builds these
 * tuples from tree models. The constructor stores them with the move direction and sets the
 * undo/redo menu text. Redo and undo both look up each tuple again in the tree the screen service
 * currently returns, then pass the models they find to MoveItemsUpDown. Undo passes the opposite
 * direction.
 */
namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.Infrastructure.Constants;
    using Bellero.Utilities;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;

    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Undable Command for reorder items
    /// </summary>
    public class ReorderUndoableCommand : UndoableCommand
    {
        /// <summary>
        /// Object for manipulating screen data
        /// </summary>
        private readonly IScreenService dataAccessService;

        /// <summary>
        /// true if move up, false if move down
        /// </summary>
        private readonly bool isMoveUp;

        /// <summary>
        /// Panels that are subject to Undable Command
        /// </summary>
        private readonly IList<Tuple<bool, int, string>> items;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReorderUndoableCommand"/> class.
        /// </summary>
        public ReorderUndoableCommand(IList<Tuple<bool, int, string>> items, IScreenService dataAccessService, bool isMoveUp)
        {
            this.items = items;
            this.dataAccessService = dataAccessService;
            this.isMoveUp = isMoveUp;
            // Runs last because the description reads items and isMoveUp, which must already be
            // assigned.
            this.SetDescription();
        }

        /// <summary>
        /// Converts tree selections into plain tuples. A panel is keyed by its PanelId, and a
        /// folder is keyed by its master screen's Id.
        /// </summary>
        public static IList<Tuple<bool, int, string>> GetReorderUndoableCommandArgs(IEnumerable<ITreeModel> selectedItems)
        {
            IList<Tuple<bool, int, string>> undoableCommandArgs = new List<Tuple<bool, int, string>>();
            selectedItems.ForEach(x =>
            {
                var model = x as IPanelTreeModel;
                int idValue;
                bool isFolder = false;
                string itemType = string.Empty;
                if (model == null)
                {
                    // Any item that is not an IPanelTreeModel is assumed to be a folder, so an
                    // item of neither type throws InvalidCastException here.
                    var folderModel = (IScreenFolderModel)x;
                    idValue = folderModel.MasterScreen.Id;
                    isFolder = true;
                    itemType = folderModel.Type;
                }
                else
                {
                    idValue = model.PanelId;
                    itemType = model.Type;
                }

                // For example, a panel with PanelId 7 becomes (false, 7, its Type), and a folder
                // whose master screen has Id 3 becomes (true, 3, its Type).
                undoableCommandArgs.Add(new Tuple<bool, int, string>(isFolder, idValue, itemType));
            });
            return undoableCommandArgs;
        }

        /// <summary>
        /// Create an appropriate description for undo - redo menu item
        /// </summary>
        private void SetDescription()
        {
            if (this.isMoveUp)
            {
                // The format placeholder gets the first item's id, or null when items is null or
                // empty.
                this.Description = string.Format(
                    CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(
                        Localization.ScreenDesignLocalizationAssembly + "CMD_UNDOSTACK_MOVEUP"),
                    this.items?.FirstOrDefault()?.Item2);
            }
            else
            {
                this.Description = string.Format(
                    CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(
                        Localization.ScreenDesignLocalizationAssembly + "CMD_UNDOSTACK_MOVEDOWN"),
                    this.items?.FirstOrDefault()?.Item2);
            }
        }

        /// <summary>
        /// Execute desired action
        /// </summary>
        protected override void ConcreteRedo()
        {
            // Models are found again on every run rather than kept, so the move acts on the
            // objects in the tree as it is now.
            var itemsForChange = GetItems();
            if (itemsForChange.Count > 0)
            {
                this.dataAccessService.MoveItemsUpDown(itemsForChange, this.isMoveUp);
            }
        }

        /// <summary>
        /// Undo action
        /// </summary>
        protected override void ConcreteUndo()
        {
            var itemsForChange = GetItems();
            if (itemsForChange.Count > 0)
            {
                // Undo sends the same items in the opposite direction to reverse the earlier move.
                this.dataAccessService.MoveItemsUpDown(itemsForChange, !this.isMoveUp);
            }
        }

        private List<ITreeModel> GetItems()
        {
            List<ITreeModel> itemsForChange = new List<ITreeModel>();
            // This loop needs items to be non-null, although SetDescription handles null.
            foreach (var item in this.items)
            {
                // The stored type string chooses which tree the service returns for the lookup.
                ScreenDesignItemType itemType = DomainLayer.Interface.Helpers.CommonHelper.Parse(item.Item3);
                var mainTreeModel = this.dataAccessService.GetTreeModel(itemType) as ITreeModel;
                ITreeModel itemForChange = null;
                // Item1 picks the lookup. When it is true, Item2 is matched as a folder's id.
                // Otherwise Item2 is matched as a panel id.
                if (item.Item1)
                {
                    itemForChange = TreeModelHelper.GetPanelFolder(mainTreeModel, item.Item2);
                }
                else
                {
                    itemForChange = TreeModelHelper.GetPanel(mainTreeModel, item.Item2);
                }

                // Items not found in the tree are skipped. If none are found, the callers do not
                // call MoveItemsUpDown.
                if (itemForChange != null)
                {
                    itemsForChange.Add(itemForChange);
                }
            }

            return itemsForChange;
        }
    }
}
