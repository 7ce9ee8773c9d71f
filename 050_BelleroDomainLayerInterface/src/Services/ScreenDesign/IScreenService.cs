using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members for screen service.
    /// </summary>
    public interface IScreenService : IServiceBase, IEventHandler, System.IDisposable, ICodeGenerateService
    {
        /// <summary>
        /// Gets the expression generator service.
        /// </summary>
        CodeGenerator.IExpressionGeneratorService ExpressionGeneratorService { get; }

        /// <summary>
        /// Gets the screen application limit data count & child count
        /// </summary>
        IScreenApplicationLimit ScreenApplicationLimit { get; }

        /// <summary>
        /// Gets the variables generator service.
        /// </summary>
        CodeGenerator.IVariablesGeneratorService VariablesGeneratorService { get; }

        /// <summary>
        /// Adds a new resource to the collection
        /// </summary>
        /// <param name="element">screen item to be added</param>
        /// <param name="rootFolder">root folder path</param>
        /// <param name="index">index</param>
        void AddElement(IScreen element, string rootFolder, int? index = null);

        /// <summary>
        /// Adds a new resource to the collection
        /// </summary>
        /// <param name="element">screen item to be added</param>
        void AddElement(IScreen element);

        /// <summary>
        /// Adds a new folder to the collection in respective folder path
        /// </summary>
        /// <param name="newFolder">new folder name</param>
        /// <param name="rootFolder">root folder path</param>
        /// <param name="id">newly added folder id</param>
        /// <param name="index">index</param>
        void AddFolderElement(string newFolder, string rootFolder, int id, int? index = null);

        /// <summary>
        /// Validates the build
        /// </summary>
        void BuildValidate();

        /// <summary>
        /// Clears all elements of the collection
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Connect the screen element to service
        /// </summary>
        /// <param name="location">Path of Screen service</param>
        /// <returns>valid or invalid</returns>
        bool Connect(string location);

        /// <summary>
        /// Creates a folder item
        /// </summary>
        /// <param name="type">screen type</param>
        /// <param name="name">folder name</param>
        /// <returns>screen folder model</returns>
        IScreenFolderModel CreateFolder(string type, string name = "");

        /// <summary>
        /// Disconnect service
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Does a given action on screen id
        /// </summary>
        /// <param name="id">type specific ID</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <param name="action">action by id</param>
        void DoAction(int id, ScreenDesignItemType screenDesignItemType, System.Action<IScreen> action);

        /// <summary>
        /// Checks id exist
        /// </summary>
        /// <param name="id">screen id</param>
        /// <param name="type">screen type</param>
        /// <returns>true if screen id exist</returns>
        bool DoesIdExist(int id, string type);

        /// <summary>
        /// Add folder to root directory
        /// </summary>
        /// <param name="folder">user selected folder</param>
        void FolderCreated(IScreenFolderModel folder);

        /// <summary>
        /// Gets the count of screen for given type
        /// </summary>
        /// <param name="screenType">screen type</param>
        /// <returns>number of instances</returns>
        int GetCount(ScreenDesignItemType screenType);

        /// <summary>
        /// Get Element using Id
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <returns>found element, null if not found</returns>
        IScreen GetElement(int id, ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Gets screen instance by the given id
        /// </summary>
        /// <param name="id">screen id</param>
        /// <param name="noCache">need to ignore the cache</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <returns>screen instance</returns>
        IScreen GetElement(int id, bool noCache, ScreenDesignItemType screenDesignItemType);

        /// <summary>
		/// Gets all Element ids
		/// </summary>
		/// <param name="screenDesignItemType">screen screenDesignItemType</param>
		/// <returns>enumerable of ids</returns>
		IEnumerable<int> GetElementIds(ScreenDesignItemType screenDesignItemType);

		/// <summary>
		/// Get Element using Name
		/// </summary>
		/// <param name="id">id</param>
		/// <param name="screenDesignItemType">screen screenDesignItemType</param>
		/// <returns>found element name</returns>
		string GetElementName(int id, ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Gets the list of screen name for type
        /// </summary>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <returns>list of screen name</returns>
        IEnumerable<string> GetElementNames(ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Get all existing contents
        /// </summary>
        /// <returns>returns all the contents with the key value pair as id, content models respectively</returns>
        IDictionary<int, IScreenModel> GetExistingContents();

        /// <summary>
        /// Get all existing screens
        /// </summary>
        /// <returns>returns all the screens with the key value pair as id, screen models respectively</returns>
        IDictionary<int, IScreenModel> GetExistingScreens();

        /// <summary>
        /// Gets the propertyobject from the given argument
        /// </summary>
        /// <param name="id">screen id</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <param name="objectName">object type</param>
        /// <returns>propertyobject</returns>
        IPropertyObject GetGraphicObject(int id, ScreenDesignItemType screenDesignItemType, string objectName);

        /// <summary>
        /// Gets the list of initial screen ids
        /// </summary>
        /// <param name="masterScreenId">master screen id</param>
        /// <returns>list of initial screen ids</returns>
        IEnumerable<int> GetInitialScreenIds(int masterScreenId);

        /// <summary>
		/// Gets all loaded Element ids
		/// </summary>
		/// <param name="screenDesignItemType">screen screenDesignItemType</param>
		/// <returns>enumerable of loaded ids</returns>
		IEnumerable<int> GetLoadedElementIds(ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Gets the collection of master screens present
        /// </summary>
        /// <param name="type">master screen type</param>
        /// <returns>master screen models</returns>
        IEnumerable<IMasterScreen> GetMasterScreens(string type);

        /// <summary>
        /// Returns the Folder where screen files exist
        /// </summary>
        /// <returns>Folder path</returns>
        string GetProjectFolder();

        /// <summary>
        /// Returns the selected screen
        /// </summary>
        /// <returns>selected screen model</returns>
        IScreen GetSelectedScreen();

        /// <summary>
        /// Gets the tree model from the tree view
        /// </summary>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <returns>tree model</returns>
        object GetTreeModel(ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Checks whether the given id is loaded or not
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="type">screen type</param>
        /// <returns>whether the screen id loaded or not</returns>
        bool IsLoadedAny(int id, ScreenDesignItemType type);

        /// <summary>
        /// Checks whether the given content id is loaded or not
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>whether the given id is loaded or not</returns>
        bool IsLoadedContent(int id);

        /// <summary>
        /// Checks whether the given navigation id is loaded or not
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>whether the given id is loaded or not</returns>
        bool IsLoadedNavigationScreen(int id);

        /// <summary>
        /// Loads the screen heirarchy data from given path
        /// </summary>
        /// <returns>load hierarchy result</returns>
        LoadHierarchyDataReturn LoadHierarchyData();

        /// <summary>
        /// Move the selected items up or down
        /// </summary>
        /// <param name="items">items collection</param>
        /// <param name="isMoveUp">flag to decide whether to move the item up or down</param>
        void MoveItemsUpDown(List<ITreeModel> items, bool isMoveUp);

        /// <summary>
        /// Removes the specified resource
        /// </summary>
        /// <param name="element">screen item to be removed</param>
        void RemoveElement(IScreen element);

        /// <summary>
        /// Remove screen
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="notRemove">do not remove</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        void RemoveElementAt(int id, bool notRemove, ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Save Recipe binding txt file to given location
        /// </summary>
        /// <param name="downloadPath">location</param>
        void Save(string downloadPath);

        /// <summary>
        /// Saves the screen heirarchy data in the file
        /// </summary>
        /// <returns>hierarchy data save</returns>
        bool SaveHierarchyData();

        /// <summary>
        /// Sets the screen models for the master screen
        /// </summary>
        /// <param name="master">master screen model</param>
        void SetScreens(IMasterScreen master);

        /// <summary>
        /// Sets the tree model in the tree view
        /// </summary>
        /// <param name="model">tree model</param>
        void SetTreeModel(object model);

        /// <summary>
        /// Shows screen information
        /// </summary>
        /// <param name="infoKey">information key</param>
        void ShowInformation(string infoKey);

        /// <summary>
        /// Updates the type specific id.
        /// </summary>
        /// <param name="oldID">old ID</param>
        /// <param name="newID">new ID.</param>
        /// <param name="type">currently updating screen type</param>
        void UpdateScreenID(int oldID, int newID, string type);

        /// <summary>
        /// Load all unloaded screen from current panel and waits 
        /// </summary>
        /// <returns>Whether any screen is loaded on dispose event</returns>
        bool WaitForScreenDispose();

        /// <summary>
        /// Clears children errors
        /// </summary>
        /// <param name="screen">screen model</param>
        void ClearChildrenErrors(IScreen screen);

        /// <summary>
        /// Deletes the selected folder
        /// </summary>
        /// <param name="folder">selected folder</param>
        void DeleteFolder(IScreenFolderModel folder);

        /// <summary>
        /// Tracks screen property changes
        /// </summary>
        /// <param name="track">value</param>
        void DirtyTracking(bool track);

        /// <summary>
        /// Gets all navigation switch properties
        /// </summary>
        /// <returns>All navigation switches</returns>
        IEnumerable<IPropertyObject> GetAllNavigationSwitches();

        /// <summary>
        /// Gets binding dictionary for the given expression
        /// </summary>
        /// <param name="expression">expression</param>
        /// <returns>meta data</returns>
        IDictionary<string, object> GetBindingDictionary(string expression);

        /// <summary>
        /// Gets the image resolution count
        /// </summary>
        /// <returns>Image resolution</returns>
        int GetImageResolutionLimit();

        /// <summary>
        /// Gets the master screen model for given id,
        /// </summary>
        /// <param name="id">id of the master screen</param>
        /// <returns>masterscreen model</returns>
        IMasterScreen GetMasterScreen(int id);

        /// <summary>
        /// Gets the maximum content support
        /// </summary>
        int GetMaxContents();

        /// <summary>
        /// Gets the maximum contentobjects support
        /// </summary>
        /// <returns>maximum contentobjects support</returns>
        int GetMaximumContentObjects();

        /// <summary>
        /// Gets the maximum objects support
        /// </summary>
        /// <returns>maximum objects support</returns>
        int GetMaximumObjects();

        /// <summary>
        /// Gets the maximum screen support
        /// </summary>
        /// <returns>maximum screen support</returns>
        int GetMaximumScreens();

        /// <summary>
        /// Gets the navigation type
        /// </summary>
        /// <param name="enumValue">enum value</param>
        /// <returns>the navigation type</returns>
        string GetNavigationType(int enumValue);

        /// <summary>
        /// Gets the parent folder of given screen
        /// </summary>
        /// <param name="id">screen id</param>
        /// <returns>screen folder model</returns>
        IScreenFolderModel GetParentFolderOfScreen(int id);

        /// <summary>
        /// Gets the screen folder models
        /// </summary>
        IScreenFolderModel GetRootScreen();

        /// <summary>
        /// Gets the propertyobject from the given argument
        /// </summary>
        /// <param name="name">screen type</param>
        /// <returns>propertyobject</returns>
        IPropertyObject GetScreenFolderProperty(string name);

        /// <summary>
        /// Gets the total number by the given type in the project
        /// </summary>
        /// <param name="topLevel">top level</param>
        /// <param name="screenDesignItemType">screen screenDesignItemType</param>
        /// <returns>total number</returns>
        int GetTotalNumberOfBy(ScreenDesignItemType topLevel, ScreenDesignItemType screenDesignItemType);

        /// <summary>
        /// Adds the screen as candidate for unloading
        /// </summary>
        /// <param name="element">screen model</param>
        void RegisterCandidateUnload(IScreen element);

        /// <summary>
        /// Replaces the free block statement with given inputs
        /// </summary>
        /// <param name="findingString">given input</param>
        /// <param name="replacedString">new string</param>
        void ReplaceFreeBlockStatements(string findingString, string replacedString);

        /// <summary>
        /// Saves the screen and disposes the screen from memory
        /// </summary>
        /// <param name="model">screen model</param>
        void SaveAndDispose(IScreenModel model);

        /// <summary>
        /// Saves Binding info
        /// </summary>
        /// <param name="bindingInfo">The binding info.</param>
        void SaveBindingInfo(IList<object> bindingInfo);

        /// <summary>
        /// Saves the specified screen.
        /// </summary>
        /// <param name="screen">The screen.</param>
        void SaveScreen(IScreen screen);

        /// <summary>
        /// Saves the given target screens
        /// </summary>
        /// <param name="targetPanels">screen models}</param>
        /// <param name="isForceSave">to Force save the screens</param>
        /// <returns>list of screen saver</returns>
        IEnumerable<IScreenModel> SaveScreens(IEnumerable<IScreenModel> targetPanels, bool isForceSave = false);

        /// <summary>
        /// Sets the image resolution count
        /// </summary>
        /// <param name="target">value</param>
        void SetImageResolutionLimit(bool target);

        /// <summary>
        /// Updates children errors
        /// </summary>
        /// <param name="screen">screen model</param>
        void UpdateChildrenErrors(IScreen screen);

        /// <summary>
        /// Updates feedback message
        /// </summary>
        /// <param name="screen">screen model</param>
        void UpdateFeedbackMessage(IScreen screen);

        /// <summary>
        /// Whether to generate screen files or not
        /// </summary>
        /// <param name="generate">generate or not</param>
        void UpdateScreenGenerate(bool generate);

        /// <summary>
        /// Updates the given unloaded panel binding datas
        /// </summary>
        /// <param name="screenModel">screen model</param>
        void UpdateUnloadedPanelBindingInfo(IScreenModel screenModel);

        /// <summary>
        /// Sets data setting in general project properties
        /// </summary>
        /// <param name="screenCount">Screen Count</param>
        /// <param name="noOfContents">Number of contents in a screen</param>
        /// <param name="objectsCount">objects count</param>
        /// <param name="contentsCount">Content objects count</param>
        void SetMaxScreenItems(int screenCount, int noOfContents, int objectsCount, int contentsCount);
    }

    /// <summary>
    /// Defines members for script access info
    /// </summary>
    public interface IScriptAccessInfo
    {
        /// <summary>
        /// parise script file and gets primary key
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets value
        /// </summary>
        IScriptTable Script { get; }
    }
}
