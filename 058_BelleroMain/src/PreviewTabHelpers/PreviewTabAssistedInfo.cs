/*
 * A plain holder of per-element preview-tab state: whether the tab is a preview, whether an index
 * issue after adding a document was handled, and a width cached before the view unloads.
 */
namespace Bellero.Main.PreviewTabHelpers
{
    /// <summary>
    /// Extension for Caliburn.Micro. Not allowed for Prism.
    /// </summary>
    public class PreviewTabAssistedInfo
    {
        public PreviewTabAssistedInfo(double cachedWidth)
        {
            this.CachedWidthBeforeViewUnload = cachedWidth;
        }

        public PreviewTabAssistedInfo() { }

        public bool IsIndexIssueAfterAddDocumentHandled { get; set; }

        public bool IsPreviewTab { get; set; }

        public double CachedWidthBeforeViewUnload { get; set; }
    }
}
