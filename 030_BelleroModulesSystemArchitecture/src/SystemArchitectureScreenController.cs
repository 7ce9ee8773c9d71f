/*
 * Registers the system architecture module's views and routes navigation requests to them.
 * StoreViewCompositionKeysForSharing looks up composition keys in the loaded key lists, registers
 * the two binding selectors and fills a static map from each ViewKeys constant to the key of its
 * child view. When a project is created, the subscribed handler adds an explorer item to the
 * project explorer and keeps it. NavigateToViewAsync asks that item for matching entries, shows
 * the container view and its toolbar, swaps in the child view mapped to the requested key and
 * initializes it with the last match.
 */
using System.Linq;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.ViewManagement;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.Shared;
using Bellero.UI.Shared.Interfaces;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.UI.Shared.Common;
using Domain.Core.BindingSystem;
using Domain.Core.Common;

namespace Bellero.Modules.SystemArchitecture
{
    internal class SystemArchitectureScreenController : ScreenControllerWithNavigationProviderSupport
    {
        #region private fields

        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        /// <summary>
        /// Child view keys, one per view model. Each stays null when the key list has no entry for
        /// that view model, and that null is still stored in the map.
        /// </summary>
        private ViewCompositionKey _targetViewCompositionKey;
        private ViewCompositionKey _allDriverViewCompositionKey;
        private ViewCompositionKey _driverViewCompositionKey;
        private ViewCompositionKey _accessoryViewCompositionKey;
        /// <summary>
        /// Set by the ProjectCreated handler and replaced for every later project. Navigation reads
        /// it, so it is null until the first project exists.
        /// </summary>
        private SystemArchitectureExplorerItemViewModel _systemArchitectureExplorerItemViewModel;

        #endregion

        #region public constructors

        public SystemArchitectureScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager) : base(uiServiceProvider, viewManager)
        {
            this._bindingSelectorDialogManager = UiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            // Instance holds whichever controller was constructed last.
            Instance = this;
        }

        #endregion

        #region internal static properties

        internal static SystemArchitectureScreenController Instance { get; private set; }

        internal static ViewCompositionKey SystemArchitectureViewCompositionKey { get; private set; }

        internal static ViewCompositionKey SystemArchitectureToolBarCompositionKey { get; private set; }

        internal static ViewCompositionKey SystemArchitectureAddDriverDialogCompositionKey { get; private set; }

        internal static ViewCompositionKey TargetChangePopupContentViewModelDialogCompositionKey { get; private set; }

        internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

        #endregion

        #region public properties

        public ViewCompositionKey TargetBindingSelector { get; set; }

        public ViewCompositionKey EquipmentBindingSelector { get; set; }

        #endregion

        #region public methods

        public override void StoreViewCompositionKeysForSharing()
        {
            // First, unlike the FirstOrDefault lookups below, throws InvalidOperationException
            // when no key has this view key, so both selector views must be present.
            TargetBindingSelector = OnDemandLoadViewCompositionKeys.First(x =>
                x.ViewKey == "TargetBindingSelectorView");
            EquipmentBindingSelector = OnDemandLoadViewCompositionKeys.First(x =>
                x.ViewKey == "EquipmentBindingSelectorView");

            SystemArchitectureViewCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                    x.ViewModelKey == nameof(SystemArchitectureContainerViewModel));

            if (SystemArchitectureViewCompositionKey is null)
            {
                throw Exceptions.InvalidFormat($"{nameof(SystemArchitectureViewCompositionKey)} is not found in TypeRegister.config ");
            }

