using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// The node of the user settings (password rules, automatic logout) of the project.
    /// </summary>
    public class UserSettingsExplorerItem : ExplorerItemBase
    {
        public UserSettingsExplorerItem(Guid uniqueId, ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
            UniqueId = uniqueId;
        }

        public Guid UniqueId { get; }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_USERSETTINGS_LABEL");

        public override string IconName => "Settings";
    }
}
