/*
 * Folder node in the explorer that groups drivers. Its label is the localized word for drivers
 * plus the total driver count. The count starts at 0 and changes only when UpdateDriverCountAsync
 * runs, which then raises a DisplayName change. The node has no model behind it, so ToModel
 * returns null.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Bellero.Core.Common;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Localization;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;
    using static System.FormattableString;

    public class DriverFolderExplorerItem : ExplorerItemBase, ISystemArchitectureExplorerItem
    {
        #region Fields

        private readonly IDriverService _service;
        private int _driversCount;

        #endregion Fields

        #region Constructors

        public DriverFolderExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent, IDriverService service)
            : base(root, parent)
        {
            this._service = service;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The label text is looked up on each read. Example: with the localized text "Drivers" and
        /// 3 drivers counted, the label is "Drivers (3)".
        /// </summary>
        public override string DisplayName =>
            Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.SystemArchitecture.Localization", nameof(Bellero.SystemArchitecture.Localization.LocalizedStrings.DRIVERS))} ({this._driversCount})");

        public override string IconName => "Folder";

        public Guid UniqueId { get; set; }

        public ObjectType ObjectType => ObjectType.Driver;

        public PropertyObject ToModel()
        {
            // A folder has no model object of its own.
            return null;
        }

        #endregion Properties

        internal async Task UpdateDriverCountAsync()
        {
            // Counts every driver with no filter, unlike the per-driver equipment count.
            this._driversCount = await this._service.GetAllCountAsync<Driver>().ConfigureAwait(true);
            this.OnPropertyChanged(nameof(this.DisplayName));
        }
    }
}
