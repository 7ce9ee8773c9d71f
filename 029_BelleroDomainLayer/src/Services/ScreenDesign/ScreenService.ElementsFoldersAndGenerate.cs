/*
 * Keeps the screen design tree (RootScreens, RootContents, RootScripts, RootKeypad) in step with
 * the project and drives code generation from it. Elements and folders are placed by splitting a
 * backslash path whose first segment picks a root and whose later segments name nested folders.
 * Connect sets ProjectFileName and loads the hierarchy, and DoesIdExist builds disk paths from
 * that name, so a connection must come first. The loaded dictionaries and the remove lists are
 * shared by ClearElements and DoesIdExist. Generate runs in a fixed order: prepare the output
 * folders, begin the code generator, write panels, then navigation panels, then remove stale
 * files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.Events;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// Represents the Screen Design service.
    /// </summary>
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="element">The <see cref="IScreenModel" /> element.</param>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="index">The index position of the element in the root folder.</param>
        public void AddElement(IScreenModel element, string rootFolder, int? index = null)
        {
            // Stays true unless a nested screen path names a root other than RootScreens. Only
            // then is the element kept out of the single-argument AddElement call at the end.
            var handled = true;
            // "Screens\\Menu\\Settings" splits into three parts. An empty first part, from an
            // empty path or a leading backslash, returns before any node is built.
            var parts = rootFolder.Split('\\');
            if (string.IsNullOrEmpty(parts[0]))
            {
                return;
            }

            // The tree node copies id, name, type and description from the element and is what
            // gets placed in the folder tree.
            var treeScreenModel = new PanelTreeModel(element.Id, element.Name)
                                        {
                                            Type = element.Type,
                                            Description = element.Description
                                        };

            // Types that the switches below do not list get no tree node. With a multi-part path,
            // handled still stays true for them.
            var currentType = element.Type.Parse();

            // With a single segment, the element goes straight under the root for its type. That
            // root's Name is overwritten with the segment, and later nested paths compare against
            // this name.
            if (parts.Length == 1)
            {
                switch (currentType)
                {
                    case ScreenDesignItemType.Screen:
                    case ScreenDesignItemType.KeypadScreen:
                    case ScreenDesignItemType.SummaryScreen:
                    case ScreenDesignItemType.FunctionBlock:
                    case ScreenDesignItemType.SubFunctionBlock:
                        this.RootScreens.Name = rootFolder;
                        treeScreenModel.RootItem = this.RootScreens;
                        // With an index the node is inserted at that position, otherwise it is
                        // appended.
                        if (index.HasValue)
                        {
                            this.RootScreens.Children.Insert(index.Value, treeScreenModel);
                        }
                        else
                        {
                            this.RootScreens.Children.Add(treeScreenModel);
                        }

                        break;
                    // Content and SubContent are placed only by single-segment paths. Nested paths
                    // have no case for them.
                    case ScreenDesignItemType.Content:
                    case ScreenDesignItemType.SubContent:
                        this.RootContents.Name = rootFolder;
                        treeScreenModel.RootItem = this.RootContents;
                        if (index.HasValue)
                        {
                            this.RootContents.Children.Insert(index.Value, treeScreenModel);
                        }
                        else
                        {
                            this.RootContents.Children.Add(treeScreenModel);
                        }

                        break;
                    case ScreenDesignItemType.Script:
                        this.RootScripts.Name = rootFolder;
                        treeScreenModel.RootItem = this.RootScripts;
                        if (index.HasValue)
                        {
                            this.RootScripts.Children.Insert(index.Value, treeScreenModel);
                        }
                        else
                        {
                            this.RootScripts.Children.Add(treeScreenModel);
                        }

                        break;
                }
            }
            else
            {
                switch (currentType)
                {
                    case ScreenDesignItemType.Screen:
                    case ScreenDesignItemType.KeypadScreen:
                    case ScreenDesignItemType.SummaryScreen:
                    case ScreenDesignItemType.FunctionBlock:
                    case ScreenDesignItemType.SubFunctionBlock:
                        // The first segment must equal the name recorded on RootScreens, normally
                        // set by an earlier single-segment add. If it differs, the node is
                        // discarded.
                        if (parts[0] == this.RootScreens.Name)
                        {
                            IScreenFolderModel parentFolder = this.RootScreens;
                            // Walks the remaining segments, reusing child folders that
                            // GetChildFolder finds and creating the missing ones. Example:
                            // "Screens\\Menu\\Settings" with no folders present creates
                            // FunctionBlock "Menu" under RootScreens, then SubFunctionBlock
                            // "Settings" under it, and the element goes into "Settings".
                            for (var i = 1; i < parts.Length; i++)
                            {
                                var folder = this.GetChildFolder(parentFolder, parts[i]);
                                if (folder == null)
                                {
                                    // A folder is created only at depth 1 or 2. A missing segment
                                    // deeper than that leaves folder null, so parentFolder becomes
                                    // null and the element is not attached anywhere.
                                    if (i == 1)
                                    {
                                        folder = this.CreateFolder(ScreenDesignItemType.FunctionBlock.ToString(), parts[i]);
                                    }
                                    else if (i == 2)
                                    {
                                        folder = this.CreateFolder(ScreenDesignItemType.SubFunctionBlock.ToString(), parts[i]);
                                    }

                                    if (folder != null)
                                    {
                                        // New folders point to RootScreens as their RootItem,
                                        // while the element itself points to its immediate parent.
                                        folder.RootItem = this.RootScreens;
                                        if (parentFolder != null)
                                        {
                                            // The same index is used for every folder created on
                                            // the way and for the element, so each lands at that
                                            // position in its own parent.
                                            if (index.HasValue)
                                            {
                                                parentFolder.Children.Insert(index.Value, folder);
                                            }
                                            else
                                            {
                                                parentFolder.Children.Add(folder);
                                            }
                                        }
                                    }
                                }

                                parentFolder = folder;
                            }

                            treeScreenModel.RootItem = parentFolder;
                            if (parentFolder != null)
                            {
                                if (index.HasValue)
                                {
                                    parentFolder.Children.Insert(index.Value, treeScreenModel);
                                }
                                else
                                {
                                    parentFolder.Children.Add(treeScreenModel);
                                }
                            }
                        }
                        else
                        {
                            // The unused node is disposed because it was never attached.
                            treeScreenModel.Dispose();
                            handled = false;
                        }

                        break;
                }
            }

            if (handled)
            {
                // Registers the element through the single-argument overload. This happens after
                // any tree placement, or on its own when no placement applied.
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Adds the folder element.
        /// </summary>
        /// <param name="newFolder">The new folder.</param>
        /// <param name="rootFolder">The root folder.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="index">The index.</param>
        public void AddFolderElement(string newFolder, string rootFolder, int id, int? index = null)
        {
            // Same path rules as AddElement, but only the literal root names "Screens" and
            // "Contents" are recognised. Any other first segment leaves parent null.
            var parts = rootFolder.Split('\\');
            if (string.IsNullOrEmpty(parts[0]))
            {
                return;
            }

            IScreenFolderModel parent = null;
            if (parts[0] == "Screens")
            {
                parent = this.RootScreens;
            }
            else if (parts[0] == "Contents")
            {
                parent = this.RootContents;
            }

            // Every intermediate folder must already exist. A missing segment returns without
            // creating anything, unlike AddElement, which creates missing levels.
            for (var i = 1; i < parts.Length; i++)
            {
                var folder = this.GetChildFolder(parent, parts[i]);
                if (folder == null)
                {
                    return;
                }

                parent = folder;
            }

            // Create folder
            var type = string.Empty;
            // Folder type is chosen from the position. Directly under Screens it is FunctionBlock.
            // One level below a root, or anywhere under Contents, it is SubFunctionBlock. Example:
            // "Screens" gives FunctionBlock, "Screens\\Menu" gives SubFunctionBlock, and
            // "Screens\\Menu\\Sub" picks no type, so CreateFolder gets an empty string.
            if (parts.Length == 1 && parts[0] == "Screens")
            {
                type = ScreenDesignItemType.FunctionBlock.ToString();
            }
            else
            {
                if (parts.Length == 2 || parts[0] == "Contents")
                {
                    type = ScreenDesignItemType.SubFunctionBlock.ToString();
                }
            }

            var folderModel = this.CreateFolder(type, newFolder);
            // The caller's id is assigned to the new folder, whatever the factory set.
            folderModel.Id = id;
            folderModel.RootItem = parent;
            // With no resolved parent the folder is still created and labelled, but it is not
            // attached to any Children list.
            if (parent != null)
            {
                if (index.HasValue)
                {
                    parent.Children.Insert(index.Value, folderModel);
                }
                else
                {
                    parent.Children.Add(folderModel);
                }
            }

            // Copies the folder name into the Label entry of its NavigationSwitch property group,
            // so the label starts out matching the folder name.
            if (folderModel is IPropertyObject propertyObject)
            {
                ((IPropertyCollectionCore)propertyObject.Properties["NavigationSwitch"])["Label"] = newFolder;
            }
        }

        /// <summary>
        /// Adds the keypad element.
        /// </summary>
        public void AddKeypadElement()
        {
            // Keypad
            var keypadItem = new KeypadModel(this.scriptService, this.eventPublisher, this.mPropertyFactory, ScreenDesignItemType.Keypad.ToString());
            // The display label comes from the model built for that keypad type and is reused as
            // its Name.
            keypadItem.Name = keypadItem.DisplayLabel;
            keypadItem.RootItem = this.RootKeypad;
            // The null-conditional calls mean that when RootKeypad or its Children is null, both
            // keypad models are still built but are not attached.
            this.RootKeypad?.Children?.Add(keypadItem);

            // Keypad Sub
            var keypadSubitem = new KeypadModel(this.scriptService, this.eventPublisher, this.mPropertyFactory, ScreenDesignItemType.KeypadSub.ToString());
            keypadSubitem.Name = keypadSubitem.DisplayLabel;
            keypadSubitem.RootItem = this.RootKeypad;
            this.RootKeypad?.Children?.Add(keypadSubitem);
        }

        /// <summary>
        /// Builds the validate.
        /// </summary>
        public void BuildValidate()
        {
        }

        /// <summary>
        /// Clears the screen and its Contents' validation errors.
        /// </summary>
        /// <param name="screen">The <see cref="IScreen" />.</param>
        public void ClearChildrenErrors(IScreen screen)
        {
            // A null screen is ignored. Otherwise the screen is passed to ClearObjectError.
            if (screen == null)
            {
                return;
            }

            this.ClearObjectError(screen);
        }

        /// <summary>
        /// Clears the elements.
        /// </summary>
        public void ClearElements()
        {
            // The loaded dictionaries are passed by ref, so ClearLists can act on the fields
            // themselves. The remove lists are emptied alongside them because DoesIdExist consults
            // both kinds of collection.
            this.ClearLists(ref this.loadedNavigationScreens);
            this.RemoveScreenList.Clear();

            this.ClearLists(ref this.loadedContents);
            this.RemoveContentList.Clear();

            // Scripts have a loaded list but no remove list, so there is only one collection to
            // clear.
            this.ClearLists(ref this.loadedScripts);
        }

        /// <summary>
        /// Connects the specified location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns>True if not empty location.</returns>
        public bool Connect(string location)
        {
            // The location is stored even when empty. The hierarchy is loaded only for a non-empty
            // location.
            ProjectFileName = location;

            if (!string.IsNullOrEmpty(this.ProjectFileName))
            {
                this.LoadHierarchyData();
            }

            // Captures SynchronizationContext.Current, which is null on threads that have no
            // context, so the calling thread matters.
            this.disposer.Initialize(SynchronizationContext.Current, this);
            // The result only reports whether the location exists as a folder, according to the
            // file helper. It does not report whether loading succeeded.
            return this._serviceFileHelper.IsFolderExist(location);
        }

        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="type">The folder type.</param>
        /// <param name="name">The optional name.</param>
        /// <returns>The folder <see cref="IScreenFolderModel" />.</returns>
        public IScreenFolderModel CreateFolder(string type, string name = "")
        {
            // A null or empty name selects the constructor that takes no name. Both branches
            // subscribe the cancel-property handler the same way.
            if (string.IsNullOrEmpty(name))
            {
                var scf = new ScreenFolderModel(this.scriptService, this.eventPublisher, type, this.mPropertyFactory, this, this.appService);
                // WeakEventManager holds the listener weakly, so this subscription alone does not
                // keep the service alive through the folder. DeleteFolder removes the same
                // handler.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(scf, "PropertyChangedCancelEvent", this.OnScreenFolderCancelPropertyChanged);
                return scf;
            }
            else
            {
                var scf = new ScreenFolderModel(name, this.scriptService, this.eventPublisher, type, this.mPropertyFactory, this, this.appService);
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(scf, "PropertyChangedCancelEvent", this.OnScreenFolderCancelPropertyChanged);
                return scf;
            }
        }

        /// <summary>
        /// Deletes the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public void DeleteFolder(IScreenFolderModel folder)
        {
            // Only folders that implement IValidate are processed. The handler is removed only
            // when the folder is also an IDataModel.
            if (folder is IValidate folderValidate)
            {
                if (folder is IDataModel dataModel)
                {
                    WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(dataModel, "PropertyChangedCancelEvent", this.OnScreenFolderCancelPropertyChanged);
                }

                // Publishes the folder's current errors through CreateOld so subscribers learn
                // about the errors tied to the deleted folder. The folder is not detached from the
                // tree here.
                this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(folderValidate.GetErrors()));
            }
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {
            // Clears the project name before shutting down the disposer, then clears the
            // ExclusiveFileAccessor singleton.
            this.ProjectFileName = string.Empty;
            if (this.disposer != null)
            {
                this.disposer.Shutdown();
            }

            ExclusiveFileAccessor.Instance.Clear();
        }

        /// <summary>
        /// Does the action.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="screenDesignItemType">The screen design item type.</param>
        /// <param name="action">The action.</param>
        public void DoAction(int id, ScreenDesignItemType screenDesignItemType, Action<IScreen> action)
        {
            // The loaded state is read before GetElement so that it reflects the situation prior
            // to this call.
            var loaded = this.IsLoadedAny(id, screenDesignItemType);
            var model = this.GetElement(id, screenDesignItemType);
            if (model != null)
            {
                // A null model skips the action.
                action(model);
            }

            // When the element was not loaded beforehand, it is registered as an unload candidate
            // after the action. This happens even if the model is null.
            if (!loaded)
            {
                this.RegisterCandidateUnload(model);
            }
        }

        /// <summary>
        /// Determines whether [does identifier exist] [the specified identifier].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="type">The type.</param>
        /// <returns>True of false.</returns>
        public bool DoesIdExist(int id, string type)
        {
            var exist = false;
            var itemType = string.Empty;
            // Checks run in order: a loaded model answers true; an id in the remove list answers
            // false without any disk access; otherwise a data file is checked on disk. Types other
            // than Screen, KeypadScreen and Content answer false.
            var screenDesignItemType = type.Parse();

            switch (screenDesignItemType)
            {
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.KeypadScreen:
                    if (this.loadedNavigationScreens.ContainsKey(id))
                    {
                        exist = true;
                        break;
                    }

                    if (this.RemoveScreenList.Contains(id))
                    {
                        break;
                    }

                    // KeypadScreen ids are looked up in the same Screens folder and loaded
                    // dictionary as ordinary screens.
                    itemType = Path.Combine(this.ProjectFileName, "Screens");
                    break;
                case ScreenDesignItemType.Content:
                    if (this.loadedContents.ContainsKey(id))
                    {
                        exist = true;
                        break;
                    }

                    if (this.RemoveContentList.Contains(id))
                    {
                        break;
                    }

                    itemType = Path.Combine(this.ProjectFileName, "Contents");
                    break;
            }

            if (!string.IsNullOrEmpty(itemType))
            {
                // Example: id 12 is looked up as ProjectFileName/Screens/panel12 followed by
                // DataFileExtension. Invariant formatting keeps the number free of
                // culture-specific digits or separators.
                itemType = Path.Combine(itemType, FormattableString.Invariant($"panel{id}{DataFileExtension}"));
                exist = this._serviceFileHelper.IsFileExist(itemType);
            }

            return exist;
        }

        /// <summary>
        /// Determines whether [does suggested name exist] [the specified suggested new name].
        /// </summary>
        /// <param name="suggestedNewName">The suggested new name.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <returns>
        ///   <c>true</c> if [dose suggested name exist] [the specified suggested new name]; otherwise, <c>false</c>.
        /// </returns>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            IEnumerable<string> nameList = null;
            // Content and SubContent copies are checked against content names, and Screen and
            // SubScreen copies against screen names. Any other copy type answers false.
            if (modelType == CopyModelType.Content || modelType == CopyModelType.SubContent)
            {
                nameList = this.GetElementNames(ScreenDesignItemType.Content);
            }
            else if (modelType == CopyModelType.Screen || modelType == CopyModelType.SubScreen)
            {
                nameList = this.GetElementNames(ScreenDesignItemType.Screen);
            }

            // Enumerable.Contains uses default string equality, so the match is exact and
            // case-sensitive.
            if (nameList != null && nameList.Contains(suggestedNewName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Folders the created.
        /// </summary>
        /// <param name="folder">The <see cref="IScreenFolderModel"/>.</param>
        public void FolderCreated(IScreenFolderModel folder)
        {
            // The cast yields null for a folder that is not an IDataModel.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(folder as IDataModel, "PropertyChangedCancelEvent", this.OnScreenFolderCancelPropertyChanged);
        }

        /// <summary>
        /// Generates the files.
        /// </summary>
        /// <param name="outputPath">The location to generate.</param>
        /// <param name="isIncremental">The flag is incremental.</param>
        /// <param name="isValidationError">The flag is validation error.</param>
        /// <param name="progressNotification">The progress notification.</param>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            // A null or whitespace outputPath falls back to CurrentSimulationPath/application. The
            // subfolders are joined with '/', so "C:\\out" becomes "C:\\out/Screens".
            var app = !string.IsNullOrWhiteSpace(outputPath) ? outputPath : Path.Combine(this.appService.CurrentSimulationPath, "application");
            var applicationScreensPath = FormattableString.Invariant($"{app}/Screens");
            var applicationContentsPath = FormattableString.Invariant($"{app}/Contents");

            // Both output folders are prepared with the incremental flag before the code
            // generator's Begin call and before any panel is written.
            this.GeneratePreparete(applicationScreensPath, isIncremental);
            this.GeneratePreparete(applicationContentsPath, isIncremental);

            this.codeGenerator.Begin();

            // Panel 0 is produced before all other panels.
            this.GeneratePanel0(app, applicationScreensPath, isValidationError);

            // The modified ids are read from the ScreenGeneratorHelper singleton before any
            // generation, for the incremental branch below.
            var modifiedScreenIdList = ScreenGeneratorHelper.Instance.GetModifiedScreenIds();
            var modifiedContentIdList = ScreenGeneratorHelper.Instance.GetModifiedContentIds();

            var navigationInfolist = this.navigationHelper.GetNavigationInfoList(this.RootScreens);
            var navigationPanelIndex = this.GetElementPanelIndexes(this.RootScreens, this.RootContents);
            // The progress total is the number of indexed panels plus the number of top-level
            // navigation entries.
            var counter = new ProgressCounter(navigationPanelIndex.Count() + navigationInfolist.Count);

            // Full branch. Each indexed panel is generated unless it is a non-content panel whose
            // id appears anywhere in the navigation info tree; those are produced later by
            // GenerateNavigationPanels. Content panels are always generated here, because the type
            // test makes the filter empty for them.
            if (this.CanGenerateScreens())
            {
                navigationPanelIndex.ForEach(
                    x =>
                    {
                        if (navigationInfolist.SelectMany(navigationInfo => navigationInfo.DescendantsAndSelf(y => y.ChildrenInfo)).Where(y => y.Id == x.Id && x.Type != ScreenDesignItemType.Content).Count() == 0)
                        {
                            this.GenerateScreenFromId(isValidationError, progressNotification, x.Id, app, applicationScreensPath, applicationContentsPath, counter, x.Type);
                        }
                    });

                (this.FolderReferenceManager).CanUpdateFolderReference = true;
            }
            else
            {
                // Incremental branch. Picture display data is updated first, then only modified
                // screens and contents that still exist are regenerated.
                this.UpdatePictureDisplayData(app);
                modifiedScreenIdList.ForEach(id =>
                    {
                        if (this.IsScreenExist(id))
                        {
                            this.GenerateScreenFromId(isValidationError, progressNotification, id, app, applicationScreensPath, applicationContentsPath, counter, ScreenDesignItemType.Screen);
                        }
                    });

                modifiedContentIdList.ForEach(id =>
                    {
                        if (this.IsContentExist(id))
                        {
                            this.GenerateScreenFromId(isValidationError, progressNotification, id, app, applicationScreensPath, applicationContentsPath, counter, ScreenDesignItemType.Content);
                        }
                    });
            }

            // Maps folder ids to the folder models found under RootScreens. The navigation
            // generation below uses this map.
            var foldersById = new Dictionary<int, IScreenFolderModel>();
            this.CreateIScreenFolderModelwithChildId(this.RootScreens, ref foldersById);

            // Each folder model reached through Children below RootScreens that implements
            // IModelValidate runs its simulation validation before the navigation panels are
            // generated.
            this.RootScreens.Descendants(x => x.Children.OfType<IScreenFolderModel>()).ForEach(
                x =>
                {
                    if (x is IModelValidate validate)
                    {
                        validate.ValidateOnSimulation();
                    }
                });

            // Called once for each navigation panel. When there is no validation error, it reports
            // "[id] name" progress, synchronises the model's bindings with targetService, then
            // writes the code into the Screens folder and the resources under the application
            // root.
            this.navigationHelper.GenerateNavigationPanels(navigationInfolist, navigationPanelIndex, model =>
            {
                if (!isValidationError)
                {
                    this.InvokeProgressNotification(
                        progressNotification,
                        counter.ProgressCurrent,
                        "MSG_GENERATE_SCREEN_ARG",
                        FormattableString.Invariant($"[{model.Id}] {model.Name}"));

                    BindingOperations.Synchronize(model, this.targetService);
                    this.codeGenerator.Generate(model, applicationScreensPath);
                    this.codeGenerator.GenerateResources(model, app);
                }
            }, this, foldersById, progressNotification, counter);

            // Runs after all panels, then marks the screens as generated.
            this.GenerateInternal(isValidationError, app);

            this.UpdateScreenGenerate(true);

            // Remove Unused Files
            this.RemoveUnusedFiles(applicationScreensPath, (id) => { return this.DoesScreenExists(id, ScreenDesignItemType.Screen); });
            // Deletes output files whose id no longer matches an existing screen or content,
            // judged by the predicate supplied for each folder.
            this.RemoveUnusedFiles(applicationContentsPath, (id) => { return this.DoesScreenExists(id, ScreenDesignItemType.Content); });
        }

        /// <summary>
        /// Gets the binding dictionary.
        /// </summary>
        /// <param name="expression">The object path.</param>
        /// <returns>
        /// The binding <see cref="IDictionary{TKey, TValue}" />.
        /// </returns>
        public IDictionary<string, object> GetBindingDictionary(string expression)
        {
            // remove @Screen
            expression = expression.RemoveIfStartsWith("@screen.", StringComparison.OrdinalIgnoreCase);

            // Get Parts
            var parts = expression.Split('.');
            // The first segment is tried as a screen name: screens first, then contents. The first
            // match wins, and screenType then maps that panel's id to its type.
            var screenName = parts[0];

            Dictionary<int, string> screenType = null;
            if (this.RootScreens?.Children != null && this.RootScreens.Children.Count > 0)
            {
                screenType = this.GetScreenInfo(this.RootScreens.Children, screenName);
            }

            if (screenType == null)
            {
                if (this.RootContents?.Children != null && this.RootContents.Children.Count > 0)
                {
                    screenType = this.GetScreenInfo(this.RootContents.Children, screenName);
                }
            }

            var sparts = parts.ToList();
            // Once a panel is found, its name is dropped from the path. Example:
            // ["Main","Button1","Text"] becomes ["Button1","Text"].
            if (screenType != null)
            {
                sparts.RemoveAt(0);
            }

            var source = new Dictionary<string, object>();
            // A multi-segment expression is turned into nested dictionaries by the helper. A
            // single segment becomes a Name with an empty Property name. If that single segment
            // matched a panel, sparts is empty and Name becomes "".
            if (parts.Length > 1)
            {
                source = GraphicObjectBindingHelper.DictionaryFromStringList(sparts);
            }
            else
            {
                source.Add("Name", sparts.Any() ? sparts[0] : string.Empty);
                source.Add("Property", new Dictionary<string, object> { { "Name", string.Empty } });
            }

            var binding = new Dictionary<string, object> { { "Type", "Binding" }, { "BindingType", "GraphicObject" }, { "Source", source } };
            // objSource is the same dictionary stored under Source. If the helper's result is not
            // a Dictionary<string, object>, the cast gives null and the panel keys are set only on
            // the outer binding.
            var objSource = binding["Source"] as Dictionary<string, object>;
            if (screenType != null)
            {
                // Only the first entry of the match is used. IsExpression becomes "True" here,
                // because the panel was named in the expression.
                var kpId = screenType.FirstOrDefault().Key;
                var kpType = screenType.FirstOrDefault().Value;
                if (objSource != null)
                {
                    objSource["PanelId"] = kpId;
                    objSource["Type"] = kpType;
                    objSource["IsExpression"] = true.ToString();
                }

                binding["PanelId"] = kpId;
                binding["ScreenDesignItemType"] = kpType;
            }
            else
            {
                // With no named panel, the currently selected screen supplies the panel. If no
                // screen is selected, the whole result is null.
                var screen = this.GetSelectedScreen();
                if (screen == null)
                {
                    return null;
                }

                // PanelName is then the selected screen's name rather than the first segment, and
                // IsExpression is "False".
                screenName = screen.Name;
                if (objSource != null)
                {
                    objSource["PanelId"] = screen.Id;
                    objSource["Type"] = screen.Type;
                    objSource["IsExpression"] = false.ToString();
                }

                binding["PanelId"] = screen.Id;
                binding["ScreenDesignItemType"] = screen.Type;
            }

            if (objSource != null)
            {
                objSource["PanelName"] = screenName;
            }

            // The binding is wrapped once more under a single "Source" key.
            return new Dictionary<string, object> { { "Source", binding } };
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="screenType">Type of the screen.</param>
        /// <returns>The total count of the <see cref="ScreenDesignItemType" />.</returns>
        public int GetCount(ScreenDesignItemType screenType)
        {
            // SummaryScreen counts screens under RootScreens, and SubContent counts contents.
            // Every other type returns 0.
            switch (screenType)
            {
                case ScreenDesignItemType.SummaryScreen:
                    return this.GetScreensCount(this.RootScreens);
                case ScreenDesignItemType.SubContent:
                    return this.GetContentsCount();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="screenDesignItemType">The screen design item type.</param>
        /// <returns>The <see cref="IScreen" />.</returns>
        public IScreen GetElement(int id, ScreenDesignItemType screenDesignItemType)
        {
            // Delegates to the three-argument overload with false as its middle argument.
            return this.GetElement(id, false, screenDesignItemType);
        }
    }
}
