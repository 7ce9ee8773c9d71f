/*
 * Shared routines for screen-design undo and redo. One group opens a screen canvas and adds or
 * removes visual elements, putting restored elements back at their former child positions from an
 * index map in the backup folder, and then notifies the screen service of the change. Another
 * group turns property values into serializable backups for struct properties, struct lists and
 * colors, and turns those backups back into patches. Those patches resize list properties where
 * needed and then replace the stored values. Backup restore reads objects from a backup provider
 * and hands them to the screen service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Linq;
using System.Threading;
using BelleRo.ScreenDesigner.Core.Editor;
using Bellero.Core.Annotations;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core;
using Domain.Core.Common;
using Bellero.Core.CutCopyPaste;
using Domain.Core.ScreenDesign;
using Bellero.Core.Controls;
using Bellero.CommonControls;
using Bellero.Shared.Extensions;
using BRASANO.Core.GraphicObjects;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Shared.Serialization;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal static class UndoHelper
    {
        /// <summary>
        /// Opens the screen through the shared design context; both the add path and the remove
        /// path work on the canvas it returns.
        /// </summary>
        internal static Task<ScreenCanvas> GetScreenCanvas(Guid screenId, CancellationToken cancellationToken = default)
        {
            return ScreenDesignContext.Instance.OpenScreenAsync(screenId, cancellationToken);
        }

        internal static Task<IScreenService> GetScreenServiceAsync(Guid screenId, CancellationToken cancellationToken = default)
        {
            return ScreenDesignContext.Instance.GetScreenService(screenId, cancellationToken);
        }

        internal static async Task AddElementsAsync(Guid screenId, Guid? parentContainerId, ICollection<GraphicObject> models, string backupFolderPath, CancellationToken cancellationToken = default)
        {
            var screenCanvas = await GetScreenCanvas(screenId, cancellationToken).ConfigureAwait(true);

            // We must clear the selected items first to avoid changes in visible elements
            screenCanvas.SelectedItems.Clear();

            // Without a container id the elements go into the canvas root; otherwise they go into
            // that container's children, and a lookup that finds no container throws.
            ElementCollection collection = !parentContainerId.HasValue
                ? screenCanvas.Children
                : GetContainerForUndo(screenCanvas, parentContainerId).Children;

            var newElements = new List<IElement>();
            // Maps element ids to the child index each one held; the map is empty when there is no
            // backup folder or no index file.
            var indexMapDictionary = GetIndexValueFromFile(backupFolderPath);

            IEnumerable<GraphicObject> modelsSorted;

            if (indexMapDictionary.Count != 0)
            {
                // Inserting in ascending stored index keeps earlier inserts from shifting later
                // ones, and unmapped models sort last. Example: start with [A,B,C], X stored at 1
                // and Y at 3. X is inserted first, giving [A,X,B,C], then Y, giving [A,X,B,Y,C].
                // In the reverse order, Y would end at index 4.
                var sortedModels = models.OrderBy(m => indexMapDictionary.TryGetValue(m.UniqueId, out var order) ? order : int.MaxValue);
                modelsSorted = sortedModels;
            }
            else
            {
                modelsSorted = models;
            }

            foreach (var model in modelsSorted)
            {
                var visual = GraphicObjectFactory.CreateVisual(model);
                if (indexMapDictionary.TryGetValue(model.UniqueId, out var index))
                {
                    // An index past the current end, for example when fewer siblings exist now
                    // than at backup time, falls back to appending.
                    if (index < collection.Count)
                    {
                        collection.Insert(index, visual);
                    }
                    else
                    {
                        collection.Add(visual);
                    }
                }
                else
                {
                    collection.Add(visual);
                }
                visual.SetActualWidthAndHeight();
                newElements.Add(visual);
            }

            // Select the added elements
            screenCanvas.SelectedItems.SelectOnly(newElements);
        }

        /// <summary>
        /// Gets the <see cref="IContainerElement"/> for the given <see paramref="containerId"/>.
        /// </summary>
        /// <param name="screenCanvas">The screen canvas to use to search for the container element.</param>
        /// <param name="containerId">The unique identifier of the element.</param>
        /// <returns>Returns the <see cref="IContainerElement" /> for the given id, or null if <c><paramref name="containerId"/> is null</c>.</returns>
        /// <exception cref="InvalidOperationException">Container not found</exception>
        private static IContainerElement GetContainerForUndo(ScreenCanvas screenCanvas, Guid? containerId)
        {
            // Returns null when no id is given; the callers here pass a value whenever they call
            // it. Throws when the looked-up element is not a container.
            if (!containerId.HasValue)
            {
                return null;
            }

            if (screenCanvas.ElementLookup[containerId.Value] is IContainerElement containerElement)
            {
                return containerElement;
            }

            throw new InvalidOperationException("Container not found");
        }

        internal static async Task<ICollection<PropertyObject>> RemoveElementsAsync(Guid screenId, Guid? parentContainerId, ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            var screenCanvas = await GetScreenCanvas(screenId, cancellationToken).ConfigureAwait(true);

            var containerElement = !parentContainerId.HasValue
                ? screenCanvas.Children
                : GetContainerForUndo(screenCanvas, parentContainerId).Children;

            var deletedModels = new List<PropertyObject>();

            foreach (var id in ids)
            {
                // Every id must resolve to a GraphicVisualBase. If an id fails, the ids before it
                // in the list stay removed.
                if (!(screenCanvas.ElementLookup[id] is GraphicVisualBase graphicObject))
                {
                    throw new InvalidOperationException("Expected type is GraphicVisualBase");
                }

                // The model is captured before removal so that the service can be told which
                // objects were deleted.
                deletedModels.Add(graphicObject.Model);

                containerElement.RemoveById(id);
            }

            return deletedModels;
        }

        internal static async Task<ChangeInfoCollection> AddAsync(Guid screenId, Guid? parentContainerId, ICollection<GraphicObject> models, string backupFolderPath, CancellationToken cancellationToken = default)
        {
            // Resource values in the models are updated from the backup folder before visuals are
            // created from them.
            ResourceValueUpdateHelper.UpdateResourceValue(models, backupFolderPath);

            await AddElementsAsync(screenId, parentContainerId, models, backupFolderPath, cancellationToken).ConfigureAwait(true);

            var screenService = await GetScreenServiceAsync(screenId, cancellationToken).ConfigureAwait(true);

            // The service is notified only after the canvas already holds the new visuals.
            return await screenService.NotifyAddRangeAsync(models.Cast<PropertyObject>().ToArray(), null, cancellationToken).ConfigureAwait(true);
        }

        internal static async Task<ChangeInfoCollection> DeleteAsync(Guid screenId, Guid? parentContainerId, ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            // Elements are removed from the canvas first, and the removed models then drive the
            // delete notification.
            var deletedModels = await RemoveElementsAsync(screenId, parentContainerId, ids, cancellationToken).ConfigureAwait(true);

            var screenService = await GetScreenServiceAsync(screenId, cancellationToken).ConfigureAwait(true);

            return await screenService.NotifyDeleteRangeAsync(deletedModels, cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Converts the property's backing value to a serializable value for later backups.
        /// </summary>
        /// <remarks>
        /// In case of:
        /// <para><see cref="IStructProperty"/>,  it returns a <see cref="StructPropertyValueBackup"/></para>
        /// <para><see cref="IListProperty"/> with <see cref="IListProperty.IsStructList">IsStructList == true</see>, it returns a <see cref="ListPropertyBackup"/></para>
        /// <para><see cref="ColorElement"/> gets extracted into two items: <see cref="ColorElement.ColorIndex"/> and <see cref="ColorElement.Value"/></para>
        /// </remarks>
        /// <param name="property">The property name.</param>
        /// <param name="value">The property backing value.</param>
        /// <returns>The converted <paramref name="value"/> to a backup value.</returns>
        public static object ToBackupValue(string property, object value)
        {
            // Only the property name is checked for null; a null value matches no type pattern, so
            // it falls to the default case and is returned unchanged.
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            switch (value)
            {
                case IStructProperty structProperty:
                    return CreateStructPropertyBackup(structProperty);

                // Lists are converted only when they hold struct items; other lists are returned
                // unchanged.
                case IListProperty listProperty when listProperty.IsStructList():
                    return CreateStructListPropertyBackup(listProperty);

                case ColorElement colorElement:
                    // A color becomes two entries keyed under the property's name. One holds
                    // whether a color index is set, meaning an index of 0 or more. The other holds
                    // the raw color value.
                    return new StructPropertyValueBackup
                    {
                        { PropertyExtensions.JoinPropertyNames(property, "ColorIndexEnabled"), colorElement.ColorIndex >= 0 },
                        { PropertyExtensions.JoinPropertyNames(property, nameof(ColorElement.Value)), colorElement.Value }
                    };

                default:
                    return value;
            }
        }

        /// <summary>
        /// Creates a collection of all sub-properties backing values to be serialized for later backups.
        /// </summary>
        /// <param name="property">The property to iterate the sub-properties from.</param>
        /// <returns>A dictionary of fully qualified names and backing values.</returns>
        public static StructPropertyValueBackup CreateStructPropertyBackup([NotNull] IStructProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            var backup = new StructPropertyValueBackup();
            // Stores only single-value leaves whose value differs from the default, keyed by full
            // name, so patches built from this backup replace only those leaves.
            backup.AddRange(
                property
                    .EnumerateAllProperties()
                    .OfType<ISingleValueProperty>()
                    .Where(p => !p.IsDefault())
                    .Select(p => new KeyValuePair<string, object>(p.FullName, p.GetValue())));

            return backup;
        }

        /// <summary>
        /// Creates a collection of all list sub-properties backing values to be serialized for later backups.
        /// </summary>
        /// <param name="property">The property to iterate the sub-properties from.</param>
        /// <returns>A dictionary of property names and value collections.</returns>
        public static ListPropertyBackup CreateStructListPropertyBackup([NotNull] IListProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            // Holds one struct backup per list item, in list order; Cast throws if an item is not
            // a struct property.
            var backup = new ListPropertyBackup(property.Count);
            backup.AddRange(property
                .Cast<IStructProperty>()
                .Select(CreateStructPropertyBackup));

            return backup;
        }

        public static IList<IPatch<T>> CreatePatches<T>(IList<IElement> elements, [NotNull] IList<ListPropertyBackup> backup, string propertyName, [NotNull] IPatchFactory patchFactory) where T : class
        {
            if (backup == null)
            {
                throw new ArgumentNullException(nameof(backup));
            }

            if (patchFactory == null)
            {
                throw new ArgumentNullException(nameof(patchFactory));
            }

            // The backup list is read with the same index as elements, so the two lists must
            // correspond entry by entry, and backup needs at least as many entries.
            var patches = new List<IPatch<T>>(elements.Count);
            for (var i = 0; i < elements.Count; i++)
            {
                var element = elements[i];
                var patch = patchFactory.CreatePatch<T>(element.Id);
                var paramBackup = backup[i];

                // The list is resized to its backed-up length before values are replaced, using
                // "name.start-count" ranges. Example: current 5 and backup 3 removes "name.3-2".
                // Current 2 and backup 4 adds "name.2-2" as new properties.
                var actualCount = ((IListProperty)element.GetValue(propertyName)).Count;
                var oldCount = paramBackup.Count;

                if (actualCount > oldCount)
                {
                    patch.Remove($"{propertyName}.{oldCount}-{actualCount - oldCount}");
                }
                else if (actualCount < oldCount)
                {
                    patch.Add(
                        $"{propertyName}.{actualCount}-{oldCount - actualCount}",
                        PropertyCopyOption.NewProperty);
                }

                // Every sub-property value of every backed-up list item is written back under its
                // full name.
                paramBackup
                    .SelectMany(d => d)
                    .ForEach(kv => patch.Replace(kv.Key, kv.Value));

                patches.Add(patch);
            }

            return patches;
        }

        public static IList<IPatch<T>> CreatePatches<T>(IList<Guid> objectIds, [NotNull] IList<StructPropertyValueBackup> backup, [NotNull] IPatchFactory patchFactory) where T : class
        {
            if (backup == null)
            {
                throw new ArgumentNullException(nameof(backup));
            }

            if (patchFactory == null)
            {
                throw new ArgumentNullException(nameof(patchFactory));
            }

            var patches = new List<IPatch<T>>(objectIds.Count);
            for (var i = 0; i < objectIds.Count; i++)
            {
                // backup[i] pairs with objectIds[i], and the patch replaces only the keys stored
                // in that backup.
                var patch = patchFactory.CreatePatch<T>(objectIds[i]);

                backup[i]
                    .ForEach(kv => patch.Replace(kv.Key, kv.Value));

                patches.Add(patch);
            }

            return patches;
        }

        public static IPatch<T> CreatePatch<T>(Guid objectId, [NotNull] StructPropertyValueBackup backup, [NotNull] IPatchFactory patchFactory) where T : class
        {
            if (backup == null)
            {
                throw new ArgumentNullException(nameof(backup));
            }

            if (patchFactory == null)
            {
                throw new ArgumentNullException(nameof(patchFactory));
            }

            // The single-object form of the same process: one patch that replaces each backed-up
            // key.
            var patch = patchFactory.CreatePatch<T>(objectId);
            backup
                .ForEach(kv => patch.Replace(kv.Key, kv.Value));

            return patch;
        }

        public static async Task<bool> PerformRestoreBackupAsync(BackupProvider backupProvider, ScreenEditorContext editorContext,
         IList<Guid> objectIds, IList<string> undoableProperties, PropertyObjectRestoreOptions restoreOptions = null)
        {
            // All backed-up objects are read into memory before the service restores the listed
            // properties on the given ids.
            var toRestore = await backupProvider
                .DeserializePropertyObjectsAsync<PropertyObject>()
                .ToListAsync()
                .ConfigureAwait(true);

            await editorContext.ScreenService.RestoreBackupAsync(toRestore, objectIds, undoableProperties, restoreOptions).ConfigureAwait(true);
            return true;
        }

        public static Dictionary<Guid, int> GetIndexValueFromFile(string backupFolderPath)
        {
            // No folder means no stored order, so the add path appends elements in the order it
            // receives them.
            if (string.IsNullOrEmpty(backupFolderPath))
            {
                return new Dictionary<Guid, int>();
            }

            var indexValuePath = Path.Combine(backupFolderPath, GraphicObjectBackupData.IndexValueFileName);

            if (File.Exists(indexValuePath))
            {
                // The index map is read exactly as it was serialized into the backup folder.
                var map = Serializer.DeserializeFromFile<Dictionary<Guid, int>>(indexValuePath);

                return map;
            }

            return new Dictionary<Guid, int>();
        }
    }
}
