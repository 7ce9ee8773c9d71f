/*
 * Builds the summary header for the current selection of property objects: a name, a display type,
 * a description and the set of display types seen. Create takes the first object as the reference,
 * then compares every other object's description and display type against it through
 * HasCommonNameAndDescription. Display types come from GetTypeCore, which prefers the subtype over
 * the object type and maps clip-art images to a fixed name. Localized texts are read from the
 * property inspector's resource set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.PropertyInspector.ViewModels
{
    public class PrimaryPropertyInfo
    {
        private const string DescriptionConstant = "Description";
        public string Name { get; set; }
        public string Type { get; private set; }
        public string Description { get; set; }
        /// <summary>
        /// Filled only for selections of two or more objects; for zero or one object it stays an
        /// empty set.
        /// </summary>
        public ICollection<string> AllTypes { get; private set; } = new HashSet<string>();

        private PrimaryPropertyInfo() { }

        public static PrimaryPropertyInfo Create(IList<PropertyObject> propertyObjects)
        {
            if (propertyObjects == null)
                throw new ArgumentNullException(nameof(propertyObjects));

            var result = new PrimaryPropertyInfo();

            // An empty selection yields an instance whose Name, Type and Description are all null.
            if (propertyObjects.Count == 0)
                return result;
            
            PropertyObject firstProperty = propertyObjects[0];

            result.Description = firstProperty.GetValueOrDefault(DescriptionConstant, string.Empty);
            result.Type = GetTypeCore(firstProperty);

            if (propertyObjects.Count == 1)
            {
                result.Name = firstProperty.Name;
                return result;
            }

            // The selection name only counts objects and looks at the first object's type; for
            // example three objects whose first is Local get SELECTED_VARIABLES formatted with 3,
            // whatever the other two are.
            switch (firstProperty.Type)
            {
                // Table variable types
                case Domain.Core.Common.ObjectType.Argument:
                case Domain.Core.Common.ObjectType.Local:
                case Domain.Core.Common.ObjectType.Loop:
                case Domain.Core.Common.ObjectType.Output:
                case Domain.Core.Common.ObjectType.Source:
                    result.Name = string.Format(CultureInfo.CurrentCulture, Localize("SELECTED_VARIABLES"), propertyObjects.Count);
                    break;
                default:
                    result.Name = string.Format(CultureInfo.CurrentCulture, Localize("SELECTED_OBJECTS"), propertyObjects.Count);
                    break;
            }

            (bool sameName, bool sameDescription, HashSet<string> allEncounteredTypes) = HasCommonNameAndDescription(propertyObjects, result);

            // The helper's loop skips index 0, so the reference type is added here. Example: first
            // object Image with subtype ClipArt, second a plain Image: AllTypes becomes
            // {PredefinedImage, Image} and, since the types differ, Type becomes the
            // MULTIPLE_TYPES text.
            allEncounteredTypes.Add(result.Type);

            // sameName carries the helper's display-type comparison, not a comparison of names.
            if (!sameName)
                result.Type = Localize("MULTIPLE_TYPES");

            if (!sameDescription)
                result.Description = string.Empty;

            result.AllTypes = allEncounteredTypes;

            return result;
        }

        private static (bool commonName, bool commonDescription, HashSet<string> allEncounteredTypes) HasCommonNameAndDescription(
            IList<PropertyObject> selectedObjects, PrimaryPropertyInfo selectionInfo)
        {
            bool hasDifferentDescription = false;
            bool hasDifferentType = false;
            var allEncounteredTypes = new HashSet<string>();
            
            // Starts at 1 because the first object is the reference whose values are already in
            // selectionInfo; the flags stay set once a difference is found, while types keep being
            // collected.
            for (int i = 1; i < selectedObjects.Count; i++)
            {
                PropertyObject currProperty = selectedObjects[i];

                var currValue = currProperty.GetValueOrDefault(DescriptionConstant, string.Empty);
                if (!hasDifferentDescription && (currValue != selectionInfo.Description))
                {
                    hasDifferentDescription = true;
                }

                var currType = GetTypeCore(currProperty);

                if (!hasDifferentType && (selectionInfo.Type != currType))
                {
                    hasDifferentType = true;
                }
                allEncounteredTypes.Add(currType);
            }
            return (!hasDifferentType, !hasDifferentDescription, allEncounteredTypes);
        }

        public static string GetDisplayType(PropertyObject propertyObject)
        {
            if (propertyObject == null)
                throw new ArgumentNullException(nameof(propertyObject));

            return GetTypeCore(propertyObject);
        }

        private static string GetTypeCore(PropertyObject propertyObject)
        {
            // A clip-art image reports PredefinedImage; otherwise a non-empty subtype wins, else
            // the enum name of Type.
            if (propertyObject != null && propertyObject.Type == ObjectType.Image
                                       && string.Equals(propertyObject.SubType, "ClipArt"))
            {
                return "PredefinedImage";
            }
            return string.IsNullOrEmpty(propertyObject.SubType)
                ? propertyObject.Type.ToString()
                : propertyObject.SubType;
        }

        private static string Localize(string key)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", key);
        }
    }
}
