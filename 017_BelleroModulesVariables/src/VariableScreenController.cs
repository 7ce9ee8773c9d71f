/*
 * Coordinates the variables module's screens. The base class supplies lists of on-demand, region
 * and dynamic composition keys. StoreViewCompositionKeysForSharing picks the keys it needs from
 * those lists by view-model key or view key, publishes them as static properties, and fills a
 * static map from view key strings to editor composition keys. When a project is created, the
 * variable explorer item is added to the project explorer and a refresh of variable types starts.
 * Navigation finds the matching explorer items, shows the container view, sets its child view from
 * the map, initializes it, and then loads a toolbar chosen by the child view model's type; it
 * depends on both the key lookup and the ProjectCreated handler having run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Modules.Variables.ViewModels.Symbol;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;

using Domain.Core.BindingSystem;
using Domain.Core.Common;


namespace Bellero.Modules.Variables
{
    internal sealed class VariableScreenController : ScreenControllerWithNavigationProviderSupport
    {
        #region Static Methods and Fields

        /// <summary>
        /// Holds 15 entries, one for every key in the ViewKeys explorer and editor sets, so any key
        /// that passes IsViewKeySupported can be found here. The map is static and filled with Add,
        /// which throws ArgumentException on a duplicate key, so a second call to
        /// StoreViewCompositionKeysForSharing in the same process would throw at its first Add.
        /// </summary>
        static readonly Dictionary<string, ViewCompositionKey> ViewCompositionKeys = new Dictionary<string, ViewCompositionKey>();

        internal static ViewCompositionKey VariableContainerViewKey { get; private set; }

        internal static ViewCompositionKey VariableExplorerToolBarCompositionKey { get; private set; }

        internal static ViewCompositionKey EmptyToolBarCompositionKey { get; private set; }

        /// <summary>
        /// This class only reads this key, in GetExplorerViewKey, and never assigns it; it stays
        /// null until something outside the class sets it.
        /// </summary>
        public static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

        /// <summary>
        /// These five dynamic keys are matched on ViewKey rather than ViewModelKey, using First, so
        /// lookup throws InvalidOperationException if any of those views is missing from the
        /// dynamic list.
        /// </summary>
        public static DynamicViewCompositionKey DuplicateDeviceAddressCompositionKey { get; private set; }
        public static DynamicViewCompositionKey DuplicateSummaryCompositionKey { get; private set; }
        public static DynamicViewCompositionKey DuplicateErrorViewCompositionKey { get; private set; }
        public static DynamicViewCompositionKey DuplicateVariableBindingCompositionKey { get; private set; }
        public static DynamicViewCompositionKey DuplicateStartViewCompositionKey { get; private set; }

        public static ViewCompositionKey SymbolToolBarViewCompositionKey { get; set; }

        #endregion

        public VariableScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
            // Resolved here because StoreViewCompositionKeysForSharing registers the variable
            // binding selector with this manager.
            _bindingSelectorDialogManager = UiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            // Each new controller replaces the static Instance, so it always refers to the most
            // recently constructed controller.
            Instance = this;
        }

        #region Properties

        internal static VariableScreenController Instance { get; private set; }

        public ViewCompositionKey VariableBindingSelector { get; private set; }

        #endregion

        #region ScreenControllerBase Implementation

        /// <summary>
        /// Allows controlling thee to store ViewComposition keys.
        /// </summary>
        public override void StoreViewCompositionKeysForSharing()
        {
            // This key and the toolbar key below are required: FirstOrDefault gives null when they
            // are absent, and that null is turned into an InvalidFormat exception that names the
            // configuration file.
            VariableContainerViewKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "VariableContainerViewModel");
            if (null == VariableContainerViewKey)
            {
                throw Exceptions.InvalidFormat("VariableContainerCompositionKey is not found in TypeRegister.config ");
            }

            VariableExplorerToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "VariableToolBarViewModel");
            if (null == VariableExplorerToolBarCompositionKey)
            {
                throw Exceptions.InvalidFormat("ToolBarViewModel is not found in TypeRegister.config ");
            }

            // There is no null check here, so the empty toolbar key and the symbol toolbar key can
            // be null when their entries are absent.
            EmptyToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "-NA-");

            SymbolToolBarViewCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "SymbolLinkToolBarViewModel");

            // First throws if the selector entry is missing. The same selector key is then
            // registered for both the VariableDevice and the Symbol binding types, so both open
            // the same selector view.
            VariableBindingSelector = OnDemandLoadViewCompositionKeys.First(x => x.ViewModelKey == "VariableBindingSelectorViewModel");
            _bindingSelectorDialogManager.RegisterBindingSelector(BindingType.VariableDevice, VariableBindingSelector);
            _bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Symbol, VariableBindingSelector);

            DuplicateStartViewCompositionKey = DynamicLoadViewCompositionKeys.First(x => x.ViewKey == "VariableDuplicateDialogView");

            DuplicateVariableBindingCompositionKey = DynamicLoadViewCompositionKeys.First(x => x.ViewKey == "VariableBindingDataGrid");

            DuplicateErrorViewCompositionKey = DynamicLoadViewCompositionKeys.First(x => x.ViewKey == "DuplicateErrorView");

            DuplicateSummaryCompositionKey = DynamicLoadViewCompositionKeys.First(x => x.ViewKey == "VariableDuplicateSummaryView");

            DuplicateDeviceAddressCompositionKey = DynamicLoadViewCompositionKeys.First(x => x.ViewKey == "DuplicateDeviceAddressView");

            // The six editor keys are read with FirstOrDefault and not checked. A missing one is
            // stored in the map as null and only becomes visible when navigation passes it to
            // SetChildView.
            _variableEditorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "VariableEditorViewModel");

            _symbolLinkViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "SymbolEditorViewModel");

            _arrayEditorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "ArrayEditorViewModel");
            _structureEditorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "StructureEditorViewModel");
            _udtEditorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "UdtEditorViewModel");
            _scanRateEditorViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "ScanRateEditorViewModel");

            // Several view keys share one editor. For example, SymbolFolder (below) maps to the
            // variable editor key and not the symbol link key, so its child view model is a
            // VariableEditorViewModel, and the toolbar choice in NavigateToViewAsync then depends
            // on IsSymbolFolderView.
            ViewCompositionKeys.Add(ViewKeys.AllVariablesFolder, _variableEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.VariableFolder, _variableEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.VariableEditor, _variableEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.VariableFolderEditor, _variableEditorViewCompositionKey);

            ViewCompositionKeys.Add(ViewKeys.SymbolLinkExplorer, _symbolLinkViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.SymbolLinkEditor, _symbolLinkViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.SymbolFolder, _variableEditorViewCompositionKey);

            ViewCompositionKeys.Add(ViewKeys.AllUdtExplorer, _udtEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.UdtStructureExplorer, _structureEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.UdtArrayExplorer, _arrayEditorViewCompositionKey);

            ViewCompositionKeys.Add(ViewKeys.AllUdtEditor, _udtEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.UdtStructureEditor, _structureEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.UdtArrayEditor, _arrayEditorViewCompositionKey);

            ViewCompositionKeys.Add(ViewKeys.ScanRateExplorer, _scanRateEditorViewCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.ScanRateEditor, _scanRateEditorViewCompositionKey);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Runs once for each ProjectCreated event. It creates the explorer item that
            // NavigateToViewAsync later queries, so navigating before any project is created has
            // no item to query.
            EventManager.Subscribe<ProjectCreatedEventArgs>(x =>
            {
                _variableExplorerItemViewModel = UiServiceProvider.Resolve<VariableExplorerItemViewModel>();
                UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey)
                                 .AddChildViewModel(_variableExplorerItemViewModel);
                // The item is added to the project explorer collapsed.
                _variableExplorerItemViewModel.IsExpanded = false;

                //Load variable type collection.
                UiServiceProvider.Resolve<VariableTypeProvider>().RefreshAsync();
            });
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return ExplorerViewCompositionKey;
        }

        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // ConfigureAwait(true) resumes on the captured context, so the view work after each
            // await stays on the same thread as the caller. When nothing matches, no view is shown
            // at all.
            IList<ExplorerItemBase> matchingViewModel = await _variableExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);
            if (matchingViewModel.Count == 0)
            {
                return;
            }

            //Check if view is editor view or not.
            bool isEditorView = ViewKeys.IsEditor(arg.ViewKey);

            //Prepare view composition.
            var viewInfo = PrepareViewInfo(VariableContainerViewKey);

            // The views are shown before the container type is checked, so a container that is not
            // a VariableContainerViewModel still leaves those views displayed when the method
            // returns early.
            ShowViews(matchingViewModel, viewInfo, isEditorView, arg);

            var variableContainerVm = viewInfo?.ViewModel as VariableContainerViewModel;
            if (null == variableContainerVm)
            {
                return;
            }

            //Preparing variable explorer view.
            ViewInfo childView = variableContainerVm.SetChildView(ViewCompositionKeys[arg.ViewKey]);
            // Only the last matching explorer item is passed to the container, together with the
            // original navigation arguments.
            await variableContainerVm.InitializeViewAsync(matchingViewModel.LastOrDefault(), arg, isEditorView).ConfigureAwait(true);


            // The toolbar depends on the child view model. A VariableEditorViewModel gets the
            // symbol toolbar when it shows a symbol folder and the variable toolbar otherwise, a
            // SymbolEditorViewModel always gets the symbol toolbar, and any other child view (UDT,
            // array, structure or scan rate editors) gets no toolbar.
            ViewCompositionKey toolBarViewKey = null;

            if (childView.ViewModel is VariableEditorViewModel vew)
            {
                toolBarViewKey = vew.IsSymbolFolderView
                    ? SymbolToolBarViewCompositionKey
                    : VariableExplorerToolBarCompositionKey;
            }
            else if (childView.ViewModel is SymbolEditorViewModel)
            {
                toolBarViewKey = SymbolToolBarViewCompositionKey;
            }

            ViewCompositionKey viewKey = toolBarViewKey;
            if (null != viewKey)
            {


                //Load variable explorer tool bar view.
                var symbolLinkToolbarViewModel = ShowView(viewKey, false).ViewModel as SymbolLinkToolBarViewModel;

                if (symbolLinkToolbarViewModel != null)
                {
                    //Prepare tool bar option.
                    await symbolLinkToolbarViewModel.InitializeSymbolLink(arg.ViewKey != ViewKeys.SymbolFolder, _variableExplorerItemViewModel).ConfigureAwait(true);
                }
            }
        }

        protected override string GetViewKey(NavigationObjectIdentifier identifier)
        {
            // A symbol link that has at least one parent id opens its editor. One with no parents
            // goes to the base implementation; if that maps by object type,
            // GetViewKeyFromObjectType turns it into SymbolLinkExplorer.
            if (identifier.ObjectType == ObjectType.SymbolLink && identifier.ParentIds.Count > 0)
            {
                return ViewKeys.SymbolLinkEditor;
            }

            return base.GetViewKey(identifier);
        }


        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            // VariableFolder maps to the explorer key VariableFolder, not VariableFolderEditor,
            // and Udt maps to AllUdtEditor. Any object type not listed returns null.
            switch (type)
            {
                case ObjectType.Variable:
                    return ViewKeys.VariableEditor;
                case ObjectType.VariableFolder:
                    return ViewKeys.VariableFolder;
                case ObjectType.SymbolLink:
                    return ViewKeys.SymbolLinkExplorer;
                case ObjectType.AllUdts:
                    return ViewKeys.AllUdtExplorer;
                case ObjectType.Udt:
                    return ViewKeys.AllUdtEditor;
                case ObjectType.ScanRate:
                    return ViewKeys.ScanRateEditor;

                default:
                    return null;
            }
        }


        protected override bool IsViewKeySupported(string viewKey)
        {
            return ViewKeys.IsSupported(viewKey);
        }

        #endregion

        #region Fields

        /// <summary>
        /// These editor keys are set only in StoreViewCompositionKeysForSharing and may be null;
        /// the map keeps the same references.
        /// </summary>
        ViewCompositionKey _variableEditorViewCompositionKey;
        ViewCompositionKey _udtEditorViewCompositionKey;
        ViewCompositionKey _arrayEditorViewCompositionKey;
        ViewCompositionKey _structureEditorViewCompositionKey;
        ViewCompositionKey _scanRateEditorViewCompositionKey;
        ViewCompositionKey _symbolLinkViewCompositionKey;
        readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        VariableExplorerItemViewModel _variableExplorerItemViewModel;

        #endregion
    }
}
