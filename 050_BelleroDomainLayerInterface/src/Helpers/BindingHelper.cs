namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Binding;

    /// <summary>
    /// Binding dictionaries as the binding service's factories read them, and the rules on binding
    /// sources that the property inspector, the domain and the modules share.
    /// </summary>
    public static partial class BindingHelper
    {
        /// <summary>
        /// Converter types that only convert from the source to the target (a range table or an
        /// expression has no way back), so a binding through them can only be one way.
        /// </summary>
        public static readonly IList<string> OneWaySupportedConverter = new ReadOnlyCollection<string>(new[]
        {
            ConverterTypes.Range.ToString(),
            ConverterTypes.Expression.ToString()
        });

        /// <summary>
        /// A name is array-indirect when one of its brackets holds a name (a variable or a
        /// placeholder) instead of a number: "A[3]" is not, "A[Idx]" is.
        /// </summary>
        public static bool IsArrayIndirect(this string expression)
        {
            if (string.IsNullOrEmpty(expression) || !expression.Contains(']'))
            {
                return false;
            }

            return expression.Split(']').Any(x => !string.IsNullOrEmpty(x) && x.Contains('[') && x.Substring(x.IndexOf('[')).Any(char.IsLetter));
        }

        /// <summary>
        /// The source of a converter binding: the converter's id ("Expression", -1 when it is only
        /// known by name) and its name.
        /// </summary>
        public static IDictionary<string, object> ConverterDictionaryFrom(string converterName, int converterId)
        {
            return new Dictionary<string, object>
            {
                ["Expression"] = converterId,
                ["ConverterName"] = converterName
            };
        }

        /// <summary>
        /// The dictionary to create a binding of the given type to the source the expression names.
        /// When an existing binding is given, its mode, fallback value and converter are carried
        /// over, so the new binding differs only in its source. isDuplicate lets a variable binding
        /// name a variable that does not exist yet (it is created with the duplicate). Null when the
        /// type is unknown or the service finds no such source.
        /// </summary>
        public static IDictionary<string, object> GetBindingDictionary(string bindingType, string expression, IBinding binding, ITargetService targetService, bool isDuplicate)
        {
            IDictionary<string, object> dictionary;
            switch (bindingType)
            {
                case "Variable":
                    dictionary = targetService.VariableService.GetBindingDictionary(expression, false, isDuplicate);
                    break;
                case "Alarm":
                    dictionary = targetService.AlarmService.GetBindingDictionary(expression);
                    break;
                case "Recipe":
                    dictionary = targetService.RecipeService.GetBindingDictionary(expression);
                    break;
                case "Target":
                    dictionary = targetService.GetBindingDictionary(expression);
                    break;
                case "GraphicObject":
                    dictionary = targetService.ScreenService.GetBindingDictionary(expression);
                    break;
                case "LanguageTable":
                    dictionary = targetService.LanguageService.GetBindingDictionary(expression);
                    break;
                case "Expression":
                    dictionary = new Dictionary<string, object>
                    {
                        ["Source"] = new Dictionary<string, object>
                        {
                            ["Type"] = "Binding",
                            ["BindingType"] = "Expression",
                            ["Source"] = new Dictionary<string, object> { ["Expression"] = expression }
                        }
                    };
                    break;
                default:
                    return null;
            }

            if (dictionary == null || binding == null)
            {
                return dictionary;
            }

            if (dictionary.TryGetValue("Source", out var value) && value is IDictionary<string, object> source)
            {
                source["Mode"] = binding.Mode.ToString();
                source["FallbackValue"] = binding.FallbackValue;
            }

            if (binding.ConverterSource?.SourceValue != null)
            {
                dictionary["Converter"] = new Dictionary<string, object>
                {
                    ["Source"] = binding.ConverterSource.SourceValue.ToDictionary(x => x.Key, x => x.Value)
                };
            }

            return dictionary;
        }

        /// <summary>
        /// A binding of the given mode to the variable of that name and id, made by the binding service from the
        /// dictionary a variable binding is read from (as the variable service's GetBindingDictionary writes it).
        /// </summary>
        public static IBinding CreateVariableBindingData(string variableName, int variableId, IBindingService bindingService, BindingMode mode)
        {
            var source = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = BindingType.Variable,
                ["Mode"] = mode.ToString(),
                ["Source"] = new Dictionary<string, object>
                {
                    ["Type"] = "IdentifierName",
                    ["ObjectType"] = "Variable",
                    ["Property"] = string.Empty,
                    ["VariableName"] = variableName,
                    ["Expression"] = variableId
                }
            };
            return bindingService?.Create(BindingType.Variable, new Dictionary<string, object> { ["Source"] = source });
        }

        /// <summary>
        /// A driver binding to the device of that name and id and to its driver's id, made and synchronized by the
        /// binding service from the dictionary a driver binding is read from (as the variable DB connector writes it).
        /// </summary>
        public static IBinding CreateDriverBindingData(string deviceName, int deviceId, int driverId, IBindingService bindingService)
        {
            var source = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Driver",
                ["Source"] = new Dictionary<string, object>
                {
                    ["Name"] = deviceName,
                    ["Expression"] = deviceId,
                    ["DriverId"] = driverId
                },
                ["Mode"] = string.Empty
            };
            return bindingService?.CreateAndSync("Driver", new Dictionary<string, object> { ["Source"] = source });
        }
    }
}
