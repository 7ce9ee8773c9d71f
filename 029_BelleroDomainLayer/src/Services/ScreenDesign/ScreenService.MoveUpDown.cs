/*
 * Part of the screen service that reorders items in the screen-design tree and keeps each folder's
 * master-screen navigation list in step with the tree. MoveUp and MoveDown run over the selected
 * items in list order. Content items are only swapped with a sibling. Screen-like items either
 * swap with a sibling, move into a neighbouring folder, or leave their folder for the parent
 * level, depending on their position. After every move that changes parent, the navigation entry
 * is removed from the old master screen, added to the new one, positioned to match the tree, and
 * the parent-child layout is updated. Alongside this sit helpers for counting screens, rename
 * checks, validation registration, binding-info assembly and error publishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using System.Threading.Tasks;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Models.Events;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        /// <summary>
        /// Builds a dictionary holding Name and Properties only when at least one category under
        /// "Properties" yields a non-empty property list; in every other case, including a null or
        /// non-dictionary input, it returns an empty dictionary.
        /// </summary>
        private Dictionary<string, object> GetScreenProperties(object properties)
        {
            Dictionary<string, object> mainProperties = properties as Dictionary<string, object>;
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<object> categories = new List<object>();
            if (mainProperties != null && mainProperties.ContainsKey("Properties"))
            {
                (mainProperties?["Properties"] as List<object>)?.ForEach(item =>
                {
                    Dictionary<string, object> categoryProperties = GetPropertyList(item);
                    if (categoryProperties.Count > 0)
                    {
                        categories.Add(categoryProperties);
                    }
                });
                if (categories.Count > 0)
                {
                    result.Add("Name", mainProperties?["Name"]);
                    result.Add("Properties", categories);
                }
            }
            return result;
        }

        /// <summary>
        /// Counts leaf items recursively, treating every child that is not a folder as one screen,
        /// so a folder holding [screen, folder[screen, screen], content] gives 1 + 2 + 1 = 4; an
        /// empty subfolder adds 0.
        /// </summary>
        private int GetScreensCount(IScreenFolderModel screenFolder)
        {
            int count = 0;
            if (screenFolder?.Children == null)
                return count;

            foreach (ITreeModel model in screenFolder.Children)
            {
                IScreenFolderModel folder = model as IScreenFolderModel;
                count += (folder != null ? GetScreensCount(folder) : 1);
            }
            return count;
        }

        /// <summary>
        /// Registration runs on a background task, so the ScreenCount and ContentCount validators
        /// may not yet exist when this method returns.
        /// </summary>
        private void InitializeValidationMethods()
        {
            Task.Run(() =>
            {
                var parameters = new Dictionary<string, object>();
                // Both validators receive the same parameter dictionary, which carries this
                // service instance under the key "Service".
                parameters.Add("Service", this);

                string key = "ScreenCount";
                ScreenServiceValidator.GetValidationFunction(key);
                AddValidationFunction("ScreenCount", parameters);

                AddValidationFunction("ContentCount", parameters);
            });
        }

        /// <summary>
        /// Lets callers pass a null progress callback; the notification is then skipped.
        /// </summary>
        private void InvokeProgressNotification(Action<int, string, string> progressNotification, int progress, string msg, string msgarg)
        {
            progressNotification?.Invoke(progress, msg, msgarg);
        }

        private bool IsContentExist(int id)
        {
            return DoesIdExist(id, ScreenDesignItemType.Content.ToString());
        }

        private bool IsScreenExist(int id)
        {
            return DoesIdExist(id, ScreenDesignItemType.Screen.ToString());
        }

        /// <summary>
        /// Slide, StackPanel, Screen, Tab_View and GridView count as screens and go through the
        /// navigation-aware move paths; Content, ScreenFolder and any other parsed type fall
        /// through to false and are moved as plain contents.
        /// </summary>
        private bool IsScreens(string type)
        {
            bool value = false;
            switch (type.Parse())
            {
                case ScreenDesignItemType.Slide:
                case ScreenDesignItemType.StackPanel:
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.Tab_View:
                case ScreenDesignItemType.GridView:
                    value = true;
                    break;
                case ScreenDesignItemType.Content:
                case ScreenDesignItemType.ScreenFolder:
                    value = false;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Returns null when the element found for the index is not an IScreenModel.
        /// </summary>
        private IScreenModel LoadPanel(int index, ScreenDesignItemType screenDesignItemType)
        {
            return GetElement(index, screenDesignItemType) as IScreenModel;
        }

        /// <summary>
        /// Items are processed one at a time in list order, each against the tree as earlier moves
        /// left it.
        /// </summary>
        private void MoveDown(List<ITreeModel> items)
        {
            if (items?.Count > 0)
            {
                foreach (ITreeModel item in items)
                {
                    if (IsScreens(item.Type))
                        MoveDownScreens(item);
                    else
                        MoveDownContents(item);
                }
            }
        }
        /// <summary>
        /// Swaps the item with its next sibling in its parent's Children; an item already last
        /// stays where it is. The item is expected to be a child of its RootItem.
        /// </summary>
        private void MoveDownContents(ITreeModel item)
        {
            int index = -1;
            ScreenFolderModel folderModel = item?.RootItem as ScreenFolderModel;
            IUniverseItem universeItem = item as IUniverseItem;
            if (folderModel != null && universeItem != null)
            {
                index = folderModel.Children.IndexOf(universeItem);
                if (index + 1 < folderModel.Children.Count)
                    folderModel.Children.Move(index, index + 1);
            }
        }
        /// <summary>
        /// For a Screen the IScreen is fetched by its PanelId; for the other screen-like types the
        /// item is a folder and its MasterScreen stands in for it, and this value decides whether
        /// navigation is updated at all.
        /// </summary>
        private void MoveDownScreens(ITreeModel item)
        {
            int index = -1;
            ScreenFolderModel folderModel = item?.RootItem as ScreenFolderModel;
            IUniverseItem universeItem = item as IUniverseItem;
            if (folderModel != null && universeItem != null)
            {
                int count = folderModel.Children.Count;
                index = folderModel.Children.IndexOf(universeItem);
                ScreenDesignItemType screenDesignItemType = item.Type.Parse();
                IScreen screen = null;
                if (screenDesignItemType == ScreenDesignItemType.Screen)
                {
                    IPanelTreeModel panelTreeModel = item as IPanelTreeModel;
                    if (panelTreeModel != null)
                        screen = GetElement(panelTreeModel.PanelId, screenDesignItemType);
                }
                else
                {
                    screen = (item as ScreenFolderModel)?.MasterScreen;

                }
                // The last child leaves its folder for the parent level; any other child is
                // handled within its current folder.
                if (index == count - 1)
                {
                    MoveDownToDifferentLevel(folderModel, item, universeItem, screen, index);
                }
                else if (index + 1 < count)
                {
                    MoveDownToSameLevel(folderModel, item, universeItem, screen, index, screenDesignItemType);
                }
            }
        }
        /// <summary>
        /// Moves the last child of a folder out to the parent, placing it directly after that
        /// folder. Nothing happens when the folder has no parent folder or is not found among the
        /// parent's children, so items at the root level stay last.
        /// </summary>
        private void MoveDownToDifferentLevel(ScreenFolderModel screenFolderModel, ITreeModel item, IUniverseItem universeItem, IScreen screen, int index)
        {
            ScreenFolderModel parentFolderModel = screenFolderModel.RootItem as ScreenFolderModel;
            bool isAllChildrenAreNavigation = false;
            if (parentFolderModel != null)
            {
                int screenFolderModelIndex = parentFolderModel.Children.IndexOf(screenFolderModel);
                if (screenFolderModelIndex >= 0)
                {
                    screenFolderModel.Children.RemoveAt(index);
                    item.RootItem = parentFolderModel;
                    // SetTypeOnMove runs after RootItem is reassigned, and its result later
                    // decides the layout change for the moved item.
                    isAllChildrenAreNavigation = SetTypeOnMove(parentFolderModel, item);
                    if (screen != null)
                    {
                        screenFolderModel.MasterScreen?.GetNavigationSwitch(screen.Id);
                        // Inserting at the folder's index + 1 puts the item right below the
                        // folder; when the folder is the parent's last child the item is appended
                        // instead.
                        if ((screenFolderModelIndex + 1) < parentFolderModel.Children.Count)
                            parentFolderModel.Children.Insert(screenFolderModelIndex + 1, universeItem);
                        else
                            parentFolderModel.Children.Add(universeItem);
                        screenFolderModel.MasterScreen?.RemoveNavigationScreen(screen.Id);
                        if (parentFolderModel.MasterScreen != null)
                        {
                            // The folder's own navigation entry in the parent master is located
                            // before the new entry is added, so its index is not shifted by the
                            // addition.
                            var currentNavObj = parentFolderModel.MasterScreen.GetNavigationSwitch(screenFolderModel.Id);
                            int? mmIndex = parentFolderModel.MasterScreen.GetNavigationSwitches()?.ToList().IndexOf(currentNavObj);
                            parentFolderModel.MasterScreen.AddNavigationScreen(screen.Id, screen);
                            int? count = parentFolderModel.MasterScreen.GetNavigationSwitches()?.Count();
                            // The new entry is taken as the last one (count - 1) and moved just
                            // after the folder's entry: with [A, F, B] and F at 1, adding S gives
                            // [A, F, B, S], and Move(3, 2) yields [A, F, S, B]. If the folder's
                            // entry is already last, the append already gives that order.
                            if (mmIndex.HasValue && count.HasValue && mmIndex.Value + 1 < count.Value)
                                parentFolderModel.MasterScreen.MoveNavigationPosition(count.Value - 1, mmIndex.Value + 1);
                            CallMasterScreenUpdateProperties(parentFolderModel, screen, item);
                        }
                    }
                    ChangeToParentChildLayout(isAllChildrenAreNavigation, item as ScreenFolderModel, parentFolderModel);
                }
            }
        }
        /// <summary>
        /// Handles a move down inside the same folder, either by swapping with the next sibling or
        /// by entering that sibling when it is a folder. The current navigation switch is captured
        /// before the tree changes.
        /// </summary>
        private void MoveDownToSameLevel(ScreenFolderModel screenFolderModel, ITreeModel item, IUniverseItem universeItem, IScreen screen, int index, ScreenDesignItemType screenDesignItemType)
        {
            ScreenFolderModel medicalSubfolder = screenFolderModel.Children[index + 1] as ScreenFolderModel;
            IPropertyObject currentNavigationSwitch = screenFolderModel.MasterScreen?.GetNavigationSwitch(screen?.Id);
            // A plain swap happens when the next sibling is not a folder, when a GridView would
            // enter another GridView, or when CheckForFolderLevelsBeforeMove refuses the nesting.
            if (medicalSubfolder == null
                    || (screenDesignItemType == ScreenDesignItemType.GridView && medicalSubfolder.Type == ScreenDesignItemType.GridView.ToString())
                    || !CheckForFolderLevelsBeforeMove(medicalSubfolder, item as ScreenFolderModel))
            {
                screenFolderModel.Children.Move(index, index + 1);
                if (screenFolderModel.MasterScreen != null)
                {
                    if (currentNavigationSwitch != null)
                    {
                        int? mmIndex = screenFolderModel.MasterScreen.GetNavigationSwitches()?.ToList().IndexOf(currentNavigationSwitch);
                        // The switch is moved one place forward only when it is not already the
                        // last navigation entry.
                        if (mmIndex != null && mmIndex.Value + 1 < (screenFolderModel.MasterScreen.GetNavigationSwitches()?.Count() ?? default(int?)))
                        {
                            screenFolderModel.MasterScreen.MoveNavigationPosition(mmIndex.Value, mmIndex.Value + 1);
                        }
                    }
                    else if (screenFolderModel.MasterScreen.MasterScreenType == "Slide")
                    {
                        // Without a switch, a Slide master takes the navigation position as the
                        // child index minus one, so a child moving from 3 to 4 gives
                        // MoveNavigationPosition(2, 3).
                        screenFolderModel.MasterScreen.MoveNavigationPosition(index - 1, index);
                    }
                }
            }
            else
            {
                int medicalSubfolderCount = medicalSubfolder.Children.Count;
                // Entering an empty folder is not done, so the item stays where it is in that
                // case.
                if (medicalSubfolderCount > 0)
                {
                    screenFolderModel.Children.RemoveAt(index);
                    item.RootItem = medicalSubfolder;
                    bool isAllChildrenAreNavigation = SetTypeOnMove(medicalSubfolder, item);

                    // The item becomes the folder's second child, inserted at 1 behind the
                    // existing first child, or appended when that first child is the only one.
                    if (medicalSubfolderCount == 1)
                        medicalSubfolder.Children.Add(universeItem);
                    else
                        medicalSubfolder.Children.Insert(1, universeItem);
                    if (screen != null)
                    {
                        screenFolderModel.MasterScreen?.RemoveNavigationScreen(screen.Id);
                        if (medicalSubfolder.MasterScreen != null)
                        {
                            medicalSubfolder.MasterScreen.AddNavigationScreen(screen.Id, screen);
                            var masterScreenNavigationSwitchCollection = medicalSubfolder.MasterScreen.GetNavigationSwitches();
                            // GetNextIndex supplies the target position for the new entry, which
                            // is taken to be the last one; out-of-range results fall back to the
                            // Slide rule below.
                            int mmIndex = GetNextIndex(medicalSubfolder, medicalSubfolder.RootItem as ScreenFolderModel);
                            if(mmIndex > -1 && mmIndex < masterScreenNavigationSwitchCollection?.Count())
                            {
                                medicalSubfolder.MasterScreen.MoveNavigationPosition(masterScreenNavigationSwitchCollection.Count() - 1, mmIndex);
                            }
                            else if (medicalSubfolder.MasterScreen.MasterScreenType == "Slide")
                            {
                                // For a Slide master the navigation list is taken to have one
                                // entry fewer than Children, so after insertion into a folder of 4
                                // children the new entry at 2 moves to 0, matching child index 1.
                                medicalSubfolder.MasterScreen.MoveNavigationPosition(medicalSubfolder.Children.Count - 2, 0);
                            }
                            CallMasterScreenUpdateProperties(medicalSubfolder, screen, item);
                        }
                    }
                    ChangeToParentChildLayout(isAllChildrenAreNavigation, item as ScreenFolderModel, medicalSubfolder);
                }
            }
        }

        /// <summary>
        /// Items are processed one at a time in list order, each against the tree as earlier moves
        /// left it.
        /// </summary>
        private void MoveUp(List<ITreeModel> items)
        {
            if (items?.Count > 0)
            {
                foreach (ITreeModel item in items)
                {
                    if (IsScreens(item.Type))
                        MoveUpScreens(item);
                    else
                        MoveUpContents(item);
                }
            }
        }
        /// <summary>
        /// Swaps the item with its previous sibling; the first child stays where it is.
        /// </summary>
        private void MoveUpContents(ITreeModel item)
        {
            int index = -1;
            ScreenFolderModel folderModel = item?.RootItem as ScreenFolderModel;
            IUniverseItem universeItem = item as IUniverseItem;
            if (folderModel != null && universeItem != null)
            {
                index = folderModel.Children.IndexOf(universeItem);
                if (index > 0)
                    folderModel.Children.Move(index, index - 1);
            }
        }
        /// <summary>
        /// Moves an item out of its folder to the parent, inserting it at the folder's former index
        /// so it lands directly above the folder. Nothing happens when the folder has no parent
        /// folder or is not found among the parent's children.
        /// </summary>
        private void MoveUpDifferentLevel(ScreenFolderModel screenFolderModel, ITreeModel item, IUniverseItem universeItem, IScreen screen, int index)
        {
            ScreenFolderModel parentFolderModel = screenFolderModel.RootItem as ScreenFolderModel;
            if (parentFolderModel != null)
            {
                int screenFolderModelIndex = parentFolderModel.Children.IndexOf(screenFolderModel);
                if (screenFolderModelIndex >= 0)
                {
                    screenFolderModel.Children.RemoveAt(index);
                    item.RootItem = parentFolderModel;
                    bool isAllChildrenAreNavigation = SetTypeOnMove(parentFolderModel, item);
                    screenFolderModel.MasterScreen?.GetNavigationSwitch(screen?.Id);
                    parentFolderModel.Children.Insert(screenFolderModelIndex, universeItem);
                    if (screen != null)
                    {
                        screenFolderModel.MasterScreen?.RemoveNavigationScreen(screen.Id);
                        // When the folder was the parent's first child, the moved screen now takes
                        // that first place, and its resource is updated through ResourceService if
                        // that service exists.
                        if (screenFolderModelIndex == 0)
                            ResourceService?.UpdateResource(screen);
                        if (parentFolderModel.MasterScreen != null)
                        {
                            IPropertyObject currentNavObj = parentFolderModel.MasterScreen.GetNavigationSwitch(screenFolderModel.Id);
                            int? mmIndex = parentFolderModel.MasterScreen.GetNavigationSwitches()?.ToList().IndexOf(currentNavObj);
                            parentFolderModel.MasterScreen.AddNavigationScreen(screen.Id, screen);
                            int? count = parentFolderModel.MasterScreen.GetNavigationSwitches()?.Count();
                            // The appended entry is moved into the folder's old navigation slot,
                            // placing it before the folder: [A, F, B] plus S becomes [A, F, B, S],
                            // then Move(3, 1) gives [A, S, F, B].
                            if (count.HasValue && mmIndex.HasValue && mmIndex.Value < count.Value && mmIndex.Value > -1)
                                parentFolderModel.MasterScreen.MoveNavigationPosition(count.Value - 1, mmIndex.Value);
                            else
                            {
                                if (parentFolderModel.MasterScreen.MasterScreenType == "Slide")
                                {
                                    // With children counted after insertion and the navigation
                                    // list one entry shorter, a parent of 5 children gives
                                    // MoveNavigationPosition(3, 2), stepping the last entry back
                                    // one place.
                                    int childrenCount = parentFolderModel.Children.Count;
                                    parentFolderModel.MasterScreen.MoveNavigationPosition(childrenCount - 2, childrenCount - 3);
                                }
                            }
                            CallMasterScreenUpdateProperties(parentFolderModel, screen, item);
                        }
                    }
                    ChangeToParentChildLayout(isAllChildrenAreNavigation, item as ScreenFolderModel, parentFolderModel);
                }
            }
        }
        /// <summary>
        /// Resolves the IScreen the same way as MoveDownScreens before choosing how to move.
        /// </summary>
        private void MoveUpScreens(ITreeModel item)
        {
            int index = -1;
            ScreenFolderModel folderModel = item?.RootItem as ScreenFolderModel;
            IUniverseItem universeItem = item as IUniverseItem;
            if (folderModel != null && universeItem != null)
            {
                index = folderModel.Children.IndexOf(universeItem);
                ScreenDesignItemType screenDesignItemType = item.Type.Parse();
                IScreen screen = null;
                if (screenDesignItemType == ScreenDesignItemType.Screen)
                {
                    IPanelTreeModel panelTreeModel = item as IPanelTreeModel;
                    if (panelTreeModel != null)
                        screen = GetElement(panelTreeModel.PanelId, screenDesignItemType);
                }
                else
                {
                    screen = (item as ScreenFolderModel)?.MasterScreen;
                }
                // Child 0, and child 1 in any folder that has a parent, leave the folder; in
                // nested folders child 0 stays first and items move up past it only by leaving.
                if (index == 0 || (index == 1 && folderModel.RootItem != null))
                {
                    MoveUpDifferentLevel(folderModel, item, universeItem, screen, index);
                }
                else if (index > 0)
                {
                    MoveUpToSameLevel(folderModel, item, universeItem, screen, index, screenDesignItemType);
                }
            }
        }
        /// <summary>
        /// Handles a move up inside the same folder, either by swapping with the previous sibling
        /// or by entering it when it is a folder. The navigation switch is captured before the tree
        /// changes.
        /// </summary>
        private void MoveUpToSameLevel(ScreenFolderModel screenFolderModel, ITreeModel item, IUniverseItem universeItem, IScreen screen, int index, ScreenDesignItemType screenDesignItemType)
        {
            ScreenFolderModel medicalSubfolder = screenFolderModel.Children[index - 1] as ScreenFolderModel;
            IPropertyObject currentNavigationSwitch = screenFolderModel.MasterScreen?.GetNavigationSwitch(screen?.Id);
            // These are the same rules for a plain swap as in MoveDownToSameLevel: no folder
            // above, GridView into GridView, or a refused nesting check.
            if (medicalSubfolder == null
                || (screenDesignItemType == ScreenDesignItemType.GridView && medicalSubfolder.Type == ScreenDesignItemType.GridView.ToString())
                || !CheckForFolderLevelsBeforeMove(medicalSubfolder, item as ScreenFolderModel))
            {
                screenFolderModel.Children.Move(index, index - 1);
                if (screenFolderModel.MasterScreen != null && (screenFolderModel.MasterScreen.MasterScreenType == "Slide" || currentNavigationSwitch != null)) 
                {
                    int? mmIndex = screenFolderModel.MasterScreen.GetNavigationSwitches()?.ToList().IndexOf(currentNavigationSwitch);
                    // The switch moves back one place only when it is not already first; a missing
                    // switch gives no match and falls through to the Slide rule.
                    if (mmIndex != null && 
                        mmIndex.Value - 1 < (screenFolderModel.MasterScreen.GetNavigationSwitches()?.Count() ?? default(int?)) && 
                        mmIndex.Value - 1 > -1
                        )
                    {
                        screenFolderModel.MasterScreen.MoveNavigationPosition(mmIndex.Value, mmIndex.Value - 1);
                    }
                    else if (screenFolderModel.MasterScreen.MasterScreenType == "Slide")
                    {
                        // Uses the child-index-minus-one rule for Slide masters, so a child moving
                        // from 3 to 2 gives MoveNavigationPosition(2, 1).
                        screenFolderModel.MasterScreen.MoveNavigationPosition(index - 1, index - 2);
                    }
                }
            }
            else
            {
                // An empty folder above is not entered, and the item does not move.
                if (medicalSubfolder.Children.Count > 0)
                {
                    screenFolderModel.Children.RemoveAt(index);
                    item.RootItem = medicalSubfolder;
                    bool isAllChildrenAreNavigation = SetTypeOnMove(medicalSubfolder, item);

                    // Appending makes the item the folder's last child, directly above where it
                    // was, so the navigation entry added at the end already matches the tree and
                    // needs no repositioning.
                    medicalSubfolder.Children.Add(universeItem);
                    if (screen != null)
                    {
                        screenFolderModel.MasterScreen?.RemoveNavigationScreen(screen.Id);
                        if (medicalSubfolder.MasterScreen != null)
                        {
                            medicalSubfolder.MasterScreen.AddNavigationScreen(screen.Id, screen);
                            CallMasterScreenUpdateProperties(medicalSubfolder, screen, item);
                        }
                    }
                    ChangeToParentChildLayout(isAllChildrenAreNavigation, item as ScreenFolderModel, medicalSubfolder);

                }
            }
        }

        /// <summary>
        /// Cancels a Name change on a saved model (Id other than -1) when any element of the target
        /// type already has exactly that name; the comparison is case-sensitive. Other property
        /// changes are never cancelled here.
        /// </summary>
        private void OnBaseCancelIPropertyChanged(object sender, PropertyChangedCancelEventArgs e, ScreenDesignItemType targetType)
        {
            IScreenModel screenModel = sender as IScreenModel;
            if (e.Name == "Name" && screenModel != null && screenModel.Id != -1)
            {
                bool cancel = false;
                string newName = e.Value.ToString();
                var matchingScreenIds = GetElementIds(targetType);
                foreach (int id in matchingScreenIds)
                {
                    if (GetElementName(id, targetType) == newName)
                    {
                        cancel = true;
                        break;
                    }
                }
                e.Cancel = cancel;
            }
        }
        private void OnContentCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            OnBaseCancelIPropertyChanged(sender, e, ScreenDesignItemType.Content);
        }
        private void OnScreenCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            OnBaseCancelIPropertyChanged(sender, e, ScreenDesignItemType.Screen);
        }
        /// <summary>
        /// Folder renames are checked against names across the whole RootScreens tree through
        /// RecursiveCheckForFolderName, whose result becomes the Cancel flag.
        /// </summary>
        private void OnScreenFolderCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            IScreenFolderModel screenFolderModel = sender as IScreenFolderModel;
            if (e.Name == "Name" && screenFolderModel != null && screenFolderModel.Id != -1)
            {
                string newName = e.Value.ToString();
                e.Cancel = RecursiveCheckForFolderName(RootScreens, newName);
            }
        }

        /// <summary>
        /// Returns {"Screen": {ScreenId, ScreenType, optional Resource, Bindings}}. The Bindings
        /// list holds the screen's own properties first, when any exist, then graphical-object
        /// bindings, then script bindings, in that order.
        /// </summary>
        private Dictionary<string, object> PrepareBindingInfo(Dictionary<string, object> dic, IScreen screen)
        {
            List<object> bindingCollection = new List<object>();
            Dictionary<string, object> screenResultBindingInfo = new Dictionary<string, object>();
            screenResultBindingInfo.Add("ScreenId", screen.Id);
            screenResultBindingInfo.Add("ScreenType", screen.Type);
            var screenPropertiesDictionary = GetScreenProperties(dic);
            if (screenPropertiesDictionary.Count > 0)
            {
                bindingCollection.Add(screenPropertiesDictionary);
            }
            Dictionary<string, object> graphicalObjectsDic = dic?["GraphicalObjects"] as Dictionary<string, object>;
            var graphicalObjectsResult = GetGraphicalObjectsData(graphicalObjectsDic);
            if (graphicalObjectsResult.Count > 0)
            {
                // Resource is added only when the graphical objects yield data, so consumers must
                // allow for the key being absent.
                screenResultBindingInfo.Add("Resource", graphicalObjectsResult);
            }
            FetchGraphiaclObjectsBindings(graphicalObjectsDic, bindingCollection);
            FetchScriptsBindings(screen, bindingCollection);
            // Bindings is always set, as an empty list when nothing was found.
            screenResultBindingInfo["Bindings"] = bindingCollection;
            return new Dictionary<string, object> { { "Screen", screenResultBindingInfo } };
        }

        /// <summary>
        /// Publishes the screen's error state whenever no build is running, including when
        /// appService is null. During a build it publishes only on the first validation pass.
        /// </summary>
        private void RaiseErrors(IScreenModel screen)
        {
            if (!appService?.IsBuild ?? true)
            {
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((screen as IValidate).GetErrorsOrEmpty()));
            }
            else if (appService?.IsFirstValidation ?? false)
            {
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((screen as IValidate).GetErrorsOrEmpty()));
            }
        }
    }
}
