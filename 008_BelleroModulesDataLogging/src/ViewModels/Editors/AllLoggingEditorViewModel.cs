/*
 * Presents a read-only editor over all logging records. Each record becomes an AllLoggingItem row
 * in the base grid. Import and export are offered only while the editor has children. Adding
 * records, copying and pasting are switched off.
 */
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.TabManagement;
using Domain.Core.DataLoggingManagement;
using Bellero.UI.Shared.Common;
using Bellero.Modules.DataLogging.ViewModels.Editors.RowItems;

namespace Bellero.Modules.DataLogging.ViewModels.Editors
{
    public class AllLoggingEditorViewModel : LoggingEditorViewModelBase
    {
        public AllLoggingEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider, serviceClientFactory)
        {
            // A null factory is rejected here, after the base constructor call has already run.
            if (serviceClientFactory == null) throw Shared.Exceptions.ArgumentNull(nameof(serviceClientFactory));
        }

        protected override bool CanImport => HasAnyChild;

        protected override bool CanExport => HasAnyChild;

        /// <summary>
        /// Always false, so this editor never offers adding a record of its own.
        /// </summary>
        protected override bool CanAddLoggingRecord => false;

        #region Cut, Copy, Paste

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return false;
        }

        #endregion Cut, Copy, Paste

        protected override GridViewItem CreateLoggingItem(LoggingRecord loggingRecord)
        {
            if (loggingRecord == null) throw Shared.Exceptions.ArgumentNull(nameof(loggingRecord));
            // A null record is rejected before wrapping, so every row built here is backed by a
            // record.
            return new AllLoggingItem(loggingRecord);
        }

        protected override string ViewKey => "AllLoggingEditor";
    }
}
