/*
 * Keeps the image resources of the open project. Each image is copied into a Resource folder under
 * the project cache path, named by a numeric id plus its extension, and a count of references is
 * kept per id. Adding a screen object walks its nested property objects and child properties,
 * turning ImagePath and IconPath values into counted resource values or re-importing images copied
 * from another project. Disposing walks the same tree and releases the counts. Generate empties
 * outputPath\image and copies only files whose count is above zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Resource
{
    [SuppressMessage("Microsoft.Performance", "CA1812", Justification = "This class is being used by Unity")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ImageResourceStore : IResourceStore, ICodeGenerateService, IAccessResource, IResourceUpdate
    {
        private readonly IApplicationEnvService _appEnvService;
        private readonly IImageObjectFactory _imageObjectFactory;
        private readonly IServiceFileHelper _serviceFileHelper;
        /// <summary>
        /// Maps each cached image to its resource id. Ids are found both by key and by a linear
        /// scan of the values.
        /// </summary>
        private Dictionary<IImageObject, int> _imageResource;
        /// <summary>
        /// Live references per resource id. Generate exports only ids whose count is above zero.
        /// </summary>
        private Dictionary<int, int> _referenceCount;

        public ImageResourceStore(IApplicationEnvService appEnvService, 
                                  IServiceFileHelper serviceFileHelper,
                                  IImageObjectFactory imageObjectFactory)
        {
            _referenceCount = new Dictionary<int, int>();
            _imageResource = new Dictionary<IImageObject, int>();
            _imageObjectFactory = imageObjectFactory;
            _appEnvService = appEnvService;
            _serviceFileHelper = serviceFileHelper;
        }

        /// <summary>
        /// Cache folder under the current project's cache path. Copies inside are named by id plus
        /// the source extension, for example 7.png.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811",
            Justification = "This property will be used in later commits.")]
        private string ResourceFolderPath => Path.Combine(_appEnvService.CurrentProjectCachePath, "Resource");

        /// <summary>
        /// Unknown ids are ignored and the count stops at zero, so an extra release cannot make it
        /// negative.
        /// </summary>
        public void DecrementRefCount(int resourceId)
        {
            if (_referenceCount.ContainsKey(resourceId))
            {
                if (_referenceCount[resourceId] == 0)
                {
                    return;
                }

                _referenceCount[resourceId] -= 1;
            }
        }

        /// <summary>
        /// The first reference to an id creates its entry with a count of one.
        /// </summary>
        public void IncrementRefCount(int resourceId)
        {
            if (_referenceCount.ContainsKey(resourceId))
            {
                _referenceCount[resourceId] += 1;
                return;
            }

            _referenceCount.Add(resourceId, 1);
        }

        /// <summary>
        /// Registers a reference from saved data. When the id is not yet mapped, the cached copy is
        /// looked for at the id plus the saved path's extension: Path C:\pics\logo.png with
        /// ResourceID 7 gives Resource\7.png. If that file is absent, the method returns without
        /// counting. An id that is already mapped skips the file check and is only counted.
        /// </summary>
        public void AddResource(IDictionary<string, object> data)
        {
            if (data.TryGetValue("Path", out string path)
                && data.TryGetValue("ResourceID", out var resourceId))
            {
                var resourceIdValue = Convert.ToInt32(resourceId, CultureInfo.InvariantCulture);
                if (!_imageResource.Values.Contains(resourceIdValue))
                {
                    var copyPath = Path.Combine(ResourceFolderPath, resourceIdValue + Path.GetExtension(path));
                    if (!File.Exists(copyPath))
                    {
                        return;
                    }

                    var image = _imageObjectFactory.CreateImageObject(copyPath);
                    if (!_imageResource.ContainsKey(image))
                    {
                        _imageResource.Add(image, resourceIdValue);
                    }
                }

                IncrementRefCount(resourceIdValue);
            }
        }

        /// <summary>
        /// Nested property objects are handled before the object's own properties.
        /// </summary>
        public void AddResource(IPropertyObject propertyObject)
        {
            AddResourceInternal(propertyObject.PropertyObjects);
            AddResource(propertyObject.Properties);
        }

        /// <summary>
        /// Walks the property tree depth-first. Each image property is converted or re-imported,
        /// and children are visited whether or not the parent is an image property. ToList makes
        /// the loop run over a fixed copy of the sequence.
        /// </summary>
        public void AddResource(IEnumerable<IProperty> properties)
        {
            foreach (var item in properties.ToList())
            {
                if (isImageProperty(item))
                {
                    UpdateResourceOf(item);
                }

                AddResource(item.Children);
            }
        }

        /// <summary>
        /// Only the in-memory maps are reset. Files already copied into the cache folder stay on
        /// disk, where GetNextAvailableId's file check still sees them.
        /// </summary>
        public void Clear()
        {
            _referenceCount = new Dictionary<int, int>();
            _imageResource = new Dictionary<IImageObject, int>();
        }

        /// <summary>
        /// Treats data as a file path. The image is cached under a new id if it has not been seen,
        /// and one reference is counted.
        /// </summary>
        public IResourceValue CreateResource(object data)
        {
            return CreateResourceValueInternal(data, true);
        }

        /// <summary>
        /// Expects data nested as Value, then Source, then Path. When a ResourceID is present, the
        /// existing id is reused and counted without copying any file. Without one, the path is
        /// imported as an image. If any level is missing, the method returns null.
        /// </summary>
        public IResourceValue CreateResource(IDictionary<string, object> data)
        {
            if (data.TryGetValue("Value", out IDictionary<string, object> value)
                && value.TryGetValue("Source", out IDictionary<string, object> source)
                && source.TryGetValue("Path", out string path))
            {
                if (source.TryGetValue("ResourceID", out int resourceId))
                {
                    return CreateResource(path, resourceId, true);
                }

                return CreateResource(path);
            }

            return null;
        }

        public IResourceSource CreateSource(IDictionary<string, object> dictionary)
        {
            return new ImageResourceSource(dictionary);
        }

        /// <summary>
        /// Only properties named ImagePath or IconPath count as image references in the add,
        /// dispose and update walks.
        /// </summary>
        private static bool isImageProperty(IProperty item)
        {
            return item.Name == "ImagePath" ||
                   item.Name == "IconPath";
        }

        /// <summary>
        /// Releases one reference for each image property under the object, recursing through
        /// nested objects and child properties.
        /// </summary>
        public void DisposeResource(IPropertyObject propertyObject)
        {
            DisposeResourceInternal(propertyObject.Properties);
            DisposeResourceInternal(propertyObject.PropertyObjects);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822",
            Justification = "This method will be used in later commits.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison",
            Justification = ".Net 2.0")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void Generate(string outputPath, bool isIncremental, bool isValidationError,
            Action<int, string, string> progressNotification = null)
        {
            // A validation error skips the export entirely and leaves the output folder untouched.
            if (isValidationError)
            {
                return;
            }

            var source = ResourceFolderPath;
            var destination = Path.Combine(outputPath, "Image".ToLowerInvariant());
            // The query is lazy and is evaluated after the destination is emptied. Each id with a
            // positive count copies every cached file matching id.* into outputPath\image.
            var referrenceCount = _referenceCount
                .Where(x => x.Value > 0)
                .Select(x => x.Key);

            _serviceFileHelper.EmptyDirectory(destination);
            foreach (var refName in referrenceCount)
            {
                _serviceFileHelper.CopyFiles(source, destination, refName + ".*");
            }
        }

        public string GetResourcePath(int resourceId)
        {
            // Linear search by id. A default pair, whose key is null, means no image holds the id,
            // so null is returned. Otherwise the path is that of the cached copy.
            var data = _imageResource.FirstOrDefault(p => p.Value == resourceId);
            if (!data.Equals(default(KeyValuePair<IImageObject, int>)))
            {
                return data.Key.Path;
            }

            return null;
        }

        public bool IsReferred(object data)
        {
            // The id is parsed from the file name alone: C:\out\Resource\12.png gives 12, which
            // counts as referred only while its count is above zero. Names that are not numbers
            // return false.
            return int.TryParse(Path.GetFileNameWithoutExtension(data.ToString()), out var resourceId)
                   && _referenceCount.TryGetValue(resourceId, out var referenceCount)
                   && referenceCount > 0;
        }

        public void SetResourceFolderPath()
        {
            // Called while a project is being created, so the cache folder exists before any image
            // is copied into it.
            _serviceFileHelper.CreateDirectory(ResourceFolderPath);
        }

        public IResourceValue SetResource(IProperty property, object data)
        {
            // The old reference is released before the new value is made, so setting the same
            // image again leaves the count unchanged. A null value then clears the property to
            // null.
            RemoveRef(property);

            if (data == null)
            {
                return null;
            }

            return CreateResource(data);
        }

        public IPropertyValue SetResource(IProperty property, IDictionary<string, object> data)
        {
            // Releases the old reference first and then picks the new value. A dictionary
            // describing an Image source is rebuilt through CreateResource. Otherwise the
            // property's current data is tried as a file path on disk. If both fail, the value
            // becomes an empty string.
            RemoveRef(property);
            var typeString = string.Empty;
            if (data != null
                && data.TryGetValue("Value", out IDictionary<string, object> value)
                && value.TryGetValue("Source", out IDictionary<string, object> source)
                && source.TryGetValue("Type", out typeString)
                && typeString == "Image")
            {
                return CreateResource(data);
            }

            if (property.Value != null)
            {
                var imagePath = Convert.ToString((property.Value as IValueContainer)?.Data, CultureInfo.InvariantCulture);
                if (!string.IsNullOrWhiteSpace(imagePath) && File.Exists(imagePath))
                {
                    // The true flag adds one reference for the new resource value, which a later
                    // RemoveRef balances.
                    return CreateResourceValueInternal(imagePath, true);
                }
            }

            return new StringValue(string.Empty);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Resource providers can throw any type of exception. " +
                            "Logging these scenarios has no value.")]
        public void UpdateResource(IPropertyObject propertyObject)
        {
            // Both sequences are copied with ToArray because the walk assigns new values to the
            // properties. Nested objects recurse into this same method.
            UpdateResource(propertyObject.Properties.ToArray());
            propertyObject.PropertyObjects.ToArray().ForEach(UpdateResource);
        }

        #region Helpers

        /// <summary>
        /// Visits every nested object depth-first and registers the image properties of each.
        /// </summary>
        private void AddResourceInternal(IEnumerable<IPropertyObject> propertyObjects)
        {
            if (propertyObjects == null)
            {
                return;
            }

            foreach (var propertyObject in propertyObjects)
            {
                AddResource(propertyObject.Properties);
                if (propertyObject.PropertyObjects != null && propertyObject.PropertyObjects.Count > 0)
                {
                    AddResourceInternal(propertyObject.PropertyObjects);
                }
            }
        }

        /// <summary>
        /// With update set, one reference is counted before the value is built. The source always
        /// carries the active project's guid, whichever project the path came from.
        /// </summary>
        private IResourceValue CreateResource(object data, int resourceId, bool update = true)
        {
            if (update)
            {
                IncrementRefCount(resourceId);
            }

            var source = new Dictionary<string, object>
            {
                { "Path", data }, { "ResourceID", resourceId },
                { "ProjectGuid", _appEnvService.GetProjectGuid().ToString() }
            };
            return new ResourceValue(new ImageResourceSource(source));
        }

        /// <summary>
        /// Resolves the id from the path, copying the file into the cache if it is new, and then
        /// builds the value.
        /// </summary>
        private IResourceValue CreateResourceValueInternal(object data, bool update)
        {
            var path = data.ToString();
            var resourceId = GetOrAddResource(path);
            return CreateResource(path, resourceId, update);
        }

        /// <summary>
        /// Mirrors AddResourceInternal, releasing references instead of adding them.
        /// </summary>
        private void DisposeResourceInternal(IEnumerable<IPropertyObject> propertyObjects)
        {
            if (propertyObjects == null)
            {
                return;
            }

            foreach (var propertyObject in propertyObjects)
            {
                DisposeResourceInternal(propertyObject.PropertyObjects);
                DisposeResourceInternal(propertyObject.Properties);
            }
        }

        private void DisposeResourceInternal(IEnumerable<IProperty> properties)
        {
            foreach (var item in properties)
            {
                if (isImageProperty(item))
                {
                    RemoveRef(item);
                }

                DisposeResourceInternal(item.Children);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The IsFileExist check needs to have a return value of false even in case" +
                            "of the exception. Hence the exception is not logged here.")]
        private int GetNextAvailableId()
        {
            // Finds the smallest id from 1 upward that is neither mapped nor present as a file
            // id.* in the cache folder. For example, with ids 1 and 2 mapped and 3.png on disk,
            // the result is 4.
            var id = 1;
            while (id < int.MaxValue)
            {
                if (!_imageResource.Values.Contains(id) &&
                    !_serviceFileHelper.IsFileExist(ResourceFolderPath, id + ".*"))
                {
                    break;
                }

                id++;
            }

            return id;
        }

        private int GetOrAddResource(string imagePath)
        {
            // An existing entry is found through the IImageObject key's equality, so an image
            // already cached reuses its id without another copy.
            var image = _imageObjectFactory.CreateImageObject(imagePath);
            if (!_imageResource.TryGetValue(image, out var resourceId))
            {
                resourceId = GetNextAvailableId();
                var copyPath = Path.Combine(ResourceFolderPath, resourceId + Path.GetExtension(imagePath));
                _serviceFileHelper.Copy(imagePath, copyPath);
                // The key's path is pointed at the cached copy before it is stored, so
                // GetResourcePath returns the copy and not the original location.
                image.Path = copyPath;
                _imageResource.Add(image, resourceId);
            }

            return resourceId;
        }

        private void MoveToCurrentTemp(IProperty item, ImageResourceSource imageResource)
        {
            // The extension comes from the source's path. The file is looked up by its old id
            // under the source project's copied-image temp folder: id 5 with path a.png gives
            // ProjectFiles\Resource\5.png.
            var extension = Path.GetExtension(imageResource.ToString());

            var newResourcePath = Path.Combine(_appEnvService.GetCopiedImageTempLocation(
                imageResource.ProjectGuid), "ProjectFiles", "Resource", imageResource.ResourceID + extension);
            if (_serviceFileHelper.IsFileExist(newResourcePath))
            {
                // The found file is imported into this project's cache, possibly under a different
                // id. The new value keeps the original path string, carries the new id and counts
                // one reference.
                item.Value = CreateResource(imageResource.ToString(), GetOrAddResource(newResourcePath), true);
                return;
            }

            // When the copied file is absent, the image is dropped by setting an empty string.
            item.Value = new StringValue(string.Empty);
        }

        private void RemoveRef(IProperty property)
        {
            // Only resource values hold a counted reference, so plain values release nothing.
            if (property.Value is IResourceValue resourceValue)
            {
                DecrementRefCount(resourceValue.Source.ResourceID);
            }
        }

        private void UpdateResource(IEnumerable<IProperty> props)
        {
            foreach (var item in props)
            {
                if (isImageProperty(item))
                {
                    // Passing the property's own save dictionary back through SetResource releases
                    // its reference and adds a new one, so an unchanged image keeps the same
                    // count.
                    item.Value = SetResource(item, item.GetSaveDictionary());
                }

                UpdateResource(item.Children);
            }
        }

        private void UpdateResourceOf(IProperty item)
        {
            // A resource value with an image source is re-imported from the temp copy. Any other
            // value is tried as a plain file path.
            if (item.Value is ResourceValue resourceValue)
            {
                if (resourceValue.Source is ImageResourceSource imageResource)
                {
                    MoveToCurrentTemp(item, imageResource);
                }
            }
            else
            {
                UpdateResourceProperty(item);
            }
        }

        private void UpdateResourceProperty(IProperty item)
        {
            if (item.Value == null)
            {
                return;
            }

            var imagePath = Convert.ToString((item.Value as IValueContainer)?.Data, CultureInfo.InvariantCulture);
            // Only a non-blank path to an existing file is converted. Other values are left as
            // they are.
            if (!string.IsNullOrWhiteSpace(imagePath) && File.Exists(imagePath))
            {
                item.Value = CreateResource(imagePath);
            }
        }

        #endregion
    }
}
