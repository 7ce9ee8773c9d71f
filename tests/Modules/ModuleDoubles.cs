/*
 * Holds test doubles shared by the module tests. Menu keeps each registered side-menu entry by
 * GlobalView, replacing an earlier entry for the same view, and forgets them all on
 * RemoveAllGlobalViewNavigation. Views writes one text line per dock call, made from the call
 * kind, the key's text and the flag passed, so a test can compare the whole sequence as strings.
 * GetViewInfo wraps any key in a new ViewInfo. Selectors keeps the last selector key given for
 * each binding type and never shows a dialog.
 */
namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.UI.Shared.Common;
    using Domain.Core.BindingSystem;
    using Domain.Core.Common;

    /// <summary>The side menu as the module tests see it.</summary>
    internal sealed class Menu : IGlobalViewNavigationService
    {
        public Dictionary<GlobalView, GlobalViewNavigationInfo> Entries { get; } = new Dictionary<GlobalView, GlobalViewNavigationInfo>();

        public void RegisterGlobalNavigationView(GlobalView globalView, GlobalViewNavigationInfo globalViewNavigationInfo) =>
            Entries[globalView] = globalViewNavigationInfo;

        /// <summary>
        /// The default view argument is ignored, and every entry goes, that view's included.
        /// </summary>
        public void RemoveAllGlobalViewNavigation(GlobalView defaultView) => Entries.Clear();

        public void ShowGlobalView(GlobalView view)
        {
        }
    }

    /// <summary>Records what the controller asks of the dock; every key already has its view.</summary>
    internal sealed class Views : IViewManager
    {
        public List<string> Calls { get; } = new List<string>();

        public IList<ViewInfo> Documents { get; } = new List<ViewInfo>();

        /// <summary>
        /// The key is written through its ToString, which the tests compare in view/viewmodel form,
        /// e.g. "tool FeedbackZoneView/FeedbackZoneViewModel False".
        /// </summary>
        public void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false) =>
            Calls.Add($"tool {toolViewInfo.ViewCompositionKey} {userActivated}");

        public void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null) =>
            Calls.Add($"document {documentViewInfo.ViewCompositionKey}");

        public void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null) =>
            Calls.Add($"region {regionViewInfo.ViewCompositionKey}");

        public ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey) => new ViewInfo { ViewCompositionKey = viewCompositionKey };

        /// <summary>
        /// RemoveDocument is the only removal that is logged. RemoveTool and the region removals
        /// record nothing, so they never appear in Calls.
        /// </summary>
        public void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true) =>
            Calls.Add($"remove {viewCompositionKey} {isClosed}");

        public void RemoveTool(ViewCompositionKey viewCompositionKey)
        {
        }

        public void RemoveViewInRegion(RegionViewCompositionKey regionViewCompositionKey)
        {
        }

        public void RemoveViewInRegion(string regionName)
        {
        }

        public void RefreshApplicableTools()
        {
        }

        public void ClearViews()
        {
        }
    }

    /// <summary>The binding dialogs: which selector each kind of binding opens.</summary>
    internal sealed class Selectors : IBindingSelectorDialogManager
    {
        public Dictionary<BindingType, ViewCompositionKey> Registered { get; } = new Dictionary<BindingType, ViewCompositionKey>();

        public bool IsDialogOpen => false;

        /// <summary>
        /// Returning null means any binding dialog shown through this double yields no result.
        /// </summary>
        public BindingDialogResult ShowDialog(BindingSelectorDialogOptions options) => null;

        public void RegisterBindingSelector(BindingType bindingType, ViewCompositionKey selectorKey) => Registered[bindingType] = selectorKey;
    }
}
