/*
 * Drives the data logging screens. StoreViewCompositionKeysForSharing looks up the container,
 * editor and toolbar view keys in the loaded type register and fills DocumentViewCompositionKeys.
 * When a project is created, the logging explorer node is resolved and added to the project
 * explorer. NavigateToViewAsync then turns a view key into matching explorer items, shows the
 * toolbar and the container view, and hands the chosen child view to the container. The keys live
 * in static fields, so navigation relies on StoreViewCompositionKeysForSharing having run first.
 */
namespace Bellero.Modules.DataLogging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.DataLogging.ViewModels.Editors;
    using Bellero.Modules.DataLogging.ViewModels.Explorer;
    using Bellero.Shared;
    using Bellero.UI.Shared.Common;
    using Bellero.UI.Shared.Interfaces;

    using Domain.Core.Common;

    public class DataLoggingScreenController : ScreenControllerWithNavigationProviderSupport
    {
        #region Fields

        // View keys for ViewComposition
        internal static ViewCompositionKey LoggingContainerViewCompositionKey;
        internal static ViewCompositionKey AllLoggingViewCompositionKey;
        internal static ViewCompositionKey LoggingRecordViewCompositionKey;

        internal static ViewCompositionKey LoggingToolBarViewCompositionKey;

        /// <summary>
        /// Reassigned by every constructor call; being static, it holds the instance from the most
        /// recent constructor call.
        /// </summary>
        internal static DataLoggingPropertyEditorProvider DataLoggingPropertyInfoProvider;

        #region View Compositions

        /// <summary>
        /// The explorer view key.
        /// </summary>
        internal static ViewCompositionKey ExplorerViewCompositionKey;

        #endregion

         #endregion

        #region Constructors and Destructor

        #region Constructors

        public DataLoggingScreenController(
           IUIServiceProvider uiServiceProvider,
           IViewManager viewManager) :
               base(uiServiceProvider, viewManager)
        {
            DataLoggingPropertyInfoProvider = new DataLoggingPropertyEditorProvider();
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the ProjectCreated handler, and NavigateToViewAsync dereferences it, so
        /// navigation expects a project to have been created first.
        /// </summary>
        private LoggingExplorerItemViewModel _loggingExplorerItemViewModel;

        #endregion

        #region Methods

        public override void StoreViewCompositionKeysForSharing()
        {
            // Each lookup takes the first key whose ViewModelKey matches and throws an
            // invalid-format error if there is none. A type register that lacks any of the four
            // view models therefore fails here rather than later at navigation. The toolbar key
            // comes from RegionLoadViewCompositionKeys, while the other three come from the
            // on-demand keys.
            LoggingContainerViewCompositionKey = this.OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "LoggingContainerViewModel");
            if(LoggingContainerViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("LoggingContainerViewCompositionKey is not found in TypeRegister.config");
            }
            AllLoggingViewCompositionKey = this.OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "AllLoggingEditorViewModel");
            if (AllLoggingViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("AllLoggingViewCompositionKey is not found in TypeRegister.config ");
            }
            LoggingRecordViewCompositionKey = this.OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "LoggingRecordEditorViewModel");
            if (LoggingRecordViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("LoggingRecordViewCompositionKey is not found in TypeRegister.config ");
            }
            LoggingToolBarViewCompositionKey = this.RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "LoggingToolBarViewModel");
            if (LoggingToolBarViewCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("LoggingToolBarViewCompositionKey is not found in TypeRegister.config ");
            }

            // Each explorer and editor key pair shares one view composition; after this point only
            // ViewKeys.IsEditor tells them apart. Dictionary.Add throws on a key that is already
            // present, and the dictionary is static, so this block can complete only once per
            // process.
            DocumentViewCompositionKeys.Add(ViewKeys.AllLoggingExplorer, AllLoggingViewCompositionKey);
            DocumentViewCompositionKeys.Add(ViewKeys.AllLoggingEditor, AllLoggingViewCompositionKey);
            DocumentViewCompositionKeys.Add(ViewKeys.LoggingGroupExplorer, LoggingRecordViewCompositionKey);
            DocumentViewCompositionKeys.Add(ViewKeys.LoggingGroupEditor, LoggingRecordViewCompositionKey);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // Each new project gets a freshly resolved explorer node, added to the project
            // explorer and collapsed; the field keeps the latest node for navigation.
            EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
                {
                    _loggingExplorerItemViewModel = (LoggingExplorerItemViewModel)UiServiceProvider.Resolve<object>("LoggingExplorerItemViewModel");
                    UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_loggingExplorerItemViewModel);
                    _loggingExplorerItemViewModel.IsExpanded = false;
                });
        }

        /// <summary>
        /// Example: a LoggingRecord maps to LoggingGroupEditor, which IsEditor reports as an editor
        /// and DocumentViewCompositionKeys maps to the LoggingRecordEditorViewModel key. Types not
        /// listed return null.
        /// </summary>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            switch (type)
            {
                case ObjectType.LoggingGroup:
                    return ViewKeys.LoggingGroupExplorer;

                case ObjectType.LoggingRecord:
                    return ViewKeys.LoggingGroupEditor;

                case ObjectType.LoggingInfo:
                    return ViewKeys.AllLoggingExplorer;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Filled by StoreViewCompositionKeysForSharing; it maps each of the four ViewKeys
        /// constants to the view composition shown inside the logging container.
        /// </summary>
        private static readonly Dictionary<string, ViewCompositionKey> DocumentViewCompositionKeys = new Dictionary<string, ViewCompositionKey>();

        protected override bool IsViewKeySupported(string viewKey)
        {
            return ViewKeys.IsSupported(viewKey);
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return ExplorerViewCompositionKey;
        }

        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // ConfigureAwait(true) resumes on the captured context, so the view calls below run
            // where the navigation started. When no explorer item matches, no view is shown, not
            // even the toolbar.
            var items = await this._loggingExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);
            if (items.Count == 0)
            {
                return;
            }

            bool IsEditMode = ViewKeys.IsEditor(arg.ViewKey);

            // The toolbar region view is shown before the document views on every navigation that
            // found items.
            this.ShowView(LoggingToolBarViewCompositionKey, false);

            ViewInfo viewInfo = null;

            // Only keys registered in DocumentViewCompositionKeys get a container view. For any
            // other key, viewInfo stays null, ShowViews receives null and the container setup
            // below is skipped.
            if (DocumentViewCompositionKeys.TryGetValue(arg.ViewKey, out var viewKey))
            {
                viewInfo = this.PrepareViewInfo(LoggingContainerViewCompositionKey);
            }

            this.ShowViews(items, viewInfo, IsEditMode, arg);

            var loggingContainerViewModel = viewInfo?.ViewModel as LoggingContainerViewModel;
            if (loggingContainerViewModel != null)
            {
                loggingContainerViewModel.SetChildView(viewKey);
                // The last matching item initializes the container, with IsEditMode true only for
                // the two editor keys.
                await loggingContainerViewModel.InitializeViewAsync(items.LastOrDefault(), arg, IsEditMode).ConfigureAwait(true);
            }
        }

        #endregion
    }
} 