            SystemArchitectureToolBarCompositionKey =
                RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == nameof(SystemArchitectureToolBarViewModel));
            if (SystemArchitectureToolBarCompositionKey is null)
            {
                throw Exceptions.InvalidFormat($"{nameof(SystemArchitectureToolBarCompositionKey)} is not found in TypeRegister.config ");
            }

            SystemArchitectureAddDriverDialogCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                    x.ViewModelKey == nameof(AddDriverDialogViewModel));

            TargetChangePopupContentViewModelDialogCompositionKey =
                OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                    x.ViewModelKey == nameof(TargetChangePopupContentViewModel));

            if (SystemArchitectureAddDriverDialogCompositionKey is null)
            {
                throw Exceptions.InvalidFormat($"{nameof(SystemArchitectureAddDriverDialogCompositionKey)} is not found in TypeRegister.config ");
            }

            // Target bindings use the target selector and equipment bindings the equipment
            // selector.
            _bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Target, TargetBindingSelector);

            _bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Equipment, EquipmentBindingSelector);

            _targetViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == nameof(TargetViewModel));
            _allDriverViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == nameof(DriverEditorViewModel));
            _driverViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == nameof(DriverViewModel));
            _accessoryViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == nameof(AccessoryEditorViewModel));

            // The static dictionary's Add throws ArgumentException for a key already present, so a
            // second call in the same process fails here. Explorer and editor keys for all
            // drivers, drivers and accessories share one composition key: DriverExplorer and
            // DriverEditor both map to _driverViewCompositionKey. TargetExplorer has no editor
            // entry.
            ViewCompositionKeys.Add(ViewKeys.TargetExplorer, _targetViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.AllDriverExplorer, _allDriverViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.AllDriverEditor, _allDriverViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.DriverExplorer, _driverViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.DriverEditor, _driverViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.AccessoryExplorer, _accessoryViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.AccessoryEditor, _accessoryViewCompositionKey);
        }

        #endregion

        #region protected methods

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            // Each created project gets an explorer item resolved from the service provider, which
            // is attached under the project explorer and shown collapsed.
            EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
            {
                _systemArchitectureExplorerItemViewModel =
                    UiServiceProvider.Resolve<SystemArchitectureExplorerItemViewModel>();

                UiServiceProvider
                    .Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey)
                    .AddChildViewModel(_systemArchitectureExplorerItemViewModel);

                _systemArchitectureExplorerItemViewModel.IsExpanded = false;
            });
        }

        #endregion

        #region private static fields

        /// <summary>
        /// Shared by every controller instance, this maps each ViewKeys constant to the composition
        /// key of the child view shown inside the container.
        /// </summary>
        private static readonly Dictionary<string, ViewCompositionKey> ViewCompositionKeys = new Dictionary<string, ViewCompositionKey>();

        #endregion

        protected override bool IsViewKeySupported(string viewKey) => ViewKeys.IsSupported(viewKey);

        protected override ViewCompositionKey GetExplorerViewKey() => ExplorerViewCompositionKey;

        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // Relies on the explorer item kept by the ProjectCreated handler. ConfigureAwait(true)
            // resumes on the captured context, so the view calls below run on it.
            var matchingItems = await _systemArchitectureExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);

            if(matchingItems.Count == 0) return;

            // "DriverEditor" gives true and "DriverExplorer" gives false, though both load the
            // same child view below.
            var isEditor = ViewKeys.IsEditor(arg.ViewKey);
            var viewInfo = PrepareViewInfo(SystemArchitectureViewCompositionKey);
            ShowViews(matchingItems, viewInfo, isEditor, arg);

            // Stops here when no view info was prepared or its view model is not the container, so
            // the toolbar and initialization are skipped.
            if((viewInfo?.ViewModel as SystemArchitectureContainerViewModel) is not { } viewModel) return;
            // The indexer throws KeyNotFoundException for a key not added in
            // StoreViewCompositionKeysForSharing. All seven ViewKeys constants are added there.
            viewModel.SetChildView(ViewCompositionKeys[arg.ViewKey]);

            ShowView(SystemArchitectureToolBarCompositionKey, false);

            // Only the last matching item, not the whole list, is passed on to initialize the
            // container.
            var lastItem = matchingItems.LastOrDefault();
            await viewModel.InitializeViewAsync(lastItem, arg, isEditor).ConfigureAwait(true);
        }

        /// <summary>
        /// Target maps to its explorer key because no target editor key exists, and the other three
        /// types map to editor keys. subType is not used, and any other type yields null.
        /// </summary>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            switch (type)
            {
                case ObjectType.Target: return ViewKeys.TargetExplorer;
                case ObjectType.AllDrivers: return ViewKeys.AllDriverEditor;
                case ObjectType.Driver: return ViewKeys.DriverEditor;
                case ObjectType.Accessory: return ViewKeys.AccessoryEditor;
            }

            return null;
        }

    }
}
