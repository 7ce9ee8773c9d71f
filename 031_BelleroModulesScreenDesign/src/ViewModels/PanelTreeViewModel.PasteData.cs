/*
 * Builds a clipboard snapshot of a panel tree and pastes such snapshots back into the tree.
 * CreateClipboardData walks folders recursively and records each panel's saved data, tracking the
 * lowest panel ID seen. On paste, PasteData routes each snapshot by its item type to folder or
 * panel handling. Master screens and overwritten panels are removed and re-added through published
 * events. Each change is also added to pasteCommands as an undoable command. The helpers work out
 * insertion indexes, free screen IDs, folder names and copied folder properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Universe;
using Bellero.SharedInterfaces.Interfaces;
  
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;
using Microsoft.Win32;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.Infrastructure.Events;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.GraphicsDrawing;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
    {
        /// <summary>
        /// Returns a clipboard node for a panel or a folder, or null for any other model. minID is
        /// shared across the whole recursion and ends as the lowest panel ID found, with 0 meaning
        /// none has been seen yet.
        /// </summary>
        private PanelCopyClipboardData CreateClipboardData(ITreeModel root, ref int minID)
        {
            // * calc start screen id for paste
            // * fill the root folder
            // * fill the Panel Data

            int minPanelID = minID;
            PanelCopyClipboardData clipboard_data = null;

            if (root is IPanelTreeModel)
            {
                clipboard_data            = new PanelCopyClipboardData();
                clipboard_data.Type       = root.Type;

                IPanelTreeModel panelModel = root as IPanelTreeModel;
                // The screen is looked up by its panel ID and type; if the lookup yields null, the
                // node keeps only its Type and its default PanelId and PanelData.
                dataAccessService.DoAction(panelModel.PanelId, panelModel.Type.Parse(), screen =>
                {
                    if (screen != null)
                    {
                        clipboard_data.PanelId    = screen.Id;

                        // Zero counts as unset, so the first screen always sets the minimum.
                        // Example: minID 0, then screens 12 and 7 give 12 and then 7.
                        if ((minPanelID > screen.Id) || (0 == minPanelID))
                        {
                            minPanelID = screen.Id;
                        }

                        // The saved dictionary is what PasteMasterScreen and the paste helpers
                        // later read back, for example its "MasterScreenType" entry.
                        clipboard_data.PanelData  = screen.GetSaveDictionary();
                    }
                });

                // update min id
                minID = minPanelID;
            }
            else if (root is IScreenFolderModel)
            {
                clipboard_data            = new PanelCopyClipboardData();
                clipboard_data.Type       = root.Type;

                IScreenFolderModel folderModel = root as IScreenFolderModel;
                clipboard_data.FolderName = folderModel.Name;
                // A folder stores both its name and its own saved properties, so the paste side
                // can restore folder settings as well as its children.
                clipboard_data.PanelData  = folderModel.GetSaveDictionary();

                foreach (ITreeModel child in folderModel.Children)
                {
                    // minID is passed by ref so that panels in nested folders lower the same
                    // running minimum.
                    PanelCopyClipboardData child_data = CreateClipboardData(child, ref minID);

                    // Children that are neither panels nor folders return null and are left out of
                    // ChildData.
                    if (null != child_data)
                    {
                        clipboard_data.ChildData.Add(child_data);
                    }
                }
            }

            return clipboard_data;
        }

        private void CheckClipboard(object sender, EventArgs e)
        {
            // This is an event handler, so clipboard changes only refresh the enabled state of the
            // buttons.
            UpdateButtonsProperty();
        }

        private int GetPanelIDFromPath(string path)
        {
            // Pulls the number from a file name such as "panel42.dat", giving 42. Any path without
            // that pattern gives -1.
            Regex   regex   = new Regex(@"panel(\d+)\.dat");
            Match   match   = regex.Match(path);
            if (match.Success)
            {
                return int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            }

            return -1;
        }

        private  bool IsChildFolderName(string name, IScreenFolderModel root)
        {
            // Only direct child folders are checked, and they are matched on Description, not on
            // Name.
            foreach (IScreenFolderModel child in root.Children.OfType<IScreenFolderModel>())
            {
                if (child.Description == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the slot just after the selected item in its parent folder. Example: an item at
        /// index 2 gives 3. It returns null when a folder is selected, when there is no parent
        /// folder, or when the parent has no child list.
        /// </summary>
        private int? GetIndexToPasteItems(ITreeModel selectedItem)
        {
            if (selectedItem != null && selectedItem.RootItem != null && selectedItem.RootItem is IScreenFolderModel)
            {
                var screenFolder = selectedItem.RootItem as IScreenFolderModel;
                if (screenFolder.Children != null)
                {
                    if (selectedItem is IScreenFolderModel)
                    {
                        return null;
                    }
                    else
                    {
                        // If the item is not in Children, IndexOf gives -1 and the result is 0,
                        // which means the start of the list.
                        return screenFolder.Children.IndexOf(selectedItem) + 1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetIndexToPasteItems, this returns the item's own index and returns null when the
        /// item is not found.
        /// </summary>
        private int? GetIndexOfSelectedItem(ITreeModel selectedItem)
        {
            if (selectedItem != null && selectedItem.RootItem != null && selectedItem.RootItem is IScreenFolderModel)
            {
                var screenFolder = selectedItem.RootItem as IScreenFolderModel;
                if (screenFolder.Children != null)
                {
                    var index = screenFolder.Children.IndexOf(selectedItem);
                    if (index != -1)
                        return index;
                }
            }
            return null;
        }

        private int GetNextAvailableScreenId(int newId, IEnumerable<int> ids)
        {
            // Scans upward from newId to ScreenHelper.MaxScreenId and takes the first ID not in
            // use. Example: newId 5 with ids {5, 6, 8} gives 7. If every ID in that range is
            // taken, newId comes back unchanged.
            for (int i = newId; i <= Helpers.ScreenHelper.MaxScreenId; i++)
            {
                if (!ids.Contains(i))
                {
                    newId = i;
                    break;
                }
            }

            return newId;
        }

        /// <summary>
        /// Returns false when a helper fails or when the type is MasterScreen or Root. Any type not
        /// named in the switch skips both helpers but still returns true.
        /// </summary>
        private bool PasteData(ITreeModel root, PanelCopyClipboardData data, bool isParentPaste, ref IList<ITreeModel> pastedList, bool isOverwrite,List<IScreen> screenWithSameType, int? index = null)
        {
            switch (data.Type.Parse())
            {
                case ScreenDesignItemType.Invalid:
                case ScreenDesignItemType.Folder:
                case ScreenDesignItemType.GroupScreen:
                case ScreenDesignItemType.ScreenSet:
                    {
                        // The cast gives null when root is not a folder model; PasteFolderData
                        // receives that as it is.
                        if (!PasteFolderData(root as IScreenFolderModel, data, isParentPaste, ref pastedList, isOverwrite, screenWithSameType,index))
                        {
                            return false;
                        }

                        break;
                    }               
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.PanelDesigner:
                    {
                        if (!PastePanelData(root, data, isParentPaste, ref pastedList, screenWithSameType,index))
                        {
                            return false;
                        }

                        break;
                    }
                case ScreenDesignItemType.MasterScreen:
                case ScreenDesignItemType.Root:                  
                    {
                        return false;
                    }
            }

            // This step runs only after a successful paste. It receives root as an
            // IPropertyObject, which is null when root is not one.
            CommonHelper.HandleInitialScreenId(root as IPropertyObject);

            return true;
        }

        /// <summary>
        /// The service is resolved from the container on every access, not cached.
        /// </summary>
        private IResourceService resourceService => _unityContainer.Resolve<IResourceService>();

        public bool SupportsSearch => true;

        /// <summary>
        /// Maps Invalid to the text "Folder" and Folder to "GroupScreen". Every other type gives an
        /// empty string.
        /// </summary>
        private string SetTypeValue(ScreenDesignItemType screenDesignItemType)
        {
            string type_value = string.Empty;
            switch (screenDesignItemType)
            {
                case ScreenDesignItemType.Invalid:
                    type_value = ScreenDesignItemType.Folder.ToString();
                    break;
                case ScreenDesignItemType.Folder:
                    type_value = ScreenDesignItemType.GroupScreen.ToString();
                    break;
            }
            return type_value;
        }

        /// <summary>
        /// First renames the folder if needed, then copies the matching pasted properties onto it.
        /// Each change adds an undoable command to pasteCommands.
        /// </summary>
        private void SetFolderOverrideProperites(IScreenFolderModel folder_item, IDictionary<string, object> panelData, string newFolderName)
        {
            IPropertyObject folder_item_po = folder_item as IPropertyObject;

            if (folder_item_po != null)
            {
                if (folder_item.Name != newFolderName)
                {
                    string oldName = folder_item.Name;
                    string oldDescription = folder_item.Name;

                    folder_item.Name = newFolderName;

                    // Name is checked again after assignment, so a rename command is only recorded
                    // if the setter actually kept the new name.
                    if (string.Equals(folder_item.Name, newFolderName))
                    {
                        string parameter = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo);
                        UpdateNameCommand undoableCommand = new UpdateNameCommand(folder_item_po, oldName, oldDescription, newFolderName, selectedObjViewModel, "Name", parameter);
                        pasteCommands.Add(undoableCommand);
                    }
                }

                List<IProperty> screenFolderProperties = GetScreenFolderProperties(folder_item_po);
                // The copied properties are rebuilt from the saved dictionary and flattened with
                // all their nested children, so nested values are matched one by one.
                foreach (var property in folder_item.GetPropertiesFromDictionary(panelData))
                {
                    foreach (IProperty copiedProprtyChild in property.DescendantsAndSelf(x => x.Children))
                    {
                        // Struct containers are skipped because only their children hold values.
                        // ScreenID is never copied, so the target folder keeps its own ID.
                        if (copiedProprtyChild.Type != "Struct" && copiedProprtyChild.Name != "ScreenID")
                        {
                            // Matching is by name alone against the flattened target list, so the
                            // first property with that name wins.
                            IProperty matchingProp = screenFolderProperties.FirstOrDefault(x => x.Name == copiedProprtyChild.Name);
                            if (matchingProp != null)
                            {
                                IPropertyValue oldValue = matchingProp.Value;
                                folder_item_po.SetPropertyValue(matchingProp, copiedProprtyChild.Value);
                                // The old value is captured before SetPropertyValue, and the new
                                // value is read back afterwards, so undo and redo restore exactly
                                // what was applied.
                                CommonUpdatePropertyCommand undoableCommand = new Infrastructure.Helpers.CommonUpdatePropertyCommand(folder_item_po, matchingProp, matchingProp.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(matchingProp.Value), selectedObjViewModel);
                                pasteCommands.Add(undoableCommand);
                            }
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// Returns every property of the folder together with all its nested children in one flat
        /// list.
        /// </summary>
        private List<IProperty> GetScreenFolderProperties(IPropertyObject folder)
        {
            List<IProperty> properties = new List<IProperty>();
            foreach (IProperty element in folder.Properties)
            {
                properties.AddRange(element.DescendantsAndSelf(x => x.Children));
            }
            return properties;
        }

        private string GetFolderNameForPaste(IScreenFolderModel treedata, string copiedFolderName, string existingFolderName)
        {
            // Pasting onto a folder of the same name keeps that name. A name already used anywhere
            // under treedata is replaced by a generated one. Otherwise the copied name is used.
            if (copiedFolderName == existingFolderName)
            {               
                return existingFolderName;
            }
            if (RecursiveCheckForFolderName(treedata, copiedFolderName))
            {
                return GetNewFolderName(treedata);
            }
            return copiedFolderName;
        }

        private bool PasteMasterScreen(ITreeModel root, PanelCopyClipboardData data, bool isOverwrite,List<IScreen> screenWithSameType)
        {
            // * create master screen
            string root_folder = (Bellero.DomainLayer.Helpers.ScreenDesign.TreeModelHelper.GetFolderPath(root));

            // When overwriting, the existing master screen with the same ID is removed first. A
            // REMOVED command is recorded, then the deleting and delete events are published.
            if (data.IsOverwrite)
            {
                IScreen screen = screenWithSameType.First(x => x.Id == data.PanelId);
                var deleteMasterCmd = new PanelTreeModelUndoableCommand(UndoableAction.REMOVED, root_folder, screen.Id, false, screen.Type,
                                                                eventAggregator, modelFactory, dataAccessService, resourceService);

                pasteCommands.Add(deleteMasterCmd);

                eventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(screen.Id, screen.Id,
                                                                        screen.Type, screen.Type));
                eventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(screen.Id, screen.Type));
            }

            int panelId = data.PanelId;
            // A PanelId of -1 marks snapshot data with no usable ID, and the paste stops there.
            if (-1 == panelId)
            {
                return false;
            }

            try
            {
                AddMasterScreenParameter param = new AddMasterScreenParameter();
                data.PanelData.TryGetValue("MasterScreenType", out string type);
                IDictionary<string, object> panelData = data.PanelData;
                param.Data = panelData;
                param.Type = type;
                param.ScreenId = panelId;
                // The folder path is passed without its trailing backslash.
                param.RootFolder = root_folder.TrimEnd('\\');

                if (root is IUniverseItem)
                    param.ParentFolder = (root as IUniverseItem).UniverseParent as IScreenFolderModel;
                // The ADDED command is recorded only for overwrites, so it pairs with the REMOVED
                // command above for undo.
                if (data.IsOverwrite)
                {
                    var undoRedoCommand = new PanelTreeModelUndoableCommand(UndoableAction.ADDED, root_folder, param.ScreenId, false, data.Type,
                                                                            eventAggregator, modelFactory, dataAccessService, resourceService)
                                                                            {
                                                                                Description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_PastePanel) + "MasterScreen",

                                                                            };
                    pasteCommands.Add(undoRedoCommand);
                }

                // The master screen is created by whoever handles this event. It is then fetched
                // by ID, initialized if found, and validated. Any exception in these steps makes
                // the method return false.
                eventAggregator.GetEvent<ExecAddMasterScreen>().Publish(param);
                IMasterScreen masterScreen = dataAccessService.GetElement(param.ScreenId, ScreenDesignItemType.MasterScreen) as IMasterScreen;
                masterScreen?.Initialize();
                ScreenDesignViewModelHelpers.ValidateOperations(masterScreen);
            }
            catch
            {
                // Error: Load the panel data into memory and create a master screen fron the data.
                return false;
            }

            return true;
        }

        // calc target id for paste special case
        private int GetExpectedID(int panelId, int minID)
        {
            // Moves a copied ID so the group keeps its spacing but starts at
            // startScreenIdForPaste. Example: panelId 12, minID 10 and a start of 100 give 102.
            return panelId + startScreenIdForPaste - minID;
        }

        /// <summary>
        /// Removes the child panel whose PanelId matches the pasted one. Its position is returned
        /// through index so the pasted panel can take the same slot.
        /// </summary>
        private void RemoveOverwritePanel(IScreenFolderModel parentfolder, string folder_path, PanelCopyClipboardData data, List<IScreen> screenWithSameType, ref int? index)
        {
            var foundPanel = parentfolder.Children.FirstOrDefault(
                            x => (x as IPanelTreeModel)?.PanelId == data.PanelId) as IPanelTreeModel;
            if (foundPanel != null)
            {
                // index is set only when a match is found. Otherwise the caller's value stays as
                // it was.
                index = parentfolder.Children.IndexOf(foundPanel);
                var deletePanelCmd = new PanelTreeModelUndoableCommand(UndoableAction.REMOVED, folder_path,
                            data.PanelId, false, foundPanel.Type,
                            eventAggregator, modelFactory, dataAccessService, resourceService, index);

                // The REMOVED command carries the old index so that undo puts the panel back in
                // the same place.
                pasteCommands.Add(deletePanelCmd);
                eventAggregator.GetEvent<ScreenDeletingEvent>().Publish(new Tuple<int, int, string, string>(foundPanel.PanelId, foundPanel.PanelId,
                                                                        foundPanel.Type, foundPanel.Type));
                eventAggregator.GetEvent<ScreenDeleteEvent>().Publish(new Tuple<int, string>(foundPanel.PanelId, foundPanel.Type));
            }
        }

    }
}
