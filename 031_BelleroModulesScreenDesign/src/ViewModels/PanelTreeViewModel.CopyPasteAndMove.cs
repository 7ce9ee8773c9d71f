/*
 * Handles copy, paste, reordering and drag-and-drop for the screen-design tree. Copy turns the
 * selected tree models into PanelCopyClipboardData and puts a CopyInformation on the clipboard.
 * Paste reads that back, checks hierarchy, screen limits, id ranges and duplicates, then hands the
 * items to StartPaste. DragDrop pushes a DragDropUndoableCommand before DragDropInternal performs
 * the move, and IsDropAllowed and MoveItem decide where items may land and relink them between
 * folders. All of these work on the shared SelectedItems, UndoRedoStack, dataAccessService and
 * progress-bar state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Dialogs;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;
using Xceed.Wpf.Toolkit;
using WPFLocalizeExtension.Extensions;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;

using Localization = Bellero.Infrastructure.Constants.Localization;
namespace Bellero.Modules.ScreenDesign.ViewModels
{
  public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
  {
    #region Private methods
    /// <summary>
    /// Builds a display name as a localized prefix followed by the id in invariant digits, so id 7
    /// always ends in "7" whatever the UI culture. For types other than the contents and screen
    /// constants, the MSG_PANEL text is used as a format string with the type as its argument.
    /// </summary>
    private string GetName(string type, int id)
    {
      string name = string.Empty;
      switch (type)
      {
        case contents:
          name = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_CONTENT") + id.ToString(CultureInfo.InvariantCulture);
          break;
        case screen:
          name = LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_SCREEN") + id.ToString(CultureInfo.InvariantCulture);
          break;
        default:
          name = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "MSG_PANEL"), type) + id.ToString(CultureInfo.InvariantCulture);
          break;
      }

      return name;
    }

    private bool IsChildMasterScreen(IScreenFolderModel folder)
    {
      // True only when the folder has exactly one child and that child is a ChildMasterScreen; any
      // other child count gives false.
      if (folder.Children.Count == 1)
      {
        return folder.Children[0].Type == ScreenDesignItemType.ChildMasterScreen.ToString();
      }

      return false;
    }

    public void MoveDown()
    {
      if (SelectedItems != null)
      {
        // The move is performed first and the undo command is pushed afterwards, built from the
        // same selection with the direction flag false. A non-null but empty selection still
        // reaches the service and the undo stack.
        dataAccessService.MoveItemsUpDown(SelectedItems.OfType<ITreeModel>().ToList(), false);
        UndoRedoStack.Push(new ReorderUndoableCommand(ReorderUndoableCommand.GetReorderUndoableCommandArgs(SelectedItems.OfType<ITreeModel>()), dataAccessService, false), false);
        UpdateButtonsProperty();
      }
    }

    public void MoveUp()
    {
      if (SelectedItems != null)
      {
        // Mirrors MoveDown with the direction flag true, both for the service call and for the
        // undo command.
        dataAccessService.MoveItemsUpDown(SelectedItems.OfType<ITreeModel>().ToList(), true);
        UndoRedoStack.Push(new ReorderUndoableCommand(ReorderUndoableCommand.GetReorderUndoableCommandArgs(SelectedItems.OfType<ITreeModel>()), dataAccessService, true), false);
        UpdateButtonsProperty();
      }
    }

    private string GetPanelName(string text)
    {

      return string.Empty;
    }

    public void Copy()
    {
      if (SelectedItems == null || SelectedItems.Count <= 0)
      {
        return;
      }

      IDictionary<string, object> clipboardData = new Dictionary<string, object>();
      int id = 0;
      string specialCaseType = string.Empty;
      var panels = SelectedItems.OfType<ITreeModel>();
      if (panels != null)
      {
        // Any master-type item in the selection marks the whole copy with the special check
        // "Both", which is stored in SpecialModelTypeCheck.
        if (panels.Any(x => x.Type == ScreenDesignItemType.ConditionalMasterScreen.ToString() 
          || x.Type == ScreenDesignItemType.MasterScreen.ToString() || x.Type == ScreenDesignItemType.ChildMasterScreen.ToString()))
        {
          specialCaseType = "Both";
        }
      }

      List<PanelCopyClipboardData> items = new List<PanelCopyClipboardData>();
      PanelCopyClipboardData panelData = null;

      int totalCount = SelectedItems.Count;
      // Pads the progress total by 10 per full hundred items; integer division means fewer than
      // 100 items get no padding. For 250 items: 250 + 2 * 10 = 270, so the loop ends at 250/270
      // rather than 100 percent.
      totalCount += (totalCount / 100) * 10;

      int progressInstance = 0;

      foreach (IUniverseItem item in SelectedItems)
      {
        progressInstance = progressInstance + 1;
        this.PublishCopyPasteProgressValueUpdatedEvent((progressInstance / (double)totalCount) * 100);
        // id is passed by ref through every call and its final value is stored as "MinID" for
        // Paste. A null result skips the item.
        panelData = CreateClipboardData(item as ITreeModel, ref id);
        if (panelData != null)
        {
          items.Add(panelData);
        }
      }

      ScreenDesignItemType type = ScreenDesignItemType.Screen;
      ITreeModel firstItem = SelectedItems.First() as ITreeModel;
      if (firstItem != null)
      {
        // When the first item is not an ITreeModel, type stays Screen. If parsing fails, TryParse
        // overwrites it with the enum's default value.
        Enum.TryParse(firstItem.Type, out type);
      }

      CopyModelType copyType = CopyModelType.View;//Set the default value for current module
      if (type == ScreenDesignItemType.Panel || type == ScreenDesignItemType.Content)//Fix: copying an application in screens module, pasting in rules module, cannot paste the copied application from screens module//Fix: copying content includes screens and layers, pasting in rule or dataentry module, cannot paste the copied content
      {
        copyType = CopyModelType.ViewAndRule;
      }

      // The clipboard is written only when at least one item produced data; otherwise it keeps its
      // old content, but progress still reaches 100.
      if (items.Any())
      {
        clipboardData.Add("PanelList", items);
        clipboardData.Add("MinID", id);
        CopyInformation data = new CopyInformation() { ClipboardData = clipboardData, CopyPasteAction = CopyPasteActionType.Copy };
        if (data != null)
        {
          data.CopyProjectDetail.CopiedModelType = copyType;
          data.CopyProjectDetail.CanPasteAcrossApplication = true;
          data.CopyProjectDetail.SpecialModelTypeCheck = specialCaseType;
          DataObject dataObj = new DataObject();
          // Two formats are stored: the project detail under ICopyProjectInformation and the full
          // CopyInformation, which Paste looks up by that type.
          dataObj.SetData(typeof(ICopyProjectInformation), data.CopyProjectDetail);
          dataObj.SetData(typeof(CopyInformation), data);
          Clipboard.SetDataObject(dataObj, true);
          // Adds 5 per full hundred of the padded total; for 270 this gives 2 * 5 = 10, moving
          // progress from 250/270 to 260/270 before the final 100.
          progressInstance = progressInstance + ((totalCount / 100) * 5);
          this.PublishCopyPasteProgressValueUpdatedEvent((progressInstance / (double)totalCount) * 100);
        }
      }

      // Lets commands in copyPasteGroup re-evaluate whether they can execute now that the
      // clipboard has changed.
      copyPasteGroup?.CanExecuteChanged();
      memoryManager.GoGC();
      this.PublishCopyPasteProgressValueUpdatedEvent(100);
    }

    public void DragDrop(IEnumerable<IDragDropUniverseItem> sourceItems, IDragDropUniverseItem target)
    {
      var enumerable = sourceItems as IDragDropUniverseItem[] ?? sourceItems.ToArray();
      var sourceModel = enumerable.FirstOrDefault() as ITreeModel;
      var sourceFolder = sourceModel?.RootItem as IScreenFolderModel;
      // Finds the first dragged item's position in its folder, or -1 when it has no folder.
      var source = sourceFolder?.Children.IndexOf(sourceModel) ?? -1;
      var id = -1;
      var IsMasterScreenOrFolder = false;

      if (source != 0)
      {
        // The item just before the dragged one supplies the reference id: a folder gives its Id
        // and sets the master-screen-or-folder flag, and a panel gives its PanelId.
        var parentModel = sourceFolder?.Children.ElementAt(source - 1);

        if (parentModel is IScreenFolderModel parentScreenModel)
        {
          id = parentScreenModel.Id;
          IsMasterScreenOrFolder = true;
        }
        else if (parentModel is IPanelTreeModel parentPanelModel)
        {
          id = parentPanelModel.PanelId;
        }
      }
      else if(CommonHelper.Parse(sourceFolder?.Type) == ScreenDesignItemType.Folder)
      {
        // The first item in its folder keeps id -1 and is flagged only when its folder is a plain
        // Folder.
        IsMasterScreenOrFolder = true;
      }

      var isFolder = false;
      bool isInitialScreen = false;
      // target must be an IPanelTreeModel; the direct cast throws otherwise.
      IPanelTreeModel targetItem = (IPanelTreeModel)target;
      var destinationId = targetItem.PanelId;
      var panelType = targetItem.Type;

      IEnumerable<int> idList;
      // The first source item decides the mode. Folder mode takes only the folder ids and panel
      // mode only the panel ids, so items of the other kind are dropped from idList.
      if (enumerable.First() is IScreenFolderModel)
      {
        //Screens
        idList = enumerable.OfType<IScreenFolderModel>().Select(x => x.Id).ToList();
        isFolder = true;
      }
      else
      {
        //Panels 
        idList = enumerable.OfType<IPanelTreeModel>().Select(x => x.PanelId).ToList();
        isInitialScreen = idList.Any(x => x == sourceFolder?.InitialScreenId);
      }

      // Dropping onto the item the source already follows is a no-op. For example, a panel after
      // panel 12 dropped on panel 12 pushes nothing and moves nothing.
      if (destinationId != id)
      {
        var screenUndoableCommands = new DragDropUndoableCommand(idList, panelType, destinationId, id, this, isFolder, IsMasterScreenOrFolder, isInitialScreen)
        {
          Description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "STCK_UNDO_REDO")
        };
        // The undo command is pushed before DragDropInternal performs the move.
        UndoRedoStack.Push(screenUndoableCommands, false);
        DragDropInternal(enumerable, target);
      }
    }

    /// <summary>
    /// Returns true for an empty source list. A Screen item under a Panel or conditional parent, or
    /// a Content item under anything but a Panel, makes it return false at once.
    /// </summary>
    public bool IsDropAllowed(IEnumerable<IDragDropUniverseItem> sourceItems, IDragDropUniverseItem target)
    {
      var isDropAllowed = true;

      foreach (var item in sourceItems)
      {
        var parentFolder = (target as ITreeModel)?.RootItem as IScreenFolderModel;
        var parentType = CommonHelper.Parse(parentFolder?.Type);

        var screenFolder = target as IScreenFolderModel;
        var itemFolder = item as IScreenFolderModel;
        var itemModel = item as IPanelTreeModel;
        var targetModel = target as IPanelTreeModel;

        var itemType = CommonHelper.Parse(itemModel?.Type);
        switch(itemType)
        {
          case ScreenDesignItemType.Screen:
            if(!IsScreenTreeHierarchy(parentType))
            {
              return false;
            }
            break;
          case ScreenDesignItemType.Content:
            if(!IsContentTreeHierarchy(parentType))
            {
              return false;
            }
            break;
        }

        if (screenFolder != null)
        {
          // Dropping onto a screen folder itself is rejected.
          isDropAllowed = false;
          //Screen to screen drop
        }
        else if ((itemFolder != null) && (parentFolder != null))
        {
          // A folder may not go into a conditional master screen or into the folder it is dropped
          // onto by id, nor under a MasterScreen while it still contains sub-folders.
          if (parentFolder.Type == ScreenDesignItemType.ConditionalMasterScreen.ToString() || itemFolder.Id == parentFolder.Id)
          {
            isDropAllowed = false;
          }  
          else if (CommonHelper.Parse(parentFolder.Type) == ScreenDesignItemType.MasterScreen && itemFolder.Children.OfType<IScreenFolderModel>().Any())//To handle Drag and drop operation of the sub screen to master screen
          {
            isDropAllowed = false;
          }
        }
        else if ((itemModel != null) && (targetModel != null))
        {
          // A panel dropped onto itself, compared by PanelId, is rejected.
          isDropAllowed = !(itemModel.PanelId == targetModel.PanelId);
        }
      }

      return isDropAllowed;
    }
    private bool IsScreenTreeHierarchy(ScreenDesignItemType targetFolderType)
    {
      // Any parent type other than these three may hold a screen.
      if (targetFolderType == ScreenDesignItemType.Panel || targetFolderType == ScreenDesignItemType.ConditionalScreen 
        || targetFolderType == ScreenDesignItemType.ConditionalFolder)
      {
        return false;
      }

      return true;
    }

    private bool IsContentTreeHierarchy(ScreenDesignItemType targetFolderType)
    {
      // Content may be placed only directly under a Panel.
      if (!targetFolderType.Equals(ScreenDesignItemType.Panel))
      {
        return false;
      }
      return true;
    }

    public void MoveItem(IScreenFolderModel sourceFolder, IScreenFolderModel targetFolder, ITreeModel sourceTreeModel, ITreeModel targetTreeModel, int source)
    {
      if ((targetFolder != null) && (sourceFolder != null))
      {
        // Removal happens before the index lookup, so a move within one folder uses the shifted
        // positions. For [A,B,C], moving A after C gives [B,C] and index 1, and A is inserted at
        // 2, giving [B,C,A]. A target not found gives index -1, which inserts at 0.
        sourceFolder.Children.Remove(sourceTreeModel);

        int targetPosition = targetFolder.Children.IndexOf(targetTreeModel);
        if (sourceTreeModel is IScreenFolderModel item)
        {
          // A moved folder changes role with its new parent. Under a Folder it becomes a
          // MasterScreen with the parent layout. Under a MasterScreen it becomes a
          // ConditionalMasterScreen, taking the child layout only when both MasterScreenType
          // values match. Under other parent types its type is left as is.
          switch (CommonHelper.Parse(targetFolder.Type))
          {
            case ScreenDesignItemType.Folder:
                item.MasterScreen?.ChangeToParentLayout();
                item.Type = ScreenDesignItemType.MasterScreen.ToString();
                break;
            case ScreenDesignItemType.MasterScreen:

                if(item.MasterScreen?.MasterScreenType == targetFolder.MasterScreen?.MasterScreenType)
                {
                    item.MasterScreen?.ChangeToChildLayout();
                }
                else
                {
                    item.MasterScreen?.ChangeToParentLayout();
                }
                
                item.Type = ScreenDesignItemType.ConditionalMasterScreen.ToString();
                break;
          }
        }
        else
        {
          //Fix: movements of  screens to different sub folder does not reset Initial Screen setting of application manager
          if(sourceFolder.Id != targetFolder.Id)
          {
            // Only a cross-folder move makes the old folder re-apply its current initial screen
            // id.
            sourceFolder.HandleInitialScreenId(sourceFolder.InitialScreenId, sourceFolder.InitialScreenId);
          }
        }

        sourceTreeModel.RootItem = targetFolder;
        targetFolder.Children.Insert(targetPosition + 1, sourceTreeModel);
        // The target folder re-applies its initial screen id after every insert, including within
        // one folder.
        targetFolder.HandleInitialScreenId(targetFolder.InitialScreenId, targetFolder.InitialScreenId);
      }
    }
    #endregion

    [CoverageExclude]
    public void Paste()
    {
      // Nothing happens without a selected item or when CanPaste is false.
      if (mSelectedItem == null || !CanPaste)
      {
        return;
      }

      IDataObject dataObject = Clipboard.GetDataObject();

      if (dataObject != null && dataObject.GetDataPresent(typeof(CopyInformation)))
      {
        CopyInformation clipboardData = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
        List<PanelCopyClipboardData> items = null;
        int minID = 0;
        // GetScreenClipboardData fills items and minID by ref; when it returns false the code
        // falls through to the common exit at the end.
        if ((clipboardData != null) && GetScreenClipboardData(clipboardData, ref items, ref minID))
        {
          if ((items == null) || (items.Count == 0))
          {
            // Returning here bypasses the closing EndProgress and SetUniverseActive calls, as do
            // the returns after a declined overwrite and after a CanPasteItem failure.
            return;
          }

          // The hierarchy error is shown only while pasteResult is true; when it is false the
          // hierarchy check result is ignored and the paste goes straight to the limit check.
          if (!CheckHeirarchyConditionForPasteData(mSelectedItem, items) && this.pasteResult)
          {
            this._progressBarService.EndProgress();
            this._messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "APPLICATION_PASTE_ERROR"), LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "TITLE_PASTE_ERROR"), 
                        MessageType.Error, DialogButtons.Ok, DefaultMessageActionButton.Button1);
            return;
          }

          // The whole batch is checked against the screen limit by item count before any id
          // mapping is built.
          if (!dataAccessService.ScreenApplicationLimit.CanAddScreen(items.Count))
          {
            this._progressBarService.EndProgress();
            dataAccessService.ScreenApplicationLimit.CreateScreenMaxInfoMessage();
            this.SetUniverseActive();
            return;
          }

          if (this.pasteResult)
          {
            Dictionary<int, string> IDMapping = new Dictionary<int, string>();
            bool maxLimit = false;

            foreach (PanelCopyClipboardData item in items)
            {
              // Each item adds its entries to IDMapping, offset by minID; the first item that sets
              // maxLimit aborts the whole paste with feedback.
              GetCopiedInfo(item, ref IDMapping, ref maxLimit, minID);

              if (maxLimit)
              {
                this._progressBarService.EndProgress();
                this.dataAccessService.CreateFeedbackInformation("INFO_PANEL_PASTE_MAXID");
                this.SetUniverseActive();
                return;
              }
            }
            var duplicationFound = false;
            string message = string.Empty;
            var pastingScreenFolders = new List<IScreen>();
            if (this.CanPasteItem(items, IDMapping, ref duplicationFound, ref pastingScreenFolders , ref message))
            {
              if (duplicationFound)
              {
                string dialogContent = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "MSG_PANEL_OVERRIDE");
                this._progressBarService.EndProgress();
                // Progress is ended before the question so the dialog is not covered. A null
                // result, such as a dialog closed without an answer, counts as No.
                bool? result = this._messageService.ShowMessage(dialogContent, LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_INFO_QUESTION"), MessageType.Question, DialogButtons.YesNo, DefaultMessageActionButton.Button2);
                if (result.HasValue && result.Value)
                {
                  string title = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "DLG_TITLE_PASTE_PROGRESS");
                  string content = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "DLG_TEXT_PASTE_PROGRESS");
                  // Progress is restarted for the paste itself after the user confirms
                  // overwriting.
                  this._progressBarService.StartProgress(title, content, true);
                  this.StartPaste(items,  duplicationFound, pastingScreenFolders);
                }
                else
                {
                  return;
                }
              }
              else
              {
                this.StartPaste(items, duplicationFound, pastingScreenFolders);
              }
            }
            else
            {
              // The message key filled in by CanPasteItem is shown as feedback.
              this.dataAccessService.CreateFeedbackInformation(message);
              return;
            }
          }
        }
      }
      // Common exit, reached after StartPaste, when the clipboard holds no CopyInformation, when
      // GetScreenClipboardData fails, or when pasteResult is false.
      this._progressBarService.EndProgress();
      this.SetUniverseActive();
    }
  }
}
