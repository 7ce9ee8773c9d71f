using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.Device;
using Bellero.DomainLayer.Services.Resource;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using BRASANO.GalbeNor.Defines.Drawing;

namespace Bellero.DomainLayer.Helpers
{
    public static class ValidationHelper
    {
        private static IPropertyValidationManager Validator;

        private static Dictionary<int, Dictionary<string, IList<IPropertyObject>>> radioList = new Dictionary<int, Dictionary<string, IList<IPropertyObject>>>();

        /// <summary>
        /// Add custom validators
        /// </summary>
        /// <param name="type">Object type</param>
        /// <param name="propertyName">Property name</param>
        public static void AddSimulationValidationProperties(string type, IEnumerable<string> propertyName)
        {
            // The manager is resolved once and cached in a static field. If the resolve returns
            // null, it is tried again on the next call.
            if (Validator == null)
            {
                Validator = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();
            }

            Validator?.InitializeSimulationValidationProperties(type, propertyName);
        }

        /// <summary>
        /// Add custom validators
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="isCustomValidation">Flag indicating whether custom validation or not</param>
        /// <param name="validationFunc">Function to be validated</param>
        public static void AddValidationFunction(string objectType, string propertyName, bool isCustomValidation, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunc)
        {
            if (Validator == null)
            {
                Validator = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>();
            }

            // Each validator is registered with an empty, read-only parameter map.
            Validator?.AddValidator(objectType, propertyName, validationFunc, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>()), isCustomValidation);
        }

        /// <summary>
        /// Update error list. Removes RangeError and InvalidFormatError error.
        /// </summary>
        /// <param name="errors">List of errors</param>
        /// <returns>Error list</returns>
        public static IList<ErrorIdentifier> ClearRangeAndInvalidFormatError(ref List<ErrorIdentifier> errors)
        {
            // Both entries are added only when the list is empty. A non-empty list is returned
            // unchanged, and the same list instance is returned.
            if (!errors.Any())
            {
                UpdateErrorsForRange(ref errors);
            }

            return errors;
        }

        /// <summary>
        /// Method to combine distinct items
        /// </summary>
        /// <param name="baseItems">Feedback items base</param>
        /// <param name="removed">Removed property</param>
        /// <param name="added">Added property</param>
        /// <returns>Distinct items</returns>
        public static IEnumerable<IFeedbackItem> CombineDistinct(this IEnumerable<IFeedbackItem> baseItems, IEnumerable<IFeedbackItem> removed, IEnumerable<IFeedbackItem> added)
        {
            // Null inputs are treated as empty sequences. Removed items are dropped before added
            // items are merged, so an item in both removed and added is kept.
            return baseItems.EmptyIfDefault().Except(removed.EmptyIfDefault()).Union(added.EmptyIfDefault()).Distinct();
        }

        /// <summary>
        /// Method to check contains content screen
        /// </summary>
        /// <param name="id">Id of target screen</param>
        /// <returns>Contains</returns>
        public static bool ContainsContent(int id)
        {
            // False also covers the case where the screen service cannot be resolved.
            return DomainServiceLocator.Default.Resolve<IScreenService>()?.GetElement(id, ScreenDesignItemType.ConfiguredContent) != null;
        }

        /// <summary>
        /// Method to check contains content screen
        /// </summary>
        /// <param name="id">Id of target screen</param>
        /// <returns>Contains</returns>
        public static bool ContainsScreen(int id)
        {
            return DomainServiceLocator.Default.Resolve<IScreenService>()?.GetElement(id, ScreenDesignItemType.ConfiguredScreen) != null;
        }

        /// <summary>
        /// Convert to value with given type.
        /// </summary>
        /// <typeparam name="T">Type to convert.</typeparam>
        /// <param name="input">Input value</param>
        /// <param name="result">Result value.</param>
        /// <returns>Flag indicate whether the format is valid(true) or invalid(false).</returns>
        public static bool ConvertValue<T>(string input, out T result)
        {
            try
            {
                var convert = TypeDescriptor.GetConverter(typeof(T));
                // Parsing uses the invariant culture, so "1.5" parses the same on every machine
                // locale. Any conversion failure, including an unsupported type, is caught and
                // gives default(T) with false.
                result = (T)convert.ConvertFromInvariantString(input);
                return true;
            }
            catch
            {
                result = default(T);
                return false;
            }
        }

        /// <summary>
        /// Get actual value of property in IPropertyCollectionCore (Use this method to get value of property that defined in ElementBase.GetSaveProperties() method)
        /// For example: SessionDatabase.Table.Name property will be defined as: Name;Table, GetActualPropertyValue(propertyCollection, SessionDatabase.Table.Name) to get value
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>Value</returns>
        public static object GetActualPropertyValue(IPropertyObject propertyObject, string propertyName)
        {
            if (propertyObject?.Properties == null)
            {
                return null;
            }

