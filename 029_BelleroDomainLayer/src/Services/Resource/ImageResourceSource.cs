/*
 * Holds one image resource's path, numeric id and project guid, taken from a property dictionary,
 * and writes them back out for saving. The dictionary is kept by reference, so ProjectGuid follows
 * later changes to it. The path is copied once and changes only through SetValue. Equality
 * combines type, id, path and guid, while the hash uses only the id, which equal instances share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Resource
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class ImageResourceSource : IImageResourceSource, IResourceSource, IDictionarySerializer, IEquatable<ImageResourceSource>
    {
        private string guid;
        private string path;
        private readonly int resourceId;
        private IApplicationEnvService _appEnvService;

        private readonly IDictionary<string, object> dataSource;

        public ImageResourceSource(IDictionary<string, object> data)
        {
            // A missing ResourceID key leaves the id at its default of 0.
            if (data.TryGetValue("ResourceID", out var resource))
            {
                resourceId = Convert.ToInt32(resource, CultureInfo.InvariantCulture);
            }

            data.TryGetValue("Path", out path);
            data.TryGetValue("ProjectGuid", out guid);
            dataSource = data;
            ResourceID = resourceId;
        }

        public string Type { get; } = "Image";

        /// <summary>
        /// Resolved from the service locator on first use and then cached in the backing field.
        /// </summary>
        private IApplicationEnvService AppEnvService =>
            _appEnvService ?? (_appEnvService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());

        public string Path => path;

        /// <summary>
        /// This Guid is refered when to generate the image path in">/Resource/" path for Image resource.
        /// </summary>
        public string ProjectGuid
        {
            get
            {
                // Re-reads the shared dictionary on every access and overwrites the guid field
                // with the result.
                dataSource.TryGetValue("ProjectGuid", out guid);
                return guid;
            }
        }

        public int ResourceID { get; }

        public IResourceSource Clone()
        {
            // GetSaveDictionary stamps the active project's guid, so the initializer writes this
            // instance's guid back into the clone's dictionary and onto its field. The clone
            // therefore keeps the original project's guid.
            return new ImageResourceSource(GetSaveDictionary()) { guid = guid, dataSource = { ["ProjectGuid"] = guid } };
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            // Saves the path field, so a value set through SetValue is what gets persisted. The
            // guid comes from the environment service, not from the wrapped dictionary.
            return new Dictionary<string, object>
            {
                { "Path", path }, { "ResourceID", resourceId }, { "Type", Type },
                { "ProjectGuid", AppEnvService.GetProjectGuid().ToString() }
            };
        }

        public object GetValue()
        {
            return path;
        }

        public void SetValue(object value)
        {
            path = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return path;
        }

        #region Implementation of Comparison Methods

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public override bool Equals(object obj)
        {
            return Equals(obj as ImageResourceSource);
        }

        public bool Equals(ImageResourceSource other)
        {
            if (other == null)
            {
                return false;
            }

            if (Type != other.Type)
            {
                return false;
            }

            if (ResourceID != other.ResourceID)
            {
                return false;
            }

            if (Path != other.path)
            {
                return false;
            }

            if (ProjectGuid != other.ProjectGuid)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, since equal instances always share an id.
            return ResourceID;
        }

        #endregion
    }
}
