using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Helper;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator;
using Bellero.Infrastructure;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// ScreenService class provide management of screen components in DomainLayer.
    /// All screens controled in RootScreens of TreeModel. Every screen can access through services.
    /// </summary>
    internal partial class ScreenService : CoreServiceBase, IScreenServiceInternal
    {
        /// <summary>
        /// Binding data file extension
        /// </summary>
        private const string BindingDataFileExtension = ".binding.dat";

        /// <summary>
        /// File extension for data files
        /// </summary>
        private const string DataFileExtension = ".dat";

        /// <summary>
        /// default container name for content
        /// </summary>
        private const string DefaultContainerName = "Canvas";

        /// <summary>
        /// Default Root container name, should be set to Name of ConfigItems
        /// </summary>
        private const string DefaultRootName = "Canvas";

        /// <summary>
        /// DefaultScreen Name for new created screen
        /// </summary>
        private const string DefaultScreenName = "Screen1";

        /// <summary>
        /// File extension for lua code files
        /// </summary>
        private const string LuacFileExtension = ".luac";

        /// <summary>
        /// File extension for lua code files
        /// </summary>
        private const string LuaFileExtension = ".lua";

        private readonly IServiceFileHelper _serviceFileHelper;
        private readonly IApplicationEnvService appService;

        private readonly IScriptAccessService scriptService;

        /// <summary>
        /// Services needed
        /// </summary>
        private readonly ITargetService targetService;

        /// <summary>
        /// The binding service
        /// </summary>
        private IBindingService _bindingService;

        /// <summary>
        /// Resolved Service
        /// </summary>
        private Lazy<IProjectService> _projectService;
        private bool incrementalBuild;

        /// <summary>
        /// Property factory to create all Properties
        /// </summary>
        private IFactoryAggregator _factoryAggregator;

        /// <summary>
        /// The model factory
        /// </summary>
        private IGraphicObjectModelFactory _modelFactory;

        /// <summary>
        /// The m property factory
        /// </summary>
        private IPropertyFactory mPropertyFactory;

        /// <summary>
        /// code generator
        /// </summary>
        private readonly ICodeGenerator codeGenerator;

        /// <summary>
        /// EventPublisher to publish events to event handlers
        /// </summary>
        private readonly IEventPublisher eventPublisher;

        /// <summary>
        /// Disposer to dispose screen in loadedNavigationScreens
        /// </summary>
        private IScreenDisposer disposer;

        /// <summary>
        /// expression builder service
        /// </summary>
        private IExpressionParser expressionParser;

        /// <summary>
        /// loadedContents store loaded content ids
        /// </summary>
        private DictionaryWrapper loadedContents;

        /// <summary>
        /// loadedNavigationScreens store loaded screen ids
        /// </summary>
        private DictionaryWrapper loadedNavigationScreens;

        /// <summary>
        /// loadedScripts store loaded script ids
        /// </summary>
        private DictionaryWrapper loadedScripts;

        /// <summary>
        /// content loading index
        /// </summary>
        private int maxContents;

        /// <summary>
        /// object loading index
        /// </summary>
        private int maxContentsObjects;

        /// <summary>
        /// image resolution
        /// </summary>
        private int maxImageResolution;

        /// <summary>
        /// object loading index
        /// </summary>
        private int maxObjects;

        /// <summary>
        /// screen loading index
        /// </summary>
        private int maxScreens;

        /// <summary>
        /// navigation helper
        /// </summary>
        private INavigationHelper navigationHelper;

        /// <summary>
        /// screen id list for Removed Content
        /// </summary>
        private List<int> RemoveContentList;

        /// <summary>
        /// screen id list for Removed Screen
        /// </summary>
        private List<int> RemoveScreenList;

        /// <summary>
        /// root node for content
        /// </summary>
        private IScreenFolderModel RootContents;
        private IScreenFolderModel RootKeypad;

        /// <summary>
        /// root node for screen
        /// </summary>
        private IScreenFolderModel RootScreens;

        /// <summary>
        /// root node for scripts
        /// </summary>
        private IScreenFolderModel RootScripts;
        private bool skipDirtyTracking;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenService" /> class.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="factories">The m model factory.</param>
        /// <param name="appService">The application service.</param>
        /// <param name="script">The script.</param>
        /// <param name="publisher">event publisher for EventHandler</param>
        /// <param name="bindingService">The binding service.</param>
        /// <exception cref="System.ArgumentNullException">ITargetService</exception>
        /// <exception cref="System.ArgumentNullException">IFactoryAggregator</exception>
        /// <exception cref="System.ArgumentNullException">IGraphicObjectModelFactory</exception>
        /// <exception cref="System.ArgumentNullException">IApplicationEnvService</exception>
        /// <exception cref="System.ArgumentNullException">script</exception>
        public ScreenService(ITargetService target, IFactoryAggregator factories,
            IApplicationEnvService appService, IScriptAccessService script, IEventPublisher publisher,
            IBindingService bindingService,
            IServiceFileHelper serviceFileHelper)
        {
            // Creation is deferred because Parent is not available while the constructor runs. It
            // resolves on first use, and the result is null when the grandparent is not an
            // IProjectService.
            this._projectService = new Lazy<IProjectService>(() =>
            {
                return Parent.Parent as IProjectService;
            });

            this.targetService = target;
            this._factoryAggregator = factories;
            // The null-conditional lets a null factories get through to the explicit
            // ArgumentNullException below instead of failing here with a NullReferenceException.
            this._modelFactory = factories?.GraphicObjectModelFactory;
            this._bindingService = bindingService;
            this.mPropertyFactory = factories?.PropertyFactory;
            this.appService = appService;
            this._serviceFileHelper = serviceFileHelper;

            // The fields above are assigned before these checks, so a failed check still throws
            // before the object is usable. Each exception is given a type or parameter name as its
            // parameter name.
            if (this.targetService == null)
            {
                throw new ArgumentNullException("ITargetService");
            }

            if (factories == null)
            {
                throw new ArgumentNullException("IFactoryAggregator");
            }

            if (this._modelFactory == null)
            {
                throw new ArgumentNullException("IGraphicObjectModelFactory");
            }

            if (this.appService == null)
            {
                throw new ArgumentNullException("IApplicationEnvService");
            }

            if (script == null)
            {
                throw new ArgumentNullException("script");
            }

            if (publisher == null)
            {
                throw new ArgumentNullException("publisher");
            }

            // Only the scripts root is created here. RootScreens, RootContents and RootKeypad are
            // assigned elsewhere, so the readers below guard against them being null.
            this.RootScripts = this.CreateFolder(ScreenDesignItemType.ScriptsFolder.ToString(), "Scripts");
            this.navigationHelper = new NavigationHelper();
            this.scriptService = script;
            this.eventPublisher = publisher;
            this.codeGenerator = CodeGeneratorFactory.CreateCodeGenerator(this.targetService, this.appService);

            // All three wrappers share the one disposer returned by the Disposer property. It is
            // created on first access, and that happens here.
            this.loadedNavigationScreens = new DictionaryWrapper(this.Disposer, ScreenDesignItemType.MasterScreen);
            this.loadedContents = new DictionaryWrapper(this.Disposer, ScreenDesignItemType.Content);
            this.loadedScripts = new DictionaryWrapper(this.Disposer, ScreenDesignItemType.Script);

            this.expressionParser = ExpressionParser.CreateParser(false);

            this.RemoveContentList = new List<int>();
            this.RemoveScreenList = new List<int>();

            // Any data-changed event marks the service dirty, whatever its payload.
            this.EventHandler.Subscribe((ScreenServiceDataChangedArgs args) => { this.IsDirty = true; });

            this.InitializeValidationMethods();
        }

        /// <summary>
        /// Gets the expression generator service.
        /// </summary>
        /// <value>The expression generator service.</value>
        public IExpressionGeneratorService ExpressionGeneratorService
        {
            get { return this.codeGenerator.ExpressionGeneratorService; }
        }

        /// <summary>
        /// Gets the folder reference manager.
        /// </summary>
        /// <value>The folder reference manager.</value>
        public IFolderReferenceManager FolderReferenceManager
        {
            get { return DomainServiceLocator.Default.Resolve<IFolderReferenceManager>(); }
        }

        /// <summary>
        /// Gets the resource service.
        /// </summary>
        /// <value>The resource service.</value>
        public IResourceService ResourceService
        {
            get { return DomainServiceLocator.Default.Resolve<IResourceService>(); }
        }

        /// <summary>
        /// Gets the screen application limit.
        /// </summary>
        /// <value>The screen application limit.</value>
        public IScreenApplicationLimit ScreenApplicationLimit
        {
            get { return DomainServiceLocator.Default.Resolve<IScreenApplicationLimit>(); }
        }

        /// <summary>
        /// target validation
        /// </summary>
        /// <value>
        /// The validate targets.
        /// </value>
        public override IEnumerable<IValidate> ValidateTargets
        {
            get
            {
                List<IValidate> validates = new List<IValidate>();
                // Only loaded screens and contents are validated. Loaded scripts are not part of
                // the validation targets.
                validates.AddRange(this.loadedNavigationScreens.Select(x => x.Value).OfType<IValidate>());
                validates.AddRange(this.loadedContents.Select(x => x.Value).OfType<IValidate>());
                return validates;
            }
        }

        /// <summary>
        /// Gets the variables generator service.
        /// </summary>
        /// <value>The variables generator service.</value>
        public IVariablesGeneratorService VariablesGeneratorService
        {
            get { return this.codeGenerator?.VariablesGeneratorService; }
        }

        /// <summary>
        /// Gets the type of the service.
        /// </summary>
        /// <value>The type of the service.</value>
        internal override ServiceType ServiceType
        {
            get { return ServiceType.ScreenService; }
        }

        /// <summary>
        /// Gets the disposer.
        /// </summary>
        /// <value>The disposer.</value>
        private IScreenDisposer Disposer
        {
            // Lazily created so that StateChanged is subscribed exactly once for the shared
            // instance.
            get
            {
                if (this.disposer == null)
                {
                    this.disposer = new ScreenDisposer();
                    this.disposer.StateChanged += this.OnDisposerStateChanged;
                }

                return this.disposer;
            }
        }

        private string ProjectFileName { get; set; }

        /// <summary>
        /// Collects switches from loaded master screens only. Screens that return null are skipped,
        /// so the result is an empty list rather than null when nothing is found.
        /// </summary>
        public IEnumerable<IPropertyObject> GetAllNavigationSwitches()
        {
            List<IPropertyObject> switches = new List<IPropertyObject>();
            var screens = this.loadedNavigationScreens?.Values.OfType<IMasterScreen>();
            if (screens != null)
            {
                foreach (var screen in screens)
                {
                    var result = screen?.GetNavigationSwitches();
                    if (result != null)
                    {
                        switches.AddRange(result);
                    }
                }
            }

            return switches;
        }

        /// <summary>
        /// Searches only folders that are direct children of RootScreens, and only their direct
        /// children. Master screens are skipped. Returns the first folder whose subtree has a panel
        /// with the id, or null.
        /// </summary>
        public IScreenFolderModel GetParentFolderOfScreen(int id)
        {
            if (this.RootScreens.Children != null)
            {
                var folders = RootScreens.Children.OfType<IScreenFolderModel>();
                foreach (var folder in folders)
                {
                    var models = folder.Children?.OfType<ITreeModel>();

                    foreach (var model in models)
                    {
                        if (model.Type != ScreenDesignItemType.MasterScreen.ToString())
                        {
                            if (TreeModelHelper.GetPanel(model, id) != null)
                            {
                                return folder;
                            }
                        }
                    }
                }
            }

            return null;
        }

        public IScreenFolderModel GetRootScreen()
        {
            return RootScreens;
        }

        /// <summary>
        /// Looks at the screen root itself, then its direct child folders, then the folders one
        /// level below those. Deeper folders are not searched. The first match wins, using
        /// case-sensitive ordinal string comparison.
        /// </summary>
        public IPropertyObject GetScreenFolderProperty(string name)
        {
            var rootScreenTypeName = ScreenDesignItemType.Root.ToString();
            if (this.GetTreeModel(CommonHelper.Parse(rootScreenTypeName)) is IScreenFolderModel screenRoot)
            {
                if (screenRoot.Name.Equals(name))
                {
                    return screenRoot as IPropertyObject;
                }

                var result = screenRoot.Children.OfType<IScreenFolderModel>().FirstOrDefault(x => x.Name == name);
                if (result != null)
                {
                    return result as IPropertyObject;
                }

                foreach (var child in screenRoot.Children.OfType<IScreenFolderModel>())
                {
                    if (child.Children.Count > 0)
                    {
                        var grandChild = child.Children.OfType<IScreenFolderModel>().FirstOrDefault(x => x.Name == name);
                        if (grandChild != null)
                        {
                            return grandChild as IPropertyObject;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Screens take precedence over contents. Contents are searched only when no selected
        /// screen was found.
        /// </summary>
        public IScreen GetSelectedScreen()
        {
            IScreen selectedScreen = null;

            if (this.RootScreens != null && this.RootScreens.Children != null && this.RootScreens.Children.Any())
            {
                selectedScreen = this.GetSelectedScreenObject(this.RootScreens.Children);
            }

            if (selectedScreen == null && this.RootContents != null && this.RootContents.Children != null && this.RootContents.Children.Any())
            {
                selectedScreen = this.GetSelectedScreenObject(this.RootContents.Children);
            }

            return selectedScreen;
        }

        /// <summary>
        /// Runs over screens, then contents, then scripts. Each panel raises a progress event
        /// before it is processed.
        /// </summary>
        public void ReplaceFreeBlockStatements(string findingString, string replacedString)
        {
            this.ReplaceFreeBlockStatementsCore(this.RootScreens, findingString, replacedString);
            this.ReplaceFreeBlockStatementsCore(this.RootContents, findingString, replacedString);

            this.ReplaceFreeBlockStatementsCore(this.RootScripts, findingString, replacedString);
        }

        /// <summary>
        /// Wait for Screen dispose, for ScreenDisposerType.Execute, save the object
        /// </summary>
        /// <returns></returns>
        public bool WaitForScreenDispose()
        {
            // Returns false when no disposer was ever created. Otherwise returns the disposer's
            // ForceSaveAndDispose result.
            var result = false;
            if (this.disposer == null)
            {
                return result;
            }

            result = this.disposer.ForceSaveAndDispose();

            return result;
        }

        /// <summary>
        /// Gets the selected screen among the children.
        /// </summary>
        /// <param name="children">The children.</param>
        /// <returns>The selected screen, or null.</returns>
        private IScreen GetSelectedScreenObject(IEnumerable<ITreeModel> children)
        {
            // Depth-first in child order. The first selected panel ends the search, even when
            // GetElement returns null for it.
            foreach (ITreeModel child in children)
            {
                if (child is PanelTreeModel screen)
                {
                    if (!screen.IsSelected)
                    {
                        continue;
                    }

                    var panelId = screen.PanelId;

                    CommonHelper.Parse(screen.Type);

                    return this.GetElement(panelId, CommonHelper.Parse(screen.Type));
                }
                else if (child is ScreenFolderModel folderM)
                {
                    // Only a non-null result from a subfolder stops the loop, so sibling items are
                    // still searched after an empty folder.
                    var childScreen = this.GetSelectedScreenObject(folderM.Children.Cast<ITreeModel>());
                    if (childScreen != null)
                    {
                        return childScreen;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the free block statements core.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="findingString">The finding string.</param>
        /// <param name="replacedString">The replaced string.</param>
        private void ReplaceFreeBlockStatementsCore(IScreenFolderModel folder, string findingString, string replacedString)
        {
            // A null folder, null children or an empty folder are all treated as nothing to
            // replace.
            if (folder?.Children?.Any() != true)
            {
                return;
            }

            foreach (var child in folder.Children)
            {
                if (child is IPanelTreeModel)
                {
                    var panel = child as IPanelTreeModel;
                    this.EventPublisher.Publish(new ReplaceFreeBlockStatementsProgressValueEvent(0,
                            panel.DisplayLabel));
                    // DoAction may hand over a null screen, so the callback checks before
                    // replacing.
                    this.DoAction(panel.PanelId, CommonHelper.Parse(panel.Type),
                        screen =>
                        {
                            if (screen != null)
                            {
                                screen.ReplaceFreeBlockStatements(findingString, replacedString);
                            }
                        });
                }
                else if (child is IScreenFolderModel)
                {
                    this.ReplaceFreeBlockStatementsCore(child as IScreenFolderModel, findingString,
                        replacedString);
                }
            }
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="screenDesignItemType">Type of the screen design item.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static IScreen GetElement(int id, ScreenDesignItemType screenDesignItemType, string path)
        {
            // An id of 0 means no element, except for scripts, where 0 is a valid id.
            if (id == 0 && screenDesignItemType != ScreenDesignItemType.Script)
            {
                return null;
            }

            // For example, path "proj" and id 12 give "proj/panel12.dat".
            var file = path + "/panel" + id + DataFileExtension;

            if (!File.Exists(file))
            {
                return null;
            }

            // Read through the shared exclusive accessor rather than File directly. If the JSON
            // root is not an object, deserialized is null and that null is passed to the factory.
            var fileText = ExclusiveFileAccessor.Instance.ReadToEnd(file);
            var deserialized = JsonHelper.Deserialize(fileText) as IDictionary<string, object>;
            // When the factory is not registered this yields null. A result that is not an
            // IScreenModel is also returned as null.
            IScreen screenModel = DomainServiceLocator.Default.Resolve<IFactoryAggregator>()
                ?.GraphicObjectModelFactory?.CreateScreenModelFromData(id, deserialized);

            return screenModel as IScreenModel;
        }

        /// <summary>
        /// Adds the element.
        /// </summary>
        /// <param name="element">The element.</param>
        public void AddElement(IScreenModel element)
        {
            // The id is taken off the pending-removal list so a re-added element is not removed
            // later. The indexer replaces any element already stored under the same id. Types not
            // listed here are not stored, but the added event is still published.
            switch (CommonHelper.Parse(element.Type))
            {
                case ScreenDesignItemType.Container:
                case ScreenDesignItemType.Content:
                    {
                        RemoveContentList.Remove(element.Id);
                        this.loadedContents[element.Id] = element;
                        break;
                    }
                case ScreenDesignItemType.Root:
                case ScreenDesignItemType.Screen:
                case ScreenDesignItemType.MasterScreen:
                case ScreenDesignItemType.ChildScreen:
                case ScreenDesignItemType.Panel:
                    {
                        RemoveScreenList.Remove(element.Id);
                        this.loadedNavigationScreens[element.Id] = element;
                        break;
                    }
                // Scripts have no removal list, so only the loaded map is updated.
                case ScreenDesignItemType.Script:
                    {

                        this.loadedScripts[element.Id] = element;
                        break;
                    }
            }

            this.EventPublisher.Publish(new ScreenServiceObjectAddedArgs(element));
        }

        /// <summary>
        /// Adds element whose type is IScreen.
        /// </summary>
        public void AddElement(IScreen element, string rootFolder, int? index = null)
        {
            // Elements that are not IScreenModel are not added, yet the count validation below
            // still runs.
            if (element is IScreenModel graphicModel)
            {
                this.AddElement(graphicModel, rootFolder, index);

                var elementType = CommonHelper.Parse(graphicModel.Type);
                var screenModel = graphicModel as Screen;
                if (screenModel != null)
                {
                    if (elementType == ScreenDesignItemType.MasterScreen)
                    {
                        // WeakEventManager keeps the subscription from holding the screen alive
                        // through this service. Master screens and contents get different
                        // handlers, and other types get none.
                        WeakEventManager<Screen, PropertyChangedCancelEventArgs>.AddHandler(screenModel, nameof(screenModel.PropertyChangedCancelEvent), this.OnScreenCancelPropertyChanged);
                    }
                    else if (elementType == ScreenDesignItemType.Content)
                    {
                        WeakEventManager<Screen, PropertyChangedCancelEventArgs>.AddHandler(screenModel, nameof(screenModel.PropertyChangedCancelEvent), this.OnContentCancelPropertyChanged);
                    }
                }
            }
            // Counts are revalidated after every add, so limit checks see the new element.
            this.ValidateProperty("ScreenCount", this.GetElementIds(ScreenDesignItemType.MasterScreen).Count());
            this.ValidateProperty("ContentCount", this.GetElementIds(ScreenDesignItemType.Content).Count());
        }

        /// <summary>
        /// Adds the element.
        /// </summary>
        public void AddElement(IScreen element)
        {
            if (element is IScreenModel graphicModel)
            {
                this.AddElement(graphicModel);
            }

            // Same count validation as the overload above. Here it runs without a folder
            // placement.
            this.ValidateProperty("ScreenCount", this.GetElementIds(ScreenDesignItemType.MasterScreen).Count());
            this.ValidateProperty("ContentCount", this.GetElementIds(ScreenDesignItemType.Content).Count());
        }
    }
}