            // Saved nested properties use keys joined with ';', such as "Name;Table". A missing
            // Properties collection gives null.
            return propertyObject.Properties[propertyName];
        }

        /// <summary>
        /// Method to get the variable count given the variable name
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <returns>Number of elements in an array</returns>
        public static int GetArrayElementCount(string variableName)
        {
            IVariable variable = DomainServiceLocator.Default.Resolve<IVariableService>()?.GetVariableByName(variableName);

            // -1 means unknown: the variable was not found, or its dimension could not be read.
            int arrayElementCount = -1;

            if (variable?.Parent != null)
            {
                string dimension = (variable?.Parent as IVariable)?.ArrayDimension;

                // Only the last comma-separated dimension is taken. For example, an ArrayDimension
                // of "2,10" on the parent gives 10. Text that does not parse leaves the result at
                // -1.
                if (!string.IsNullOrEmpty(dimension) && int.TryParse(dimension.Split(',').LastOrDefault(), out int value))
                {
                    arrayElementCount = value;
                }
            }
            else
            {
                // A variable without a parent reports its own element count, or -1 if the variable
                // is missing.
                arrayElementCount = variable?.ArrayElementsCount ?? -1;
            }

            return arrayElementCount;
        }

        /// <summary>
        /// Method to get binding mode given binding name.
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property Name</param>
        /// <returns>Binding mode</returns>
        public static string GetBindingMode(IPropertyObject propertyObject, string propertyName)
        {
            // A dotted name is split into path segments. For example, "A.B" looks up child B under
            // A.
            var property = propertyObject?.Properties?.GetProperty(propertyName.Split('.'));

            var label = string.Empty;
            if (property?.Value is IBinding bindingConstant)
            {
                // The mode is formatted with the current culture, so the label can differ between
                // locales.
                label = Convert.ToString(bindingConstant.Mode, CultureInfo.CurrentCulture);
            }

            return label;
        }

        /// <summary>
        /// Method to get channel variables properties.
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="parentPropertyName">Parent property name</param>
        /// <param name="childPropertyName">Child property</param>
        /// <returns>List of channel IDs</returns>
        public static object GetChannelVariables(IPropertyObject propertyObject, string parentPropertyName, string childPropertyName)
        {
            var parentProperty = propertyObject.Properties.GetProperty(parentPropertyName);

            // This returns full names of the direct children with the matching name. It returns
            // null when the parent or its children are missing. propertyObject.Properties must not
            // be null.
            return parentProperty?.Children?.Where(prop => prop.Name == childPropertyName)?.Select(p => p.GetFullName())?.ToList();
        }

        /// <summary>
        /// Method to get current resolution of image.
        /// </summary>
        /// <param name="resourcePath">Resource path</param>
        /// <returns>Size</returns>
        public static int[] GetCurrentImageResolution(string resourcePath)
        {
            return DomainServiceLocator.Default.Resolve<IResourceService>().GetCurrentImageResolution(resourcePath);
        }

        /// <summary>
        /// Method to get dependent child property
        /// </summary>
        /// <param name="propertyObject">Property Object</param>
        /// <param name="parentProperty">Parent property</param>
        /// <param name="childPropertyName">Child property name</param>
        /// <returns>Variable name.</returns>
        public static object GetDependentChildProperty(IPropertyObject propertyObject, IProperty parentProperty, string childPropertyName)
        {
            // The resolved service is not used in this method.
            DomainServiceLocator.Default.Resolve<IVariableService>();
            if (parentProperty != null && parentProperty?.Children?.Any() == true)
            {
                var childProperty = parentProperty?.Children?.FirstOrDefault(prop => prop.Name == childPropertyName);
                var propertyValue = propertyObject?.Properties?.GetProperty(childProperty?.GetFullName()?.Split('.'))?.Value;

                if (propertyValue is IBinding binding)
                {
                    // remove ".Value" as variable list will removed ".Value" from variable name and save as list item.
                    return binding.ElementName?.Replace(".Value", string.Empty);
                }
                else if (propertyValue is IValueContainer value)
                {
                    return value.Data;
                }
            }

            return null;
        }

        /// <summary>
        /// Get count of IPropertyValue if list property value (exclude multi state list value ListProperty)
        /// </summary>
        /// <param name="value">IPropertyValue</param>
        /// <returns>Count</returns>
        public static object GetListValueCount(object value)
        {
            // Only values of the IListProperty type are counted. Any other value gives null rather
            // than 0.
            if (value is IListProperty listValue)
            {
                return listValue.Count();
            }

            return null;
        }

