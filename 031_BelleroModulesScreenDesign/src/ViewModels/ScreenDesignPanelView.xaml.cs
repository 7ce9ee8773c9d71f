/*
 * Handles pasting, renumbering or renaming, and deleting of screens, contents and folders in the
 * screen design tree, with each change also made undoable. Pasting turns a clipboard dictionary
 * into a screen model, retypes it to suit the target root, renames it, adds it through
 * dataAccessService and stores an undo command in pasteCommands. Renaming shows a dialog and
 * reports the change only through eventAggregator events. Deleting asks for confirmation, walks a
 * copy of SelectedItems, builds one undo command per removed item and pushes them together onto
 * UndoRedoStack as one CompositeCommand. The members share mSelectedItem, SelectedItems,
 * dataAccessService and eventAggregator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Universe;
using Bellero.Logging;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;
using InfraConst = Bellero.Infrastructure.Constants;
using InfraHelpers = Bellero.Infrastructure.Helpers;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
    {
        /// <summary>
        /// Adds one clipboard panel under root at position selectedItemIndex and records its undo
        /// command in pasteCommands instead of pushing it. The new tree node is added to pastedList
        /// only when isParentPaste is true. The method has no path that returns false.
        /// </summary>
        private bool PastePanelData(ITreeModel root, PanelCopyClipboardData data, bool isParentPaste, ref IList<ITreeModel> pastedList, List<IScreen> screenWithSameType, int? selectedItemIndex)
        {
            var path = TreeModelHelper.GetFolderPath(root);
            // Copied into a local so that RemoveOverwritePanel can change it by ref. Whatever
            // value it ends with is passed to both AddElement and the undo command, so the two
            // agree on the position.
            var intent = selectedItemIndex;
            if (data.IsOverwrite)
            {
                // Overwrite only takes effect when the paste target is a folder model. Under any
                // other root the copy is added next to the existing item.
                if (root is IScreenFolderModel)
                {
                    var folderModel = (IScreenFolderModel)root;
                    RemoveOverwritePanel(folderModel, path, data, screenWithSameType, ref intent);
                }
            }

            var intType = CommonHelper.Parse(root.Type);
            // Keeps the Type the clipboard data had before it was rewritten. It starts as an empty
            // string, not null, so if no rewrite happens the check further down compares "" with
            // the model type. That check then passes whenever the type is not blank.
            object revertPanel = "";
            var dic = data.PanelData;
            // Unless the target is a folder, Type is written back into data.PanelData itself. It
            // becomes Screen by default and Content under a Content or ContentsFolder root. For
            // example, a copied Screen pasted into the contents tree is rebuilt as a Content.
            if (dic != null && dic.ContainsKey("Type") && intType != ScreenDesignItemType.Folder)
            {
                revertPanel = dic["Type"];
                dic["Type"] = ScreenDesignItemType.Screen.ToString();
                if (intType == ScreenDesignItemType.Content || intType == ScreenDesignItemType.ContentsFolder)
                {
                    dic["Type"] = ScreenDesignItemType.Content.ToString();
                }
            }

            var id = data.PanelId;
            // The model is built from the retyped dictionary, so its Type already matches the
            // target tree. OriginalId is set to -1 only after ValidateOperations has run.
            var screenModel = modelFactory.CreateScreenModelFromData(id, dic);
            ScreenDesignViewModelHelpers.ValidateOperations(screenModel as IScreenModel);
            screenModel.OriginalId = -1;
            dataAccessService.UpdateChildrenErrors(screenModel);

            var namingService = dataAccessService as INamingService;
            // A suggested name is used only when the data access service also implements
            // INamingService. Otherwise the copy keeps the clipboard name, even though the
            // NavigationSwitch label below is set from screenModel.Name.
            if (namingService != null)
            {
                var copyType = CopyModelType.Panel;
                if (screenModel.Type == contents)
                {
                    copyType = CopyModelType.Content;
                }
                screenModel.Name = namingService.GetSuggestedName(screenModel.Name, copyType);
            }
            // Runs when the model's type differs from the type it was copied as. A Content loses
            // its ScreenID and NavigationSwitch properties. A screen loses ContentID and gets its
            // NavigationSwitch Label set to the pasted name. Remove is handed null by
            // FirstOrDefault when a property is absent.
            if (revertPanel != null && revertPanel.ToString() != null && revertPanel.ToString() != screenModel.Type && !string.IsNullOrWhiteSpace(screenModel.Type)) // dynamically set the NavigationSwitch label to the new pasted in name
            {
                if (screenModel.Type == ScreenDesignItemType.Content.ToString())
                {
                    screenModel.Properties.Remove(screenModel.Properties.Where(x => x.Name == "ScreenID").FirstOrDefault());
                    screenModel.Properties.Remove(screenModel.Properties.Where(x => x.Name == "NavigationSwitch").FirstOrDefault());
                }
                else
                {
                    screenModel.Properties.Remove(screenModel.Properties.Where(x => x.Name == "ContentID").FirstOrDefault());
                    ((IPropertyCollectionCore)((IPropertyCollectionCore)screenModel.Properties)["NavigationSwitch"])["Label"] = screenModel.Name;
                }
            }
            
            // The element is added first. The undo command then reuses the same path,
            // screenModel.Id and intent, so undoing the paste finds the same item.
            dataAccessService.AddElement(screenModel, path, intent);
            AddScreenParameter param = new AddScreenParameter();
            // ListUpdateOnly is set on the ExecAddScreen parameter because the element was already
            // added through AddElement above.
            param.ListUpdateOnly = true;
            param.Type = screenModel.Type;

            PanelTreeModelUndoableCommand undo = new PanelTreeModelUndoableCommand(UndoableAction.Copy, path, screenModel.Id, false, param.Type, eventAggregator,
                                                                           modelFactory, dataAccessService, resourceService, intent)
            {
                Description = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                        InfraConst.Localization.Unstack_PastePanel) + screenModel.Name
            };
            pasteCommands.Add(undo);
            eventAggregator.GetEvent<ExecAddScreen>().Publish(param);
            screenModel.UpdatePropertyBindingInfo(screenModel);
            // The master screen update is skipped for Content models. Every other type gets it.
            if (ScreenDesignItemType.Content.ToString() != screenModel.Type)
            {
                screenModel.UpdateMasterScreen();
            }
            // The live root is looked up from dataAccessService by root's type, and the added node
            // is read from there rather than from the root passed in.
            var rootElement = dataAccessService.GetTreeModel(CommonHelper.Parse(root.Type)) as ITreeModel;
            if (isParentPaste && rootElement != null)
            {
                pastedList.Add(TreeModelHelper.GetPanel(rootElement, screenModel.Id));
            }
            dataAccessService.UpdateFeedbackMessage(screenModel);
            dataAccessService.RegisterCandidateUnload(screenModel);

            return true;
        }

        /// <summary>
        /// Sets Value to id on every property entry named ScreenID. Anything else is left
        /// unchanged: a missing Properties key, a Properties value that is not a
        /// List&lt;object&gt;, or entries that are not Dictionary&lt;string, object&gt;.
        /// </summary>
        private void UpdateIdProperty(IDictionary<string, object> panelData, int id)
        {
            object props;
            panelData.TryGetValue("Properties", out props);
            if (props != null)
            {
                var properties = props as List<object>;
                if (properties != null)
                {
                    foreach (var prop in properties)
                    {
                        var item = prop as Dictionary<string, object>;
                        if (item != null && item["Name"].ToString() == "ScreenID")
                        {
                            item["Value"] = id;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renumbers a selected panel or renames a selected folder through a modal dialog. It
        /// returns without doing anything when there is no selection, no root item, or the dialog
        /// is cancelled.
        /// </summary>
        public void RenamePanel()        
        {
            if (mSelectedItem == null)
            {
                return;
            }
            if (mSelectedItem.RootItem == null)
            {
                return;
            }
            if (mSelectedItem is IPanelTreeModel)
            {
                var panel = mSelectedItem as IPanelTreeModel;
                var type = CommonHelper.Parse(panel.Type);
                // The ids already used for this item type are given to the dialog along with the
                // current id.
                var availableIds = dataAccessService.GetElementIds(type);
                var oldValue = panel.PanelId;
                var renumber = new RenumberDialog(Application.Current.MainWindow, string.Empty, oldValue, availableIds, false, type.ToString());

                var result = dialogService.ShowDialogWindow(renumber, renumber);
                if (!result)
                {
                    return;
                }
                // No events are published when the dialog returns the same number as before.
                if (oldValue != renumber.NewIdNumber)
                {
                    RenameParameter param = new RenameParameter();
                    param.Source = oldValue;
                    param.Type = panel.Type;
                    param.ChangeValue = renumber.NewIdNumber;
                    eventAggregator.GetEvent<ScreenRenumberingEvent>().Publish(param); // to check the identifier we still have to save the values, otherwise the wizard is already updated
                    eventAggregator.GetEvent<ScreenRenumberedEvent>().Publish(param);
                }
            }
            else
            {
                // Every selection that is not a panel is treated as a folder here.
                var folder = mSelectedItem as IScreenFolderModel;
                var root = mSelectedItem.RootItem as IScreenFolderModel;
                var renumber = new FolderRenameDialog(Application.Current.MainWindow, string.Empty, folder.Name, root);
                var result = dialogService.ShowDialogWindow(renumber, renumber);
                if (!result)
                {
                    return;
                }
                RenameParameter param = new RenameParameter();
                // The trailing separator is trimmed from the folder path, so a folder path ending
                // in "A\B\" is published as "A\B".
                param.Source = TreeModelHelper.GetFolderPath(mSelectedItem).TrimEnd(Path.DirectorySeparatorChar);
                param.Type = mSelectedItem.Type;
                param.ChangeValue = renumber.NewFolderName;
                eventAggregator.GetEvent<FolderRenameEvent>().Publish(param);
            }
        }

        /// <summary>
        /// Deletes every selected screen, content and deletable folder after a Yes/No confirmation.
        /// All the undo commands are pushed as one step.
        /// </summary>
        public void DeletePanel()
        {
            if (SelectedItems?.Count > 0)
            {
                ITreeModel selectedItem = null;
                string undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly + InfraConst.Localization.Unstack_DeletePanels)
                + " " + "(" + SelectedItems.Count + ")";
                List<PanelTreeModelUndoableCommand> undoableCommands = new List<PanelTreeModelUndoableCommand>();
                // The loop below removes entries from SelectedItems, so it walks this snapshot
                // instead.
                IList<IUniverseItem> selectedTreeModels = SelectedItems.ToList();
                int folderCount = 0, panelCount = 0;
                if (selectedTreeModels.Count == 1)
                {
                    var model = selectedTreeModels.First() as ITreeModel;
                    if (model != null)
                    {
                        if (model is IScreenFolderModel)
                        {
                            var folderModel = model as IScreenFolderModel;
                            undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                               InfraConst.Localization.Unstack_DeleteFolder) + " " + folderModel.Name;
                        }
                        else if (model is IPanelTreeModel)
                        {
                            var panelModel = model as IPanelTreeModel;
                            undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                                InfraConst.Localization.Unstack_DeletePanel) + " " + panelModel.PanelId;
                        }
                    }
                }
                var title = LocExtension.GetLocalizedValue<string>($"{InfraConst.Localization.ScreenDesignLocalizationAssembly}CMB_UNDOSTACK_DELETEPANEL");
                var message = LocExtension.GetLocalizedValue<string>($"{InfraConst.Localization.ScreenDesignLocalizationAssembly}PB_DELETE_MESSAGE");
                var msg = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>($"{InfraConst.Localization.MainLocalizationAssembly}MSG_DELETE_SELECTEDPANELS"));
                // Deletion goes ahead only for a non-null true result. The default button is the
                // second one, No.
                var result = _messageService.ShowMessage(msg, LocExtension.GetLocalizedValue<string>($"{InfraConst.Localization.MainLocalizationAssembly}MSG_INFO_QUESTION"),
                                              MessageType.Question, DialogButtons.YesNo, DefaultMessageActionButton.Second);
                if (result != null && (bool)result)
                {
                    try
                    {
                        // Progress runs inside try/finally, so EndProgress is called even if a
                        // deletion step throws.
                        _progressBarService?.StartProgress(title, message, true);

                        foreach (var selectedItems in selectedTreeModels)
                        {
                            selectedItem = selectedItems as ITreeModel;
                            // Items whose Type is Panels fail this test and go to the folder
                            // branch instead.
                            if (selectedItem is IPanelTreeModel && selectedItem.Type != ScreenDesignItemType.Panels.ToString())
                            {

                                var panel = selectedItem as IPanelTreeModel;
                                var deletingId = panel.PanelId;
                                var deletingType = panel.Type;
                                var type = panel.PanelId;
                                var panelType = panel.Type;
                                ITreeModel parentModel = null;
                                var itemtype = CommonHelper.Parse(panel.Type);

                                // Finds the parent folder used for the undo path. Content and
                                // ContentsFolder use the contents root. Screen-like types use the
                                // screens folder that holds this PanelId. Folder and any other
                                // type leave parentModel null.
                                switch (itemtype)
                                {
                                    case ScreenDesignItemType.Content:
                                    case ScreenDesignItemType.ContentsFolder:
                                        parentModel = RootContentsData;

                                        break;

                                    case ScreenDesignItemType.Screen:
                                    case ScreenDesignItemType.MasterScreen:
                                    case ScreenDesignItemType.Panel:
                                    case ScreenDesignItemType.Panels:
                                    case ScreenDesignItemType.Group:

                                        parentModel = TreeModelHelper.GetPanelFolder(RootScreensData, panel.PanelId);
                                        break;

                                    case ScreenDesignItemType.Folder:
                                        break;
                                    default:
                                        break;
                                }

                                // Items with no parent are skipped. They are not counted and not
                                // removed from SelectedItems.
                                if (parentModel == null)
                                {
                                    continue;
                                }
                                var path = TreeModelHelper.GetFolderPath(parentModel);
                                // The undo command and its index are created before the generator
                                // cleanup and the deletion events run.
                                var idx = GetIndexOfSelectedItem(selectedItem);
                                PanelTreeModelUndoableCommand undo = new PanelTreeModelUndoableCommand(UndoableAction.Delete, path, panel.PanelId,
                                                                                               false, panel.Type, eventAggregator, modelFactory, dataAccessService, resourceService, idx);
                                RemoveIdFromScreenGenerator(deletingId, deletingType);
                                // ScreenDeletingEvent is published before ScreenDeleteEvent. Its
                                // tuple repeats the id and the type, because type and panelType
                                // hold the same values as deletingId and deletingType.
                                this.eventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(deletingId, type, deletingType, panelType));
                                eventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(deletingId, deletingType));

                                CommonHelper.HandleInitialScreenId(panel.PanelId, parentModel, itemtype);

                                undoableCommands.Add(undo);
                                panelCount++;
                                SelectedItems?.Remove(selectedItems);
                            }
                            else
                            {
                                var folder = selectedItem as IScreenFolderModel;
                                if (folder != null)
                                {
                                    // A folder is deleted only when it has no children or
                                    // IsChildMasterScreen returns true. Any other folder stays
                                    // selected and is not counted.
                                    if (folder.Children.Count == 0 || IsChildMasterScreen(folder))
                                    {
                                        var path = TreeModelHelper.GetFolderPath(folder).TrimEnd(Path.DirectorySeparatorChar);
                                        try
                                        {
                                            // The undo command is added to the list before
                                            // DeleteFolder runs.
                                            var idx = GetIndexOfSelectedItem(selectedItem);
                                            PanelTreeModelUndoableCommand undoableCmd =
                                                new PanelTreeModelUndoableCommand(UndoableAction.Delete, path, folder.Id,
                                                    true, folder.Type, eventAggregator, modelFactory, dataAccessService, resourceService, idx);
                                            undoableCommands.Add(undoableCmd);
                                            DeleteFolder(path);

                                            folderCount++;
                                            SelectedItems?.Remove(selectedItems);
                                        }
                                        catch (UnauthorizedAccessException ex)
                                        {
                                            Logger.Error(ex);
                                        }
                                        catch (Exception exception)
                                        {
                                            Logger.Error(exception);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        _progressBarService?.EndProgress();
                    }
                }
                // Nothing is pushed when no item was processed, which includes the user answering
                // No. Otherwise every command goes onto the stack as one undo step.
                if (undoableCommands.Any())
                {
                    if (selectedTreeModels.Count == 1)
                    {
                        // For a single item the description is built from the item itself, so the
                        // counts are passed as zero.
                        undoDescription = GetDescriptionForDelete(selectedTreeModels, selectedTreeModels.Count, 0, 0);
                    }
                    else
                    {
                        undoDescription = GetDescriptionForDelete(selectedTreeModels, selectedTreeModels.Count, folderCount, panelCount);
                    }
                    CompositeCommand command = new CompositeCommand(undoableCommands) { Description = undoDescription };
                    UndoRedoStack.Push(command);
                }
                // The button states and copy/paste availability are refreshed whether or not
                // anything was deleted.
                UpdateButtonsProperty();
                copyPasteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Removes the id from the screen generator's content records for every type. It then
        /// clears the modified-screens entry when type matches screen, or the modified-contents
        /// entry when type matches contents.
        /// </summary>
        private static void RemoveIdFromScreenGenerator(int id, string type)
        {
            ScreenGeneratorHelper.Instance.ScreenContentDelete(id, type);
            if (type == screen)
            {
                ScreenGeneratorHelper.Instance.RemoveModifiedScreens(id);
                return;
            }

            if (type == contents)
            {
                ScreenGeneratorHelper.Instance.RemoveModifiedContents(id);
            }                       
        }


        /// <summary>
        /// For a single item, builds the description from the localized delete-folder or
        /// delete-panel text plus the folder name or PanelName. Any other count is passed on to
        /// GetDescriptionForMutipleDelete.
        /// </summary>
        private string GetDescriptionForDelete(IList<IUniverseItem> treeModels, int selectedItemsCount, int folderCount, int panelCount)
        {
            string undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                                         InfraConst.Localization.Unstack_DeletePanel);
            if (selectedItemsCount == 1 && treeModels != null)
            {
                var folderModel = treeModels.First() as IScreenFolderModel;
                var selectedPanel = treeModels.First() as IPanelTreeModel;
                if (folderModel != null)
                {
                    undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                                         InfraConst.Localization.Unstack_DeleteFolder) + " " + folderModel.Name;
                }
                else if (selectedPanel != null)
                {
                    undoDescription = LocExtension.GetLocalizedValue<string>(InfraConst.Localization.ScreenDesignLocalizationAssembly +
                                     InfraConst.Localization.Unstack_DeletePanel) + " " + selectedPanel.PanelName;
                }
            }
            else
            {
                undoDescription = GetDescriptionForMutipleDelete(treeModels, folderCount, panelCount);
            }
            return undoDescription;
        }

        /// <summary>
        /// Picks a localization key and only adds the assembly prefix at the end. Folders together
        /// with panels, or zero counts, use Unstack_DeletePanel. Folders alone use
        /// Unstack_DeleteFolders. Panels alone use Unstack_DeletePanels when every selected item is
        /// a Screen, Unstack_DeleteContents when every one is a Content, and Unstack_DeletePanel
        /// for a mix. For example, deleting three screens gives Unstack_DeletePanels.
        /// </summary>
        private string GetDescriptionForMutipleDelete(IList<IUniverseItem> treeModels, int folderCount, int panelCount)
        {
            string undoDescription = InfraConst.Localization.Unstack_DeletePanel;
            if (folderCount > 0 && panelCount > 0)
            {
                undoDescription = InfraConst.Localization.Unstack_DeletePanel;
            }
            else if (folderCount > 0)
            {
                undoDescription = InfraConst.Localization.Unstack_DeleteFolders;
            }
            else if (panelCount > 0)
            {
                // The type check covers the whole selection passed in, including items the delete
                // loop skipped.
                if (treeModels.All(t => ((ITreeModel)t).Type == ScreenDesignItemType.Screen.ToString()))
                {
                    undoDescription = InfraConst.Localization.Unstack_DeletePanels;
                }
                else if (treeModels.All(t => ((ITreeModel)t).Type == ScreenDesignItemType.Content.ToString()))
                {
                    undoDescription = InfraConst.Localization.Unstack_DeleteContents;
                }
            }

            return LocExtension.GetLocalizedValue<string>(
                InfraConst.Localization.ScreenDesignLocalizationAssembly + undoDescription);
        }
    }
}
