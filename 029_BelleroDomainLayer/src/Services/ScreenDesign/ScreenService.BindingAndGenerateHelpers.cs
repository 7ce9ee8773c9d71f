/*
 * Helper methods for the partial ScreenService class, grouped around three jobs: pruning
 * serialized screen data down to its binding entries, keeping the screen folder tree and its
 * master screens consistent, and driving code generation per panel. The binding helpers work on
 * loosely typed Dictionary<string, object> and List<object> trees keyed by "Name", "Value",
 * "Type", "Properties" and "Children". GetGraphicalObjects and FetchGraphiaclObjectsBindings call
 * GetPropertyList, which calls BindingStructValue, and that method prunes the source lists in
 * place. The generation path loads each panel with GenerateScreenFromId, validates it, generates
 * it, and then marks it for unloading, and GenerateInternal writes the project-wide outputs. The
 * service's codeGenerator, loaded panel lists and ScreenGeneratorHelper modified sets are shared
 * state across these calls.
 */
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator;
using Bellero.Infrastructure;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Sqlite3CipherIF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Xsl;
using Path = System.IO.Path;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        #region methods

        /// <summary>
        /// Walks a property value that is either a List&lt;object&gt; of entries or a single
        /// dictionary. Within a list, an entry whose "Value" is a dictionary typed "Binding" sets
        /// isBinding. A nested list is handled by recursion. Every other entry is queued in
        /// removeItems and then removed from the list. isBinding is only ever set to true, never
        /// reset. Example: [{Value:{Type:"Binding"}}, {Value:5}] leaves isBinding true and the list
        /// holding only the first entry.
        /// </summary>
        private static void BindingStructValue(List<object> removeItems, ref object listValue, ref bool isBinding)
        {
            List<object> bindingList;
            if ((bindingList = listValue as List<object>) != null)
            {
                foreach (var item in bindingList)
                {
                    // When an entry is not a dictionary, dic is null and dic?["Value"] is null, so
                    // the entry falls to the final else and is removed. A dictionary without a
                    // "Value" key makes the indexer throw KeyNotFoundException.
                    Dictionary<string, object> dic = item as Dictionary<string, object>;
                    if (dic?["Value"] is Dictionary<string, object>)
                    {
                        var dicValue = dic?["Value"] as Dictionary<string, object>;
                        // The type is compared by its ToString text, case-sensitively, so only the
                        // exact text "Binding" counts.
                        if (dicValue.ContainsKey("Type")
                            && dicValue["Type"].ToString() == "Binding")
                        {
                            isBinding = true;
                        }
                        else
                        {
                            removeItems.Add(item);
                        }
                    }
                    else if (dic?["Value"] is List<object>)
                    {
                        // The nested list is passed by reference to the same object, so the
                        // recursive call prunes it in place and this entry keeps the pruned list.
                        // The entry itself is not queued for removal, even when nothing inside it
                        // is a binding.
                        var value = dic?["Value"];
                        BindingStructValue(removeItems, ref value, ref isBinding);
                    }
                    else
                    {
                        removeItems.Add(item);
                    }
                }

                // removeItems is shared with the recursive calls, so it can also hold entries from
                // nested lists. The Contains check restricts removal to entries that belong to
                // this list.
                foreach (var del in removeItems)
                {
                    if (bindingList.Contains(del))
                    {
                        bindingList.Remove(del);
                    }
                }
            }
            else
            {
                // A value that is not a list can only set the flag. Nothing is removed from it.
                if (listValue as Dictionary<string, object> is Dictionary<string, object> dicBinding
                    && dicBinding.ContainsKey("Type")
                    && dicBinding["Type"].ToString() == "Binding")
                {
                    isBinding = true;
                }
            }
        }

        /// <summary>
        /// Returns {Name, Value} when the property's "Value" is a dictionary that has a
        /// "ResourceType" key, and an empty dictionary otherwise. Callers treat Count 0 as "nothing
        /// to keep". The returned Value is the same dictionary object as the source, not a copy.
        /// </summary>
        private static Dictionary<string, object> GetBindingPropertyList(object item)
        {
            Dictionary<string, object> propertyInfo = item as Dictionary<string, object>;
            Dictionary<string, object> bindingInfo = new Dictionary<string, object>();
            Dictionary<string, object> valueInfo = propertyInfo?["Value"] as Dictionary<string, object>;
            if (valueInfo != null && valueInfo.ContainsKey("ResourceType"))
            {
                var name = propertyInfo?["Name"].ToString();
                bindingInfo.Add("Name", name);
                bindingInfo.Add("Value", valueInfo);
            }

            return bindingInfo;
        }

        /// <summary>
        /// Runs BindingStructValue on the property's value with a fresh removal list. Because that
        /// method removes non-binding entries from the source list in place, the input property is
        /// modified too. A {Name, Value} pair is returned only when at least one binding was found;
        /// otherwise the result is empty.
        /// </summary>
        private static Dictionary<string, object> GetPropertyList(object item)
        {
            Dictionary<string, object> propertyInfo = item as Dictionary<string, object>;
            Dictionary<string, object> bindingInfo = new Dictionary<string, object>();
            var value = propertyInfo?["Value"];
            bool isBinding = false;
            BindingStructValue(new List<object>(), ref value, ref isBinding);

            if (isBinding)
            {
                var name = propertyInfo?["Name"].ToString();
                bindingInfo.Add("Name", name);
                bindingInfo.Add("Value", value);
            }

            return bindingInfo;
        }

        /// <summary>
        /// Only properties whose value carries a "ResourceType" are appended. Items that yield an
        /// empty result are skipped.
        /// </summary>
        private void AddToList(List<object> properties, object item)
        {
            Dictionary<string, object> propertyInfo = GetBindingPropertyList(item);

            if (propertyInfo.Count > 0)
            {
                properties.Add(propertyInfo);
            }
        }

        private void AddValidationFunction(string property, IDictionary<string, object> parameter)
        {
            // The validator is looked up by property name alone. When no function is found, no
            // event is published.
            var ValidateFunc = ScreenServiceValidator.GetValidationFunction(property);

            if (ValidateFunc != null)
            {
                // ReadOnlyDictionary wraps the caller's dictionary rather than copying it, so
                // later changes to parameter show through in the published event.
                this.eventPublisher.Publish(new ServiceValidationAddedEvent(this, property, ValidateFunc, new ReadOnlyDictionary<string, object>(parameter)));
            }
        }

        /// <summary>
        /// Copies the NavigationSwitch Label, IconPathInfo and SecurityLevel of a screen into the
        /// master screen of nextItem, keyed by screen.Id, and then refreshes that screen's
        /// resources. Properties come from item when it is a ScreenFolderModel and from the screen
        /// otherwise. Nothing happens when nextItem has no master screen or the chosen collection
        /// is null.
        /// </summary>
        private void CallMasterScreenUpdateProperties(ScreenFolderModel nextItem, IScreen screen, ITreeModel item)
        {
            if (nextItem != null && nextItem.MasterScreen != null)
            {
                ScreenFolderModel screenFolderModel = item as ScreenFolderModel;
                IPropertyCollection properties = screenFolderModel == null ? screen.Properties : screenFolderModel.Properties;

                if (properties != null)
                {
                    // Label goes through GetProperty(...)?.Value, so a missing label passes null.
                    // The next two lines index the NavigationSwitch group directly.
                    nextItem.MasterScreen.UpdateScreenProperties("Label", properties.GetProperty("NavigationSwitch", "Label")?.Value, screen.Id);
                    nextItem.MasterScreen.UpdateScreenProperties("IconPathInfo", ((IPropertyCollectionCore)properties["NavigationSwitch"])["IconPathInfo"], screen.Id);
                    nextItem.MasterScreen.UpdateScreenProperties("SecurityLevel", ((IPropertyCollectionCore)properties["NavigationSwitch"])["SecurityLevel"], screen.Id);
                    this.ResourceService?.UpdateResource(screen);
                }
            }
        }

        private bool CanGenerateScreens()
        {
            // For an incremental build, screens are generated only when the environment service
            // reports IsDownload. A missing service counts as false. A full build always
            // generates.
            if (this.incrementalBuild)
                return this.AppEnvironmentService?.IsDownload ?? false;

            return true;
        }

        private void ChangeToParentChildLayout(bool typeChanged, ScreenFolderModel screenFolderModel, ScreenFolderModel rootFolderModel)
        {
            // Layout is changed only when the item's type actually changed and the item is a
            // ScreenFolderModel.
            if (typeChanged && screenFolderModel != null)
            {
                // Sharing the root folder's master screen type makes the item a child layout; any
                // other type makes it a parent layout. When both master screens are null, the
                // types compare equal, but the ?. call then does nothing.
                if (screenFolderModel.MasterScreen?.MasterScreenType == rootFolderModel?.MasterScreen?.MasterScreenType)
                {
                    screenFolderModel.MasterScreen?.ChangeToChildLayout();
                }
                else
                {
                    screenFolderModel.MasterScreen?.ChangeToParentLayout();
                }
            }
        }

        /// <summary>
        /// Check the Move level conditions before Sorting
        /// </summary>
        /// <param name="nextItem"></param>
        /// <param name="toMoveItem"></param>
        /// <returns></returns>
        private bool CheckForFolderLevelsBeforeMove(ScreenFolderModel nextItem, ScreenFolderModel toMoveItem)
        {
            bool check = true;
            if (nextItem != null && toMoveItem != null)
            {
                // A move is refused only when the target is not a Folder and the moved item has a
                // direct child of type Popup or Section. Deeper descendants are not inspected, and
                // a null argument always allows the move.
                if (nextItem.Type != ScreenDesignItemType.Folder.ToString())
                {
                    var children = toMoveItem.Children.OfType<ITreeModel>();
                    if (children != null)
                    {
                        if (children.Any(x => (x.Type == ScreenDesignItemType.Popup.ToString()) || (x.Type == ScreenDesignItemType.Section.ToString())))
                            check = false;
                    }
                }
            }

            return check;
        }

        /// <summary>
        /// Clear IPropertyObject objects and its child elements by Dispose() them.
        /// Use this method if you need to clear IPropertyObject objects in lists.
        /// Adding Clear() function just removes the reference.
        /// </summary>
        /// <param name="elemant"></param>
        private void ClearElements(IPropertyObject elemant)
        {
            if (elemant == null)
            {
                return;
            }

            // Child property objects are cleared recursively first. Then the element and all its
            // descendants are disposed.
            if (elemant.PropertyObjects != null)
            {
                foreach (var item in elemant.PropertyObjects)
                {
                    this.ClearElements(item);
                }
            }

            elemant.DescendantsAndSelf().ForEach(x => x.Dispose());
        }

        /// <summary>
        /// Every value is cast to IScreenModel in the foreach, so a value of any other type throws
        /// InvalidCastException. The list is emptied after each model has been disposed. The ref
        /// parameter is never reassigned.
        /// </summary>
        private void ClearLists(ref DictionaryWrapper list)
        {
            if (list == null)
            {
                return;
            }

            foreach (IScreenModel item in list.Values)
            {
                this.ClearElements(item);
            }

            list.Clear();
        }

        /// <summary>
        /// Clears the validation errors of the object and of its child objects.
        /// </summary>
        /// <param name="propertyObject"></param>
        private void ClearObjectError(IPropertyObject propertyObject)
        {
            if (propertyObject is IModelValidate element)
            {
                // Errors are cleared only while not building. A null environment service gives
                // null, which is not equal to false, so nothing is cleared. An element without
                // Properties is also left alone.
                if (this.AppEnvironmentService?.IsBuild == false && propertyObject.Properties != null)
                {
                    element.ClearAllErrors();
                }
            }

            // The recursion into child objects runs whether or not this object's errors were
            // cleared. propertyObject itself must not be null, because it is dereferenced here.
            if ((propertyObject.PropertyObjects != null) && propertyObject.PropertyObjects.Any())
            {
                foreach (var item in propertyObject.PropertyObjects)
                {
                    this.ClearObjectError(item);
                }
            }
        }

        /// <summary>
        /// Fills list with panel id to top-level ancestor folder for every PanelTreeModel found
        /// anywhere under item, descending through nested folders. GetParent climbs from item to
        /// the root of the universe tree. A panel id seen twice is overwritten by the later entry.
        /// </summary>
        private void CreateIScreenFolderModelwithChildId(IScreenFolderModel item, ref Dictionary<int, IScreenFolderModel> list)
        {
            foreach (ITreeModel child in item.Children)
            {
                if (child is PanelTreeModel panelTree)
                {
                    list[panelTree.PanelId] = this.GetParent(item as IUniverseItem) as IScreenFolderModel;
                }

                if (child is IScreenFolderModel subItem)
                {
                    this.CreateIScreenFolderModelwithChildId(subItem, ref list);
                }
            }
        }

        private IScreenModel CreateMasterPanelZero(string masterType)
        {
            // The factory result is kept only when it is an IMasterScreen. Otherwise the method
            // returns null.
            IMasterScreen masterScreen = this._modelFactory.CreateScreenModel(masterType) as IMasterScreen;
            if (masterScreen != null)
            {
                masterScreen.Id = 0;
                masterScreen.Description = string.Empty;
                masterScreen.Name = "MasterScreen";
                var blankMaster = this.GetElement(0, ScreenDesignItemType.BlankContentPanel) as IScreenModel;
                if (blankMaster != null)
                {
                    // The operations collection of blank content panel 0 is assigned by reference,
                    // so panel 0 shares it rather than holding its own copy.
                    masterScreen.RootOperations = blankMaster.RootOperations;
                }
            }

            return masterScreen;
        }

        private void Dispose(IDisposable disposable)
        {
            disposable?.Dispose();
        }

        /// <summary>
        /// A screen exists when it is in the loaded list. If it is not loaded and its id is not in
        /// the remove list, the panel file on disk decides. Types other than Navigation, Screen and
        /// Content always give false. Example: Content id 12, not loaded and not removed, is looked
        /// up as Contents/panel12 followed by DataFileExtension under the project folder.
        /// </summary>
        private bool DoesScreenExists(int id, ScreenDesignItemType type)
        {
            bool exists = false;
            string filePath = string.Empty;
            switch (type)
            {
                case ScreenDesignItemType.Navigation:
                case ScreenDesignItemType.Screen:
                    {
                        //Screen exists in loaded list
                        if (this.loadedNavigationScreens.ContainsScreen(id, type))
                        {
                            exists = true;
                        }
                        //Check if id exists in remove list
                        else if (!(this.RemoveScreenList.Contains(id)))
                        {
                            filePath = Path.Combine(this.ProjectFileName, "Screens");
                        }

                        break;
                    }

                case ScreenDesignItemType.Content:
                    {
                        //Screen exists in loaded list
                        if (this.loadedContents.ContainsScreen(id, type))
                        {
                            exists = true;
                        }
                        else if (!(this.RemoveContentList.Contains(id)))
                        {
                            filePath = Path.Combine(this.ProjectFileName, "Contents");
                        }

                        break;
                    }
            }

            //Check file existance
            if (!(string.IsNullOrEmpty(filePath)))
            {
                // Invariant formatting keeps the id digits in the file name independent of the
                // current culture.
                filePath = Path.Combine(filePath, FormattableString.Invariant($"panel{id}{DataFileExtension}"));
                exists = this._serviceFileHelper.IsFileExist(filePath);
            }

            return exists;
        }

        /// <summary>
        /// Builds the binding tree with GetGraphicalObjects and then flattens one level into
        /// bindingListInfo. Each direct child entry is appended first. The object's own Name and
        /// Properties are appended after that, but only if anything is left once "Children" is
        /// removed. Grandchildren stay nested inside their parent's entry.
        /// </summary>
        private void FetchGraphiaclObjectsBindings(Dictionary<string, object> graphicalObjects, List<object> bindingListInfo)
        {
            var objectInfo = this.GetGraphicalObjects(graphicalObjects, GetPropertyList);

            if (objectInfo.Count > 0)
            {
                // GetGraphicalObjects adds "Children" whenever the source has that key. Count > 0
                // therefore holds even without bindings, and the Any check after the removal is
                // what decides whether the object is added.
                if (objectInfo.ContainsKey("Children"))
                {
                    var lists = objectInfo["Children"] as List<object>;
                    if (lists != null)
                    {
                        foreach (var item in lists)
                        {
                            var bindingInfo = item as Dictionary<string, object>;
                            bindingListInfo.Add(bindingInfo);
                        }
                    }

                    objectInfo.Remove("Children");
                }

                if (objectInfo.Any())
                {
                    bindingListInfo.Add(objectInfo);
                }
            }
        }

        private void FetchScriptsBindings(IScreen screen, List<object> bindingListInfo)
        {
            // A screen that is not an IScreenModel, or that has no root operations, falls back to
            // an empty collection, so nothing is added.
            ObservableCollection<TokenNode> conditions = (screen as IScreenModel)?.RootOperations;
            List<object> bindingList = new List<object>();

            if (conditions == null)
            {
                conditions = new ObservableCollection<TokenNode>();
            }

            foreach (var condition in conditions)
            {
                // Walks every token node under each root operation. It keeps the save dictionaries
                // of tokens flagged NeedSaveBindingData and drops empty dictionaries. The query is
                // lazy: Count() and AddRange each run it, so GetBindingSaveDictionary is called
                // twice for each matching token.
                var bindingInfo = condition.DescendantsAndSelf(x => x.Children.OfType<TokenNode>()).Where(x => (x.Token != null && x.Token.NeedSaveBindingData)).Select(x => x.Token.GetBindingSaveDictionary()).Where(d => d.Count > 0); ;
                if (bindingInfo.Count() > 0)
                {
                    bindingList.AddRange(bindingInfo);
                }
            }

            if (bindingList.Count > 0)
            {
                foreach (var item in bindingList)
                {
                    var bindingInfo = item as Dictionary<string, object>;
                    bindingListInfo.Add(bindingInfo);
                }
            }
        }

        private void GenerateInternal(bool isValidationError, string applicationPath)
        {
            try
            {
                //Generate source codes only in case no validation error exists.
                if (!isValidationError)
                {
                    // Images are read from the project folder, while compound object templates are
                    // written under the application path.
                    string resourceImagePath = Path.Combine(this.ProjectFileName, "Images");//Fixed Value
                    string resourceProjectPath = applicationPath;
                    string resourceCompoundObjectPath = Path.Combine(applicationPath, "CompoundObjects");//Fixed Value

                    // The project-wide outputs are generated in order: screen list, system keypad,
                    // image resources, compound object templates, then target configuration.
                    this.codeGenerator.GenerateScreenList(this.RootScreens, applicationPath);
                    this.codeGenerator.GenerateSystemKeypadFile(this.RootKeypad, applicationPath);
                    this.codeGenerator.ResourceGeneratorImage(resourceImagePath, resourceProjectPath);
                    this.codeGenerator.GenerateCompoundObjectTemplates(resourceCompoundObjectPath);
                    this.codeGenerator.GenerateTargetConfig(this.targetService, applicationPath);

                    // The modified screen and content sets are cleared only after every generator
                    // above has returned without throwing.
                    ScreenGeneratorHelper.Instance.ClearModifiedContents();
                    ScreenGeneratorHelper.Instance.ClearModifiedScreens();
                }
            }
            catch (Exception)
            {
            }

            // CleanUp runs after the try block in every case, including when validation errors
            // skip generation or a generator throws.
            this.codeGenerator.CleanUp();
        }

        private void GeneratePanel0(string applicationPath, string applicationScreensPath, bool isValidationError)
        {
            // Builds a "Blank" master panel with id 0. It is generated only when ValidateOneItem
            // returns false and no earlier validation error was reported. The temporary model is
            // disposed afterwards either way.
            IScreenModel masterScreen = this.CreateMasterPanelZero("Blank");
            if (!this.ValidateOneItem(new KeyValuePair<int, IScreenModel>(masterScreen.Id, masterScreen)) && !isValidationError)
            {
                this.codeGenerator.Generate(masterScreen, applicationScreensPath);
                this.codeGenerator.GenerateResources(masterScreen, applicationPath);
            }

            masterScreen.Dispose();
        }

        private void GeneratePreparete(string filePath, bool keep)
        {
            // IsFileExist is applied to the directory path. When it returns false, the directory
            // is created; otherwise its files are deleted unless keep is set.
            if (!this._serviceFileHelper.IsFileExist(filePath))
            {
                this._serviceFileHelper.CreateDirectory(filePath);
            }
            else
            {
                if (!keep)
                {
                    foreach (var file in this._serviceFileHelper.EnumerateFiles(filePath))
                    {
                        ExclusiveFileAccessor.Instance.ExistAndDelete(file);
                    }
                }
            }
        }

        /// <summary>
        /// Processes one panel for a generation run. It advances the progress counter, remembers
        /// whether the panel was already loaded, loads it, optionally registers PictureDisplay data
        /// folders, validates it, and generates its code and resources. It then records its id as
        /// modified when errors exist and finally registers panels loaded just for this run as
        /// unload candidates.
        /// </summary>
        private void GenerateScreenFromId(bool isValidationError, Action<int, string, string> progressNotification, int id, string applicationPath, string applicationScreensPath, string applicationContentsPath, ProgressCounter counter, ScreenDesignItemType screenType)
        {
            counter.Inc();
            IScreenModel screen = null;
            bool isLoaded;
            string lodeResourceId;
            string validationResourceId;
            string generateResourceId;

            //Check if load required 

            //Screen and Navigation are merged
            //Means load of navigation screen is same as load of a screen.
            isLoaded = this.IsLoadedAny(id, screenType);


            lodeResourceId = "MSG_LOAD_CONTENT_ARG";
            validationResourceId = "MSG_VALIDATE_CONTENT_ARG";
            generateResourceId = "MSG_GENERATE_CONTENT_ARG";
            // Only Screen switches to the screen message ids. Navigation, Content and every other
            // type use the content message ids.
            if (screenType == ScreenDesignItemType.Screen)
            {
                lodeResourceId = "MSG_LOAD_SCREEN_ARG";
                validationResourceId = "MSG_VALIDATE_SCREEN_ARG";
                generateResourceId = "MSG_GENERATE_SCREEN_ARG";
            }

            //Load the Screen
            progressNotification.Invoke(counter.ProgressCurrent, lodeResourceId, string.Format(CultureInfo.CurrentCulture, "[{0}]", screenType));
            screen = LoadPanel(id, screenType);

            //Validate the Screen
            progressNotification.Invoke(counter.ProgressCurrent, validationResourceId, string.Format(CultureInfo.CurrentCulture, "[{0}] {1}", screen.Id, screen.Name));

            // During the first validation, only the direct children of the first top-level
            // property object are scanned for PictureDisplay items. The DataFolderInPC value of
            // each one is passed to the folder reference manager, and a value that is not a
            // StringValue passes null.
            if (appService.IsFirstValidation)
            {
                var value = screen.PropertyObjects.FirstOrDefault()?.PropertyObjects;
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        if (item.Type == "PictureDisplay")
                        {
                            IProperty property = item.Properties.FirstOrDefault(x => x.Name == "DataFolderInPC");
                            if (property != null)
                            {
                                FolderReferenceManager.UpdateFolderReference(string.Empty, (property.Value as StringValue)?.Value);
                            }
                        }
                    }
                }
            }
            // Popup and Screen panels are written to the screens path; every other type, including
            // Navigation and Content, goes to the contents path.
            if (!this.ValidateOneItem(new KeyValuePair<int, IScreenModel>(id, screen)) && !isValidationError)
            {
                progressNotification.Invoke(counter.ProgressCurrent, generateResourceId, string.Format(CultureInfo.CurrentCulture, "[{0}] {1}", screen.Id, screen.Name));

                //Generate the Screen
                this.codeGenerator.Generate(screen, screenType switch
                {
                    ScreenDesignItemType.Popup or ScreenDesignItemType.Screen => applicationScreensPath,
                    _ => applicationContentsPath
                });
                this.codeGenerator.GenerateResources(screen, applicationPath);
            }

            if (isValidationError)
            {
                // When validation errors exist, Screen and Navigation ids are added to the
                // modified screens and Content ids to the modified contents. Popup ids are not
                // recorded.
                if (screenType == ScreenDesignItemType.Screen || screenType == ScreenDesignItemType.Navigation)
                {
                    ScreenGeneratorHelper.Instance.AddModifiedScreen(id);
                }
                else if (screenType == ScreenDesignItemType.Content)
                {
                    ScreenGeneratorHelper.Instance.AddModifiedContent(id);
                }
            }

            // Panels that were already open before this call stay loaded; only panels loaded here
            // are offered for unloading.
            if (!isLoaded)
            {
                this.RegisterCandidateUnload(screen);
            }
        }

        private int GetContentsCount()
        {
            // Returns 0 when either RootContents or its Children collection is null.
            return this.RootContents?.Children?.Count ?? 0;
        }

        /// <summary>
        /// Returns a composite format string, not a file name. For example, string.Format with id 7
        /// gives "panel7" followed by DataFileExtension.
        /// </summary>
        private string GetDataFilename()
        {
            StringBuilder dataFileName = new StringBuilder();
            dataFileName.Append("panel{0}");
            dataFileName.Append(DataFileExtension);

            return dataFileName.ToString();
        }

        /// <summary>
        /// Recursively reduces a serialized object to its binding data. Each entry in "Properties"
        /// goes through the supplied selector, and only non-empty results are kept. Name and
        /// Properties are added only when some were kept. "Children" is always added when the
        /// source has that key, even if the list ends up empty.
        /// </summary>
        private Dictionary<string, object> GetGraphicalObjects(object graphicalObject, Func<object, Dictionary<string, object>> GetPropertyList)
        {
            Dictionary<string, object> objectInfo = graphicalObject as Dictionary<string, object>;

            Dictionary<string, object> valueInfo = new Dictionary<string, object>();
            List<object> propertyInfo = objectInfo?["Properties"] as List<object>;
            List<object> bindingValueInfo = new List<object>();
            if (propertyInfo != null)
            {
                foreach (var item in propertyInfo)
                {
                    var propList = GetPropertyList(item);
                    if (propList.Count > 0)
                    {
                        bindingValueInfo.Add(propList);
                    }
                }
            }



            if (bindingValueInfo.Count > 0)
            {
                valueInfo.Add("Name", objectInfo?["Name"]);
                valueInfo.Add("Properties", bindingValueInfo);
            }

            if (objectInfo != null && objectInfo.ContainsKey("Children"))
            {
                var childrenBindingInfo = objectInfo?["Children"] as List<object>;
                List<object> childrenList = new List<object>();
                if (childrenBindingInfo != null)
                {
                    foreach (var child in childrenBindingInfo)
                    {
                        // A child result is non-empty whenever the child has its own "Children"
                        // key, so children without bindings can still appear, carrying only a
                        // Children list.
                        var childrenValueInfo = GetGraphicalObjects(child, GetPropertyList);
                        if (childrenValueInfo.Count > 0)
                        {
                            childrenList.Add(childrenValueInfo);
                        }
                    }
                }
                valueInfo.Add("Children", childrenList);
            }
            return valueInfo;
        }

        private int GetIdFromFile(string file)
        {
            // All extensions are stripped first, so "Panel15.a.b" becomes "Panel15". The match on
            // "panel" ignores case.
            string fileName = file.GetFileNameWithoutMultipleExtension();

            int prefixIndex = fileName.IndexOf("panel", StringComparison.OrdinalIgnoreCase);
            int number = 0;

            // The text after the first "panel" must parse fully as an integer. "Panel15" gives 15,
            // while "Panel15x" gives -1.
            if (int.TryParse(fileName.Substring(prefixIndex + "panel".Length), out number))
            {
                return number;
            }

            return -1;
        }

        private int GetNextIndex(ScreenFolderModel nextItem, ScreenFolderModel parentItem)
        {
            // Returns 1 for a Popup whose master screen type matches the parent's, 0 for a
            // Section, and -1 otherwise, including when nextItem is null.
            int Folder = -1;
            if (nextItem != null)
            {
                if (nextItem.Type == ScreenDesignItemType.Popup.ToString())
                {
                    if (nextItem.MasterScreen.MasterScreenType == parentItem?.MasterScreen.MasterScreenType)
                    {
                        Folder = 1;
                    }
                }
                else if (nextItem.Type == ScreenDesignItemType.Section.ToString())
                {
                    Folder = 0;
                }
            }

            return Folder;
        }

        /// <summary>
        /// Same format string as GetDataFilename, but with the given extension in place of
        /// DataFileExtension.
        /// </summary>
        private string GetPanelFileName(string extension)
        {
            StringBuilder dataFileName = new StringBuilder();
            dataFileName.Append("panel{0}");
            dataFileName.Append(extension);

            return dataFileName.ToString();
        }

        private IUniverseItem GetParent(IUniverseItem item)
        {
            // Recurses up UniverseParent and returns the topmost ancestor, or the item itself when
            // it has no parent.
            if (item.UniverseParent == null)
                return item;

            return this.GetParent(item.UniverseParent);
        }

        private string GetSavePath(ScreenDesignItemType type)
        {
            // The sub-folder name comes from the item type's output name definition, under the
            // project folder.
            return Path.Combine(this.ProjectFileName, ConvertDesignItemType2OutputNameDefinition(type));
        }

        private string GetSavePath(IScreen screen)
        {
            // The screen's Type string is parsed to the enum first, so it must be a valid item
            // type name.
            return this.GetSavePath(CommonHelper.Parse(screen.Type));
        }

        /// <summary>
        /// Depth-first search for the first panel whose PanelName matches, ignoring case. It
        /// returns a one-entry dictionary of panel id to panel Type. Folders are searched in order,
        /// and the first one that yields a match ends the search. Items that are neither panels nor
        /// folders are skipped, and null is returned when nothing matches.
        /// </summary>
        private Dictionary<int, string> GetScreenInfo(ObservableCollection<ITreeModel> children, string panelName)
        {
            Dictionary<int, string> screenInformation = new Dictionary<int, string>();
            foreach (var item in children)
            {
                if (!(item is IPanelTreeModel panelTree))
                {
                    if (!(item is IScreenFolderModel scrFolder))
                        continue;
                    if (scrFolder?.Children == null || scrFolder?.Children.Count <= 0)
                        continue;
                    var scrInfo = this.GetScreenInfo(scrFolder.Children, panelName);
                    if (scrInfo == null || !scrInfo.Any())
                        continue;
                    return scrInfo;
                }

                if (panelTree.PanelName.Equals(panelName, StringComparison.OrdinalIgnoreCase))
                {
                    screenInformation.Add(panelTree.PanelId, panelTree.Type);
                    return screenInformation;
                }
            }

            return null;
        }
        #endregion methods
    }
}