        /// <summary>
        /// Get (State: VariableType = BitVariable, StateType = Single) or (Range: VariableType = WordVariable, StateType = Single -> 256) or (Switch: VariableType = BitVariable, StateType = Multiple -> 33) or default value
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="max">Max value of property return</param>
        /// <returns>Max value</returns>
        public static int GetMaxNumberOfStatesValue(IPropertyObject propertyObject, int max)
        {
            if (propertyObject?.Properties == null)
            {
                return max;
            }

            object value = propertyObject.Properties["VariableType"];

            // If either value is not a boxed int, for instance when it is unset, the caller's max
            // is returned unchanged.
            if (value is int variableTypeValue)
            {
                // Bit variables (type 0) read BitStateType; every other type reads WordStateType.
                var stateName = variableTypeValue == 0 ? "BitStateType" : "WordStateType";
                value = propertyObject.Properties[stateName];

                if (value is int stateTypeValue)
                {
                    return GetMaxNumberOfStatesValue(variableTypeValue, stateTypeValue);
                }
            }

            return max;
        }

        /// <summary>
        /// Get (State: VariableType = BitVariable, StateType = Single) or (Range: VariableType = WordVariable, StateType = Single -> 256) or (Switch: VariableType = BitVariable, StateType = Multiple -> 33) or (Bit default: VariableType = BitVariable, StateType = Single -> 32)
        /// </summary>
        /// <param name="variableTypeValue">Variable type value</param>
        /// <param name="stateTypeValue">State type value</param>
        /// <returns>Max value</returns>
        public static int GetMaxNumberOfStatesValue(int variableTypeValue, int stateTypeValue)
        {
            // Variable type 0 with state 0 gives 32, and variable type 0 with any other state
            // gives 33. Any other variable type gives 33 when the state is 1 and 256 otherwise.
            // For example, (1, 0) returns 256.
            if (Equals(variableTypeValue, 0))
            {
                return Equals(stateTypeValue, 0) ? 32 : 33;
            }

            return Equals(stateTypeValue, 1) ? 33 : 256;
        }

        /// <summary>
        /// Get list of dependent properties. (ListProperty type).
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>List value</returns>
        public static IEnumerable<string> GetPropertyDependentProperties(IPropertyObject propertyObject, string propertyName)
        {
            var propertyItem = propertyObject?.Properties?.GetProperty(propertyName);

            var dependentProps = new List<string>();

            if (propertyItem != null)
            {
                if (propertyItem.Value is IListProperty listValue)
                {
                    // Each list row holds its own properties. Their full names are gathered in row
                    // order, and duplicates are kept.
                    foreach (var item in listValue)
                    {
                        foreach (var property in item)
                        {
                            dependentProps.Add(property.GetFullName());
                        }
                    }
                }
            }

            return dependentProps;
        }

        /// <summary>
        /// Method to get property value.
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>Property Value object</returns>
        public static object GetPropertyValue(IPropertyObject propertyObject, string propertyName)
        {
            return propertyObject?.Properties?.GetProperty(propertyName.Split('.'))?.Value;
        }

        /// <summary>
        /// Method to get resource path
        /// </summary>
        /// <param name="imagePathProperty">Image path property</param>
        /// <returns>Resource path value</returns>
        public static string GetResourcePath(IProperty imagePathProperty)
        {
            var srv = DomainServiceLocator.Default.Resolve<IResourceService>();
            var propertyValue = imagePathProperty?.Value as ResourceValue;

            if (propertyValue == null)
            {
                return null;
            }

            // The source must be present on a resource value, or this throws.
            return srv.GetResourcePath(propertyValue.Source.ResourceID, "Image");
        }

        /// <summary>
        /// Method to get selected display format
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>Selected display format</returns>
        public static string GetSelectedFormat(IPropertyObject propertyObject, string propertyName)
        {
            var property = propertyObject?.Properties?.GetProperty(propertyName);
            var propertyValue = property?.Value as IntValue;

            if (propertyValue?.Value != null)
            {
                // An IntValue is tried before an EnumValue. Either one is mapped by number onto
                // NumericDisplayFormat, and a number with no matching member gives null.
                return Enum.GetName(typeof(NumericDisplayFormat), propertyValue.Value);
            }

            var enumPropertyValue = property?.Value as EnumValue;
            // An empty string, not null, is returned when neither value type is present.
            return enumPropertyValue?.Value == null ? string.Empty : Enum.GetName(typeof(NumericDisplayFormat), enumPropertyValue.Value);
        }

