/*
 * Pastes copied screen-design panels, contents and folders into the panel tree, and runs the
 * checks that decide whether a paste may go ahead and whether it overwrites existing items.
 * GetScreenClipboardData reads the copied list and its MinID from the clipboard dictionary, and
 * GetCopiedInfo renumbers each leaf and records its id and type.
 * CheckHeirarchyConditionForPasteData limits folder nesting, and CanPasteItem compares the
 * renumbered ids with stored elements through GetExistingItems, marking matching items IsOverwrite
 * or returning a localization key for the refusal. StartPaste then pastes each entry, reports
 * progress, pushes one undo step and reselects the pasted items. The methods share mSelectedItem,
 * selectedItems, pasteCommands, currentFolderLevelLimitCheck and pasteResult.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Extensions;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Modules.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;

#endregion

using Localization = Bellero.Infrastructure.Constants.Localization;
namespace Bellero.Modules.ScreenDesign.ViewModels
{
  using Bellero.DomainLayer.Interface;
  using Bellero.DomainLayer.Interface.Models.ScreenDesign;
  using Bellero.DomainLayer.Interface.Models.Universe;
  using Bellero.DomainLayer.Interface.Services.ScreenDesign;

  public sealed partial class PanelTreeViewModel : 
  Tool,
    IDragDropUniverseItemViewModel,
    IPanelTree
    , IDeselectUniverseItem
  {
    #region m

    #region Public Methods and Operators

    /// <summary>
    /// Starts paste
    /// </summary>
    public void StartPaste(
      List<PanelCopyClipboardData> dataList,
      bool isOverwrite,
      List<IScreen> screenWithSameType)
    {
      // Null when the selection is not an IUniverseItem; selectedItems then stays empty for every
      // PasteData call.
      var universalItem = this.mSelectedItem as IUniverseItem;

      // Filled by PasteData through ref with the models it creates; later used for the undo
      // description and the new selection.
      IList<ITreeModel> treeModels = new List<ITreeModel>();
      // Progress starts at 1 so the last item reports 100: with 4 items the bar gets 25, 50, 75
      // and 100. An empty list skips the loop, so there is no division by zero.
      var progress = 1;
      var itemCount = dataList.Count();
      // Insert position for the pasted items, or null. It advances only after a successful paste
      // that does not overwrite, because an overwritten item occupies no new slot.
      int? index = GetIndexToPasteItems(mSelectedItem);
      foreach (var clipData in dataList)
      {
        // Reset before each PasteData call so every entry sees only the original selection.
        selectedItems.Clear();
        if (universalItem != null)
        {
          selectedItems.Add(universalItem);
        }

        // A selected folder receives the items itself; any other selection pastes into its
        // RootItem.
        if (this.mSelectedItem is IScreenFolderModel)
        {
          if (PasteData(this.mSelectedItem, clipData, true, ref treeModels, isOverwrite, screenWithSameType, index))
          {
            if (index.HasValue && !clipData.IsOverwrite)
            {
              index = index + 1;
            }
          }
        }
        else
        {
          if (PasteData(this.mSelectedItem.RootItem, clipData, true, ref treeModels, isOverwrite, screenWithSameType, index))
          {
            if (index.HasValue && !clipData.IsOverwrite)
            {
              index = index + 1;
            }
          }
        }
        
        var percentProgress = ((double)progress / itemCount) * 100;
        progress++;
        this._progressBarService.ChangeProgress((int)percentProgress);
      }

      var descritpion = GetDescriptionForPaste(treeModels, isOverwrite);
      // All commands gathered in pasteCommands during this paste become one undo step, so a single
      // undo reverts the whole multi-item paste.
      var compositeCommand = new CompositeCommand(this.pasteCommands, null)
      {
        Description = descritpion,
      };

      this.UndoRedoStack.Push(compositeCommand);

      // Cleared after the push so the next paste starts with no leftover commands.
      this.pasteCommands.Clear();

      this.eventAggregator?.GetEvent<UpdateScreenIDsEvent>()?.Publish(this);

      this.InitializePanelItem(true);

      // The pasted models replace the current selection, and only the IUniverseItem ones are
      // selected.
      if (treeModels != null && treeModels.Count > 0)
      {
        this.ClearSelectedItems();
        foreach (var item in treeModels.OfType<IUniverseItem>())
        {
          if (item != null)
          {
            item.IsSelected = true;
            this.selectedItems.Add(item);
          }
        }

        this.OnPropertyChanged(() => this.SelectedItems);
        this.OnSingleClicked(null);
        if (this.mSelectedItem is IScreenFolderModel)
        {
          this.eventAggregator.GetEvent<SetMasterScreenDefaultVisibilityEvent>()
            .Publish(((IScreenFolderModel)this.mSelectedItem).MasterScreen);
        }
      }

      // Reset at the end of every paste, whether or not anything was pasted.
      this.pasteResult = false;
    }

    #endregion
      
    #region Methods

    /// <summary>
    /// A selected folder is compared directly. Otherwise it uses the parent folder's first child
    /// whose Type equals the parent's own Type, and returns false when there is no such child or no
    /// parent folder.
    /// </summary>
    private bool IsSameHierarchyForFolder(List<IPanelCopyClipboardData> childData, IEnumerable<int> existingIds)
    {
      IScreenFolderModel currentFolder = null;
      if (this.mSelectedItem is IScreenFolderModel)
      {
        currentFolder = this.mSelectedItem as IScreenFolderModel;
        return this.CheckIsSameHierarchyForFolder(currentFolder, childData, existingIds);
      }

      currentFolder =
        this.mSelectedItem.RootItem as IScreenFolderModel;
      if (currentFolder?.Children?.FirstOrDefault(t =>
        t.Type == currentFolder.Type) is IScreenFolderModel item)
      {
        return this.CheckIsSameHierarchyForFolder(item, childData, existingIds);
      }

      return false;
    }

    /// <summary>
    /// Walks the copied tree against the existing folder. Children whose ids are not stored are
    /// skipped. It stops at the first child that fails and sets IsOverwrite on each child that
    /// passes. The result is the last value computed: [A found, B not found] returns true, while an
    /// empty list or all skipped returns false.
    /// </summary>
    private bool CheckIsSameHierarchyForFolder(IScreenFolderModel parentFolder, List<IPanelCopyClipboardData> childData, IEnumerable<int> existingIds)
    {
      bool canOverwrite = false;
      foreach (var child in childData)
      {
        if (child.ChildData != null && child.ChildData.Any())
        {
          // A nested copied folder is matched to an existing subfolder by Type and checked
          // recursively.
          var subFolder = parentFolder.Children.FirstOrDefault(t => t.Type == child.Type) as IScreenFolderModel;
          if (subFolder != null)
          {
            canOverwrite = this.CheckIsSameHierarchyForFolder(subFolder, child.ChildData,  existingIds);
          }
          else if (!existingIds.Contains(child.ChildData[0].PanelId))
          {
            continue;
          }
          else
          {
            // With no matching subfolder but an existing first grandchild, overwrite needs a
            // sibling of that grandchild's type.
            canOverwrite = parentFolder.Children.Any(t => t.Type == child.ChildData[0].Type);
          }
        }
        else
        {
          if (!existingIds.Contains(child.PanelId))
          {
            continue;
          }

          if (child.Type == "MasterScreen")
          {
            // For a master screen, an existing ScreenFolder child becomes the parent for all
            // remaining children in this loop.
            var existingFolder = parentFolder.Children.FirstOrDefault(t => t.Type == "ScreenFolder") as IScreenFolderModel;
            if (existingFolder != null)
            {
              parentFolder = existingFolder;
              canOverwrite = true;
            }
            else
            {
              canOverwrite = parentFolder.Children.Any(t => t.Type == child.Type);
            }
          }
          else
          {
            canOverwrite = parentFolder.Children.Any(t => t.Type == child.Type);
          }
        }
        if (!canOverwrite)
        {
          break;
        }

        // Set only after the check passes; children accepted before a later failure keep the flag.
        child.IsOverwrite = true;
      }

      return canOverwrite;
    }

    /// <summary>
    /// Check if the screen is from the same hierarchy
    /// </summary>
    /// <returns>status of the operation</returns>
    private bool IsSameHierarchyForScreen(int paneID)
    {
      // Only direct IPanelTreeModel children of the target folder are searched, so a panel nested
      // deeper does not count as the same hierarchy.
      IScreenFolderModel currentFolder = null;
      if (this.mSelectedItem is IScreenFolderModel)
      {
        currentFolder = this.mSelectedItem as IScreenFolderModel;
      }
      else
      {
        currentFolder =
        this.mSelectedItem.RootItem as IScreenFolderModel;
      }

      return currentFolder != null && currentFolder.Children.OfType<IPanelTreeModel>().Any(x => x.PanelId == paneID);
    }

    /// <summary>
    /// Returns true when none of the copied ids is stored yet. A stored id of another kind gives
    /// the conflict key. A stored screen or content must sit directly in the target, and a folder
    /// whose first child is stored must match the hierarchy. A folder is refused when only some
    /// nested screen is stored. Folders without child data are ignored.
    /// </summary>
    private bool CanPasteItem(List<PanelCopyClipboardData> dataList, Dictionary<int, string> copiedInfo, ref bool isOverwrite, ref List<IScreen> screenWithSameType, ref string sResult)
    {
      bool isComplictBetweenFolderAndScreen = false;
      if (this.GetExistingItems(copiedInfo, ref screenWithSameType, ref isComplictBetweenFolderAndScreen))
      {
        if (isComplictBetweenFolderAndScreen)
        {
          sResult = "INFO_PANEL_PASTE_CONFLICT"; //Text for paste conflict
          return false;
        }

        // Deferred Select, re-evaluated by every Contains call during the hierarchy checks.
        var existingIds = screenWithSameType.Select(x => x.Id);
        foreach (var data in dataList)
        {
          // Screens and contents are checked one by one; every other entry is handled as a folder.
          if (data.Type == screen || data.Type == contents)
          {
            var copiedItem = screenWithSameType.FirstOrDefault(x => x.Id == data.PanelId);
            if (copiedItem == null)
            {
              continue;
            }

            if (this.IsSameHierarchyForScreen(copiedItem.Id))
            {
              isOverwrite = true;
              data.IsOverwrite = true;
              continue;
            }

            sResult = "INFO_PANEL_PASTE_NO_SAME_HIERARCHY"; // Incorrect Screens target selection while overwriting panel
            return false;
          }
          else if (data.ChildData != null && data.ChildData.Any())
          {
            // Check if for copied folder we have screen avaiable
            var copiedItem = screenWithSameType.FirstOrDefault(x => x.Id == data.ChildData[0].PanelId);
            if (copiedItem != null)
            {
              if (this.IsSameHierarchyForFolder(data.ChildData, existingIds))
              {
                isOverwrite = true;
                data.IsOverwrite = true;
                continue;
              }

              sResult = "INFO_PANEL_PASTE_NO_SAME_HIERARCHY"; //Text for paste mismatch.
              return false;
            }
            else if (this.IsAnyScreenOfFolderPresent(data.ChildData, existingIds))
            {
              sResult = "INFO_PANEL_PASTE_NO_SAME_HIERARCHY";
              return false;
            }
          }
        }
      }
      else
      {
        return true;
      }

      return true;
    }

    /// <summary>
    /// Depth-first; true as soon as any leaf PanelId is among existingIds, false for an empty list.
    /// </summary>
    private bool IsAnyScreenOfFolderPresent(List<IPanelCopyClipboardData> childData, IEnumerable<int> existingIds)
    {
      bool contains = false;
      foreach (var child in childData)
      {
        if (child.ChildData != null && child.ChildData.Any())
        {
          contains = this.IsAnyScreenOfFolderPresent(child.ChildData, existingIds);
        }
        else
        {
          contains = existingIds.Contains(child.PanelId);
        }

        if (contains)
        {
          break;
        }
      }

      return contains;
    }

    /// <summary>
    /// Method to check if the PanelToBePasted already exists
    /// </summary>
    /// <param name="copiedInfo"> Data used for paste </param>
    /// <param name="screenWithSameType"> List of existing screen folders and panels based on the target selection and data used to paste </param>
    /// <param name="isComplictBetweenFolderAndScreen">check for complict occurance</param>
    /// <returns>Is data already persist in database</returns>
    private bool GetExistingItems(Dictionary<int, string> copiedInfo, ref List<IScreen> screenWithSameType, ref bool isComplictBetweenFolderAndScreen)
    {
      // The lookup uses the selected item's type for every copied id. Any hit makes the result
      // true. Hits of the same kind are collected and others set the conflict flag, and the loop
      // continues through all ids either way.
      bool exists = false;
      foreach (KeyValuePair<int, string> item in copiedInfo)
      {
        IScreen screen = this.dataAccessService.GetElement(item.Key, Bellero.DomainLayer.Interface.Helpers.CommonHelper.Parse(this.mSelectedItem.Type));
        if (screen != null)
        {
          exists = true;
          if (this.isPanelTypeSame(screen.Type, item.Value))
          {
            screenWithSameType.Add(screen);
          }
          else
          {
            isComplictBetweenFolderAndScreen = true;
          }
        }
      }

      return exists;
    }

    /// <summary>
    /// Screen and contents count as one kind, so a copied contents matches a stored screen; other
    /// types must be equal strings.
    /// </summary>
    private bool isPanelTypeSame(string type, string value)
    {
      if (value == screen || value == contents)
      {
        if (type == screen || type == contents)
        {
          return true;
        }
      }

        return type == value;
    }

    /// <summary>
    /// Recurses to the leaves. Each leaf's PanelId is replaced by GetExpectedID(PanelId, minID) and
    /// recorded with its type. Once an id exceeds MaxScreenId the flag is set and the walk stops,
    /// leaving earlier leaves already renumbered.
    /// </summary>
    private void GetCopiedInfo(IPanelCopyClipboardData data, ref Dictionary<int, string> copiedInfo, ref bool isExpectedIDGreaterMaxScreenId, int minID)
    {
      if (data.ChildData != null && data.ChildData.Any())
      {
        foreach (var child in data.ChildData)
        {
          this.GetCopiedInfo(child, ref copiedInfo, ref isExpectedIDGreaterMaxScreenId, minID);
          if (isExpectedIDGreaterMaxScreenId)
          {
            // Stops the remaining siblings once any descendant has overflowed.
            break;
          }
        }
      }
      else
      {
        int id = this.GetExpectedID(data.PanelId, minID);
        if (id > Helpers.ScreenHelper.MaxScreenId)
        {
          isExpectedIDGreaterMaxScreenId = true;
          return;
        }

        // Dictionary.Add throws ArgumentException if two leaves map to the same id.
        copiedInfo.Add(id, data.Type);
        data.PanelId = id;
      }
    }

    /// <summary>
    /// Needs both the PanelList and MinID keys. dataList is assigned by an as-cast even when MinID
    /// fails to parse, and minID is then 0. Returns true only when MinID parses.
    /// </summary>
    private bool GetScreenClipboardData(CopyInformation copyInformation, ref List<PanelCopyClipboardData> dataList, ref int minID)
    {
      var clipboardData = copyInformation.ClipboardData as IDictionary<string, object>;
      if (clipboardData != null && clipboardData.ContainsKey("PanelList") && clipboardData.ContainsKey("MinID"))
      {
        dataList = clipboardData["PanelList"] as List<PanelCopyClipboardData>;
        if (int.TryParse(clipboardData["MinID"].ToString(), out minID))
        {
          return true;
        }

        return false;
      }

      return false;
    }

    /// <summary>
    /// A mix of folders and panels keeps the singular panel key. Folders alone use the folders key.
    /// Panels alone use the panels or contents key only when every model has that one Type, and
    /// otherwise keep the default.
    /// </summary>
    private static string GetDescriptionForMultiplePaste(
      IList<ITreeModel> treeModels,
      int folderCount,
      int panelCount,
      bool isOverwrite)
    {
      string resourceKey = Localization.Unstack_PastePanel;
      if (isOverwrite)
      {
        resourceKey = Localization.Unstack_OverwritePanel;
      }

      if (treeModels != null)
      {
        if (folderCount > 0 && panelCount > 0)
        {
          resourceKey = Localization.Unstack_PastePanel;
          if (isOverwrite)
          {
            resourceKey = Localization.Unstack_OverwritePanel;
          }
        }
        else if (folderCount > 0)
        {
          resourceKey = Localization.Unstack_PasteFolders;
          if (isOverwrite)
          {
            resourceKey = Localization.Unstack_OverwriteFolders;
          }
        }
        else if (panelCount > 0)
        {
          if (treeModels.All(t => t.Type == ScreenDesignItemType.Panel.ToString()))
          {
            resourceKey = Localization.Unstack_PastePanels;
            if (isOverwrite)
            {
              resourceKey = Localization.Unstack_OverwritePanels;
            }
          }
          else if (treeModels.All(t => t.Type == ScreenDesignItemType.Content.ToString()))
          {
            resourceKey = Localization.Unstack_PasteContents;
            if (isOverwrite)
            {
              resourceKey = Localization.Unstack_OverwriteContents;
            }
          }
        }
      }

      // The key is prefixed with the localization assembly name to form the lookup key.
      return LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + resourceKey);
    }

    /// <summary>
    /// A single folder or panel gives the matching singular text followed by its name. Any other
    /// count, zero included, goes to GetDescriptionForMultiplePaste, where zero counts leave the
    /// default key.
    /// </summary>
    private static string GetDescriptionForPaste(
      IList<ITreeModel> treeModels,
      bool isOverwrite)
    {
      string resourceKey = Localization.Unstack_PastePanel;
      if (isOverwrite)
      {
        resourceKey = Localization.Unstack_OverwritePanel;
      }

      // Also the result for a single model that is neither a folder nor a panel.
      var description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + resourceKey);
      if (treeModels != null)
      {
        if (treeModels.Count == 1)
        {
          var treeModel = treeModels.First();
          var folder = treeModel as IScreenFolderModel;
          var panel = treeModel as IPanelTreeModel;

          if (folder != null)
          {
            resourceKey = Localization.Unstack_PasteFolder;
            if (isOverwrite)
            {
              resourceKey = Localization.Unstack_OverwriteFolder;
            }

            description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + resourceKey) + " " + folder.Name;
          }
          else if (panel != null)
          {
            resourceKey = Localization.Unstack_PastePanel;
            if (isOverwrite)
            {
              resourceKey = Localization.Unstack_OverwritePanel;
            }

            description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + resourceKey) + " " + panel.PanelName;
          }
        }
        else
        {
          var folderCount = treeModels.Count(x => x is IScreenFolderModel);
          var panelCount = treeModels.Count(x => x is IPanelTreeModel);
          description = GetDescriptionForMultiplePaste(treeModels ,folderCount, panelCount, isOverwrite);
        }
      }

      return description;
    }

    #endregion

    /// <summary>
    /// Counts ScreenFolder and MasterScreen levels from the item itself up the RootItem chain. It
    /// adds to the field, so the caller must reset it first.
    /// </summary>
    private void CalculateCountForParentFolder(ITreeModel selectedItem)
    {
      if (selectedItem == null)
      {
        return;
      }

      if (selectedItem.Type == ScreenDesignItemType.ScreenFolder.ToString() || selectedItem.Type == ScreenDesignItemType.MasterScreen.ToString())
      {
        currentFolderLevelLimitCheck++;
      }

      CalculateCountForParentFolder(selectedItem.RootItem);
    }

    /// <summary>
    /// Pasting a folder with children into a ScreenFolder is refused if any direct child is a
    /// master screen, and skips the depth check. Otherwise a folder or master screen is refused
    /// when the target path already has two or more folder levels. Example: a panel inside two
    /// folders gives 2, so a folder cannot be pasted there.
    /// </summary>
    private bool CheckHeirarchyConditionForPasteData(ITreeModel selectedItem, List<PanelCopyClipboardData> dataList)
    {
      var canPaste = true;
      this.currentFolderLevelLimitCheck = 0;
      this.CalculateCountForParentFolder(selectedItem);
      foreach (var item in dataList)
      {
        if (item.Type == ScreenDesignItemType.ScreenFolder.ToString() && item.ChildData.Any())
        {
          if (selectedItem.Type == ScreenDesignItemType.ScreenFolder.ToString())
          {
            foreach (var data in item.ChildData)
            {
              if(Bellero.DomainLayer.Interface.Helpers.CommonHelper.Parse(data.Type) == ScreenDesignItemType.MasterScreen)
              {
                canPaste = false;
                break;
              }
            }

            continue;
          }
        }

        if (item.Type == ScreenDesignItemType.ScreenFolder.ToString() || item.Type == ScreenDesignItemType.MasterScreen.ToString())
        {
          if (this.currentFolderLevelLimitCheck >= 2)
          {
            canPaste = false;
            break;
          }
        }
      }
      // Reset so the next CalculateCountForParentFolder call starts counting from zero.
      this.currentFolderLevelLimitCheck = 0;
      return canPaste;
    }

    [CoverageExclude]
    private string CreateItemText(int id, string name)
    {
      // Example: id 42 and name Main give "00042 : Main".
      return string.Format(CultureInfo.InvariantCulture, "{0} : {1}", id.ToString("d5", CultureInfo.InvariantCulture), name);
    }

    /// <summary>
    /// Each source that is an ITreeModel is moved between its own parent folder and the target's
    /// parent folder, identified by the folder Id or else the panel's PanelId. Other sources are
    /// skipped.
    /// </summary>
    private void DragDropInternal(IEnumerable<IDragDropUniverseItem> sourceItems, IDragDropUniverseItem target)
    {
      foreach (var x in sourceItems)
      {
        var sourceScreens = x as ITreeModel;
        var targetScreens = target as ITreeModel;
        IScreenFolderModel sourceRoot = sourceScreens?.RootItem as IScreenFolderModel;
        IScreenFolderModel targetRoot = targetScreens?.RootItem as IScreenFolderModel;
        if(sourceScreens != null)
        {
          this.MoveItem(sourceRoot, targetRoot, sourceScreens, targetScreens, (sourceScreens as IScreenFolderModel)?.Id ?? ((IPanelTreeModel)sourceScreens).PanelId);
        }
      }
    }

    #endregion
  }
}
