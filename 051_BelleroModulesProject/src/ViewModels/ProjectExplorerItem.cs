namespace Bellero.Modules.Project.ViewModels
{
    #region usings

    using Bellero.Core.ExplorerManagement;

    using Bellero.Main.Localization;

    #endregion

    /// <summary>
    /// Represents the a item in the project explorer.
    /// </summary>
    public sealed class ProjectExplorerItem : ExplorerItemBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectExplorerItem"/> class.
        /// </summary>
        /// <param name="root">The root of the project explorer.</param>
        /// <param name="parent">The parent of this item.</param>
        public ProjectExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
        }

        /// <summary>
        /// Gets the display name of this item.
        /// </summary>
        public override string DisplayName
        {
            // The display name is localized on every read, so it follows culture changes without
            // caching.
            get { return LocalizationHelper.Localize(LocalizationKeys.Settings, null); }
        }

        /// <summary>
        /// Gets the icon name of this item.
        /// </summary>
        public override string IconName
        {
            // Must match the "SecuritySetting" case in ProjectExplorerIconProvider.GetIcon, or no
            // icon is shown.
            get { return "SecuritySetting"; }
        }
    }
}