        /// <summary>
        /// Method to get selected format on block trend element.
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="prop">Property</param>
        /// <returns>Selected format</returns>
        public static string GetSelectedFormatBlockTrend(IPropertyObject propertyObject, string propertyName, IProperty prop)
        {
            // The list is found through the property's grandparent name. The matching row is the
            // first one with a child whose parent has the same name as prop's parent. prop.Parent
            // must not be null when a list is found.
            var property = propertyObject?.Properties?.GetProperty(prop.Parent?.Parent?.Name)?.Value as ListValue;

            // The row is cast straight to IPropertyCollectionCore. A row with no match makes this
            // cast give null, and GetProperty is then called on it.
            var scaleProp = property == null ? null : property.Contents.FirstOrDefault(x => x.Children.Any(y => y.Parent.Name == prop.Parent.Name)).GetProperty("Format");

            var propertyValue = scaleProp?.Value as IntValue;

            if (propertyValue?.Value != null)
            {
                return Enum.GetName(typeof(ScaleLabelFormat), propertyValue.Value);
            }

            var enumPropertyValue = scaleProp?.Value as EnumValue;
            return enumPropertyValue?.Value == null ? string.Empty : Enum.GetName(typeof(ScaleLabelFormat), enumPropertyValue.Value);
        }

        /// <summary>
        /// Method to get show image value.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyObject">Property object</param>
        /// <param name="property">Property</param>
        /// <returns>Value of Boolean</returns>
        public static bool? GetShowImageValue(string propertyName, IPropertyObject propertyObject, IProperty property)
        {
            if (propertyObject == null || property == null)
            {
                return null;
            }

            // Folders and screens ignore the property itself and answer from the folder's
            // navigation settings. A screen uses the folder that contains it.
            if (propertyObject is IScreenFolderModel screenFolderModel)
            {
                return GetShowIconValue(screenFolderModel);
            }

            if (propertyObject is IScreen screen)
            {
                IScreenFolderModel parentFolder = GetParentFolder(screen);
                return GetShowIconValue(parentFolder);
            }

            // Image elements always report true, whatever the property holds.
            if (propertyObject.Type == "Image")
            {
                return true;
            }

            return GetShowImageValueForPropertyObject(propertyName, propertyObject, property);
        }

        /// <summary>
        /// Method to get validation function
        /// </summary>
        /// <param name="scriptService">Script service</param>
        /// <param name="key">Key</param>
        /// <returns>Func of validation</returns>
        public static Func<string, IEnumerable<ErrorIdentifier>> GetValidateNameFunc(IScriptAccessService scriptService, string key)
        {
            if (scriptService == null || string.IsNullOrEmpty(key))
            {
                return null;
            }

            // Global scripts are looked up with an empty name. A missing key gives null rather
            // than a no-op function.
            var globalScript = scriptService.GetGlobal(string.Empty);

            if (globalScript == null || !globalScript.ContainsKey(key))
            {
                return null;
            }

            return globalScript.Invoke(key)?.ToValue<Func<string, IEnumerable<ErrorIdentifier>>>() ?? null;
        }

        /// <summary>
        /// Method to get validate totally function
        /// </summary>
        /// <param name="script">Script</param>
        /// <param name="key">Key</param>
        /// <returns>Func of validation</returns>
        public static Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>> GetValidateTotallyFunc(dynamic script, string key)
        {
            // When the script or key is missing, this returns a function that yields no errors, so
            // callers can always invoke the result.
            Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>> defaultReturn = (t, p) => new List<ErrorIdentifier>();

            if (script == null || string.IsNullOrEmpty(key))
            {
                return defaultReturn;
            }

            // The script is dynamic, so ContainsKey, Invoke and ToValue are bound at run time. A
            // member that is missing throws at run time instead of at compile time.
            return (script?.ContainsKey(key) ?? false) ?
                script.Invoke(key)?.ToValue<Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>>>() ?? defaultReturn :
                defaultReturn;
        }

        /// <summary>
        /// Method to get variable type name
        /// </summary>
        /// <param name="variableValue">Variable value</param>
        /// <returns>Variable type name</returns>
        public static string GetVariableTypeName(object variableValue)
        {
            return (variableValue as IBinding)?.Source?.SourcePropertyType ?? null;
        }

