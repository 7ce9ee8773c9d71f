namespace Bellero.Modules.SystemArchitecture.Undo
{
    using System.Collections.Generic;
    using System.Threading;

    using Bellero.Core.CutCopyPaste;

    using Domain.Core.AccessoryManagement;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    /// <summary>
    /// AccessoryBackupData holds the accessory backup data.
    /// </summary>
    public sealed class AccessoryBackupData : PropertyObjectBackupData
    {
        /// <summary>
        /// Backup of accessories by id, used by undo and redo to restore deleted or added
        /// accessories.
        /// </summary>
        private readonly IAccessoryService _accessoryService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoryBackupData"/> class.
        /// </summary>
        /// <param name="accessoryService">accessory Service reference.</param>
        /// <param name="ids">ids which needs to be backup.</param>
        public AccessoryBackupData(IAccessoryService accessoryService, IList<System.Guid> ids)
        {
            this._accessoryService = accessoryService;
            // Keeps the ids as given; they are read when the backup is loaded, not here.
            this.Ids = ids;
            this.ObjectType = ObjectType.Accessory;
        }

        /// <inheritdoc />
        public override ObjectType ObjectType { get; set; }

        /// <inheritdoc />
        public override Dictionary<string, string> Metadata { get; set; }

        /// <inheritdoc />
        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(
            CancellationToken cancellationToken = default)
        {
            // Loads lazily on each call with backup options, so the data reflects the store at the
            // time of the call.
            return this._accessoryService.GetByIdsAsync<Accessory>(
                this.Ids, GetOptions.Backup(), cancellationToken);
        }
    }
}
