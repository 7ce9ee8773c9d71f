/*
 * Wraps an existing ViewInfo and forwards View, ViewModel and ViewCompositionKey reads and writes
 * to it, so both objects share those values; it adds two flags of its own.
 */
using Bellero.Core.ViewManagement;

namespace Bellero.Main.ViewModels
{
    public class DocumentViewInfo : ViewInfo
    {
        private readonly ViewInfo _viewInfo;


        public DocumentViewInfo(ViewInfo viewInfo)
        {
            // No null check here; a null viewInfo only fails when a forwarded property is first
            // used.
            _viewInfo = viewInfo;
        }

        public override object View
        {
            get => _viewInfo.View;
            set => _viewInfo.View = value;
        }

        public override object ViewModel
        {
            get => _viewInfo.ViewModel;
            set => _viewInfo.ViewModel = value;
        }

        public override ViewCompositionKey ViewCompositionKey
        {
            get => _viewInfo.ViewCompositionKey;
            set => _viewInfo.ViewCompositionKey = value;
        }

        /// <summary>
        /// Kept on this wrapper only and never passed to the wrapped ViewInfo.
        /// </summary>
        public bool IsPreviewDocument { get; set; }

        internal bool ToBeDisposedWhileRemoved { get; set; }
    }
}
