/*
 * Keeps the screen-design tree in step with the project folder and checks its items. The hierarchy
 * files are JSON: LoadFolderData reads them into root folders, and SaveToFile writes the root
 * folders back. GetHierarchyFilePath picks the file for each item type. GetDictionary and
 * CreateLoadHierarchyDataFromFile rebuild a root folder from the element ids currently known.
 * Other helpers delete panel or picture files that no longer match an element, look up folders by
 * name, and walk models to collect validation errors. The loaded-element caches
 * (loadedNavigationScreens, loadedContents, loadedScripts) link loading, saving and GetDictionary,
 * which empties them after reading each element.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security.AccessControl;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Universe;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign;
    using Bellero.DomainLayer.Services.Binding;
    using Bellero.DomainLayer.Services.Intellisense;
    using Bellero.Utilities;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA;
    using System.Windows;
    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using System.Security.Cryptography;
    using Bellero.DomainLayer.Interfaces.Helper;
    using Bellero.DomainLayer.Interfaces.ScreenDesign;
    using Bellero.Infrastructure.Constants;
    using Bellero.ScriptServices.ScriptHost.Helper;

    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        /// <summary>
        /// Searches every folder below rootItem, at any depth, for a name equal to folderName,
        /// ignoring case; rootItem's own name is not compared. Returns true at the first match and
        /// false when no folder matches.
        /// </summary>
        private bool RecursiveCheckForFolderName(IScreenFolderModel rootItem, string folderName)
        {
            var result = false;

            // Only folder children are searched, so screens or other leaves with the same name
            // never count as a match.
            foreach (var childItem in rootItem.Children.OfType<IScreenFolderModel>())
            {
                // 子で一致するものがいないかチェックする
                if (string.Compare(folderName, childItem.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }

                // Grandchildren are tested here, and the recursion starts from each grandchild.
                // Each level is therefore compared once before the walk goes deeper.
                if (childItem.Children != null && childItem.Children.Count > 0)
                {
                    foreach (IScreenFolderModel grandChildIItem in childItem.Children.OfType<IScreenFolderModel>())
                    {
                        // 孫で一致するものがいないかチェックする
                        result = string.Compare(folderName, grandChildIItem.Name, StringComparison.OrdinalIgnoreCase) == 0;

                        // 孫以下にフォルダが存在して、一致しないようなら孫以下方向を爺までチェックする。
                        // （爺までは子孫チェック済みなので孫以下のみチェックする）
                        if (result || RecursiveCheckForFolderName(grandChildIItem, folderName))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each panel index, deletes two files from panelsPath whose names come from format and
        /// panelFileName, with the index inserted as invariant text. For example, index 3 fills
        /// placeholder {0} with "3". It then refreshes the two count properties.
        /// </summary>
        private void RemovePanels(string panelsPath, List<int> panelsList, string format, string panelFileName)
        {
            foreach (int idx in panelsList)
            {
                // layout, panelファイルを削除する
                string filePath = Path.Combine(panelsPath, string.Format(CultureInfo.InvariantCulture, format, idx.ToString(CultureInfo.InvariantCulture)));
                string panelFilePath = Path.Combine(panelsPath, string.Format(CultureInfo.InvariantCulture, panelFileName, idx.ToString(CultureInfo.InvariantCulture)));
                // Both deletes go through the shared exclusive accessor, so they follow the same
                // file locking as the rest of the service's file access.
                ExclusiveFileAccessor.Instance.ExistAndDelete(filePath);
                ExclusiveFileAccessor.Instance.ExistAndDelete(panelFilePath);
            }

            // 画面の個数 / 配置画面の個数を同期する
            ValidateProperty(
                "ScreenCount",
                GetElementIds(ScreenDesignItemType.Screen).Count());
            ValidateProperty(
                "ContentCount",
                GetElementIds(ScreenDesignItemType.Content).Count());
        }

        /// <summary>
        /// Deletes every file under outputPath whose id, parsed from the file, is positive and for
        /// which isIdExist returns false. The caller decides through that delegate which ids are
        /// still in use.
        /// </summary>
        private void RemoveUnusedFiles(string outputPath, Func<int, bool> isIdExist)
        {
            foreach (var file in _serviceFileHelper.EnumerateFiles(outputPath))
            {
                var id = GetIdFromFile(file);
                // Files that give an id of zero or less are left alone, so files that are not tied
                // to an element are kept.
                if (id > 0)
                {
                    if (!isIdExist(id))
                    {
                        _serviceFileHelper.DeleteFile(file);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the model stored under fromKey so it is stored under toKey. fromKey must be
        /// present, because the indexer read comes first. An entry already under toKey is
        /// overwritten.
        /// </summary>
        private void RenameKey(IDictionary<Int32, IScreenModel> dic, Int32 fromKey, Int32 toKey)
        {
            var toBeChanged = dic[fromKey];
            // The old key is removed before the new one is assigned. When fromKey equals toKey,
            // the entry is therefore put back rather than lost.
            dic.Remove(fromKey);
            dic[toKey] = toBeChanged;
        }

        /// <summary>
        /// 移動先がフォルダの場合使用。
        /// 移動するアイテムが画面なら子画面に、子画面なら画面にする
        /// 移動先が画面の場合は、移動元の種別と同じ値が出てくるので天地左右反転した時と同じ
        /// </summary>
        /// <param name="nextItem">移動先</param>
        /// <param name="item">移動するアイテム</param>
        /// <returns>種別を変更したかどうか</returns>
        private bool SetTypeOnMove(ScreenFolderModel nextItem, ITreeModel item)
        {
            var result = false;
            // Only two type changes occur: ChildScreen becomes NonNavigation under a navigation
            // folder, and NonNavigation becomes ChildScreen under a NonNavigation item. Any other
            // pair leaves item.Type as it is and returns false.
            if (nextItem.Type == ScreenDesignItemType.NavigationFolder.ToString())
            {
                if (item.Type == ScreenDesignItemType.ChildScreen.ToString())
                {
                    item.Type = ScreenDesignItemType.NonNavigation.ToString();
                    result = true;
                }
            }
            else if (nextItem.Type == ScreenDesignItemType.NonNavigation.ToString())
            {
                if (item.Type == ScreenDesignItemType.NonNavigation.ToString())
                {
                    item.Type = ScreenDesignItemType.ChildScreen.ToString();
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// For each subfolder of the application's PictureDisplay folder, removes it when
        /// FolderReferenceManager no longer knows the folder name. Otherwise it rebuilds the
        /// subfolder from the referenced folder.
        /// </summary>
        private void UpdatePictureDisplayData(string applicationPath)
        {
            var path = FormattableString.Invariant($"{applicationPath}/PictureDisplay");
            if (Directory.Exists(path))
            {
                foreach (var directory in Directory.EnumerateDirectories(path))
                {
                    var folderName = Path.GetFileName(directory);
                    if (!this.FolderReferenceManager.DoesFolderExist(folderName)) 
                    {
                        // The subfolder is deleted recursively, with all its contents.
                        Directory.Delete(directory, true);
                    }
                    else 
                    {
                        // The copy is deleted first, so only the .png files copied from the
                        // referenced folder remain, and files removed at the source do not linger.
                        Directory.Delete(directory, true);
                        NeoLuaHelper.DirectoryCopy(this.FolderReferenceManager.GetFolderPath(folderName), directory, "*.png", true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the item reports at least one error at Error level. True here means
        /// "has errors", not "is valid".
        /// </summary>
        private bool Validate(IValidate validate)
        {
            return validate.GetErrors().Any(x => x.Identifier.Level == ErrorLevels.Error);
        }

        /// <summary>
        /// Returns true when the item, or anything under it, fails validation. A missing model or
        /// missing RootOperations also counts as a failure.
        /// </summary>
        private bool ValidateOneItem(KeyValuePair<int, IScreenModel> item)
        {
            if (item.Value == null || item.Value.RootOperations == null)
            {
                return true;
            }

            var result = false;

            // Every token in each flattened operation tree is checked at Error level. One failing
            // token is enough to set the result, and result is only ever ORed, so once true it
            // stays true.
            item.Value.RootOperations.ForEach(x =>
            {
                x.Flatten().Where(y => y.Token != null).ForEach(y =>
                {
                    result |= !y.Token.Validate(true, ErrorLevels.Error);
                });
            });

            // Only Screen, Content and Window items get their screen-object count checked; other
            // types skip this step.
            if ((item.Value.Type == ScreenDesignItemType.Screen.ToString()) ||
                (item.Value.Type == ScreenDesignItemType.Content.ToString()) ||
                (item.Value.Type == ScreenDesignItemType.Window.ToString()))
            {
                item.Value.ValidateScreenObjectCount();
            }

            // Bindings are synchronised with the target service before the model walk. The
            // validation below therefore runs against the current binding state.
            BindingOperations.Synchronize(item.Value, targetService);

            var descendantsAndSelf = item.Value.DescendantsAndSelf();

            // On the first validation run, every IValidate descendant collects its errors and also
            // runs the simulation check. Later runs only repeat the simulation check on
            // IModelValidate descendants.
            if (appService.IsFirstValidation)
            {
                descendantsAndSelf.OfType<IValidate>().ForEach(x =>
                {
                    result |= Validate(x);

                    if (x is IModelValidate validate)
                    {
                        result |= validate.ValidateOnSimulation();
                    }
                });
            }
            else
            {
                descendantsAndSelf.OfType<IModelValidate>().ForEach(x =>
                {
                    result |= x.ValidateOnSimulation();
                });
            }

            return result;
        }

        /// <summary>
        /// Maps an item type to the hierarchy file it is saved in, inside ProjectFileName.
        /// Screen-like types share hierarchy.inf, content types share contents.inf, and Keypad,
        /// Header and Footer share SystemKeypad.inf. Any other type, or an empty ProjectFileName,
        /// gives an empty string.
        /// </summary>
        private string GetHierarchyFilePath(ScreenDesignItemType screenDesignItemType)
        {
            if (string.IsNullOrEmpty(ProjectFileName))
            {
                return string.Empty;
            }
            var result = string.Empty;
            switch (screenDesignItemType)
            {
            case ScreenDesignItemType.NavigationFolder:
            case ScreenDesignItemType.Window:
            case ScreenDesignItemType.Screen:
            case ScreenDesignItemType.NonNavigation:
            case ScreenDesignItemType.ChildScreen:
                result = Path.Combine(ProjectFileName, "hierarchy.inf");
                break;
            case ScreenDesignItemType.ContentFolder:
            case ScreenDesignItemType.Content:
                result = Path.Combine(ProjectFileName, "contents.inf");
                break;
            case ScreenDesignItemType.Script:
                result = Path.Combine(ProjectFileName, "scripts.inf");
                break;
            case ScreenDesignItemType.Keypad:
                result = Path.Combine(ProjectFileName, "SystemKeypad.inf");
                break;
            case ScreenDesignItemType.Header:
                result = Path.Combine(ProjectFileName, "SystemKeypad.inf");
                break;
            case ScreenDesignItemType.Footer:
                result = Path.Combine(ProjectFileName, "SystemKeypad.inf");
                break;
            }
            return result;
        }

        /// <summary>
        /// Replaces folder with a new folder built from the type's hierarchy file, and returns
        /// true. When there is no path, no file, or the JSON is not an object, it returns false and
        /// leaves folder unchanged.
        /// </summary>
        private bool LoadFolderData(ScreenDesignItemType type, ref IScreenFolderModel folder)
        {
            var inf = GetHierarchyFilePath(type);
            if (!string.IsNullOrEmpty(inf) && _serviceFileHelper.IsFileExist(inf))
            {
                // The JSON must deserialize to a string-keyed dictionary; an array or a scalar
                // fails the cast and the load is skipped.
                var folderData = JsonHelper.Deserialize(ExclusiveFileAccessor.Instance.ReadToEnd(inf)) as Dictionary<string, object>;
                if (folderData != null)
                {
                    folder = this.CreateFolder(type.ToString());
                    folder.SetDictionary(folderData, out _);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new screen of the given type with the given id and the default name. It holds
        /// one container model named "Canvas", so the screen is never empty when first opened.
        /// </summary>
        private IScreen CreateDefaultScreen(ScreenDesignItemType type, int id)
        {
            var defaultScreen = new Screen(mPropertyFactory, targetService, type.ToString(), eventPublisher, scriptService)
            {
                Id = id,
                Name = DefaultScreenName,
            };

            var item = _modelFactory.CreateModel("Canvas", ModelType.Container);
            item.Name = "Canvas";
            defaultScreen.Add(item);

            return defaultScreen;
        }

        /// <summary>
        /// Replaces the root folder for the type's group with a flat tree built from the elements
        /// currently registered, through GetDictionary. Header, Footer and unlisted types change
        /// nothing.
        /// </summary>
        private void CreateLoadHierarchyDataFromFile(ScreenDesignItemType screenDesignItemType)
        {
            switch (screenDesignItemType)
            {
            case ScreenDesignItemType.NavigationFolder:
            case ScreenDesignItemType.Window:
            case ScreenDesignItemType.Screen:
            case ScreenDesignItemType.NonNavigation:
            case ScreenDesignItemType.ChildScreen:
            {
                // The dictionary is built before the root folder is replaced, because
                // GetDictionary reads and disposes elements and uses the group's type, not the old
                // root.
                var treeData = this.GetDictionary(ScreenDesignItemType.NavigationFolder);
                RootScreens = this.CreateFolder(ScreenDesignItemType.NavigationFolder.ToString());
                RootScreens.SetTreeDictionary(treeData);
            }
                break;
            case ScreenDesignItemType.ContentFolder:
            case ScreenDesignItemType.Content:
            {
                var treeData = this.GetDictionary(ScreenDesignItemType.ContentFolder);
                RootContents = this.CreateFolder(ScreenDesignItemType.ContentFolder.ToString());
               RootContents.SetTreeDictionary(treeData);
            }
                break;
            case ScreenDesignItemType.Script:
            {
                var treeData = this.GetDictionary(ScreenDesignItemType.Script);
                RootScripts = this.CreateFolder(ScreenDesignItemType.Script.ToString());
               RootScripts.SetTreeDictionary(treeData);
            }
                break;
            case ScreenDesignItemType.Keypad:
            {
                var treeData = this.GetDictionary(ScreenDesignItemType.Keypad);
                RootKeypad = this.CreateFolder(ScreenDesignItemType.Keypad.ToString());
                RootKeypad.SetTreeDictionary(treeData);
            }
                break;
            }
        }

        /// <summary>
        /// Builds the tree dictionary for a group: a root marked Folder = true with the group's
        /// FolderName, and a Children list with one leaf per element id. Each leaf holds PanelID
        /// and, when the element loads, its Type and a Description.
        /// </summary>
        private IDictionary<string, object> GetDictionary(ScreenDesignItemType screenDesignItemType)
        {
            IDictionary<string, object> dictionary = new Dictionary<string, object>();

            dictionary.Add("Folder", true);

            // Screen is the default lookup type, so all navigation-related item types load their
            // elements as Screen.
            var type = ScreenDesignItemType.Screen;
            switch (screenDesignItemType)
            {
            case ScreenDesignItemType.NavigationFolder:
            case ScreenDesignItemType.Window:
            case ScreenDesignItemType.Screen:
            case ScreenDesignItemType.NonNavigation:
            case ScreenDesignItemType.ChildScreen:
                dictionary.Add("FolderName", "Screens");
                break;
            case ScreenDesignItemType.ContentFolder:
            case ScreenDesignItemType.Content:
                dictionary.Add("FolderName", "Contents");
                type = ScreenDesignItemType.Content;
                break;
            case ScreenDesignItemType.Script:
                dictionary.Add("FolderName", "Scripts");
                type = ScreenDesignItemType.Script;
                break;
            case ScreenDesignItemType.Keypad:
                dictionary.Add("FolderName", "Keypad");
                type = ScreenDesignItemType.Keypad;
                break;
            }

            var ids = this.GetElementIds(screenDesignItemType);

            var children = new List<object>();

            foreach (var id in ids)
            {
                // Each element is loaded only to read its type and text, then disposed at once.
                // Building the dictionary therefore does not keep every element in memory.
                var screen = this.GetElement(id, type);

                var dict = new Dictionary<string, object>();
                dict.Add("Folder", false);
                dict.Add("PanelID", id);
                // screen.Type is read only after the null check, so a null element gets no type
                // or description.
                if (screen != null)
                {
                    dict.Add("Type", screen.Type);

                    // An empty description falls back to the element's name, so every loaded leaf
                    // carries some label. For example, a screen named "Main" with no description
                    // is stored with Description "Main".
                    if(!string.IsNullOrEmpty(screen.Description))
                    {
                        dict.Add("Description", screen.Description);
                    }
                    else
                    {
                        dict.Add("Description", screen.Name);
                    }

                    screen.Dispose();
                }

                children.Add(dict);
            }

            // The switch is on the item type used for GetElement (Screen, Content, Script or
            // Keypad), so each branch clears the cache of the elements just disposed.
            switch (type)
            {
            case ScreenDesignItemType.Screen:
                ids.ForEach(x => this.loadedNavigationScreens.Remove(x));
                break;
            case ScreenDesignItemType.Content:
                ids.ForEach(x => this.loadedContents.Remove(x));
                break;
            case ScreenDesignItemType.Script:
                ids.ForEach(x => this.loadedScripts.Remove(x));
                break;
            case ScreenDesignItemType.Keypad:
                ids.ForEach(x => this.loadedScripts.Remove(x));
                break;
            }

            dictionary.Add("Children", children);

            return dictionary;
        }

        /// <summary>
        /// Ensures the global script (id 0) is in the scripts root. It is loaded when it exists and
        /// otherwise created with the fixed name GlobalScripts.
        /// </summary>
        private void LoadScriptsFolder()
        {
            var defaultScreen = this.GetElement(0, ScreenDesignItemType.GlobalScript);
            if (defaultScreen == null)
            {
                defaultScreen = this.CreateDefaultScreen(ScreenDesignItemType.GlobalScript, 0);

                // 固定で変更しない
                defaultScreen.Name = "GlobalScripts";
            }
            // AddElement uses RootScripts.Name, so RootScripts must already be set. It is set when
            // the Script hierarchy is loaded or rebuilt.
            this.AddElement(defaultScreen, this.RootScripts.Name);
        }

        /// <summary>
        /// Serializes the type's root folder to JSON at outputPath. Any access control already on
        /// the file is read before the write and put back after it.
        /// </summary>
        private void SaveToFile(string outputPath, ScreenDesignItemType screenDesignItemType)
        {
            // The access control is read before writing, because the rewrite could otherwise leave
            // the file with different permissions.
            var fileInfo = ExclusiveFileAccessor.Instance.GetAccessControlIfExist(outputPath);

            IDictionary<string, object> dictionary = null;
            switch (screenDesignItemType)
            {
            case ScreenDesignItemType.NavigationFolder:
            case ScreenDesignItemType.Window:
            case ScreenDesignItemType.Screen:
            case ScreenDesignItemType.NonNavigation:
            case ScreenDesignItemType.ChildScreen:
                // Comments are refreshed from the loaded elements before the dictionary is taken,
                // so the saved text matches the elements' current state. The keypad group skips
                // this step.
                this.RootScreens?.UpdateComment(this.loadedNavigationScreens);
                dictionary = this.RootScreens?.GetDictionary();
                break;
            case ScreenDesignItemType.ContentFolder:
            case ScreenDesignItemType.Content:
                this.RootContents?.UpdateComment(this.loadedContents);
                dictionary = this.RootContents?.GetDictionary();
                break;
            case ScreenDesignItemType.Script:
                this.RootScripts?.UpdateComment(this.loadedScripts);
                dictionary = this.RootScripts?.GetDictionary();
                break;
            case ScreenDesignItemType.Keypad:
            case ScreenDesignItemType.Header:
            case ScreenDesignItemType.Footer:
                dictionary = this.RootKeypad?.GetDictionary();
                break;
            }

            // When the root folder is null, or the type is not listed, no file is written and any
            // existing file keeps its old content.
            if (dictionary != null)
            {
                var json = JsonHelper.Serialize(dictionary, false);
                ExclusiveFileAccessor.Instance.WriteAllText(outputPath, json);
                if (fileInfo != null)
                {
                    ExclusiveFileAccessor.Instance.SetAccessControllIfExist(outputPath, fileInfo);
                }
            }
        }

        /// <summary>
        /// Returns the first direct folder child of root whose name matches, ignoring case, or
        /// null. Unlike RecursiveCheckForFolderName, it does not look deeper.
        /// </summary>
        private IScreenFolderModel GetChildFolder(IScreenFolderModel root, string folder)
        {
            foreach (var item in root.Children.OfType<IScreenFolderModel>())
            {
                if (string.Compare(item.Name, folder, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs a search through a chain of filters. With no selected screen, the chain starts at
        /// screens and then their objects. With a selected screen, it starts at that screen's
        /// objects and then their properties.
        /// </summary>
        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            var filterResultList = new List<IFilterItem>();

            var screen = this.GetSelectedScreen();

            if (screen == null)
            {
                filterResultList.Add(new ScreenFilterItem(this) { NextItems = new List<IFilterItem>() { new ScreenObjectFilterItem(null) } });
            }
            else
            {
                filterResultList.Add(new ScreenObjectFilterItem(screen?.PropertyObjects) { NextItems = new List<IFilterItem>() { new PropertyFilterItem() } 
                    });
            }

            return this.ExecuteFilter(tokens, searchString, count, filterResultList);
        }

        /// <summary>
        /// Walks the validation targets depth-first and calls GetErrors on each, ignoring the
        /// result, so every target has computed its errors. The ValidateTargets of the object
        /// passed in must not be null, because foreach over null throws.
        /// </summary>
        private void ValidateAll(IValidate validate)
        {
            foreach (var item in validate.ValidateTargets)
            {
                item.GetErrors();

                if (item.ValidateTargets != null)
                {
                    this.ValidateAll(item);
                }
            }
        }

        //获取panel的信息
        private IEnumerable<IPanelIndex> GetElementPanelIndexes(params IScreenFolderModel[] roots)
        {
            // Lists every panel tree model among each root's children and all their descendants.
            // The root folders themselves are not included, and each entry holds the panel id and
            // the parsed type.
            Func<IScreenFolderModel, IEnumerable<IPanelIndex>> func = (IScreenFolderModel model) =>
             {
                 return model.Children.SelectMany(child => (child as IUniverseItem).DescendantsAndSelf(childuniverse => childuniverse.Children)).OfType<IPanelTreeModel>().Select(x =>
                 {
                     return new PanelIndex { Id = x.PanelId, Type = CommonHelper.Parse(x.Type) };
                 }).ToList();

             };

            var panelIndexes = new List<IPanelIndex>();

            // Null roots are skipped, so callers can pass groups that were never loaded.
            foreach (var item in roots.Where(x => x != null))
            {
                panelIndexes.AddRange(func(item));
            }

            return panelIndexes;
        }

        /// <summary>
        /// Does nothing for null or for the global script. Otherwise it hands the element to the
        /// disposer, and only when that registration succeeds removes the element from the service.
        /// </summary>
        public void RegisterCandidateUnload(IScreen element)
        {
            if (element != null && CommonHelper.Parse(element.Type) != ScreenDesignItemType.GlobalScript)
            {
                // 参照数カウンタに格納が完了したら画面データの解放する
                var screenModel = element as IScreenModel;
                if (Disposer.RegisterDispose(screenModel))
                {
                    RemoveElementAt(element.Id, true, CommonHelper.Parse(element.Type), true, false);
                }
            }
        }
    }
}
