using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The objects of one screen (or content, or master screen) of the open project as its editor reads and changes them:
    /// the screen with its graphic objects, patches and restores of their properties, layout changes and saving.
    /// </summary>
    public interface IScreenService : IServiceBase
    {
        /// <summary>The screen with its graphic objects, opened as <paramref name="options"/> tells.</summary>
        Task<PropertyObject> GetScreenAsync(ScreenOpenOptions options, CancellationToken cancellationToken = default);

        Task<PropertyObject> GetScreenAsync(CancellationToken cancellationToken = default);

        /// <summary>The objects of the screen with the ids, by id.</summary>
        Task<IDictionary<Guid, PropertyObject>> GetPropertyObjectsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default);

        /// <summary>Puts back the <paramref name="propertyFullNames"/> of the objects with <paramref name="objectIds"/> as <paramref name="backup"/> holds them.</summary>
        Task RestoreBackupAsync(IList<PropertyObject> backup, IList<Guid> objectIds, IList<string> propertyFullNames, PropertyObjectRestoreOptions options = null);

        /// <summary>Tells the screen's listeners that the properties of the models changed.</summary>
        Task NotifyPropertyChangeAsync(IList<PropertyObject> models, ICollection<string> propertyFullNames, CancellationToken cancellationToken = default);

        /// <summary>Marks the screen as changed.</summary>
        Task NotifyChangesAsync();

        /// <summary>Gives the container <paramref name="containerId"/> the layout <paramref name="layoutType"/> (the one of <paramref name="backupModel"/> on undo); returns the container as it is then.</summary>
        Task<GraphicObject> ChangeLayoutTypeAsync(Guid containerId, LayoutType layoutType, GraphicObject backupModel = null);

        Task SaveAsync(ScreenSaveOptions options, CancellationToken cancellationToken = default);

        /// <summary>Tells the screen's listeners that the models were placed in the screen.</summary>
        Task<ChangeInfoCollection> NotifyAddRangeAsync(IList<PropertyObject> models, AddOperationOptions options = null, CancellationToken cancellationToken = default);

        /// <summary>Tells the screen's listeners that the models were taken out of the screen.</summary>
        Task<ChangeInfoCollection> NotifyDeleteRangeAsync(ICollection<PropertyObject> models, CancellationToken cancellationToken = default);
    }

    public class ScreenOpenOptions
    {
        /// <summary>The screen is opened in its editor.</summary>
        public bool ForEdit { get; set; }
    }

    public class ScreenSaveOptions
    {
        /// <summary>The screen's editor closes with the save.</summary>
        public bool EndEdit { get; set; }
    }

    /// <summary>How a restore from a backup puts back what the objects referred to outside the backup.</summary>
    public class PropertyObjectRestoreOptions
    {
        /// <summary>The folder that holds the resource files of the backup.</summary>
        public string ResourceBackupPath { get; set; }

        /// <summary>The file resources of the backed-up objects, by object id; null when the backup holds none.</summary>
        public Dictionary<Guid, List<PropertyFileNameMap>> ResourcesBackup { get; private set; }

        /// <summary>A restored property that held a file resource takes its file from the backup's "Resources" folder.</summary>
        public PropertyObjectRestoreOptions WithResourcesBackup(Dictionary<Guid, List<PropertyFileNameMap>> resourcesBackup)
        {
            ResourcesBackup = resourcesBackup;
            return this;
        }
    }
}
