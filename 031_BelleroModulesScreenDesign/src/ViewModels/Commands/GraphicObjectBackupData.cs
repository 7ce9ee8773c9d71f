/*
 * Backs up graphic objects of one screen for undo. GetPropertyObjectsAsync loads the requested
 * objects by id from the screen service and yields them in the order of Ids. While doing so it
 * records the file-type resource values held by each object, and by its descendants when children
 * are included, plus each requested object's position among its parent's children.
 * TakeResourceBackUp then writes that state under a root folder: the index map, a renamed copy of
 * every referenced resource file, and the map from object id to those new names. Both calls share
 * the two map fields, so the resource backup only has data after the enumeration has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Shared.Extensions;
using Bellero.Shared.Serialization;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Serialization;
using Prism.Regions;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class GraphicObjectBackupData : PropertyObjectBackupData, ISupportResourceBackup
    {
        #region fields

        /// <summary>
        /// Paths relative to the backup root folder; the resource name map is stored inside the
        /// same Resources folder as the copied files.
        /// </summary>
        internal static readonly string ResourceValueFolder = "Resources";
        internal static readonly string ResourceValueFilePath = Path.Combine(ResourceValueFolder, "ResourceValueFileNameMap.dat");
        internal static readonly string IndexValueFileName = "IndexValueFileMap.dat";

        private readonly Guid _screenId;
        private readonly bool _includeChildren;
        /// <summary>
        /// Keyed by UniqueId; one object can hold several file resource properties, so each key
        /// carries a list of entries.
        /// </summary>
        private MultiValueDictionary<Guid, PropertyFileNameMap> _propertyResourceFileMap;
        /// <summary>
        /// UniqueId of a requested object mapped to its index in its parent's Children; objects
        /// without a parent get no entry.
        /// </summary>
        private IDictionary<Guid, int> _propertyIndexMap;
        private readonly IResourceProviderService _resourceProviderService;
        private readonly StoreInfo _storeInfo;
        private readonly IServiceClientFactory _serviceClientFactory;

        #endregion

        #region Constructors

        /// <summary>
        /// Services are resolved from the UIServiceProvider singleton, and the resource provider is
        /// bound to the given store; a null elementIds throws ArgumentNullException.
        /// </summary>
        public GraphicObjectBackupData(StoreInfo storeInfo, Guid screenId, IList<Guid> elementIds, bool includeChildren = true)
        {
            _screenId = screenId;
            _includeChildren = includeChildren;
            Ids = elementIds ?? throw new ArgumentNullException(nameof(elementIds));
            PropertyTransformer = new IpAddressObjectTransformer();
            ObjectType = ObjectType.GraphicObject;
            var uiServiceProvider = UIServiceProvider.Instance;
            var resourceProviderFactory = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IResourceProviderFactory>();
            _storeInfo = storeInfo;
            _resourceProviderService = resourceProviderFactory.GetProvider(_storeInfo);
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
        }

        #endregion

        #region Properties

        public sealed override ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        #endregion
        
        #region ISupportResourceBackup

        /// <inheritdoc />
        public void TakeResourceBackUp(string rootFolder)
        {
            // The index map is written before the early return below, so it is saved even when no
            // resource files were found.
            if (_propertyIndexMap != null && _propertyIndexMap.Count != 0)
            {
                var indexDataPath = Path.Combine(rootFolder, IndexValueFileName);
                Serializer.SerializeToFile(_propertyIndexMap, indexDataPath);
            }

            if (_propertyResourceFileMap == null || _propertyResourceFileMap.Count == 0)
            {
                return;
            }

            // Flattens the entries of all objects; each file is copied under its generated name,
            // not its original one.
            foreach (var item in _propertyResourceFileMap.SelectMany(x => x.Value))
            {
                var resourceValueTargetPath = Path.Combine(rootFolder, ResourceValueFolder, item.FileName);
                // ReSharper disable once AssignNullToNotNullAttribute -- ResourceValue is not null at this point
                _resourceProviderService.CopyFile(item.ResourceValue, resourceValueTargetPath);
            }

            var mapDataPath = Path.Combine(rootFolder, ResourceValueFilePath);
            // The multi-value map is turned into a plain Dictionary of lists before serializing;
            // it is then cleared, so a repeated call copies no files and writes only the index map
            // again.
            Serializer.SerializeToFile(_propertyResourceFileMap.ToDictionary(pair => pair.Key, pair => pair.Value.ToList()), mapDataPath);
            _propertyResourceFileMap = null;
        }

        #endregion

        #region Methods

        public override async IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            var screenService = _serviceClientFactory.GetInstance<IScreenService>(_storeInfo, _screenId);
            var items = await screenService.GetPropertyObjectsAsync(Ids, cancellationToken).ConfigureAwait(true);

            // Both maps are rebuilt on every enumeration, dropping anything gathered by an earlier
            // one.
            _propertyResourceFileMap = new MultiValueDictionary<Guid, PropertyFileNameMap>();
            _propertyIndexMap = new Dictionary<Guid, int>();
            foreach (var id in Ids.Select(id => items[id]))
            {
                if (_includeChildren)
                {
                    // Descendants' resources are recorded under their own UniqueId, but only the
                    // requested top-level objects are yielded and indexed.
                    id.EnumerateSelfAndAllChildren().ForEach(PrepareResourceValueMap);
                }
                else
                {
                    PrepareResourceValueMap(id);
                }

                if (id.Parent != null)
                {
                    // Dictionary.Add throws ArgumentException if Ids holds the same object twice.
                    _propertyIndexMap.Add(id.UniqueId, id.Parent.Children.IndexOf(id));
                }
                yield return id;
            }
        }

        /// <summary>
        /// Only ResourceValue properties of type File are recorded. The new name keeps the
        /// extension of DisplayValue, so "logo.png" becomes a fresh Guid followed by ".png".
        /// </summary>
        private void PrepareResourceValueMap(PropertyObject graphicObject)
        {
            graphicObject.EnumerateLeafProperties().ForEach(property =>
            {
                if (property.GetValue() is ResourceValue resourceValue && resourceValue.Type == ResourceType.File)
                {
                    _propertyResourceFileMap.Add(graphicObject.UniqueId, new PropertyFileNameMap
                    {
                        // Generate a new unique file name
                        FileName = Guid.NewGuid() + Path.GetExtension(resourceValue.DisplayValue),
                        PropertyFullName = property.FullName,
                        ResourceValue = resourceValue
                    });
                }
            });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Skips the CurrentValue property of "AddressDisplay" objects unless its value is a
        /// BindingValue; for every other case it returns null instead of a result.
        /// </summary>
        private sealed class IpAddressObjectTransformer : IPropertyValueTransformer
        {
            public TransformResult Transform(PropertyObject? propertyObject, string? propertyName, string? propertyType, object? value)
            {
                if (propertyObject!.SubType == "AddressDisplay" && propertyName == nameof(IpAddressObject.CurrentValue) && value is not BindingValue)
                {
                    return TransformResult.Ignore;
                }

                return null!;
            }
        }

        #endregion
    }
}
