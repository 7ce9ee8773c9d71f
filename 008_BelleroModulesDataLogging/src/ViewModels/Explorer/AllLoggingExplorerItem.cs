/*
 * Represents the all-logging node in the explorer tree as a folder-icon item. Its display name is
 * a localized title followed by the record count in parentheses. The name is recomputed on each
 * read and announced as changed whenever UpdateLoggingRecordCount stores a new count.
 */
namespace Bellero.Modules.DataLogging.ViewModels.Explorer
{
    using Bellero.Core;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Localization;

    public class AllLoggingExplorerItem : ExplorerItemBase
    {
        #region Fields

        private int _loggingRecordCount;

        #endregion

        #region Constructors and Destructor

        #region Constructors

        public AllLoggingExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
        }

        #endregion

        #endregion

        #region Properties

        public override string DisplayName
        {
            get
            {
                string localizedBaseName = LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_UNIVERSEITEM_TITLE");
                // Example: with a count of 12 this yields the localized title followed by " (12)";
                // before any update the count is 0.
                return $"{localizedBaseName} ({this._loggingRecordCount})";
            }
        }

        public override string IconName
        {
            get
            {
                return "Folder";
            }
        }

        #endregion

        #region Methods

        public void UpdateLoggingRecordCount(int count)
        {
            this._loggingRecordCount = count;
            // Raising the change for DisplayName makes bound views re-read the computed title,
            // because the count field itself is not exposed.
            this.OnPropertyChanged(nameof(DisplayName));
        }

        #endregion
    }
}
