/*
 * Reads and changes one screen, content or master screen of the project store, chosen by the id
 * given to the constructor. Every operation first finds that object again through GetScreen and
 * walks it with all its descendants. Edits and notices then go through the base class's Change,
 * with a change type and, for updates, the names of the properties that changed. The editor
 * changes the tree itself; apart from patches, restores and layout changes, the methods only
 * report what it did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The objects of one screen (content or master screen) of the open project: the screen holds its graphic objects as its
    /// children, the editor places and removes them in that tree and tells the service, which marks the project changed.
    /// </summary>
    public class ScreenService : StoreService, IScreenService
    {
        /// <summary>
        /// Unique id of the Screen, Content or MasterScreen served; GetScreen matches it and
        /// ScreenUniqueId hands it to the base class.
        /// </summary>
        private readonly Guid _screenId;
        /// <summary>
        /// Kept only to reach the IPropertyObjectFactory in ChangeLayoutTypeAsync.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ScreenService(ProjectStore store, IDomainServiceProvider domainServiceProvider, Guid screenId)
            : base(store, domainServiceProvider)
        {
            _screenId = screenId;
            _domainServiceProvider = domainServiceProvider;
        }

        /// <summary>
        /// The options are ignored: opening for edit and for reading return the same object.
        /// </summary>
        public Task<PropertyObject> GetScreenAsync(ScreenOpenOptions options, CancellationToken cancellationToken = default) =>
            GetScreenAsync(cancellationToken);

        /// <summary>
        /// GetScreen runs before Task.FromResult, so a missing screen throws
        /// ObjectNotFoundException at the call instead of returning a faulted task.
        /// </summary>
        public Task<PropertyObject> GetScreenAsync(CancellationToken cancellationToken = default) => Task.FromResult(GetScreen());

        public Task<IDictionary<Guid, PropertyObject>> GetPropertyObjectsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default)
        {
            // Ids not found in the screen are left out of the result. GroupBy keeps the first
            // object met for an id, so ToDictionary cannot fail on a duplicate key.
            var wanted = new HashSet<Guid>(uniqueIds);
            IDictionary<Guid, PropertyObject> found = GetScreen().EnumerateSelfAndAllChildren()
                .Where(o => wanted.Contains(o.UniqueId)).GroupBy(o => o.UniqueId).ToDictionary(g => g.Key, g => g.First());
            return Task.FromResult(found);
        }

        /// <summary>A patch finds its object in the screen's tree.</summary>
        public override Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default)
        {
            // The tree is listed once; each patch then searches it linearly. The lambda throws
            // when the id is absent or the object is not a T. The changed names reported are the
            // patch's replacement keys.
            var objects = GetScreen().EnumerateSelfAndAllChildren().ToList();
            return Change(patches, ChangeType.Update, (all, patch) =>
            {
                var target = objects.Find(o => o.UniqueId == patch.ObjectId) as T
                    ?? throw new ObjectNotFoundException($"The screen holds no {typeof(T).Name} {patch.ObjectId}.");
                patch.ApplyTo(target);
                return (PropertyObject)(object)target;
            }, patch => patch.Replacements.Select(r => r.Key));
        }

        public Task RestoreBackupAsync(IList<PropertyObject> backup, IList<Guid> objectIds, IList<string> propertyFullNames, PropertyObjectRestoreOptions options = null)
        {
            // The backup objects and all their descendants are indexed by id; if an id appears
            // twice, the first copy wins.
            var backups = backup.SelectMany(o => o.EnumerateSelfAndAllChildren()).GroupBy(o => o.UniqueId).ToDictionary(g => g.Key, g => g.First());
            var wanted = new HashSet<Guid>(objectIds);
            // Only objects that are in the screen, asked for and present in the backup are
            // restored; any other id is skipped without error.
            var targets = GetScreen().EnumerateSelfAndAllChildren().Where(o => wanted.Contains(o.UniqueId) && backups.ContainsKey(o.UniqueId)).ToList();
            return Change(targets, ChangeType.Update, (all, target) =>
            {
                foreach (var name in propertyFullNames)
                {
                    // Copies each named property's backup value onto the live object.
                    target.SetValue(name, backups[target.UniqueId].GetValue(name));
                }

                // Runs after the plain copy, so for a property with a file entry it overrides the
                // copied value. For example, with ResourceBackupPath "bak" and FileName "a.png"
                // the value points to Path.Combine("bak", "Resources", "a.png"). It keeps the
                // current ResourceValue's display value, or null if the value is not a
                // ResourceValue.
                if (options?.ResourcesBackup != null && options.ResourcesBackup.TryGetValue(target.UniqueId, out var fileNameMaps))
                {
                    foreach (var map in fileNameMaps.Where(m => propertyFullNames.Contains(m.PropertyFullName)))
                    {
                        var path = System.IO.Path.Combine(options.ResourceBackupPath ?? string.Empty, "Resources", map.FileName);
                        target.SetValue(map.PropertyFullName, new ResourceFileNameMap(path, (target.GetValue(map.PropertyFullName) as ResourceValue)?.DisplayValue));
                    }
                }

                return target;
            }, target => propertyFullNames);
        }

        /// <summary>
        /// The models are passed through unchanged; they are not looked up in the screen.
        /// </summary>
        public Task NotifyPropertyChangeAsync(IList<PropertyObject> models, ICollection<string> propertyFullNames, CancellationToken cancellationToken = default) =>
            Change(models, ChangeType.Update, (all, model) => model, model => propertyFullNames);

        /// <summary>
        /// Reports the screen object itself as updated, with no property names.
        /// </summary>
        public Task NotifyChangesAsync() => Change(new[] { GetScreen() }, ChangeType.Update, (all, screen) => screen);

        /// <summary>The editor has placed the models in the screen's tree.</summary>
        public Task<ChangeInfoCollection> NotifyAddRangeAsync(IList<PropertyObject> models, AddOperationOptions options = null, CancellationToken cancellationToken = default) =>
            Change(options?.IgnoreChildren == true ? models : models.SelectMany(m => m.EnumerateSelfAndAllChildren()), ChangeType.Add, (all, model) => model);

        /// <summary>The editor has taken the models out of the screen's tree.</summary>
        public Task<ChangeInfoCollection> NotifyDeleteRangeAsync(ICollection<PropertyObject> models, CancellationToken cancellationToken = default) =>
            Change(models, ChangeType.Delete, (all, model) => model);

        /// <summary>
        /// Puts in the container's place a container of the layout <paramref name="layoutType"/> (<paramref name="backupModel"/> on undo),
        /// with the container's id, name, place and size; the editor moves the children over.
        /// </summary>
        public async Task<GraphicObject> ChangeLayoutTypeAsync(Guid containerId, LayoutType layoutType, GraphicObject backupModel = null)
        {
            // Only GraphicObjects of this screen's tree are searched.
            var container = GetScreen().EnumerateSelfAndAllChildren().OfType<GraphicObject>().FirstOrDefault(o => o.UniqueId == containerId)
                ?? throw new ObjectNotFoundException($"The screen holds no container {containerId}.");
            // On undo the backup model is reused with its own values. Otherwise a fresh object
            // takes the container's id, name, size and angle. Location is assigned by reference,
            // so both containers share one PositionProperty.
            var newContainer = backupModel;
            if (newContainer == null)
            {
                newContainer = _domainServiceProvider.GetService<IPropertyObjectFactory>().CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, layoutType.ToString());
                newContainer.UniqueId = container.UniqueId;
                newContainer.Id = container.Id;
                newContainer.Name = container.Name;
                newContainer.Location = container.Location;
                newContainer.Width = container.Width;
                newContainer.Height = container.Height;
                newContainer.Angle = container.Angle;
            }

            // Set for the backup model too, so the sub type always matches layoutType.
            newContainer.SubType = layoutType.ToString();
            newContainer.ParentIds = container.ParentIds.ToList();
            newContainer.Parent = container.Parent;
            // Starts with no children; the editor moves them over afterwards.
            newContainer.Children = new List<PropertyObject>();
            // Swapping at the same index keeps the sibling order; a container without a parent is
            // not put in any list.
            var siblings = container.Parent?.Children;
            if (siblings != null)
            {
                siblings[siblings.IndexOf(container)] = newContainer;
            }

            // Only SubType is reported as changed.
            await Change(new[] { newContainer }, ChangeType.Update, (all, model) => model, model => new[] { nameof(PropertyObject.SubType) }).ConfigureAwait(false);
            return newContainer;
        }

        /// <summary>Marks the project changed by the screen's edits; the project's save writes them.</summary>
        public Task SaveAsync(ScreenSaveOptions options, CancellationToken cancellationToken = default) => NotifyChangesAsync();

        protected override Guid? ScreenUniqueId => _screenId;

        /// <summary>
        /// Looks the screen up in the store on every call, so nothing is cached. An object with
        /// this id that is not a Screen, Content or MasterScreen does not match.
        /// </summary>
        private PropertyObject GetScreen() =>
            Select<PropertyObject>(o => o.UniqueId == _screenId && (o is Screen || o is Content || o is MasterScreen)).FirstOrDefault()
                ?? throw new ObjectNotFoundException($"The project holds no screen {_screenId}.");
    }
}
