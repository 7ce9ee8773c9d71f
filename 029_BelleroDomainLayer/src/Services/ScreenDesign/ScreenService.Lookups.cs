using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// The lookups of the screen service that its other parts and its callers use: each item type
    /// goes to the tree (as SaveToFile and SetTreeModel file it) and to the loaded list (as
    /// AddElement stores it) of its kind.
    /// </summary>
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        public object GetTreeModel(ScreenDesignItemType screenDesignItemType)
        {
            switch (screenDesignItemType)
            {
                case ScreenDesignItemType.Root:
                case ScreenDesignItemType.NavigationFolder:
                case ScreenDesignItemType.Window:
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.NonNavigation:
                case ScreenDesignItemType.ChildScreen:
                case ScreenDesignItemType.MasterScreenIdSetting:
                case ScreenDesignItemType.StopKeySetting:
                case ScreenDesignItemType.EcoSetting:
                case ScreenDesignItemType.EcoStartScreenSetting:
                    return this.RootScreens;
                case ScreenDesignItemType.Folder:
                case ScreenDesignItemType.ContentFolder:
                case ScreenDesignItemType.Content:
                    return this.RootContents;
                case ScreenDesignItemType.Script:
                    return this.RootScripts;
                case ScreenDesignItemType.Keypad:
                case ScreenDesignItemType.Header:
                case ScreenDesignItemType.Footer:
                    return this.RootKeypad;
            }

            return null;
        }

        public IEnumerable<int> GetElementIds(ScreenDesignItemType screenDesignItemType)
        {
            return this.GetElementPanelIndexes(this.GetTreeModel(screenDesignItemType) as IScreenFolderModel).Select(x => x.Id).ToList();
        }

        public string GetElementName(int id, ScreenDesignItemType screenDesignItemType)
        {
            return TreeModelHelper.GetPanel(this.GetTreeModel(screenDesignItemType) as ITreeModel, id)?.PanelName;
        }

        public IEnumerable<string> GetElementNames(ScreenDesignItemType screenDesignItemType)
        {
            return this.GetElementIds(screenDesignItemType).Select(id => this.GetElementName(id, screenDesignItemType)).ToList();
        }

        /// <summary>
        /// A loaded element is returned unless noCache is set; otherwise the element is read from
        /// its panel file, and kept among the loaded ones when noCache is not set.
        /// </summary>
        public IScreen GetElement(int id, bool noCache, ScreenDesignItemType screenDesignItemType)
        {
            var loaded = this.GetLoadedElements(screenDesignItemType);
            if (!noCache && loaded != null && loaded.TryGetValue(id, out var model))
            {
                return model;
            }

            var folder = ConvertDesignItemType2OutputNameDefinition(screenDesignItemType);
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(this.ProjectFileName))
            {
                return null;
            }

            var element = GetElement(id, screenDesignItemType, Path.Combine(this.ProjectFileName, folder));
            if (!noCache && element is IScreenModel screenModel)
            {
                this.AddElement(screenModel);
            }

            return element;
        }

        /// <summary>
        /// The object of the given name on the element (as a binding to a graphic object names its
        /// source: panel id, type and name); null when the element or the object is not found.
        /// </summary>
        public IPropertyObject GetGraphicObject(int id, ScreenDesignItemType screenDesignItemType, string objectName)
        {
            return this.GetElement(id, screenDesignItemType)?.DescendantsAndSelf().FirstOrDefault(x => x.Name == objectName);
        }

        /// <summary>
        /// The master screens among the loaded navigation screens (as GetAllNavigationSwitches
        /// reads them) whose master screen type is the given one, e.g. "Icon".
        /// </summary>
        public IEnumerable<IMasterScreen> GetMasterScreens(string type)
        {
            return this.loadedNavigationScreens?.Values.OfType<IMasterScreen>().Where(x => x.MasterScreenType == type).ToList() ?? new List<IMasterScreen>();
        }

        /// <summary>
        /// The loaded navigation screen of the given id when it is a master screen; otherwise null.
        /// </summary>
        public IMasterScreen GetMasterScreen(int id)
        {
            return this.loadedNavigationScreens != null && this.loadedNavigationScreens.TryGetValue(id, out var screen) ? screen as IMasterScreen : null;
        }

        /// <summary>
        /// The screens that can be the initial screen of the screen folder whose master screen has
        /// the given id: the folder's other panels (as the folder's HandleInitialScreenId chooses
        /// one); null when no folder holds that master screen.
        /// </summary>
        public IEnumerable<int> GetInitialScreenIds(int masterScreenId)
        {
            var folder = this.RootScreens?.Children.OfType<IScreenFolderModel>()
                .FirstOrDefault(x => x.Children.OfType<IPanelTreeModel>().Any(p => p.PanelId == masterScreenId));
            return folder?.Children.OfType<IPanelTreeModel>().Where(x => x.PanelId != masterScreenId).Select(x => x.PanelId).ToList();
        }

        public IEnumerable<int> GetLoadedElementIds(ScreenDesignItemType screenDesignItemType)
        {
            return this.GetLoadedElements(screenDesignItemType)?.Keys.ToList() ?? new List<int>();
        }

        public bool IsLoadedAny(int id, ScreenDesignItemType type)
        {
            return this.GetLoadedElements(type)?.ContainsScreen(id, type) ?? false;
        }

        public bool IsLoadedContent(int id)
        {
            return this.IsLoadedAny(id, ScreenDesignItemType.Content);
        }

        public bool IsLoadedNavigationScreen(int id)
        {
            return this.IsLoadedAny(id, ScreenDesignItemType.Screen);
        }

        public IDictionary<int, IScreenModel> GetExistingContents()
        {
            return this.loadedContents;
        }

        public IDictionary<int, IScreenModel> GetExistingScreens()
        {
            return this.loadedNavigationScreens;
        }

        public string GetProjectFolder()
        {
            return this.ProjectFileName;
        }

        public int GetImageResolutionLimit()
        {
            return this.maxImageResolution;
        }

        public int GetMaximumContentObjects()
        {
            return this.maxContentsObjects;
        }

        public int GetMaximumObjects()
        {
            return this.maxObjects;
        }

        public int GetMaximumScreens()
        {
            return this.maxScreens;
        }

        /// <summary>
        /// The name of the navigation type of the given value in the script global NavigationTypes
        /// (as the master screen reads it); null when no type has the value.
        /// </summary>
        public string GetNavigationType(int enumValue)
        {
            return this.scriptService.GetGlobal("NavigationTypes").ToDictionary()
                .FirstOrDefault(x => (int)(x.Value.ToValue()) == enumValue).Key;
        }

        /// <summary>
        /// The resource part of a screen's binding info: the object tree of the properties whose
        /// value is a resource (GetBindingPropertyList), in the Name/Properties/Children form that
        /// the unloaded-panel binding data reads back under "Resource".
        /// </summary>
        private Dictionary<string, object> GetGraphicalObjectsData(Dictionary<string, object> graphicalObjects)
        {
            return this.GetGraphicalObjects(graphicalObjects, GetBindingPropertyList);
        }

        private DictionaryWrapper GetLoadedElements(ScreenDesignItemType screenDesignItemType)
        {
            switch (screenDesignItemType)
            {
                case ScreenDesignItemType.Container:
                case ScreenDesignItemType.Content:
                    return this.loadedContents;
                case ScreenDesignItemType.Root:
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.MasterScreen:
                case ScreenDesignItemType.ChildScreen:
                case ScreenDesignItemType.Panel:
                    return this.loadedNavigationScreens;
                case ScreenDesignItemType.Script:
                    return this.loadedScripts;
            }

            return null;
        }
    }
}
