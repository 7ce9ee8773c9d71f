/*
 * Explorer node whose label joins a localized text with the current user count in parentheses.
 */
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class AllUsersExplorerItem : ExplorerItemBase
    {
        public int UserCount;

        public AllUsersExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent)
                : base(root, parent)
        { }
               
        public override string DisplayName => $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", "TXT_USERMANAGEMENT_ALLUSERGROUPS")} ({UserCount})";
        public override string IconName => "Folder";


        /// <summary>
        /// Stores the new count, then raises a change notification for DisplayName, since the label
        /// is computed from UserCount and bound views would otherwise keep showing the old number.
        /// </summary>
        internal void UpdateUserCount(int count)
        {
            UserCount = count;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