        /// <summary>
        /// Method to verify binding value
        /// </summary>
        /// <param name="value">Parameter object</param>
        /// <returns>Flag indicating whether value is binding(Valid) or not(Invalid)</returns>
        public static bool IsBinding(object value)
        {
            var convertedValue = value as IBinding;

            if (convertedValue == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to verify binding value for input mode
        /// </summary>
        /// <param name="propertyObject">Parameter propertyObject</param>
        /// <param name="propertyName">Parameter propertyName</param>
        /// <returns>Flag indicating whether value is binding(Valid) or not(Invalid)</returns>
        public static bool IsInputModeBindingValue(IPropertyObject propertyObject, string propertyName)
        {
            var property = propertyObject?.Properties?.GetProperty(propertyName.Split('.'));
            var propertyValue = property?.Value;

            var convertedValue = propertyValue as IBinding;

            if (convertedValue == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to determine operation log is enable or not
        /// </summary>
        /// <returns>Operation log is enable or not value</returns>
        public static bool IsOperationLogEnabled()
        {
            return DomainServiceLocator.Default.Resolve<IAlarmService>().IsOperationLogEnabled();
        }

        /// <summary>
        /// Method to verify whether property value is string
        /// </summary>
        /// <param name="property">Parameter property</param>
        /// <returns>Flag indicating whether value is string(Valid) or not(Invalid)</returns>
        public static bool IsString(IProperty property) => property?.Value is StringValue;

        /// <summary>
        /// Method to get Minimum Value.
        /// </summary>
        /// <param name="minObjectValue">Minimum value is given as string.</param>
        /// <returns>Minimum value</returns>
        public static int MinValue(string minObjectValue)
        {
            var min = 0;

            // Null, empty or non-numeric text gives 0. For example, "-5" gives -5 and "abc" gives
            // 0.
            min = string.IsNullOrEmpty(minObjectValue) ? 0 : int.TryParse(minObjectValue, out min) ? min : 0;

            return min;
        }

        /// <summary>
        /// Method to reset hidden property
        /// </summary>
        /// <param name="prop">Property</param>
        public static void ResetHiddenProperty(IProperty prop)
        {
            if (prop != null)
            {
                prop.Hidden = false;
            }
        }

        /// <summary>
        /// Method to set hidden property
        /// </summary>
        /// <param name="prop">Property</param>
        public static void SetHiddenProperty(IProperty prop)
        {
            if (prop != null)
            {
                prop.Hidden = true;
            }
        }

        /// <summary>
        /// Method to update validation functions for custom validation
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="validationFunctions">Validation function</param>
        public static void UpdateCustomValidationFunctions(string objectType, IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions)
        {
            AddValidators(objectType, validationFunctions, true);
        }

        /// <summary>
        /// Method to update errors
        /// </summary>
        /// <param name="errors">List of errors</param>
        public static void UpdateErrorsForRange(ref List<ErrorIdentifier> errors)
        {
            // Both entries are added at Info level with an empty argument. Duplicates build up if
            // this is called repeatedly on the same list.
            errors.Add(new ErrorIdentifier(ErrorLevels.Info, "ERROR_MESSAGE_RANGE", new object[] { string.Empty }));
            errors.Add(new ErrorIdentifier(ErrorLevels.Info, "ERROR_MESSAGE_INVALID_FORMAT", new object[] { string.Empty }));
        }

        /// <summary>
        /// Method to update validation functions for standard validation
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="validationFunctions">Validation function</param>
        public static void UpdateValidationFunctions(string objectType, IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions)
        {
            AddValidators(objectType, validationFunctions, false);
        }

        /// <summary>
        /// Method to validate binding value
        /// </summary>
        /// <param name="value">Parameter object</param>
        /// <returns>Flag indicating whether value is binding(Valid) or not(Invalid)</returns>
        public static bool ValidateBinding(object value)
        {
            var convertedValue = value as IBinding;

            if (convertedValue == null)
            {
                return false;
            }

            // Synchronize runs only for binding values, which is a side effect of this validation
            // call.
            convertedValue.Synchronize();

            return true;
        }

        /// <summary>
        /// Method to validate datadrive and storage location property
        /// </summary>
        /// <param name="target">Target object</param>
        /// <param name="prop">Property</param>
        /// <param name="property">Data drive property</param>
        /// <returns>Boolean value - true/false</returns>
        public static bool ValidateDataDriveLocationProperty(ITarget target, IPropertyObject prop, IProperty property)
        {
            var showError = false;
            var data = (property?.Value as IValueContainer)?.Data;

            if (data != null)
            {
                // Data is cast to the enum, so it must hold a boxed value of
                // PictureDisplayDataLocation or of its underlying type, or the cast throws.
                var dataLocationEnum = (PictureDisplayDataLocation)data;
                var isSDcardSupported = IsSupportSDCard(target);
                var isUsbSupported = IsUsbSupported(target);

                if ((dataLocationEnum == PictureDisplayDataLocation.SDCard && !isSDcardSupported) ||
                    (dataLocationEnum == PictureDisplayDataLocation.USBStorage && !isUsbSupported))
                {
                    showError = true;
                }
            }

            return showError;
        }

        /// <summary>
        /// Method to validate name
        /// </summary>
        /// <param name="validate">Validate function</param>
        /// <param name="value">Value</param>
        /// <param name="createFeedbackItem">Create feedback item function</param>
        /// <returns>Collection of feedback item</returns>
        public static IEnumerable<IFeedbackItem> ValidateName(Func<string, IEnumerable<ErrorIdentifier>> validate, string value, Func<ErrorIdentifier, IFeedbackItem> createFeedbackItem)
        {
            if (validate == null || createFeedbackItem == null)
            {
                return new List<IFeedbackItem>();
            }

            // Selection is lazy, so feedback items are created each time the result is enumerated.
            // A validator that returns null gives an empty list.
            return validate?.Invoke(value)?.Select(x => createFeedbackItem(x)) ?? new List<IFeedbackItem>();
        }

        /// <summary>
        /// Method to vlidate radio button
        /// </summary>
        /// <param name="screen">Screen</param>
        public static void ValidateRadioButton(IScreen screen)
        {
            // The radio map is static and shared across calls, so it is emptied first; otherwise
            // groups from an earlier screen would merge with this one. Callers on more than one
            // thread would share the same map.
            radioList.Clear();
            var radioBtns = GetRadioButtons(screen);

            if (radioBtns != null && radioBtns.Any())
            {
                foreach (var btns in radioBtns)
                {
                    foreach (var radioBtn in btns.Value)
                    {
                        // A group is reported at Info level when its buttons are unbound
                        // ("Constant") or when only one button shares the binding. It is reported
                        // at Normal level when two or more buttons in the same group id share a
                        // bound element.
                        if (radioBtn.Key == "Constant" || radioBtn.Value.Count <= 1)
                        {
                            AddError(radioBtn, ErrorLevels.Info);
                        }
                        else
                        {
                            AddError(radioBtn, ErrorLevels.Normal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to validate range value
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="min">Minimum value</param>
        /// <param name="max">Maximum value</param>
        /// <param name="property">Property name</param>
        /// <param name="errors">List of errors</param>
        /// <returns>Boolean value - true/false</returns>
        public static bool ValidateRange(int value, int min, int max, string property, List<ErrorIdentifier> errors)
        {
            // Both bounds are inclusive. On failure one Normal-level range error is appended that
            // carries the property, min and max.
            if (value < min || value > max)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Normal, "ERROR_MESSAGE_RANGE", new object[] { property, min, max }));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to validate root path value
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <returns>Boolean value - true/false</returns>
        public static bool ValidateRootPathValue(IPropertyObject propertyObject)
        {
            // propertyObject and its Properties must not be null. A missing Storages list passes.
            var property = propertyObject.Properties.GetProperty("Storages");
            var value = property?.Value as ListValue;

            var pathList = value?.Contents.Select(x => ((IPropertyCollectionCore)x)["RootPath"]?.ToString());

            if (pathList == null)
            {
                return true;
            }

            // A root path that starts with "../" (any case) fails. Null paths and a missing
            // Storages list pass.
            return !pathList.Any(v => v != null && v.StartsWith("../", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Method to validate storage
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <returns>Boolean value - true/false</returns>
        public static bool ValidateStorage(IPropertyObject propertyObject)
        {
            var property = propertyObject.Properties.GetProperty("Storages");
            var value = property?.Value as ListValue;

            var storageList = value?.Contents?.Select(x => ((IPropertyCollectionCore)x)["Storage"]?.ToString());

            if (storageList == null)
            {
                return true;
            }

            string lastStorageVal = null;

            // Each later entry is compared only with the first entry that was taken, not with
            // every earlier one. For example, "SD","USB","SD" returns true, while "SD","SD"
            // returns false. If the first entry is null, the next entry becomes the reference. An
            // empty list returns true.
            foreach (var it in storageList)
            {
                if (lastStorageVal == null)
                {
                    lastStorageVal = it;
                }
                else if (lastStorageVal == it)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to validate storage location property
        /// </summary>
        /// <param name="target">Target object</param>
        /// <param name="prop">Property</param>
        /// <param name="dataDriveProperty">Data drive property</param>
        /// <returns>Boolean value - true/false</returns>
        public static bool ValidateStorageLocationProperty(ITarget target, IPropertyObject prop, IProperty dataDriveProperty)
        {
            var showError = false;
            var data = (dataDriveProperty?.Value as IValueContainer)?.Data;

            if (data != null)
            {
                // Data is cast to the enum, so it must hold a boxed value of
                // FileManagementStorageTypes or of its underlying type, or the cast throws.
                var dataLocationEnum = (FileManagementStorageTypes)data;
                var isSDcardSupported = IsSupportSDCard(target);
                var isUsbSupported = IsUsbSupported(target);

                // Only these two series names allow the Ssd choice. Any other series makes Ssd an
                // error.
                var isMediumDisk = target.TargetDeviceInfo.SeriesName == "HMIST6" || target.TargetDeviceInfo.SeriesName == "ST6000";

                // True means the chosen location is unsupported by the target; false includes the
                // case where no data is set.
                if ((dataLocationEnum == FileManagementStorageTypes.SDCard && !isSDcardSupported) ||
                    (dataLocationEnum == FileManagementStorageTypes.USB && !isUsbSupported) ||
                    (dataLocationEnum == FileManagementStorageTypes.Ssd && !isMediumDisk))
                {
                    showError = true;
                }
            }

            return showError;
        }

        /// <summary>
        /// Method to validate totally
        /// </summary>
        /// <param name="validate">Validate function</param>
        /// <param name="target">Target screen</param>
        /// <param name="properties">Property collection</param>
        /// <param name="createFeedbackItem">Create feedback item function</param>
        /// <returns>Collection of feedback item</returns>
        public static IEnumerable<IFeedbackItem> ValidateTotally(Func<ITargetService, IPropertyCollection, IEnumerable<ErrorIdentifier>> validate, ITargetService target, IPropertyCollection properties, Func<ErrorIdentifier, IFeedbackItem> createFeedbackItem)
        {
            if (validate == null || createFeedbackItem == null)
            {
                return new List<IFeedbackItem>();
            }

            // This is lazy in the same way. It returns an empty list when either function is
            // missing or the validator returns null.
            return validate?.Invoke(target, properties)?.Select(x => createFeedbackItem(x)) ?? new List<IFeedbackItem>();
        }

        /// <summary>
        /// Method to add error on data drive property
        /// </summary>
        /// <param name="dataDriveProperty">Data drive property</param>
        /// <param name="showError">Flag indicating whether error should be shows or not</param>
        internal static void AddErrorOnProperty(IProperty dataDriveProperty, bool showError)
        {
            // An Info-level ERROR_INVALID_STORAGE is added when showError is false. A Normal-level
            // one is added only when the property is bindable and showError is true. Non-bindable
            // properties receive nothing.
            var property = dataDriveProperty as IBindableProperty;
            if (showError && property != null)
            {
                property.AddError(new ErrorIdentifier(ErrorLevels.Normal, "ERROR_INVALID_STORAGE", new object[] { string.Empty }));
            }
            else
            {
                property?.AddError(new ErrorIdentifier(ErrorLevels.Info, "ERROR_INVALID_STORAGE", new object[] { string.Empty }));
            }
        }

        /// <summary>
        /// Check whether sd card support or not.
        /// </summary>
        /// <param name="target">Target object</param>
        /// <returns>Whether support s dcard or not</returns>
        internal static bool IsSupportSDCard(ITarget target)
        {
            // A missing target or missing device info counts as not supported, never as an error.
            if (target?.TargetDeviceInfo != null && target.TargetDeviceInfo.SDCard > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check whether usb card support or not.
        /// </summary>
        /// <param name="target">Target object</param>
        /// <returns>Whether support usb or not</returns>
        internal static bool IsUsbSupported(ITarget target)
        {
            if (target?.TargetDeviceInfo != null && target.TargetDeviceInfo.UsbPortCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to add error on binding property
        /// </summary>
        /// <param name="radioBtn">Radio button</param>
        /// <param name="errorLevels">Error levels</param>
        private static void AddError(KeyValuePair<string, IList<IPropertyObject>> radioBtn, ErrorLevels errorLevels)
        {
            // Every button in the list gets the same level, so the result for one binding applies
            // to all of its members.
            foreach (var item in radioBtn.Value)
            {
                (item as IModelValidate)?.AddErrorOnModel("CurrentValue", new ErrorIdentifier(errorLevels, "ERROR_RADIO_BTN_BINDING"));
            }
        }

        /// <summary>
        /// Method to create a radio button list
        /// </summary>
        /// <param name="propertyObj">Property object</param>
        /// <param name="groupId">Group ld</param>
        /// <param name="binding">Binding name</param>
        private static void AddToRadioList(IPropertyObject propertyObj, int groupId, string binding)
        {
            // The map is keyed by group id, then by binding name; each leaf list keeps buttons in
            // visiting order. Buttons in different group ids that bind the same element land in
            // separate lists.
            if (radioList.TryGetValue(groupId, out Dictionary<string, IList<IPropertyObject>> groups))
            {
                if (groups.TryGetValue(binding, out IList<IPropertyObject> bindingList))
                {
                    bindingList.Add(propertyObj);
                }
                else
                {
                    groups.Add(binding, new List<IPropertyObject> { propertyObj });
                }
            }
            else
            {
                groups = new Dictionary<string, IList<IPropertyObject>>();
                groups.Add(binding, new List<IPropertyObject> { propertyObj });
                radioList.Add(groupId, groups);
            }
        }

        /// <summary>
        /// Method to add validators
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="validationFunctions">Validation function</param>
        /// <param name="isCustomValidation">Flag indicating whether custom validation or not</param>
        private static void AddValidators(string objectType, IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions, bool isCustomValidation)
        {
            // Each dictionary key is used as the property name, and its function is registered
            // under the given object type.
            foreach (var indexNo in validationFunctions)
            {
                AddValidationFunction(objectType, indexNo.Key, isCustomValidation, indexNo.Value);
            }
        }

        /// <summary>
        /// Method to get folder navigation type
        /// </summary>
        /// <param name="folder">Screen folder</param>
        /// <returns>Navigation type value as string</returns>
        private static string GetFolderNavigationType(IPropertyObject folder)
        {
            if (folder == null)
            {
                return null;
            }

            // NavigationType is parsed from its string form. A missing or non-numeric value gives
            // null, so no icon setting is read.
            if (int.TryParse(folder.Properties["NavigationType"]?.ToString(), out int value))
            {
                return DomainServiceLocator.Default.Resolve<IScreenService>()?.GetNavigationType(value);
            }

            return null;
        }

        /// <summary>
        /// Method to get parent screen folder of screen
        /// </summary>
        /// <param name="screen">Screen</param>
        /// <returns>Screen folder</returns>
        private static IScreenFolderModel GetParentFolder(IScreen screen)
        {
            // This walks from the root screen to the panel that holds the screen id. A result that
            // is not a folder model becomes null.
            return TreeModelHelper.GetPanel(DomainServiceLocator.Default.Resolve<IScreenService>()?.GetRootScreen(), screen.Id)?.RootItem as IScreenFolderModel;
        }

        /// <summary>
        /// Method to get radio button properties
        /// </summary>
        /// <param name="propertyObject">Property object</param>
        /// <returns>List properties with binding path as key</returns>
        private static Dictionary<int, Dictionary<string, IList<IPropertyObject>>> GetRadioButtons(IPropertyObject propertyObject)
        {
            // This recurses into every nested element and writes into the shared static map. The
            // map it returns is that same instance, not a copy, so it stays valid only until the
            // next call to ValidateRadioButton clears it.
            foreach (var screenElement in propertyObject.PropertyObjects)
            {
                if (screenElement.Type == "RadioButton")
                {
                    var groupIdProperty = screenElement.Properties.GetProperty("CurrentValue");
                    // GroupID is unboxed straight to int, so a radio button whose GroupID is
                    // missing or not an int throws here rather than being skipped.
                    var groupId = ((int)((IPropertyCollectionCore)screenElement.Properties)["GroupID"]);

                    // Buttons with no binding on CurrentValue are grouped under the key "Constant"
                    // within their group id. Bound buttons are grouped by the bound element name.
                    if (groupIdProperty.Value is IBinding bindingValue)
                    {
                        AddToRadioList(screenElement, groupId, bindingValue.ElementName);
                    }
                    else
                    {
                        AddToRadioList(screenElement, groupId, "Constant");
                    }
                }

                if (screenElement.PropertyObjects != null && screenElement.PropertyObjects.Any())
                {
                    GetRadioButtons(screenElement);
                }
            }

            return radioList;
        }

        private static bool GetShowIconValue(IScreenFolderModel folder)
        {
            // A missing folder or a first-level folder never shows icons.
            if ((folder == null) || (folder.Type == "FirstLevelFolder"))
            {
                return false;
            }

            var folderType = GetFolderNavigationType(folder as IPropertyObject);
            var folderModel = DomainServiceLocator.Default.Resolve<IScreenService>()?.GetRootScreen();

            // Only "Left" and "Icon" navigation types read the root screen's switch. Any other
            // type, or a missing switch value, gives false.
            switch (folderType)
            {
                case "Left":
                    var valueLeft = (folderModel as IPropertyObject)?.Properties["Left;Switches;ShowIcon"];
                    if (valueLeft != null)
                    {
                        // The stored value is unboxed to bool, so a non-bool value throws.
                        return (bool)valueLeft;
                    }

                    break;
                case "Icon":
                    var value = (folderModel as IPropertyObject)?.Properties["Icon;Switches;ShowIcon"];
                    if (value != null)
                    {
                        return (bool)value;
                    }

                    break;
            }

            return false;
        }

        private static bool? GetShowImageValueForPropertyObject(string propertyName, IPropertyObject propertyObject, IProperty property)
        {
            // Lookup is by the raw property name in the flat collection, not by a dotted path.
            var value = propertyObject.Properties[propertyName];

            if (value != null)
            {
                // A value set directly on the property takes priority over the struct keys. The
                // value must be a bool, or the cast throws.
                return (bool)value;
            }

            var parent = property.Parent;
            if (parent == null)
            {
                return null;
            }

            // The element exists in struct, then check the visible property of the struct
            if (parent.Type == "Struct")
            {
                // Struct members are looked up as "Parent;Name", then as
                // "Grandparent;Parent;Name". The first non-null value wins.
                var keyStruct = string.Format(CultureInfo.InvariantCulture, "{0};{1}", parent.Name, propertyName);
                value = propertyObject.Properties[keyStruct];

                if (value != null)
                {
                    return (bool)value;
                }

                if (parent.Parent == null)
                {
                    return null;
                }

                // The struct is nested in another struct, then check the visible property of outside struct (VisibleTab.StRadiogrp.TwoState)
                var keyStructOutside = string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", parent.Parent.Name, parent.Name, propertyName);
                value = propertyObject.Properties[keyStructOutside];

                if (value != null)
                {
                    return (bool)value;
                }
            }

            return null;
        }
    }
}
