/*
 * Provides the fixed explorer entry for the alarm operation log: a static localized label and
 * icon, with cut, copy, paste and delete all disabled. These flags are explicit IMutability
 * members, so they can be read only through that interface.
 */
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.AlarmManagement.Interfaces;

namespace Bellero.Modules.AlarmManagement.ViewModels.Explorer
{
    internal sealed class OperationLogExplorerItem : ExplorerItemBase, IMutability
    {
        #region Ctor

        /// <inheritdoc />
        internal OperationLogExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
        }

        #endregion Ctor

        #region Public Methods

        /// <inheritdoc />
        public override string DisplayName => GetDisplayName();

        /// <inheritdoc />
        public override string IconName => "OperationLog";

        /// <inheritdoc />
        bool IMutability.CanCut => false;

        /// <inheritdoc />
        bool IMutability.CanDelete => false;

        /// <inheritdoc />
        bool IMutability.CanCopy => false;

        /// <inheritdoc />
        bool IMutability.CanPaste => false;

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Looked up on every read of DisplayName, so the label follows the current localization
        /// without caching.
        /// </summary>
        private static string GetDisplayName() =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARM_OPERATIONLOG");

        #endregion Private Methods
    }
}
