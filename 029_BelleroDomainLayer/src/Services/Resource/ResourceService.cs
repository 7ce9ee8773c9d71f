/*
 * Routes resource requests to per-type stores from the factory, using a type string to pick the
 * store, and keeps reference counts current by listening to screen events. Objects added to a
 * screen register their references in every store, and deleted objects or screens release them.
 * Objects flagged as system are skipped both ways. Project creation makes the image cache folder,
 * project close clears every store, and Generate asks each store to export its files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media.Imaging;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.SharedInterfaces.Interfaces;
using Image = System.Drawing.Image;

namespace Bellero.DomainLayer.Services.Resource
{
    internal class ResourceService : CoreServiceBase, IResourceService, ICodeGenerateService
    {
        private IResourceStoreFactory _storyFactory;

        public ResourceService(IResourceStoreFactory storefactory)
        {
            _storyFactory = storefactory;
            // Subscriptions are made in the constructor, so reference counting follows screen
            // events for the whole life of the service.
            EventHandler.Subscribe<ScreenServiceObjectAddedArgs>(x => { NewScreenObjectAdded(x.Source); });
            EventHandler.Subscribe<ScreenServiceObjectDeletedArgs>(x => { ScreenObjectDeleted(x.Source); });
            EventHandler.Subscribe<ScreenOnDeletedArgs>(x => { ScreenDeleted(x.Source); });
        }

        internal override ServiceType ServiceType
        {
            get { return ServiceType.ResourceService; }
        }

        public void Generate(string outputPath, bool isIncremental, bool isValidationError,
            Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
            {
                return;
            }

            // Each store is cast to ICodeGenerateService and called without the progress callback.
            foreach (var item in _storyFactory.GetStoreAll())
            {
                (item as ICodeGenerateService).Generate(outputPath, isIncremental, isValidationError);
            }
        }

        public string GetResourcePath(int resourceId, string type)
        {
            // Returns null when the store does not implement IAccessResource or has no file for
            // the id.
            return (_storyFactory.GetStore(type) as IAccessResource)?.GetResourcePath(resourceId);
        }

        public override void OnClosingProject()
        {
            // Every store is cleared before the base close handling runs.
            foreach (var item in _storyFactory.GetStoreAll())
            {
                item.Clear();
            }

            base.OnClosingProject();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            Justification = "The argument is being tested against NULL wherever its being access.")]
        public override void OnProjectCreating(string path)
        {
            // Only the Image store has its folder created here. The path argument is not used.
            _storyFactory.GetStore("Image").SetResourceFolderPath();
        }

        private void NewScreenObjectAdded(IPropertyObject source)
        {
            if (source == null)
            {
                return;
            }

            // System objects never take part in reference counting.
            if (source is ISystemProperties systemPorperty && systemPorperty.IsSystem)
            {
                return;
            }

            foreach (var item in _storyFactory.GetStoreAll())
            {
                item.AddResource(source);
            }
        }

        private void ScreenDeleted(IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return;
            }

            if (propertyObject is ISystemProperties systemPorperty && systemPorperty.IsSystem)
            {
                return;
            }

            // A deleted screen releases references in the same way as a deleted object, once null
            // and system screens have been filtered out.
            ScreenObjectDeleted(propertyObject);
        }

        private void ScreenObjectDeleted(IPropertyObject propertyObject)
        {
            if (propertyObject is ISystemProperties systemPorperty && systemPorperty.IsSystem)
            {
                return;
            }

            foreach (var item in _storyFactory.GetStoreAll())
            {
                item.DisposeResource(propertyObject);
            }
        }

        #region IResourceService Implementation

        public void AddResource(IDictionary<string, object> data)
        {
            // The store is chosen by the Type entry, while CreateResource uses ResourceType.
            // GetStore throws KeyNotFoundException for a type the factory does not hold.
            _storyFactory.GetStore(data["Type"].ToString()).AddResource(data);
        }

        public void AddResource(IEnumerable<IProperty> properties)
        {
            (_storyFactory.GetStore("Image") as IResourceUpdate)?.AddResource(properties);
        }

        public IResourceValue CreateResource(IDictionary<string, object> data)
        {
            return _storyFactory.GetStore(data["ResourceType"].ToString()).CreateResource(data);
        }

        public IResourceSource CreateSource(IDictionary<string, object> dictionary, string type)
        {
            return _storyFactory.GetStore(type).CreateSource(dictionary);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            Justification = "The argument is being tested against NULL.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Resource provider can throw any kind of exception. Logging these scenarios has no value.")]
        public int[] GetCurrentImageResolution(string resourcePath)
        {
            // Index 0 holds the pixel height and index 1 the pixel width, so a 640 by 480 image
            // yields {480, 640}. An empty or null path returns {0, 0}.
            var value = new int[2];
            if (string.IsNullOrEmpty(resourcePath))
            {
                return value;
            }

            using (var stream = new FileStream(resourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Only the first frame is read. The file is opened read-only with shared read
                // access and closed when the using block ends.
                var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.None);
                var bitmapSource = decoder.Frames[0];
                value[0] = bitmapSource.PixelHeight;
                value[1] = bitmapSource.PixelWidth;
                return value;
            }
        }

        public bool IsReferred(object name, string type)
        {
            return _storyFactory.GetStore(type).IsReferred(name);
        }

        public IResourceValue SetResource(IProperty property, object path, string type)
        {
            return _storyFactory.GetStore(type).SetResource(property, path);
        }

        public IPropertyValue SetResource(IProperty property, IDictionary<string, object> dictionary, string type)
        {
            return _storyFactory.GetStore(type).SetResource(property, dictionary);
        }

        /// <summary>
        /// Stores that do not implement ISetResourceObject for T ignore the call.
        /// </summary>
        public void SetResource<T>(T newValue, T oldValue, string type)
        {
            (_storyFactory.GetStore(type) as ISetResourceObject<T>)?.SetResource(newValue, oldValue);
        }

        /// <summary>
        /// Property updates always go to the Image store, and nothing happens if that store does
        /// not implement IResourceUpdate.
        /// </summary>
        public void UpdateResource(IPropertyObject propertyObject)
        {
            (_storyFactory.GetStore("Image") as IResourceUpdate)?.UpdateResource(propertyObject);
        }

        #endregion

        public bool IsValidImageFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                // Loading the file with System.Drawing and disposing it at once checks that it
                // decodes. Any exception, including a missing file, yields false.
                Image.FromFile(path).Dispose();
                return true;
            }
#pragma warning disable CA1031 // catch more specific exception
            catch
            {
                return false;
            }
#pragma warning restore CA1031
        }
    }
}
