/*
 * Checks screen designs against the selected target's limits and hands out named validation
 * functions that take a screen object plus a parameter dictionary and return a list of
 * ErrorIdentifier entries. The "ScreenObjects" check walks the object tree once to count
 * non-system objects and gather image resource ids. It then sums the pixel areas of the distinct
 * images and, in a second walk, counts non-system content displays. The "WebBrowser" check
 * searches the tree for a WebBrowser element and warns for certain target types or listed models.
 * The recursive counters share the static objectCount field, so each caller resets it to zero
 * before counting.
 */
using System;
using Bellero.SharedInterfaces.Extensions;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Resource;
using Bellero.SharedInterfaces.Interfaces;


namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// Validator class for setting common screen validation functions.
    /// This class is validated following app core restrictions.
    /// </summary>
    public class ScreenValidator
    {
        #region Globals

            
        /// <summary>
        /// Saved models names.
        /// </summary>
        private static readonly List<string> modelNames = new List<string>()
                                                                 {
                                                                     "HMIDT542+HMIG3U",
                                                                     "HMIDT551+HMIG3U",
                                                                     "HMIDT651+HMIG3U",
                                                                     "HMIDT351+HMIG3U",
                                                                     "HMIDT642+HMIG3U",
                                                                     "HMIDT643+HMIG3U",
                                                                     "HMIDT732+HMIG3U",
                                                                     "HMIDT752+HMIG3U",
                                                                     "HMIDT952+HMIG3U",
                                                                     "SP5400WAD+SP5B10",
                                                                     "SP5500WAD+SP5B10",
                                                                     "SP5600WAD+SP5B10",
                                                                     "SP5500TPD+SP5B10",
                                                                     "SP5600TPD+SP5B10",
                                                                     "SP5660TPD+SP5B10",
                                                                     "SP5700TPD+SP5B10",
                                                                     "SP5700WCD+SP5B10",
                                                                     "SP5800WCD+SP5B10"
                                                                 };

        
        /// <summary>
        /// Object count.
        /// </summary>
        private static int? objectCount = 0;


        /// <summary>
        /// Validation function dictionary.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        #endregion

        #region Constructors

        /// <summary>
        /// Static constructor.
        /// </summary>
        static ScreenValidator()
        {
            // Setting up validation functions.
            SetValidationFunctions();
            
        }

        #endregion
        
        #region Setup Methods

        /// <summary>
        /// Sets up validation function dictionary.
        /// </summary>
        private static void SetValidationFunctions()
        {

            // Built once by the static constructor before any member runs, and read only through
            // GetValidationFunction; keys use the default case-sensitive string comparer.
            validationFunctions =
                new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            // Dictionary.Add throws on a duplicate key, so each name can be registered only once.
            validationFunctions.Add("ScreenObjects", ValidateScreenObjects);
            validationFunctions.Add("WebBrowser", ValidateWebBrowser);
            
        }

        #endregion
        
        /// <summary>
        /// Counts content display objects contained in the given object.
        /// </summary>
        /// <param name="propObject"><see cref="IPropertyObject"/> graphical object.</param>
        /// <returns>Object count.</returns>
        private static int? GetContainerObjectsCount(IPropertyObject propObject)
        {
            // Iterate through screen objects.
            foreach (IPropertyObject graphicalObject in propObject.PropertyObjects)
            {
                // Only ContentDisplay and SlideContentDisplay objects whose IsSystem is false are
                // counted; an object that does not implement ISystemProperties yields null, and
                // null == false is false, so it is skipped.
                if ((graphicalObject is ContentDisplay || graphicalObject is SlideContentDisplay) &&
                    (graphicalObject as ISystemProperties)?.IsSystem == false)
                {
                    // Increment count.
                    objectCount = objectCount + 1;
                }

                //  Get object count from Container objects
                if (graphicalObject != null && graphicalObject.PropertyObjects != null &&
                    graphicalObject.PropertyObjects.Any())
                {
                    // The recursive call adds into the same static field and returns it, so the
                    // assignment keeps the running total; for example, one content display at top
                    // level plus a container holding two more gives 3.
                    objectCount = GetContainerObjectsCount(graphicalObject);
                }
            }

            // Return object count.
            return objectCount;
        }

        /// <summary>
        /// Checks screen object count smaller than max number given as parameter.
        /// </summary>
        /// <param name="screen"><see cref="IScreen"/> screen object.</param>
        /// <param name="maxObjectCount">Number of max object.</param>
        /// <returns>List of error identifier.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateSceenObjectCount(IScreen screen, int maxObjectCount, List<int> resourceIDs)
        {
            List<ErrorIdentifier> errorEnumerations = new List<ErrorIdentifier>();
            // An INFO entry carrying the limit is always returned, so the limit is reported even
            // when the screen passes; an ERROR entry with the same key is appended only when the
            // limit is exceeded.
            errorEnumerations.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERRORS_MAX_SCREENOBJECTS", true, maxObjectCount));
            if (screen != null)
            {
                // The counter is a shared static field that the recursive walk adds to, so it must
                // start at zero for each screen.
                objectCount = 0;
                // Besides counting, the walk appends image resource ids to resourceIDs, which the
                // resolution check consumes; when screen is null the list stays empty.
                int? totalCount = GetTotalObjectsCountAndAllImageResourceIds(screen, resourceIDs);
                // The total minus one is compared, so a total of maxObjectCount + 1 still passes:
                // with a limit of 50, a total of 51 gives 50 > 50 (no error), while 52 gives an
                // ERROR.
                if (totalCount.HasValue && (totalCount.Value - 1) > maxObjectCount)
                {
                    // Show error
                    errorEnumerations.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERRORS_MAX_SCREENOBJECTS", true, maxObjectCount));
                }
            }

            // Return error enumerations.
            return errorEnumerations;
        }

        /// <summary>
        /// Checks number of content display objects smaller than max number given as parameter.
        /// </summary>
        /// <param name="screen"><see cref="IScreen"/> screen object.</param>
        /// <param name="maxObjectCount">Number of max object.</param>
        /// <returns>List of error identifier.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateScreenContentDisplaysCount(IScreen screen, int maxObjectCount)
        {
            List<ErrorIdentifier> errorEnumerations = new List<ErrorIdentifier>();
            // As with the object count, an INFO entry holding the limit is always returned first.
            errorEnumerations.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERRORS_MAX_CONTENTOBJECTS", true, maxObjectCount));
            if (screen != null)
            {
                // Reset for the same reason as in the object count check, because
                // GetContainerObjectsCount accumulates into the static field.
                objectCount = 0;
                int? contentCount = GetContainerObjectsCount(screen);
                // Unlike the total-object check, the count is compared directly: with a limit of
                // 4, five non-system content displays produce an ERROR.
                if (contentCount.HasValue && contentCount.Value > maxObjectCount)
                {
                    // Show error
                    errorEnumerations.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERRORS_MAX_CONTENTOBJECTS", true, maxObjectCount));
                }
            }

            // Return error enumerations.
            return errorEnumerations;
        }

        /// <summary>
        /// Method for calculating complete resolution of all the images in a single screen.
        /// </summary>
        /// <param name="resourceIDs">List of all images in the screen.</param>
        /// <returns>Error List</returns>
        private static IEnumerable<ErrorIdentifier> ValidateScreenImageResolution(List<int> resourceIDs, int maxImageResolutionPerScreen)
        {
            // Starts as INFO and is replaced by ERROR when the limit is exceeded, so exactly one
            // entry is always returned.
            ErrorIdentifier errorIDs = new ErrorIdentifier(ErrorLevels.INFO, "ERROR_SCREEN_IMAGERESOLUTION", true, maxImageResolutionPerScreen);
            // An empty id list skips the resource lookups and returns the INFO entry.
            if (resourceIDs.Any())
            {
                IResourceService resourceService = DomainServiceLocator.Default.Resolve<IResourceService>();
                int totalImageResolutionSum = 0;
                // Grouping by id makes each distinct image contribute once, so an image used by
                // several objects is summed a single time.
                foreach (var resourceid in resourceIDs.GroupBy(x => x).ToDictionary(y => y.Key, y => y.Count()))
                {
                    string imagePath = resourceService.GetResourcePath(resourceid.Key, StringConstants.ImageResourceType);
                    // The first two array elements are used as width and height, so the service
                    // must return at least two values.
                    int[] resolutions = resourceService.GetCurrentImageResolution(imagePath);
                    // For example, images of 800×480 (384000) and 200×100 (20000) sum to 404000,
                    // which exceeds a limit of 400000 and yields an ERROR.
                    totalImageResolutionSum += resolutions[0] * resolutions[1];
                }
                if (totalImageResolutionSum > maxImageResolutionPerScreen)
                {
                    errorIDs = new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_SCREEN_IMAGERESOLUTION", true, maxImageResolutionPerScreen);
                }
            }
            return new List<ErrorIdentifier>() { errorIDs };
        }

        /// <summary>
        /// Validates screen objects based on avaible limitations for Target.
        /// </summary>
        /// <param name="screenObject">ScreenObject Object.</param>
        /// <param name="parameter">Parameter list (not used)</param>
        /// <returns>Returns list of error identifers.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateScreenObjects(object screenObject, IReadOnlyDictionary<string, object> parameter)
        {
            // The screen service supplies all three limits used below.
            IScreenService ss = DomainServiceLocator.Default.Resolve<IScreenService>();
            // A value that is not an IScreen becomes null; each sub-check then returns only its
            // INFO entry.
            IScreen scObject = screenObject as IScreen;
            int maxImageResolutionPerScreen = ss.GetImageResolutionLimit();
            List<ErrorIdentifier> errorlist = new List<ErrorIdentifier>();
            // Filled by the object count check and then read by the resolution check.
            List<int> images = new List<int>();
            // Must run before the resolution check because this walk is what gathers the image ids
            // into images.
            errorlist.AddRange(ValidateSceenObjectCount(scObject, ss.GetMaximumObjects(),images));
            errorlist.AddRange(ValidateScreenImageResolution(images, maxImageResolutionPerScreen));
            // A separate tree walk; the result holds each check's entries in this order: object
            // count, image resolution, content displays.
            errorlist.AddRange(ValidateScreenContentDisplaysCount(scObject, ss.GetMaximumContentObjects()));
            return errorlist;
        }

        /// <summary>
        /// Validate target is support the Webbrowser element.
        /// </summary>
        /// <param name="screenObject">Screen object <see cref="IScreen"/></param>
        /// <param name="parameter">parameters.</param>
        /// <returns>List of error identifiers.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateWebBrowser(object screenObject, IReadOnlyDictionary<string, object> parameter)
        {
            // The target service provides the target type and model the warning depends on.
            var ts = DomainServiceLocator.Default.Resolve<ITargetService>();
            List<ErrorIdentifier> errorlist = new List<ErrorIdentifier>();
            IScreen scObject = screenObject as IScreen;
            // Defaults to INFO, which is returned when there is no screen, no WebBrowser, or a
            // target outside the listed ones.
            var errorstatus = new ErrorIdentifier(ErrorLevels.INFO, "WARNING_WEBBROWSER_KANPAI", false, "WebBrowser");
            if (scObject != null)
            {
                objectCount = 0;
                // Searches the whole object tree, including nested containers.
                var webbrowsercount = ContainWebBrowser(scObject);
                if (webbrowsercount)
                {
                    // "Kanpai" is compared case-sensitively, while "AURORA" and "PUPPY" are
                    // compared ignoring case; the model must exactly match an entry in modelNames.
                    // If the service or target info is null, each comparison is false and a null
                    // model becomes the empty string, which is not in the list.
                    if (ts?.Target?.TargetDeviceInfo?.TargetType == "Kanpai" || string.Equals(ts?.Target?.TargetDeviceInfo?.TargetType, "AURORA", StringComparison.OrdinalIgnoreCase) || string.Equals(ts?.Target?.TargetDeviceInfo?.TargetType, "PUPPY", StringComparison.OrdinalIgnoreCase) || modelNames.Contains(ts?.Target?.TargetDeviceInfo?.Model ?? string.Empty))
                    {
                        errorstatus = new ErrorIdentifier(ErrorLevels.Warning, "WARNING_WEBBROWSER_KANPAI", false, "WebBrowser");
                    }
                }
            }

            // Always exactly one entry, either INFO or Warning.
            return new List<ErrorIdentifier> { errorstatus };
        }


        /// <summary>
        /// Fetches image id from properties
        /// </summary>
        /// <param name="graphicalObject">Graphical object.</param>
        /// <param name="properties">List<int> properties</param>
        public static void GetImageProperties(IPropertyObject graphicalObject, List<int> properties)
        {
            // A null object adds nothing to the list.
            if (graphicalObject != null)
            {
                IProperty showImageProperty = graphicalObject.Properties.GetProperty(StringConstants.ShowImageProperty);
                IProperty imagePathProperty = graphicalObject.Properties.GetProperty(StringConstants.ImagePathProperty);
                // Objects of type "Image" contribute their resource id regardless of any ShowImage
                // setting.
                if (graphicalObject.Type == "Image" && (imagePathProperty?.Value is ResourceValue))
                {
                    properties.AddRange(GetResourceIdList(imagePathProperty));
                }
                else if (showImageProperty != null)
                {
                    // Other objects contribute only when ShowImage holds a BoolValue of true; a
                    // missing or non-bool value is treated as false.
                    if ((showImageProperty.Value as BoolValue)?.Value == true)
                    {
                        if ((imagePathProperty?.Value is ResourceValue))
                        {
                            properties.AddRange(GetResourceIdList(imagePathProperty));
                        }
                    }
                }
                // Nested struct properties are scanned only when the object has no ImagePath
                // property at all; an object whose ImagePath holds a non-resource value is not
                // scanned.
                if (imagePathProperty == null)
                {
                    foreach (IProperty prop in graphicalObject.Properties)
                    {
                        // Property types other than Struct and StructList are ignored.
                        switch (prop.Type)
                        {
                            case "Struct":
                                properties.AddRange(GetImageIDStructTypes(prop));
                                break;
                            case "StructList":
                                properties.AddRange(GetImageIDStructListTypes(prop));
                                break;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Check Webbrowser elemnt in the screen object.
        /// </summary>
        /// <param name="propObject">IPropertyObject</param>
        /// <returns>true/false.</returns>
        private static bool ContainWebBrowser(IPropertyObject propObject)
        {
            // The loop never exits early, so every child is visited even after a match is found.
            bool webbrowsercount = false;
            // Iterate through screen objects.
            foreach (IPropertyObject graphicalObject in propObject.PropertyObjects)
            {
                // Check element type
                if (graphicalObject.Type == "WebBrowser")
                {
                    webbrowsercount = true;
                }
                //  Check Container objects
                if (graphicalObject.PropertyObjects != null && graphicalObject.PropertyObjects.Any())
                {
                    // The recursion result is OR-ed into the flag, so a WebBrowser at any depth
                    // makes the whole call return true.
                    if (ContainWebBrowser(graphicalObject))
                    {
                        webbrowsercount = true;
                    }
                }
            }

            return webbrowsercount;
        }

        /// <summary>
        /// Gets Image resource id from Image Path. 
        /// </summary>
        /// <param name="property">IProperty</param>
        /// <returns>List of resourceID</returns>
        private static List<int> GetImageIDStructListTypes(IProperty property)
        {
            List<int> List = new List<int>();
            // A value that is not a ListValue, or that has null contents, yields an empty list.
            var contents = (property.Value as ListValue)?.Contents;
            if (contents != null)
            {
                foreach (IPropertyCollectionValue row in contents)
                {
                    IProperty showImageProp = null;
                    IProperty imagePathProp = null;
                    // The check runs after every child, so it fires once both properties are
                    // found, in either order. It can append the same id again for each later child
                    // in the row; the resolution sum collapses such repeats by grouping.
                    foreach (IProperty prop in row.Children)
                    {
                        if (prop.Name == StringConstants.ShowImageProperty)
                        {
                            showImageProp = prop;
                        }
                        if (prop.Name == StringConstants.ImagePathProperty)
                        {
                            imagePathProp = prop;
                        }
                        if (showImageProp != null)
                        {
                            if ((showImageProp.Value as BoolValue)?.Value == true)
                            {
                                if ((imagePathProp?.Value is ResourceValue))
                                {
                                    List.AddRange(GetResourceIdList(imagePathProp));
                                }
                            }
                        }
                    }

                }
            }
            return List;

        }

        /// <summary>
        /// Gets Image resource id from Image Path. 
        /// </summary>
        /// <param name="property">IProperty</param>
        /// <returns>List of resourceID</returns>
        private static List<int> GetImageIDStructTypes(IProperty property)
        {
            IProperty showImageProperty = null;
            IProperty imagePathProperty = null;
            // A property that is not a Struct yields an empty list.
            if (property.Type == "Struct")
            {
                foreach (IProperty prop in property.Children)
                {
                    if (prop.Name == StringConstants.ShowImageProperty)
                    {
                        showImageProperty = prop;
                    }
                    if (prop.Name == StringConstants.ImagePathProperty)
                    {
                        imagePathProperty = prop;
                    }
                    // The check runs after each child, so ShowImage and ImagePath may appear in
                    // either order.
                    if (showImageProperty != null)
                    {
                        if ((showImageProperty.Value as BoolValue)?.Value == true)
                        {
                            if ((imagePathProperty?.Value is ResourceValue))
                            {
                                // Returns on the first match, so a struct contributes at most one
                                // id.
                                return GetResourceIdList(imagePathProperty);
                            }
                        }
                    }

                }
            }
            return new List<int>();
        }

        /// <summary>
        /// Gets Image resource id from Image Path. 
        /// </summary>
        /// <param name="prop">IProperty</param>
        /// <returns>resourceID</returns>
        private static int GetResourceID(IProperty prop)
        {
            ResourceValue resourceValue;
            // Any value other than a ResourceValue gives 0.
            if ((resourceValue = (prop.Value as ResourceValue)) != null)
            {
                return resourceValue.Source.ResourceID;
            }
            return 0;
        }

        /// <summary>
        /// Gets Image resource id from Image Path. 
        /// </summary>
        /// <param name="property">IProperty</param>
        /// <returns>List of resourceID</returns>
        private static List<int> GetResourceIdList(IProperty property)
        {
            List<int> List = new List<int>();
            var id = GetResourceID(property);
            // Ids of zero or below are dropped, so the 0 returned for non-resource values never
            // enters the list.
            if (id > 0)
            {
                List.Add(id);
            }
            return List;
        }

        /// <summary>
        /// Counts non-system objects and collects image resource ids of the given object's children.
        /// </summary>
        /// <param name="propObject"><see cref="IPropertyObject"/> graphical object.</param>
        /// <param name="properties">List of image resource ids</param>
        /// <returns>Object count.</returns>
        private static int? GetTotalObjectsCountAndAllImageResourceIds(IPropertyObject propObject, List<int> properties)
        {
            // Iterate through screen objects.
            foreach (IPropertyObject graphicalObject in propObject.PropertyObjects)
            {
                // Every non-system object is counted whatever its type, including containers
                // themselves, so a container holding two objects counts as three.
                if ((graphicalObject as ISystemProperties)?.IsSystem == false)
                {
                    // Increment count.
                    objectCount = objectCount + 1;
                }
                //  Get object count from Container objects
                if (graphicalObject.PropertyObjects != null && graphicalObject.PropertyObjects.Any())
                {
                    // As in GetContainerObjectsCount, the recursion adds into the shared static
                    // field and returns it, so the assignment keeps the running total.
                    objectCount = GetTotalObjectsCountAndAllImageResourceIds(graphicalObject, properties);
                }
                // Image ids are collected for every child, including system objects and
                // containers, after its descendants are handled, so nested ids come before the
                // container's own.
                GetImageProperties(graphicalObject, properties);
            }

            return objectCount;
        }

        /// <summary>
        /// Gets validation function pointed by parameter name.
        /// </summary>
        /// <param name="propertyName">Name of validation function.</param>
        /// <returns>Returns present validation function.</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // An unknown name leaves Function null, so callers get null. A null name makes
            // Dictionary.TryGetValue throw ArgumentNullException.
            validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> Function);
            return Function;
        }
    }
}
