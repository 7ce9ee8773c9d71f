/*
 * Declares how screen controllers dock documents and tools, place views in regions, and find or
 * remove open views by key; callers such as ToolScreenControllerBase ask GetViewInfo first and
 * build a new view only when it returns null.
 */
using System.Collections.Generic;
using Bellero.Core.Events;

namespace Bellero.Core.ViewManagement
{
    /// <summary>The shell's manager of the docked views (documents and tools) and region views that the screen controllers open.</summary>
    public interface IViewManager
    {
        IList<ViewInfo> Documents { get; }

        void AddToolToDock(ViewInfo toolViewInfo, bool userActivated = false);

        /// <summary>
        /// ShowViews passes an editor as not preview and activated, an explorer as preview and not
        /// activated, and the request's last object as the navigation parameter.
        /// </summary>
        void AddDocumentToDock(ViewInfo documentViewInfo, bool inPreviewMode, bool activate, NavigationObjectIdentifier navigationParameter = null);

        void AddViewToRegion(ViewInfo regionViewInfo, NavigationObjectIdentifier navigationParameter = null);

        ViewInfo GetViewInfo(ViewCompositionKey viewCompositionKey);

        void RemoveDocument(ViewCompositionKey viewCompositionKey, bool isClosed = true);

        void RemoveTool(ViewCompositionKey viewCompositionKey);

        void RemoveViewInRegion(RegionViewCompositionKey regionViewCompositionKey);

        void RemoveViewInRegion(string regionName);

        void RefreshApplicableTools();

        void ClearViews();
    }
}
