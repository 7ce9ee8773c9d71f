using System;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Resource;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Resource;

using Bellero.DomainLayer.Interfaces;

using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is used for FontType resource.
    /// </summary>
    public class FontTypeStore : IResourceStore, ICodeGenerateService, ISetResourceObject<int>
    {
        private readonly IFontTypeMetadataFactory _fontTypefactory;
        private readonly ILanguageService _languageService;
        private readonly IServiceFileHelper _serviceFileHelper;
        /// <summary>
        /// Maps a font code to the number of properties that use it; a count can fall to zero or
        /// below and stay in the map.
        /// </summary>
        private Dictionary<int, int> _referenceCount;
        private IApplicationEnvService appEnvService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontTypeStore"/> class.
        /// </summary>
        /// <param name="appEnvService">The environment object from application.</param>
        /// <param name="fontMetadata">The Font Meta Data factory</param>
        /// <param name="serviceFileHelper">The file service helper instance</param>
        /// <param name="languageService">The language service instance</param>
        public FontTypeStore(IApplicationEnvService appEnvService, IFontTypeMetadataFactory fontMetadata, IServiceFileHelper serviceFileHelper, ILanguageService languageService)
        {
            _referenceCount = new Dictionary<int, int>();
            this.appEnvService = appEnvService;
            _fontTypefactory = fontMetadata;
            _serviceFileHelper = serviceFileHelper;
            _languageService = languageService;
        }

        /// <summary>
        /// This method is used to Add Resource based of <<see cref="Dictionary"/> data for its Source.
        /// </summary>
        /// <param name="data">Parameter to Add Resource</param>
        public void AddResource(IDictionary<string, object> data)
        {
            // Only a FontType value whose text parses as an int is counted; anything else is
            // ignored without an error.
            if (data.TryGetValue(Defaults.FontType, out object value) && int.TryParse(value.ToString(), out int code))
            {
                IncrementRefCount(code);
            }
        }

        /// <summary>
        /// This method is used to Add Resource based of <<see cref="IPropertyObject"/> data for its Source.
        /// </summary>
        /// <param name="propertyObject">Parameter to Add Resource</param>
        public void AddResource(IPropertyObject propertyObject)
        {
            // Object children are counted first, then the object's own properties; the order has
            // no effect on the totals.
            AddResourceInternal(propertyObject.PropertyObjects);
            AddResourceInternal(propertyObject.Properties);
        }

        /// <summary>
        /// This method is used to clear the reference count.
        /// </summary>
        public void Clear()
        {
            // A new map is assigned instead of calling Clear, which drops every count at once.
            _referenceCount = new Dictionary<int, int>();
        }

        /// <summary>
        /// This method is used to create resource based on the <<see cref="Dictionary"/> data.
        /// </summary>
        /// <param name="data">Parameter to Create Resource</param>
        /// <returns></returns>
        public IResourceValue CreateResource(IDictionary<string, object> data)
        {
            // The expected shape matches ResourceValue.GetSaveDictionary: Value, then Source, then
            // FontType. The typed TryGetValue calls are assumed to be helper extensions.
            if (data.TryGetValue("Value", out IDictionary<string, object> value)
                && value.TryGetValue(Defaults.Source, out IDictionary<string, object> sourceDictionary)
                && sourceDictionary.TryGetValue(Defaults.FontType, out int fontType))
            {
                // Creating a resource counts as one more reference to its font.
                IncrementRefCount(fontType);
                return new ResourceValue(new FontResourceSource(new Dictionary<string, object>() { { Defaults.FontType, fontType } }));
            }

            // When any key in the chain is missing, null is returned and no count changes.
            return null;
        }

        /// <summary>
        /// This method is used to create resource based on the <<see cref="object"/> data.
        /// </summary>
        /// <param name="data">Parameter to Create Resource</param>
        /// <returns>The <<see cref="IResourceValue"/> data.</returns>
        public IResourceValue CreateResource(object data)
        {
            // A value that cannot be converted to an int throws here, before any count is
            // incremented.
            int valueParse = Convert.ToInt32(data, CultureInfo.InvariantCulture);
            IncrementRefCount(valueParse);
            return new ResourceValue(new FontResourceSource(new Dictionary<string, object>() { { Defaults.FontType, valueParse } }));
        }

        /// <summary>
        /// This method is used to create resource source based on the <<see cref="Dictionary"/> data.
        /// </summary>
        /// <param name="dictionary">Parameter to Create Resource Source</param>
        /// <returns>The <<see cref="IResourceSource"/> data.</returns>
        public IResourceSource CreateSource(IDictionary<string, object> dictionary)
        {
            // Builds a source without touching the reference counts.
            return new FontResourceSource(dictionary);
        }

        /// <summary>
        /// This method is used to decrement the reference count on every property that uses a specific resource.
        /// </summary>
        /// <param name="resourceId">Font code of the resource that is to be dereferenced.</param>
        public void DecrementRefCount(int resourceId)
        {
            if (_referenceCount.ContainsKey(resourceId))
            {
                // Unknown codes are ignored, but a known code is not clamped at zero; Generate
                // only keeps counts above zero.
                _referenceCount[resourceId]--;
            }
        }

        /// <summary>
        /// This method is used to decrement the reference count on the specific resource.
        /// </summary>
        /// <param name="propertyObject">Parameter to Dispose Resource</param>
        public void DisposeResource(IPropertyObject propertyObject)
        {
            DisposeResourceInternal(propertyObject.Properties);
            DisposeResourceInternal(propertyObject.PropertyObjects);
        }

        /// <summary>
        /// This method is used to Generate Font Type resource when building the project.
        /// </summary>
        /// <param name="outputPath">The Path to generate Resources.</param>
        /// <param name="isIncremental">Boolean whether its a Incremental Build or not.</param>
        /// <param name="isValidationError">Indicates whether a validation error has occured.</param>
        /// <param name="progressNotification">Used to update the compile progress.</param>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            // After a validation error the output folder is left as it was, not even emptied.
            if (isValidationError)
            {
                return;
            }

            string sourceResourcePath = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "Resources", Defaults.Fonts);
            string destinationResourcePath = Path.Combine(outputPath, Defaults.Fonts.ToLowerInvariant());

            // Only fonts with a positive count are used, so a font whose references have all been
            // released is left out.
            var fontcounts = from items in _referenceCount
                             where items.Value > 0
                             select items.Key;

            // Fonts used by the language service are added even when no property refers to them.
            IEnumerable<int> distinctFonts = from item in fontcounts.Concat(_languageService.GetUsedFonts()).Distinct()
                                             select item;

            // Used codes with no metadata entry are dropped here, so no file is copied for them.
            var filenames = from item in _fontTypefactory.GetMetadata()
                            where distinctFonts.Contains(item.Key)
                            select item.Value;

            // Several codes can share one file name; Distinct stops the same file from being
            // copied twice.
            IEnumerable<string> distinctFilenames = from item in filenames.Distinct()
                                                    select item;

            // Clear destination directory
            _serviceFileHelper.EmptyDirectory(destinationResourcePath);

            // For a file name such as "Arial", this copies Arial.* and Arial_V.* into the
            // lower-case "fonts" folder.
            foreach (var file in distinctFilenames)
            {
                // Standard fonts
                _serviceFileHelper.CopyFiles(sourceResourcePath, destinationResourcePath, file + ".*");

                // Vertical fonts
                _serviceFileHelper.CopyFiles(sourceResourcePath, destinationResourcePath, file + "_V.*");
            }
        }

        /// <summary>
        /// This method is used to increment the reference count on every property that uses a specific resource id font code.
        /// </summary>
        /// <param name="resourceId">Font code of the resource that is to be referenced.</param>
        public void IncrementRefCount(int resourceId)
        {
            if (_referenceCount.ContainsKey(resourceId))
            {
                _referenceCount[resourceId]++;
            }
            else
            {
                // The first reference to a font code starts its count at 1.
                _referenceCount.Add(resourceId, 1);
            }
        }

        /// <summary>
        /// This method is used to check whether a Font Type has been referred.
        /// </summary>
        /// <param name="data">The data used for searching the Font Reference.</param>
        /// <returns>The boolean whether it has been referred or not.</returns>
        public bool IsReferred(object data)
        {
            // Non-numeric data or a count of zero or less both give false; null data throws at
            // ToString.
            return int.TryParse(data.ToString(), out int code) && _referenceCount.TryGetValue(code, out int count) && count > 0;
        }

        /// <summary>
        /// This method is used to Set Resource based on the <<see cref="Dictionary"/> data.
        /// </summary>
        /// <param name="property">The property whose resource is to be set.</param>
        /// <param name="data">The data containing the resource info.</param>
        /// <returns>The Property value</returns>
        public IPropertyValue SetResource(IProperty property, IDictionary<string, object> data)
        {
            if (property.Value is IValueContainer value && value.Data != null)
            {
                // The old font is released before the new one is counted. The cast assumes the
                // current value holds a boxed int.
                DecrementRefCount((int)value.Data);
            }

            return this.CreateResource(data);
        }

        /// <summary>
        /// This method is used to Set Resource based of on the <see cref="object"/> data.
        /// </summary>
        /// <param name="property">The property whose resource is to be set.</param>
        /// <param name="data">The data containing the resource info.</param>
        /// <returns>The <<see cref="IResourceValue"/> data.</returns>
        public IResourceValue SetResource(IProperty property, object data)
        {
            if (property.Value is IValueContainer value && value.Data != null)
            {
                DecrementRefCount((int)value.Data);
            }

            // A null value releases the old font and returns null, which clears the resource.
            return data != null ? this.CreateResource(data) : null;
        }

        /// <summary>
        /// This method is used to update the resource.
        /// </summary>
        /// <param name="newValue">New value used to update the resource</param>
        /// <param name="oldValue">Old value used to update the resource</param>
        public void SetResource(int newValue, int oldValue)
        {
            DecrementRefCount(oldValue);
            // A new value of -1 means no font, so only the old reference is released.
            if (newValue != -1)
            {
                IncrementRefCount(newValue);
            }
        }

        /// <summary>
        /// This method is used to set the resource folder path.
        /// </summary>
        public void SetResourceFolderPath()
        {
        }

        /// <summary>
        /// This method is used to Add Resource based of <<see cref="IPropertyObject"/> data for its Source.
        /// </summary>
        /// <param name="propertyObjects">The collection of <<see cref="IPropertyObject"/> </param>
        private void AddResourceInternal(IEnumerable<IPropertyObject> propertyObjects)
        {
            if (propertyObjects == null)
            {
                return;
            }

            foreach (var propertyObject in propertyObjects)
            {
                // Properties come before nested objects; recursion goes as deep as the object
                // tree.
                this.AddResourceInternal(propertyObject.Properties);
                if (propertyObject.PropertyObjects != null
                    && propertyObject.PropertyObjects.Count > 0)
                {
                    this.AddResourceInternal(propertyObject.PropertyObjects);
                }
            }
        }

        /// <summary>
        /// This method is used to Add Resource based of <<see cref="IProperty"/> data for its Source.
        /// </summary>
        /// <param name="propertie">The collection of <<see cref="IProperty"/> </param>
        private void AddResourceInternal(IEnumerable<IProperty> propertie)
        {
            // Child properties are walked depth-first, so Font and FontType entries at any depth
            // are counted.
            foreach (var item in propertie)
            {
                this.UpdateCount(item, this.IncrementRefCount);
                this.AddResourceInternal(item.Children);
            }
        }

        /// <summary>
        /// This method is used to Dispose Resource based of <<see cref="IPropertyObject"/> data.
        /// </summary>
        /// <param name="propertyObjects">The collection of <<see cref="IPropertyObject"/> </param>
        private void DisposeResourceInternal(IEnumerable<IPropertyObject> propertyObjects)
        {
            if (propertyObjects is null)
            {
                return;
            }

            foreach (var propertyObject in propertyObjects)
            {
                // Mirrors AddResourceInternal, so each reference added is also released.
                this.DisposeResourceInternal(propertyObject.PropertyObjects);
                this.DisposeResourceInternal(propertyObject.Properties);
            }
        }

        /// <summary>
        /// This method is used to Dispose Resource based of <<see cref="IProperty"/> data.
        /// </summary>
        /// <param name="properties">The collection of <<see cref="IProperty"/> </param>
        private void DisposeResourceInternal(IEnumerable<IProperty> properties)
        {
            foreach (var item in properties)
            {
                this.UpdateCount(item, this.DecrementRefCount);
                this.DisposeResourceInternal(item.Children);
            }
        }

        /// <summary>
        /// This method is used to Update References.
        /// </summary>
        /// <param name="item">Input <<see cref="IProperty"/> data.</param>
        /// <param name="refUpdate">The Action container.</param>
        private void UpdateCount(IProperty item, Action<int> refUpdate)
        {
            // A FontType property holds the code itself, while a Font property holds it in its
            // "Type" child; a null Data is skipped.
            if (item.Name == "FontType" && item.Value is IValueContainer valValue && valValue.Data != null)
            {
                refUpdate((int)valValue.Data);
                return;
            }

            if (item.Name == "Font"
                && item.Children.FirstOrDefault(p => p.Name == "Type")?.Value is IValueContainer value
                && value.Data != null)
            {
                refUpdate((int)value.Data);
            }
        }
    }
}
