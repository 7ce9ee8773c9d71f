/*
 * Loads, rebuilds, saves and deletes the screen-design data of a project: hierarchy trees for
 * screens, content folders, scripts and keypads, plus per-panel data and binding files under the
 * project's Screens, Contents and Scripts folders. LoadHierarchyData reads the screen tree and
 * loads the other roots, then rebuilds and saves any part that failed. Saving goes from SaveLight
 * or Save through pending panel removals, the disposer's forced save, SaveScreens and SaveScreen,
 * and finally SaveHierarchyData. Removal and id renaming keep the loadedContents and
 * loadedNavigationScreens dictionaries, the panel files and published events in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Properties;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using ScreenFolderModel = Bellero.DomainLayer.Models.ScreenDesign.ScreenFolderModel;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        #region Publics

        /// <summary>
        /// Returns the screen tree's load status, while rebuilding every root that could not be
        /// loaded as a side effect. An exception anywhere in the try block yields Fail; any flag
        /// not yet set by then stays false, so those roots are rebuilt as well. For example, if
        /// reading the screen file throws, the script and keypad defaults are also recreated and
        /// saved.
        /// </summary>
        public LoadHierarchyDataReturn LoadHierarchyData()
        {
            var isLoadScriptData = false;
            var iskeypad = false;
            var isLoadTreeDataOk = LoadHierarchyDataReturn.Success;

            try
            {
                // A null or empty path counts as a missing file, so the result becomes NoFile
                // rather than Fail.
                var path = GetHierarchyFilePath(ScreenDesignItemType.Screen);
                if (!string.IsNullOrEmpty(path)
                    && _serviceFileHelper.IsFileExist(path))
                {
                    // A file whose JSON is not an object at the top level casts to null here and
                    // is reported as Fail.
                    var treeData = JsonHelper.Deserialize(ExclusiveFileAccessor.Instance.ReadToEnd(path))
                        as Dictionary<string, object>;
                    if (treeData == null)
                    {
                        isLoadTreeDataOk = LoadHierarchyDataReturn.Fail;
                    }
                    else
                    {
                        // A fresh root folder is made before SetDictionary fills it, so earlier
                        // tree contents are not merged into the loaded data.
                        RootScreens = CreateFolder(ScreenDesignItemType.Screen.ToString(), string.Empty);
                        RootScreens.SetDictionary(treeData, out string createwithVersion);

                        // Only these two exact version strings are treated as errors; any other
                        // value, including an empty one, leads to pruning and Success.
                        if (createwithVersion == "0.00")
                        {
                            isLoadTreeDataOk = LoadHierarchyDataReturn.CtrlVersionLowerError;
                        }
                        else if (createwithVersion == "0.01")
                        {
                            isLoadTreeDataOk = LoadHierarchyDataReturn.CtrlVersionNewerError;
                        }
                        else
                        {
                            // Only a tree that passed the version check is pruned of panel entries
                            // whose data file is gone.
                            this.RemoveUnnecessaryTreeData(RootScreens);
                            isLoadTreeDataOk = LoadHierarchyDataReturn.Success;
                        }
                    }
                }
                else
                {
                    isLoadTreeDataOk = LoadHierarchyDataReturn.NoFile;
                }

                // The boolean result of loading the content folder is not used, unlike the script
                // and keypad results below.
                this.LoadFolderData(ScreenDesignItemType.Folder, ref this.RootContents);
                isLoadScriptData = this.LoadFolderData(ScreenDesignItemType.Script, ref this.RootScripts);
                iskeypad = this.LoadFolderData(ScreenDesignItemType.Keypad, ref this.RootKeypad);
            }
            catch
            {
                isLoadTreeDataOk = LoadHierarchyDataReturn.Fail;
            }

            // NoFile, Fail and both version errors all end here, so any of them replaces the
            // screen and content trees with defaults and writes them to disk.
            if (isLoadTreeDataOk != LoadHierarchyDataReturn.Success)
            {
                this.CreateLoadHierarchyDataFromFile(ScreenDesignItemType.Screen);

                // The default master screen is created with id 1, and its NavigationSwitch label
                // is set to DefaultScreenName before it is added under the root.
                var master = this.CreateDefaultScreen(ScreenDesignItemType.MasterScreenIdSetting, 1);
                ((IPropertyCollectionCore)((IPropertyCollectionCore)master.Properties)["NavigationSwitch"])
                    ["Label"] = DefaultScreenName;
                this.AddElement(master, this.RootScreens.Name);

                this.CreateLoadHierarchyDataFromFile(ScreenDesignItemType.Folder);

                this.SaveHierarchyData();
            }

            // Each of the following rebuild blocks saves the whole hierarchy again, so several
            // disk writes can occur in one load.
            if (!isLoadScriptData)
            {
                this.CreateLoadHierarchyDataFromFile(ScreenDesignItemType.Script);
                this.LoadScriptsFolder();
                this.SaveHierarchyData();
            }

            if (!iskeypad)
            {
                this.CreateLoadHierarchyDataFromFile(ScreenDesignItemType.Keypad);
                this.AddKeypadElement();
                this.SaveHierarchyData();
            }

            return isLoadTreeDataOk;
        }

        /// <summary>
        /// Moves the given items and, when the move changes which root folder the first item
        /// belongs to, updates the initial-screen id on both the old and the new root. items must
        /// not be empty, since First throws on an empty list.
        /// </summary>
        public void MoveItemsUpDown(List<ITreeModel> items, bool isMoveUp)
        {
            var rootFolder = items.First() as IPanelTreeModel;
            // The root is captured before the move because MoveUp and MoveDown may change
            // RootItem, and the old value is needed for the comparison afterwards.
            IPropertyObject oldRootItem = null;
            if (rootFolder != null)
            {
                oldRootItem = rootFolder.RootItem as IPropertyObject;
            }

            if (isMoveUp)
            {
                this.MoveUp(items);
            }
            else
            {
                this.MoveDown(items);
            }

            // Roots are compared by Id rather than by reference; when the ids are equal, no
            // initial-screen handling is done.
            if (oldRootItem != null && rootFolder != null
                && ((ScreenFolderModel)oldRootItem).Id != ((ScreenFolderModel)rootFolder.RootItem).Id)
            {
                CommonHelper.HandleInitialScreenId(oldRootItem);
                CommonHelper.HandleInitialScreenId((rootFolder != null ? rootFolder.RootItem : null) as IPropertyObject);
            }

            // The change event is published after every move, whether or not the root changed.
            this.eventPublisher.Publish(new ScreensFolderItemsChangedEvent());
        }

        public override void OnClosingProject()
        {
            // Clears the four named screen groups of MasterScreen before the base class closes the
            // project.
            new string[] { "Left", "Icon", "Slide", "Blank" }.ForEach(t => MasterScreen.ClearScreens(t));

            this.incrementalBuild = false;
            base.OnClosingProject();
            // IsDirty is reset after the base call, so the project is left clean no matter what
            // the base call did to it.
            this.IsDirty = false;
        }

        /// <summary>
        /// Fully deletes the element: notRemove is false, so the deleted and error events are
        /// published, the object is disposed, and simulation resources are removed too. The counts
        /// are then re-validated against what is left in the loaded collections.
        /// </summary>
        public void RemoveElement(IScreenModel element)
        {
            this.RemoveElementAt(
                element.Id,
                false,
                CommonHelper.Parse(element.Type));
            element.ValidateScreenObjectCount();
            this.ValidateProperty("ScreenCount", this.GetElementIds(ScreenDesignItemType.MasterScreenIdSetting).Count());
            this.ValidateProperty("ContentCount", this.GetElementIds(ScreenDesignItemType.Content).Count());
        }


        /// <summary>
        /// Only IScreenModel instances are removed; for any other IScreen, only the two counts are
        /// re-validated and nothing is deleted.
        /// </summary>
        public void RemoveElement(IScreen element)
        {
            if (element is IScreenModel)
            {
                this.RemoveElement((IScreenModel)element);
            }

            this.ValidateProperty("ScreenCount", this.GetElementIds(ScreenDesignItemType.MasterScreenIdSetting).Count());
            this.ValidateProperty("ContentCount", this.GetElementIds(ScreenDesignItemType.Content).Count());
        }

        /// <summary>
        /// Convenience overload that always deletes simulation resources and treats the call as not
        /// disposing.
        /// </summary>
        public void RemoveElementAt(int id, bool notRemove, ScreenDesignItemType screenDesignItemType)
        {
            this.RemoveElementAt(id, notRemove, screenDesignItemType, false, true);
        }

        /// <summary>
        /// Removes the entry with the given id from the dictionary chosen by type and removes its
        /// panel files. Nothing happens while ProjectFileName is null, and types outside both case
        /// groups, such as Script, Keypad or Search, fall through the switch untouched. With
        /// notRemove true, the object is neither disposed nor announced as deleted, but it is still
        /// taken out of its dictionary and its files are still handed to RemovePanels.
        /// </summary>
        public void RemoveElementAt(
            int id,
            bool notRemove,
            ScreenDesignItemType screenDesignItemType,
            bool isDisposing,
            bool deleteSimulationResources)
        {
            IScreen removedObject = null;
            if (ProjectFileName != null)
            {
                var screenFolderPath = FormattableString.Invariant($"{this.ProjectFileName}/Screens");
                var contentsFolderPath = FormattableString.Invariant($"{this.ProjectFileName}/Contents");
                // The binding-data and data file names are computed once and used for both the
                // Contents and Screens branches.
                var bindingDataFilename = this.GetPanelFileName(BindingDataFileExtension);
                var dataFilename = this.GetDataFilename();

                switch (screenDesignItemType)
                {
                    case ScreenDesignItemType.Content:
                    // Content and Folder items share the loadedContents dictionary, so an id is
                    // unique across both kinds.
                    case ScreenDesignItemType.Folder:
                        if (this.loadedContents != null)
                        {
                            if (this.loadedContents.ContainsKey(id) && !notRemove)
                            {
                                // The deleted event and the error-state event are published before
                                // Dispose, so handlers and GetErrorsOrEmpty still see a live
                                // object.
                                this.EventPublisher.Publish(new ScreenOnDeletedArgs(this.loadedContents[id]));

                                // delete invalidate error 
                                this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((loadedContents[id] as IValidate).GetErrorsOrEmpty()));
                                this.loadedContents[id].Dispose();
                            }

                            if (this.loadedContents.ContainsKey(id))
                            {
                                // When notRemove was false, this object has already been disposed;
                                // it is still captured so its Name can go into the final event.
                                removedObject = this.loadedContents[id];
                                if (removedObject is Screen contentTemp && (!notRemove || isDisposing))
                                {
                                    // The handler is detached only from an object that is being
                                    // disposed; an object taken out to be added back under a new id
                                    // keeps it.
                                    WeakEventManager<Screen, PropertyChangedCancelEventArgs>.RemoveHandler(
                                        contentTemp,
                                        "PropertyChangedCancelEvent",
                                        this.OnContentCancelPropertyChanged);
                                }

                                this.loadedContents.Remove(id);
                            }
                        }

                        // Panel files under the project's Contents folder are handled for this id
                        // even when notRemove is true.
                        this.RemovePanels(
                            contentsFolderPath,
                            new List<int> { id },
                            dataFilename,
                            bindingDataFilename);

                        // The compiled script artifacts for the same id are removed from the
                        // simulation output's application/Contents folder.
                        if (deleteSimulationResources)
                        {
                            var artifactsFolderPath = Path.Combine(
                                this.appService.CurrentSimulationPath,
                                "application",
                                "Contents");
                          
                            this.RemovePanels(
                                artifactsFolderPath,
                                new List<int> { id },
                                this.GetPanelFileName(LuaFileExtension),
                                this.GetPanelFileName(LuacFileExtension));
                        }

                        break;
                    case ScreenDesignItemType.Screen:
                    case ScreenDesignItemType.MasterScreenIdSetting:
                    case ScreenDesignItemType.StopKeySetting:
                    case ScreenDesignItemType.EcoSetting:
                    case ScreenDesignItemType.EcoStartScreenSetting:
                        // Every navigation-screen kind shares loadedNavigationScreens and the
                        // Screens folder, and follows the same steps as the content branch.
                        if (this.loadedNavigationScreens != null)
                        {
                            if (this.loadedNavigationScreens.ContainsKey(id) && !notRemove)
                            {
                                this.EventPublisher.Publish(
                                    new ScreenOnDeletedArgs(this.loadedNavigationScreens[id]));
                                // delete invalidate error 
                                this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((loadedNavigationScreens[id] as IValidate).GetErrorsOrEmpty()));
                                this.loadedNavigationScreens[id].Dispose();
                            }

                            if (this.loadedNavigationScreens.ContainsKey(id))
                            {
                                removedObject = this.loadedNavigationScreens[id];
                                // As in the content branch, the cancel-property handler stays
                                // attached when the object is only being taken out, so that it can
                                // be added back.
                                if (removedObject is Screen screenTemp && (!notRemove || isDisposing))
                                {
                                    WeakEventManager<Screen, PropertyChangedCancelEventArgs>.RemoveHandler(
                                        screenTemp,
                                        "PropertyChangedCancelEvent",
                                        this.OnScreenCancelPropertyChanged);
                                }

                                this.loadedNavigationScreens.Remove(id);
                            }
                        }

                        this.RemovePanels(
                            screenFolderPath,
                            new List<int> { id },
                            dataFilename,
                            bindingDataFilename);

                        if (deleteSimulationResources)
                        {
                            var artifactsFolderPath = Path.Combine(
                                this.appService.CurrentSimulationPath,
                                "application",
                                "Screens");

                            this.RemovePanels(
                                artifactsFolderPath,
                                new List<int> { id },
                                this.GetPanelFileName(LuaFileExtension),
                                this.GetPanelFileName(LuacFileExtension));
                        }

                        break;
                }

                // The object-deleted event is skipped while disposing, but it is sent when
                // notRemove is true, for example when an id is being moved. removedObject is null
                // when the id was not loaded, so no event goes out for unloaded panels.
                if (removedObject != null && !isDisposing)
                {
                    this.eventPublisher.Publish(
                        new ScreenServiceObjectDeletedArgs(
                            id,
                            removedObject != null ? removedObject.Name : null,
                            screenDesignItemType.ToString(),
                            removedObject));
                }
            }
        }

        /// <summary>
        /// Recursively prunes panel entries whose .dat file no longer exists under the save path
        /// for their type. Non-folder nodes end the recursion, and panels with PanelId 0 are never
        /// checked or removed.
        /// </summary>
        public void RemoveUnnecessaryTreeData(ITreeModel root)
        {
            if (!(root is IScreenFolderModel))
            {
                return;
            }

            var folder = (IScreenFolderModel)root;

            if (folder.Children != null)
            {
                var removelist = new List<ITreeModel>();
                foreach (var treeModel in folder.Children)
                {
                    if (treeModel is IPanelTreeModel panel && panel.PanelId != 0)
                    {
                        // For example, a Content panel with PanelId 12 is checked as panel12.dat
                        // inside the save path returned for Content.
                        var dataPath = Path.ChangeExtension(
                            Path.Combine(
                                this.GetSavePath(panel.Type.Parse()),
                                $"panel{panel.PanelId.ToString(CultureInfo.InvariantCulture)}"),
                            "dat");

                        if (!this._serviceFileHelper.IsFileExist(dataPath))
                        {
                            // Entries are only collected here and removed after the loop, since
                            // changing Children while it is enumerated would throw.
                            removelist.Add(treeModel);
                        }
                    }

                    // Every child is descended into, including those marked for removal; for
                    // non-folders this returns at once.
                    this.RemoveUnnecessaryTreeData(treeModel);
                }

                foreach (var removemes in removelist)
                {
                    folder.Children.Remove(removemes);
                }
            }
        }

        /// <summary>
        /// IsDirty is cleared only when the whole light save succeeds, so a failed save leaves the
        /// project marked as changed.
        /// </summary>
        public void Save(string downloadpath)
        {
            if (this.SaveLight(downloadpath))
            {
                this.IsDirty = false;
            }
        }

        /// <summary>
        /// Writes the element to disk and releases it. Search elements and null are ignored.
        /// RemoveElementAt runs first with notRemove and isDisposing set, so the element leaves its
        /// dictionary and loses its handler without a deleted event or disposal, and simulation
        /// resources are kept.
        /// </summary>
        public void SaveAndDispose(IScreenModel element)
        {
            if (element != null && element.Type.Parse() != ScreenDesignItemType.Search)
            {
                this.RemoveElementAt(element.Id, true, element.Type.Parse(), true, false);
                // Saving comes after the removal step, which has already passed this id's panel
                // files to RemovePanels, so the element's data and binding files are written again
                // afterwards.
                this.SaveScreen(element);
                this.UpdateUnloadedPanelBindingInfo(element);

                element.Dispose();
            }
        }

        /// <summary>
        /// Writes each binding parameter dictionary to the binding file of the panel it names.
        /// Entries that are not dictionaries, or that lack Screen, ScreenType or ScreenId, are
        /// skipped.
        /// </summary>
        public void SaveBindingInfo(IList<object> bindingInfo)
        {
            foreach (var t in bindingInfo)
            {
                var parameter = t as Dictionary<string, object>;

                if (parameter != null && parameter.ContainsKey("Screen"))
                {
                    var screen = parameter["Screen"] as Dictionary<string, object>;

                    if (screen != null && screen.ContainsKey("ScreenType") && screen.ContainsKey("ScreenId"))
                    {
                        var type = screen["ScreenType"].ToString();

                        // If ScreenId does not parse, id stays 0 and the data is written to
                        // panel0.
                        int.TryParse(screen["ScreenId"].ToString(), out var id);

                        // The type picks the subfolder; for example, ScreenType Content with
                        // ScreenId "7" writes Contents/panel7 with the binding extension. An
                        // unmapped type gives an empty name, so the project folder itself is used.
                        var modelType = ConvertDesignItemType2OutputNameDefinition(type.Parse());

                        var folderPath = Path.Combine(this.ProjectFileName, modelType);
                        if (!this._serviceFileHelper.IsFolderExist(folderPath))
                        {
                            this._serviceFileHelper.CreateDirectory(folderPath);
                        }

                        var bindingDataPath = Path.ChangeExtension(
                            Path.Combine(folderPath, $"panel{id.ToString(CultureInfo.InvariantCulture)}"),
                            BindingDataFileExtension);

                        // A Resource section already stored on disk is copied into the incoming
                        // Screen dictionary, so overwriting the file keeps those resources.
                        if (this._serviceFileHelper.IsFileExist(bindingDataPath))
                        {
                            var jsonDictionary =
                                JsonHelper.Deserialize(ExclusiveFileAccessor.Instance.ReadToEnd(bindingDataPath))
                                    as System.Collections.Generic.IDictionary<string, object>;
                            if (jsonDictionary != null && jsonDictionary.ContainsKey("Screen"))
                            {
                                var oldScreenDict = jsonDictionary["Screen"] as Dictionary<string, object>;
                                if (oldScreenDict != null && oldScreenDict.ContainsKey("Resource"))
                                {
                                    // If the stored Resource is not a dictionary, the cast makes
                                    // this null, and null overwrites any incoming Resource.
                                    screen["Resource"] = oldScreenDict["Resource"] as Dictionary<string, object>;
                                    parameter["Screen"] = screen;
                                }
                            }
                        }

                        this._bindingService.Save(parameter, bindingDataPath);
                    }
                }
            }
        }

        /// <summary>
        /// Writes all four hierarchy trees. Nothing is written unless both the screen and content
        /// paths are non-empty, and in that case the result is still true. Any exception from any
        /// write is swallowed and reported as false.
        /// </summary>
        public bool SaveHierarchyData()
        {
            var screenTreeDataPath = this.GetHierarchyFilePath(ScreenDesignItemType.Screen);
            var contentTreeDataPath = this.GetHierarchyFilePath(ScreenDesignItemType.Folder);
            var scriptTreeDataPath = this.GetHierarchyFilePath(ScreenDesignItemType.Script);
            var keypadTreeDataPath = this.GetHierarchyFilePath(ScreenDesignItemType.Keypad);
            try
            {
                if (!string.IsNullOrEmpty(screenTreeDataPath) && !string.IsNullOrEmpty(contentTreeDataPath))
                {
                    this.SaveToFile(screenTreeDataPath, ScreenDesignItemType.Screen);
                    this.SaveToFile(contentTreeDataPath, ScreenDesignItemType.Folder);
                    this.SaveToFile(scriptTreeDataPath, ScreenDesignItemType.Script);
                    this.SaveToFile(keypadTreeDataPath, ScreenDesignItemType.Keypad);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies pending panel removals first, so ids queued in RemoveContentList and
        /// RemoveScreenList lose their files before anything is saved.
        /// </summary>
        public bool SaveLight(string downloadpath)
        {
            var screenFolderPath = FormattableString.Invariant($"{this.ProjectFileName}/Screens");
            var contentsFolderPath = FormattableString.Invariant($"{this.ProjectFileName}/Contents");
            var binDatafilename = this.GetDataFilename();
            var dataFileName = this.GetPanelFileName(BindingDataFileExtension);
            this.RemovePanels(contentsFolderPath, this.RemoveContentList, binDatafilename, dataFileName);
            this.RemovePanels(screenFolderPath, this.RemoveScreenList, binDatafilename, dataFileName);

            // If the disposer's forced save fails, no screen or hierarchy data is written and
            // false is returned, so Save leaves IsDirty set.
            if (!this.disposer.ForceSaveAndDispose())
            {
                return false;
            }

            // isForceSave is true, so every loaded script, screen and content is written whether
            // or not it is marked as a save target, except those the user cancelled.
            this.SaveScreens(this.loadedScripts.Values, true);
            this.SaveScreens(this.loadedNavigationScreens.Values, true);
            this.SaveScreens(this.loadedContents.Values, true);
            return this.SaveHierarchyData();
        }

        /// <summary>
        /// Writes the panel's data file as JSON and keeps that same text in OriginalSerializeData.
        /// A binding file is written only when the save dictionary is non-empty and
        /// PrepareBindingInfo returns entries; otherwise any existing binding file is not touched.
        /// </summary>
        public void SaveScreen(IScreen screen)
        {
            var folderPath = this.GetSavePath(screen);
            if (!this._serviceFileHelper.IsFolderExist(folderPath))
            {
                this._serviceFileHelper.CreateDirectory(folderPath);
            }

            var dataPath = Path.ChangeExtension(
                Path.Combine(folderPath, $"panel{screen.Id.ToString(CultureInfo.InvariantCulture)}"),
                DataFileExtension);

            // If GetSaveDictionary does not return a Dictionary, saveData is null: the serialized
            // null is still written, and binding output is skipped.
            var saveData = screen.GetSaveDictionary() as Dictionary<string, object>;
            var source = JsonHelper.Serialize(saveData);
            ExclusiveFileAccessor.Instance.WriteAllText(dataPath, source);
            screen.OriginalSerializeData = source;
            if (saveData != null && saveData.Count > 0)
            {
                var bindingDataPath = Path.ChangeExtension(
                    Path.Combine(folderPath, $"panel{screen.Id.ToString(CultureInfo.InvariantCulture)}"),
                    BindingDataFileExtension);

                var savedict = PrepareBindingInfo(saveData, screen);

                if (savedict.Count > 0)
                {
                    this._bindingService.Save(savedict, bindingDataPath);
                }
            }
        }

        /// <summary>
        /// Saves panels that are save targets, or all panels when forced, and returns the ones
        /// written. UserCancelSave always excludes a panel, even when forced.
        /// </summary>
        public IEnumerable<IScreenModel> SaveScreens(
            IEnumerable<IScreenModel> targetPanels,
            bool isForceSave = false)
        {
            var savedScreens = new List<IScreenModel>();

            foreach (var item in targetPanels)
            {
                if ((item.IsSaveTarget || isForceSave) && !item.UserCancelSave)
                {
                    // OriginalId is set to the current Id before the write, so after the save both
                    // ids agree.
                    item.OriginalId = item.Id;
                    this.SaveScreen(item);
                    savedScreens.Add(item);
                }
            }

            return savedScreens;
        }

        /// <summary>
        /// Chooses the image-resolution limit: the Windows limit when ipc is true, the Linux limit
        /// otherwise.
        /// </summary>
        public void SetImageResolutionLimit(bool ipc)
        {
            if (ipc)
            {
                this.maxImageResolution = ScreenApplicationLimit.WindowsImageLimit;
            }
            else
            {
                this.maxImageResolution = ScreenApplicationLimit.LinuxImageLimit;
            }
        }

        public void SetScreens(IMasterScreen master)
        {
            // Passes the screen root tree to the master screen with the flag set to true.
            master.SetScreens(this.RootScreens as IPropertyObject, true);
        }

        /// <summary>
        /// Replaces the screen or content root according to the folder's type. Non-folder models
        /// and any other folder type, such as Script or Keypad, are ignored.
        /// </summary>
        public void SetTreeModel(object model)
        {
            if (model is IScreenFolderModel folder)
            {
                switch (folder.Type.Parse())
                {
                    case ScreenDesignItemType.Screen:
                    case ScreenDesignItemType.MasterScreenIdSetting:
                    case ScreenDesignItemType.StopKeySetting:
                    case ScreenDesignItemType.EcoSetting:
                    case ScreenDesignItemType.EcoStartScreenSetting:
                        this.RootScreens = folder;
                        break;
                    case ScreenDesignItemType.Folder:
                    case ScreenDesignItemType.Content:
                        this.RootContents = folder;
                        break;
                }
            }
        }

        public void ShowInformation(string infoKey)
        {
            this.CreateFeedbackInformation(infoKey);
        }

        /// <summary>
        /// Moves a panel from oldID to newID: re-keys the loaded dictionary entry, renames the data
        /// and binding files, and publishes IdChangingEvent. Only StopKeySetting,
        /// MasterScreenIdSetting and Content are handled in the switch; for other types folderPath
        /// stays empty.
        /// </summary>
        public void UpdateScreenID(int oldID, int newID, string type)
        {
            var folderPath = string.Empty;
            switch (type.Parse())
            {
                case ScreenDesignItemType.StopKeySetting:
                case ScreenDesignItemType.MasterScreenIdSetting:
                    // RenameKey is called only when the old id is loaded; otherwise only the files
                    // are renamed.
                    if (this.loadedNavigationScreens.Count > 0 && this.loadedNavigationScreens.ContainsKey(oldID))
                    {
                        this.RenameKey(this.loadedNavigationScreens, oldID, newID);
                    }

                    folderPath = Path.Combine(this.ProjectFileName, "Screens");
                    break;
                case ScreenDesignItemType.Content:
                    if (this.loadedContents.Count > 0 && this.loadedContents.ContainsKey(oldID))
                    {
                        this.RenameKey(this.loadedContents, oldID, newID);
                    }

                    folderPath = Path.Combine(this.ProjectFileName, "Contents");
                    break;
            }

            var oldFileName = Path.Combine(
                folderPath,
                FormattableString.Invariant($"panel{oldID}{DataFileExtension}"));
            // For example, oldID 3 and newID 8 in Contents turn panel3 into panel8. Any file
            // already at the new name is deleted first, so the move replaces it.
            if (oldID != newID && this._serviceFileHelper.IsFileExist(oldFileName))
            {
                var newFileName = Path.Combine(
                    folderPath,
                    FormattableString.Invariant($"panel{newID}{DataFileExtension}"));
                ExclusiveFileAccessor.Instance.ExistAndDelete(newFileName);
                ExclusiveFileAccessor.Instance.MoveFile(oldFileName, newFileName);
            }

            var oldBindingDataFileName = Path.Combine(
                folderPath,
                FormattableString.Invariant($"panel{oldID}{BindingDataFileExtension}"));
            // The binding file is renamed separately, so either file can be missing without
            // affecting the other.
            if (oldID != newID && this._serviceFileHelper.IsFileExist(oldBindingDataFileName))
            {
                var newBindingDataFileName = Path.Combine(
                    folderPath,
                    FormattableString.Invariant($"panel{newID}{BindingDataFileExtension}"));
                ExclusiveFileAccessor.Instance.ExistAndDelete(newBindingDataFileName);
                ExclusiveFileAccessor.Instance.MoveFile(oldBindingDataFileName, newBindingDataFileName);
            }

            // The id-changing event is published even when oldID equals newID and no file was
            // moved.
            this.EventPublisher.Publish<IEventSubscribeBase>(
                IdChangingEvent.CreateEvent(new IdChangingEventArgs(oldID, newID, type)));
        }

        /// <summary>
        /// Maps a design item type to its project subfolder name: screen kinds to Screens, Folder
        /// and Content to Contents, Search and Script to Scripts. Any other type returns an empty
        /// string.
        /// </summary>
        protected static string ConvertDesignItemType2OutputNameDefinition(
            ScreenDesignItemType type)
        {
            var result = string.Empty;
            switch (type)
            {
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.MasterScreenIdSetting:
                case ScreenDesignItemType.StopKeySetting:
                case ScreenDesignItemType.EcoSetting:
                case ScreenDesignItemType.EcoStartScreenSetting:
                    result = "Screens";
                    break;
                case ScreenDesignItemType.Folder:
                case ScreenDesignItemType.Content:
                    result = "Contents";
                    break;
                case ScreenDesignItemType.Search:
                case ScreenDesignItemType.Script:
                    result = "Scripts";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Every feedback item gets zeroed numeric fields and empty strings; only the error and
        /// property name are used, and the extra parameters are ignored.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(
            ErrorIdentifier error,
            string propertyName,
            params object[] parameter)
        {
            return new ScreenFeedbackItem(error, 0, 0, string.Empty, propertyName, string.Empty);
        }

        /// <summary>
        /// Disposes the screen, content and script roots when disposing is true, then detaches and
        /// disposes the disposer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                var d = this.RootScreens as IDisposable;
                this.Dispose(d);

                d = this.RootContents as IDisposable;
                this.Dispose(d);

                d = this.RootScripts as IDisposable;
                this.Dispose(d);

                if (this.disposer != null)
                {
                    // The StateChanged handler is removed before the disposer is disposed, and the
                    // field is nulled afterwards, so a second Dispose call skips this block.
                    this.disposer.StateChanged -= this.OnDisposerStateChanged;
                    this.disposer.Dispose();
                    this.disposer = null;
                }
            }
        }

        #endregion
    }
}
