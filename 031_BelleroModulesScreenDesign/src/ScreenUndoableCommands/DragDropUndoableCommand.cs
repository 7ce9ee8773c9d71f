/*
 * Records a drag-and-drop move of one or more screen tree items so the move can be redone and
 * undone through the panel tree view model. Redo finds each dragged item by id in the contents
 * tree or the screens tree, chosen by the target type, and moves it next to the target item. Undo
 * moves it back next to the item that sat above it before the drag, using the anchor that
 * GetTargetTreeModel works out. Both directions hand the actual move to MoveItem, and undo also
 * restores a folder's initial screen when the dragged item was one.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.ViewModels;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.ScreenDesign.ScreenUndoableCommands
{
   public class DragDropUndoableCommand : UndoableCommand
   {
      private bool mIsFolder;
      private bool mIsSourceInitialScreen;
      private bool mItemAboveSourceIsFolder;
      /// <summary>
      /// Id of the item that was above the source before the drag; -1 together with
      /// mItemAboveSourceIsFolder makes the root the restore target.
      /// </summary>
      private int mItemAboveSourceItem;
      private PanelTreeViewModel mPanelTreeViewModel;
      private IEnumerable<int> mSourceItems;
      private int mTargetItem;
      /// <summary>
      /// Compared case-insensitively with ScreenDesignItemType.Content to pick which root tree
      /// every lookup uses.
      /// </summary>
      private string mTargetType;

      public DragDropUndoableCommand(IEnumerable<int> sourceItems, string targetType, int targetItem,
          int itemAboveSourceItem, PanelTreeViewModel panelTreeViewModel, bool isFolder, bool itemAboveSourceIsFolder, bool isSourceInitialScreen = false)
      {
         mSourceItems = sourceItems;
         mTargetItem = targetItem;
         mIsFolder = isFolder;
         mItemAboveSourceItem = itemAboveSourceItem;
         mPanelTreeViewModel = panelTreeViewModel;
         mItemAboveSourceIsFolder = itemAboveSourceIsFolder;
         mIsSourceInitialScreen = isSourceInitialScreen;
         mTargetType = targetType;
      }

      protected override void ConcreteRedo()
      {
         foreach (var source in mSourceItems)
         {
            // Fetched inside the loop, so each source is located in the tree as the previous
            // MoveItem left it.
            var rootDataRedo = GetRootData();
            var sourceFolderRedo = TreeModelHelper.GetPanelFolder(rootDataRedo, source) as IScreenFolderModel;
            // A dragged folder is its own model; a panel is the child of its containing folder
            // whose PanelId equals the source id, or null if none matches.
            var sourceModelRedo = mIsFolder
                ? (ITreeModel) sourceFolderRedo
                : sourceFolderRedo
                ?.Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == source);
            // The folder to move out of is the model's RootItem when that is a folder, otherwise
            // the model itself when it is a folder.
            var sourceFolder = sourceModelRedo?.RootItem as IScreenFolderModel ?? sourceModelRedo as IScreenFolderModel;
            // The variable is reused to hold the folder that contains the target item.
            sourceFolderRedo = TreeModelHelper.GetPanelFolder(rootDataRedo, mTargetItem) as IScreenFolderModel;
            var ItemTargetFolder1 = sourceFolderRedo?.Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == mTargetItem);
            var targetFolder = ItemTargetFolder1?.RootItem as IScreenFolderModel ?? ItemTargetFolder1 as IScreenFolderModel;

            mPanelTreeViewModel.MoveItem(sourceFolder, targetFolder, sourceModelRedo, ItemTargetFolder1, source);
         }
      }
      protected override void ConcreteUndo()
      {
         foreach (var source in mSourceItems)
         {
            var rootDataUndo = GetRootData();
            var sourceFolderUndo = TreeModelHelper.GetPanelFolder(rootDataUndo, source) as IScreenFolderModel;
            var sourceModelUndo = mIsFolder
                ? (ITreeModel) sourceFolderUndo
                : sourceFolderUndo?.Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == source);
            var sourceFolder = sourceModelUndo?.RootItem as IScreenFolderModel ?? sourceModelUndo as IScreenFolderModel;

            sourceFolderUndo = TreeModelHelper.GetPanelFolder(rootDataUndo, mItemAboveSourceItem) as IScreenFolderModel;
            IScreenFolderModel targetFolder;
            // Undo takes its destination from the item that was above the source, not from
            // mTargetItem.
            var targetFolderModel = GetTargetTreeModel(sourceFolderUndo, sourceFolder, sourceModelUndo, out targetFolder);
            mPanelTreeViewModel.MoveItem(sourceFolder, targetFolder, sourceModelUndo, targetFolderModel, source);

            // The initial screen id is restored only when a destination folder was found.
            if (mIsSourceInitialScreen && targetFolder != null)
            {
               targetFolder.InitialScreenId = source;
            }
         }
      }

      private IScreenFolderModel GetRootData()
      {
         if (mTargetType.Equals(ScreenDesignItemType.Content.ToString(), System.StringComparison.OrdinalIgnoreCase))
         {
            return mPanelTreeViewModel.RootContentsData;
         }
         return mPanelTreeViewModel.RootScreensData;
      }
      private ITreeModel GetTargetTreeModel(IScreenFolderModel folder, IScreenFolderModel sourceFolder, ITreeModel sourceTreeModel, out IScreenFolderModel targetFolder)
      {
         ITreeModel itemInTargetFolder;
         if (folder == null)
         {
            // Id -1 with the folder flag sends the item to the root tree; otherwise it stays in
            // its current folder.
            if (mItemAboveSourceIsFolder && mItemAboveSourceItem == -1)
            {
               targetFolder = GetRootData();
               itemInTargetFolder = targetFolder;
            }
            else
            {
               itemInTargetFolder = sourceFolder;
               targetFolder = sourceFolder;
            }
         }
         else
         {
            itemInTargetFolder = folder.Children.OfType<IPanelTreeModel>().FirstOrDefault(x => x.PanelId == mItemAboveSourceItem);
            if (mItemAboveSourceIsFolder)
            {
               // When the item above is a folder, its RootItem becomes the anchor instead of the
               // matched child.
               itemInTargetFolder = itemInTargetFolder?.RootItem;
            }
            // If the anchor yields no folder, the source model itself is used when it is a folder.
            targetFolder = itemInTargetFolder?.RootItem as IScreenFolderModel ?? sourceTreeModel as IScreenFolderModel;
         }
         return itemInTargetFolder;
      }
   }
}
