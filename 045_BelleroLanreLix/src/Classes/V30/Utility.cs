/*
 * Migrates V24 project content to V30 form: it reads binding nodes from V24 XML, builds the nested
 * dictionaries the V30 binding service accepts, and rewrites V24 expression text into V30 syntax.
 * Init must run first, because every service lookup goes through the two static references it
 * stores. Variable names go through the static equipment rename map and are tested for
 * letter-based indexes. They are then converted as expressions or resolved to variable ids, and
 * converter data is attached. Expression conversion splits text on operator tokens, rewrites
 * operands by their placeholder prefix, strips whitespace, maps math calls to Math calls and
 * appends a missing .Value after indexes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using Binding = Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.LanreLix.Classes.V30
{
    internal class Utility
    {
        #region Fields

        /// <summary>
        /// Both references stay null until Init runs, so any member that reaches DomainLayer or
        /// ServiceLocator before then fails with a NullReferenceException.
        /// </summary>
        private static IDomainLayer _domainLayer;
        private static IServiceLocator _serviceLocator;

        public static IColorSet ColorSet;

        #endregion

        #region Properties

        public static IDomainLayer DomainLayer
        {
            get { return _domainLayer; }
        }

        public static IServiceLocator ServiceLocator
        {
            get { return _serviceLocator; }
        }

        #endregion

        #region Const

        /// <summary>
        /// The placeholder strings are compared with the text before the first dot of an expression
        /// operand to choose a V30 rewrite; the plain words serve as binding and object type names.
        /// </summary>
        internal static class V24ExpressionConst
        {
            public const string Alarm = "Alarm";
            public const string AlarmGroup = "AlarmGroup";
            public const string AlarmGroupPlaceholder = "#ALG";
            public const string DataLoggingPlaceholder = "#DLG";
            public const string GraphicalObject = "GraphicalObject";
            public const string GraphicalObjectNamespace = "#COT";
            public const string GraphicalObjectPlaceholder = "#GHO";
            public const string Ingredient = "Ingredient";
            public const string InputMax = "InputMax";
            public const string InputMin = "InputMin";
            public const string InvalidExpression = "INVALID_EXPRESSION_";
            public const string LanguageTable = "LanguageTable";
            public const string LoggingGroup = "LoggingGroup";
            public const string RecipeControl = "RecipeControl";
            public const string RecipeControlNamespace = "#RCC";
            public const string RecipeControlPlaceholder = "#RCL";
            public const string RecipeFamilyNamespace = "#RCF";
            public const string RecipeGroupNamespace = "#RCG";
            public const string Target = "Target";
            public const string TargetPlaceholder = "#HMI";
            public const string TargetPropertyPlaceHolder = "#SYS";
            public const string ValidExpression = "VALID_EXPRESSION";
            public const string Variable = "Variable";
            public const string VariableValueProperty = ".Value";
        }

        internal static readonly IDictionary<string, string> ExpressionTokenMapping = new Dictionary
            <string, string>
            {
                { V24ExpressionConst.GraphicalObjectNamespace, "@screen" },
                { V24ExpressionConst.GraphicalObjectPlaceholder, string.Empty }
            };

        /// <summary>
        /// The match between braces is lazy, so "{A}/x/{B}" yields two separate names rather than
        /// one match spanning both; each name becomes a Property ID predicate.
        /// </summary>
        private static readonly Regex ConvertToXmlQueryRegex = new Regex("\\{(.*?)\\}", RegexOptions.Compiled);

        /// <summary>
        /// Keys are function-call prefixes as written in V24 expressions. The mapping runs after
        /// whitespace removal, so "abs (" has already become "abs(". random() is replaced as a
        /// whole call, empty argument list included.
        /// </summary>
        internal static Dictionary<string, string> matchExpressionDictonary = new Dictionary<string, string>()
        {
            {"abs(", "Math.abs("}, 
            {"sqrt(","Math.sqrt("},
            {"log(","Math.log("},
            {"ceil(","Math.ceil("},
            {"floor(","Math.floor("},
            {"round(","Math.round("},
            {"rint(","Math.rint("},
            {"pow(","Math.pow("},
            {"min(","Math.min("},
            {"max(","Math.max("},
            {"asin(","Math.asin("},
            {"acos(","Math.acos("},
            {"atan2(","Math.atan2("},
            {"atan(","Math.atan("},
            {"sin(","Math.sin("},
            {"cos(","Math.cos("},
            {"tan(","Math.tan("},
            {"exp(","Math.exp("},
            {"IEEEremainder(","Math.IEEEremainder("},
            {"random()","_Math_Random"},
        };

        /// <summary>
        /// These tokens are passed to String.Split only as separators, so what remains are the
        /// operands. Dots, brackets, commas and quotes are not in the list, so dotted paths such as
        /// "#HMI.W1.#SYS.Ip" and indexed names stay in one piece. Two-character tokens come before
        /// their one-character prefixes because Split uses the first listed separator that matches
        /// at a position, so "==" is consumed whole.
        /// </summary>
        internal static string[] Operations = new[]
        {
            "||",
            "&&",
            "==",
            "!=",
            ">=",
            "<=",
            "<<",
            ">>",
            "=",
            "+",
            "-",
            "*",
            "/",
            "%",
            "|",
            "^",
            "&",
            "<",
            ">",
            "!",
            "~",
            "-",
            "+",
            "?",
            ":",
            "(",
            ")"
        };

        /// <summary>
        /// Captures the content of brackets whose first character is not a digit: "Arr[Idx.Value]"
        /// gives "Idx.Value", while "Arr[3]" gives nothing. The captures become extra operands, so
        /// placeholder paths used as indexes are rewritten too.
        /// </summary>
        private static readonly Regex ArrayIndirectMatch = new Regex(@"\[([^\d]+.*?)\]", RegexOptions.Compiled | RegexOptions.Singleline);

        #endregion

        #region Public Methods


        public static string ConvertToXmlQuery(string xmlPath)
        {
            return ConvertToXmlQueryRegex.Replace(xmlPath, eval => CreatePropertyQuery(eval.Groups[1].Value));
        }

        /// <summary>
        /// Builds a language-table binding whose entry id comes from the Value of the Source
        /// property binding; the direction and the converter are read from the same Binding node.
        /// </summary>
        public static IBinding CreateLanguageTableBinding(XPathNavigator navigator, string xmlPath)
        {
            var bindingDetails = navigator.SelectNode(xmlPath + "/Binding");
            int expressionId;

            string source, field, isArrayProp = string.Empty;
            var expression = string.Empty;

            var propertyNavigator = bindingDetails?.SelectSingleNode(CreatePropertyQuery("Source") + "/PropertyBinding");
            if (propertyNavigator != null)
            {
                source = propertyNavigator.GetStringValueFromProperty("Object");
                field = propertyNavigator.GetStringValueFromProperty("Field");
                isArrayProp = propertyNavigator.GetStringValueFromProperty("IsArray");
                expression = propertyNavigator.GetStringValueFromProperty("Value");
            }

            // Only a Direction of exactly "Both" gives a two-way binding; any other text, or none,
            // gives one-way.
            var mode = bindingDetails.GetStringValueFromProperty("Direction") == "Both"
                ? BindingMode.TwoWay
                : BindingMode.OneWay;
            var isArray = false;

            // A Value of "12" gives id 12. An empty, missing or non-numeric Value gives id 1,
            // which is also the result when there is no Source property binding.
            if (!int.TryParse(expression, out expressionId))
            {
                expressionId = 1;
            }

            // The same id is stored as both the Expression and the Name of the identifier.
            var languageTableSource = new Dictionary<string, object>
                          {
                              {"Type", "IdentifierName"},
                              {"ObjectType", V24ExpressionConst.LanguageTable},
                              {"Expression", expressionId},
                              {"Name", expressionId}
                          };

            var bindingData = new Dictionary<string, object>
                              {
                                  { "Type", "Binding" }, 
                                  { "BindingType", V24ExpressionConst.LanguageTable }, 
                                  { "Source", languageTableSource }, 
                                  { "Mode", mode }
                              };

            // When a converter is present, it sits beside Source in the outer dictionary rather
            // than inside the binding data.
            var bind = new Dictionary<string, object>();

            bind.Add("Source", bindingData);

            var converter = GetConverterData(bindingDetails, out isArray);
            if (converter != null)
            {
                bind.Add("Converter", converter);
            }

            return DomainLayer.ProjectService.TargetService.BindingService.Create(V24ExpressionConst.LanguageTable, bind);
        }

        #region Public Methods

        public static string CreatePropertyQuery(string propertyName)
        {
            return "Property[@ID='" + propertyName + "']";
        }

        /// <summary>
        /// Returns null when the path has no Binding node or that node has no Source property
        /// binding. Otherwise the source dictionary takes one of three shapes: an indexed
        /// expression string flagged IsArrayIndirect; a variable name with its numeric id, which is
        /// -1 when unresolved; or a name that began with "[Undefined]", kept with Expression -1 and
        /// the field as Property.
        /// </summary>
        public static IBinding CreateVariableBinding(XPathNavigator navigator, string xmlPath, string bindObject = "", bool isReferenceVariable = false)
        {
            var bindingDetails = navigator.SelectSingleNode(ConvertToXmlQuery(xmlPath) + "/Binding");
            var propertyNavigator = bindingDetails != null ? bindingDetails.SelectNode("{Source}/PropertyBinding") : null;

            if (propertyNavigator == null)
            {
                return null;
            }

            var type = propertyNavigator.GetStringValueFromProperty("ObjectType");
            var field = propertyNavigator.GetStringValueFromProperty("Field");

            // Only Variable sources get InputMin and InputMax renamed to Min and Max; other object
            // types keep their field name.
            if (type == V24ExpressionConst.Variable)
            {
                field = MapToLatestVariablePropertyName(field);
            }

            var expression = propertyNavigator.GetStringValueFromProperty("Value");
            var source = new Dictionary<string, object>();
            var refinedVariableName = propertyNavigator.GetStringValueFromProperty("Object");
            // Equipment renames registered through AddEquipemntList are applied before any lookup,
            // so ids are resolved against the new names.
            refinedVariableName = GetRefinedVariableName(refinedVariableName);

            // The "[Undefined]" prefix is removed for this test because its letters inside
            // brackets would otherwise always count as a letter index.
            var isArray = IsArrayIndirect(refinedVariableName.Replace("[Undefined]", string.Empty));
            if (!refinedVariableName.StartsWith("[Undefined]"))
            {
                //Array indirect
                if (isArray)
                {
                    // Example: "Tank[Idx.Value]" comes back from conversion unchanged; because it
                    // does not end in .Value, it is stored as "Tank[Idx.Value].Value".
                    refinedVariableName = Convertv24ExpressionTov30(refinedVariableName);
                    source["IsArrayIndirect"] = true;
                    source["Expression"] = refinedVariableName.EndsWith(V24ExpressionConst.VariableValueProperty,
                            StringComparison.InvariantCultureIgnoreCase)
                        ? refinedVariableName
                        : refinedVariableName + V24ExpressionConst.VariableValueProperty;
                }
                else
                {
                    //VariableName
                    source.Add("VariableName", refinedVariableName);

                    //Expression
                    var variable = ServiceLocator.Resolve<IMigrateServiceVariable>().GetVariableByName(refinedVariableName);
                    // -1 is kept when the name matches no variable and the wildcard lookup below
                    // does not find one.
                    var id = -1;
                    if (variable != null)
                        id = variable.Id;
                    else if (refinedVariableName.Contains("[") && refinedVariableName.Contains("*"))
                    {
                        // On the wildcard path, the root name before the first '[' is looked up
                        // and each "*" in the first bracket is replaced with the From bound of the
                        // matching dimension. Example: "Arr[*,2]", whose first dimension starts at
                        // 1, becomes "Arr[1,2]", which is then searched among the root's children
                        // by exact name.
                        var rootVariableName = refinedVariableName.Remove(refinedVariableName.IndexOf('['));
                        variable = ServiceLocator.Resolve<IMigrateServiceVariable>().GetVariableByName(rootVariableName);

                        if (variable != null)
                        {

                            // When the root's type yields no List<IDimension>, variable still
                            // holds the root, so the root's own id is used below.
                            if (DomainLayer.ProjectService.VariableTypeService.GetVariableTypeByName(variable?.DataType)?.ArrayDimensions
                                is List<IDimension> arrayDimensions)
                            {
                                var extractedIndices = refinedVariableName
                                    .Substring(refinedVariableName.IndexOf('[') + 1,
                                        refinedVariableName.IndexOf(']') - refinedVariableName.IndexOf('[') - 1)
                                    .Split(',');
                                var indices = string.Empty;
                                for (var i = 0; i < extractedIndices.Count(); i++)
                                {
                                    if (!string.IsNullOrEmpty(indices))
                                        indices += ",";
                                    indices += extractedIndices[i] == "*" ? arrayDimensions[i].From.ToString() : extractedIndices[i];
                                }
                                // Everything from the first ']' onward is kept, so a trailing
                                // member path such as ".Value" survives the substitution.
                                var actualVariablename = $"{rootVariableName}[{indices}{refinedVariableName.Substring(refinedVariableName.IndexOf(']'))}";

                                variable = variable?.Children.Where(x => x.Name == actualVariablename).FirstOrDefault();
                            }

                        }

                        // If no child with that name is found, variable is null and the id becomes
                        // -1.
                        id = variable != null ? variable.Id : -1;
                    }
                    source.Add("Expression", id);
                }
            }
            else
            {
                // Eleven characters is the length of "[Undefined]". Example:
                // "[Undefined]Tank.InputMin" becomes "Tank.Min".
                refinedVariableName = refinedVariableName.Remove(0, 11).Replace("." + V24ExpressionConst.InputMin, ".Min").Replace("." + V24ExpressionConst.InputMax, ".Max");
                if (isArray)
                {
                    source["IsArrayIndirect"] = true;
                    // An undefined indexed name keeps its text and gets the field appended:
                    // "Arr[Idx]" with field "Value" gives "Arr[Idx].Value".
                    source["Expression"] = refinedVariableName + "." + field;
                }
                else
                {
                    //VariableName
                    source.Add("VariableName", refinedVariableName);

                    // No need to map it to ID. UI expects expression to be -1. prop to be filled.
                    source.Add("Property", field);
                    source.Add("Expression", (-1));
                }
            }


            // Indexed sources carry only IsArrayIndirect, Expression and converter data. Property
            // is set through the indexer because the undefined branch has already added it, and
            // Add would throw on a duplicate key.
            if (!isArray)
            {
                source.Add("Type", "IdentifierName");
                source.Add("ObjectType", V24ExpressionConst.Variable);
                source["Property"] = field;
                source.Add("IsReferenceVariable", isReferenceVariable);
            }

            var isLanguageTable = false;

            // When a named converter exists, its data is attached under "Converter" for every
            // source shape.
            var convData = GetConverterData(bindingDetails, out isLanguageTable);
            if (convData != null)
            {
                source.Add("Converter", convData);
            }
            return DomainLayer.ProjectService.TargetService.BindingService.Create(V24ExpressionConst.Variable, source);
        }

        /// <summary>
        /// To remove the group name(..index) if present from graphical object
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public static string ExtractGraphicalObjectName(string fullName)
        {
            // Null or empty input is returned as is, and "[undefined]" in any letter case gives an
            // empty string. Otherwise the text after the last dot is kept: "Group1.2.Button3"
            // gives "Button3". A name with no dot is returned whole, because LastIndexOf gives -1.
            if (string.IsNullOrEmpty(fullName))
            {
                return fullName;
            }
            if (fullName.Equals("[undefined]", StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Empty;
            }
            else
            {
                return fullName.Substring(fullName.LastIndexOf('.') + 1);
            }
        }



        /// <summary>
        /// Get the converter binding data from the bindingDetails
        /// </summary>
        public static Dictionary<string, object> GetConverterData(XPathNavigator bindingDetails, out bool isLanguageTable)
        {
            // Reads Converter/ConverterBinding/Name from the Binding node. A blank name or "None"
            // gives null. So does a name that matches no converter, or a converter service that
            // does not implement IConverterQueryProvider.
            isLanguageTable = false;

            string converterName = bindingDetails.SelectNode("{Converter}/ConverterBinding/{Name}")?.Value;

            if (!string.IsNullOrWhiteSpace(converterName) && converterName != "None")
            {
                // Converters are matched by exact, case-sensitive name, and the first match wins.
                IConverterData converterData = (DomainLayer.ProjectService.TargetService.ConverterService as IConverterQueryProvider)?.GetAllConverters().FirstOrDefault(x => x.Name == converterName);


                if (converterData != null)
                {
                    object toBindingType = converterData.Properties["ToType"];
                    int toObjType;
                    // The flag is set only when the converter's ToType property parses as an
                    // integer equal to BindingSourceType.LanguageTable.
                    if (toBindingType != null && int.TryParse(toBindingType.ToString(), out toObjType) && (BindingSourceType)toObjType == BindingSourceType.LanguageTable)
                    {
                        isLanguageTable = true;
                    }
                    // The converter is referenced by name and by id inside a nested Source
                    // dictionary, the shape that both binding builders attach under "Converter".
                    return new Dictionary<string, object>{{"Source", new Dictionary<string, object> {
                                                                        { "ConverterName", converterData.Name }, 
                                                                        { "Expression", converterData.Id }
                                                                                        }
                                                } };
                }
            }
            return null;
        }

        public static Dictionary<string, object> GetDictionary(string name, PropertyValueType type, PropertyValueType subType, object value)
        {
            // Returning null for a null value lets callers leave the property out entirely. Type
            // and SubType hold the enum member names as strings, not their numeric values.
            if (value != null)
            {
                return new Dictionary<string, object>
                {
                    { "Name", name }, 
                    { "Type", Enum.GetName(typeof(PropertyValueType), type) }, 
                    { "SubType", Enum.GetName(typeof(PropertyValueType), subType) }, 
                    { "Value", value }
                };
            }
            return null;
        }

        public static Dictionary<string, object> GetDictionary(string name, PropertyValueType type, object value)
        {
            // Same shape without SubType; a null value again gives null.
            if (value != null)
            {
                return new Dictionary<string, object>
                {
                    { "Name", name }, 
                    { "Type", Enum.GetName(typeof(PropertyValueType), type) }, 
                    { "Value", value }
                };
            }
            return null;
        }

        public static IDictionary<string, object> GetFontTypeDictionary(int fontId)
        {
            var resourceServices = ServiceLocator.Resolve<IResourceServiceReader>();
            var locationService = ServiceLocator.Resolve<IProjectLocationService>();

            // A resource of kind "FontType" is created on a fresh unnamed Property with its source
            // set to the font id. Its save dictionary is then relabelled as an Enum property named
            // Type.
            var fontIcon = DomainLayer.ResourceService.SetResource(new Property(String.Empty), fontId, "FontType");
            fontIcon.Source.SetValue(fontId);
            var propertyDictionary = fontIcon.GetSaveDictionary();
            propertyDictionary["Name"] = "Type";
            propertyDictionary["Type"] = "Enum";
            return propertyDictionary;
        }

        public static IDictionary<string, object> GetImageDictionary(string imageId, string imageName = "")
        {
            // Blank ids give null before any file is touched.
            if (string.IsNullOrWhiteSpace(imageId))
            {
                return null;
            }

            var resourceServices = ServiceLocator.Resolve<IResourceServiceReader>();
            var locationService = ServiceLocator.Resolve<IProjectLocationService>();

            // Resolving image file path in V24 project
            var imageFlePath = Path.Combine(locationService.CurrentProjectCachePath, "media", imageId);
            // The file is looked for first under the id as given, then with a PNG extension, and
            // null is returned if neither exists. Example: id "logo" tries media/logo, then
            // media/logo.PNG.
            if (!File.Exists(imageFlePath))
            {
                imageFlePath = Path.ChangeExtension(imageFlePath, "PNG");
                if (!File.Exists(imageFlePath))
                {
                    return null;
                }
            }

            // In V30 all media contents are in .png extension
            var pngFilePath = Path.ChangeExtension(imageFlePath, "png");

            // link / point to new file
            File.Move(imageFlePath, pngFilePath);

            // By this point the file has been renamed on disk to a lower-case .png extension, so
            // the resource points at the renamed file and the original cache path no longer
            // exists.
            var image = DomainLayer.ResourceService.SetResource(new Property(String.Empty), pngFilePath, "Image");

            // The display file name is the Value of the V24 resource whose Name equals the id. If
            // there is no such resource, the given image name or the id is used, with ".png"
            // added.
            var imageFileName = resourceServices.ServiceXmlNavigator.SelectSingleNode("SoImagine/Project/Services/Resources/Resource[Property[@ID='Name']='" + imageId + "']/Property[@ID='Value']")?.Value;

            if (string.IsNullOrWhiteSpace(imageFileName))
            {
                image.Source.SetValue((string.IsNullOrWhiteSpace(imageName) ? imageId : imageName) + ".png");
            }
            else
            {
                image.Source.SetValue(imageFileName);
            }

            var propertyDictionary = image.GetSaveDictionary();
            // Without an image name, the entry is called ImagePath.
            propertyDictionary["Name"] = string.IsNullOrEmpty(imageName) ? "ImagePath" : imageName;
            propertyDictionary["Type"] = "String";
            return propertyDictionary;
        }

        /// <summary>
        /// Initialize the Utility class with the services
        /// </summary>
        public static void Init(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            // Stores the references that every other service lookup here depends on; a later call
            // replaces them for all callers.
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
        }

        public static void RemoveSpecificPropertyFromProperties(ref List<object> properties, string propertyName)
        {
            // Finds the first dictionary entry whose Name equals propertyName. Entries that are
            // not Dictionary<string, object> never match, and neither does anything when the name
            // is empty, so at most one entry is removed.
            var commonPropIndex = properties.FindIndex(x =>
           {
               var intProp = x as Dictionary<string, object>;
               if (intProp != null && !string.IsNullOrEmpty(propertyName) && intProp.ContainsKey("Name") && intProp["Name"].Equals(propertyName))
               {
                   return true;
               }
               return false;
           });

            if (commonPropIndex >= 0 && commonPropIndex < properties.Count)
            {
                properties.RemoveAt(commonPropIndex);
            }
        }

        public static void AddEquipemntList(string oldName, string newName)
        {
            // Dictionary.Add throws ArgumentException when oldName is already registered, so each
            // old name can be mapped only once until the list is cleared.
            EquipmentList.Add(oldName, newName);
        }

        public static string GetRefinedVariableName(string variableName)
        {
            // Null or whitespace names are returned unchanged.
            if (string.IsNullOrWhiteSpace(variableName))
            {
                return variableName;
            }

            foreach (var kvp in EquipmentList)
            {
                // Names are replaced by substring, not as whole names: with "Pump1" mapped to
                // "P1", "Pump10.Speed" becomes "P10.Speed". Each mapping is applied to the result
                // of the previous ones.
                variableName = variableName.Replace(kvp.Key, kvp.Value);
            }

            return variableName;
        }

        public static void ClearEquipemntList()
        {
            // Removes every rename; because the map is static, renames from one migration
            // otherwise carry into the next.
            EquipmentList.Clear();
        }
        #endregion
        #endregion

        #region Internal Methods

        /// <summary>
        /// get indirect array variable id
        /// </summary>
        /// <param name="variableName"></param>
        /// <returns></returns>
        internal static int GetIndirectArrayVariableId(string variableName)
        {
            // The name is first normalised by the variable query provider and then looked up; a
            // missing variable gives -1.
            variableName = DomainLayer.ProjectService.TargetService.VariableService.QueryProvider.GetDefaultArrayPathWithProperIndex(variableName, false);
            var variable = DomainLayer.ProjectService.TargetService.VariableService.FindByName(variableName);
            if (variable == null)
            {
                return -1;
            }
            return variable.Id;
        }

        internal static Type GetPropertyType(string typeName)
        {
            // Int, Enum and IntProperty map to int and Bool maps to bool; any other name,
            // including null, falls through to string.
            switch (typeName)
            {
                case "Int":
                case "Enum":
                case "IntProperty": // Need to add IntProperty here just because of default Property Ids given to JogIncrementButton Properties 
                    return typeof(int);
                case "Bool":
                    return typeof(bool);
            }
            return typeof(string);
        }

        public static string Convertv24ExpressionTov30(string v24Expression)
        {
            // Operands are the pieces between operator tokens. Bracket contents that start with a
            // non-digit are added as further operands, so paths used as indexes are checked too.
            var expressionParts = v24Expression.Split(Operations, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            var arrayIndirectsMatches = ArrayIndirectMatch.Matches(v24Expression);
            expressionParts.AddRange(arrayIndirectsMatches.Cast<Match>().Select(x => x.Groups[1].Value));

            foreach (var statement in expressionParts)
            {
                // Parentheses and spaces left at the ends by splitting are trimmed, so the prefix
                // test sees only the path.
                var statementToCheck = statement.Trim(new char[] { '(', ')', ' ' });
                // An operand that ends in .Value and does not start with # is an ordinary variable
                // reference and is left as written.
                if (statementToCheck.EndsWith(".Value") && !statementToCheck.StartsWith("#"))
                {
                    continue;
                }

                int numericOperand;
                // Operands that start with DBConfig, and whole integers, need no rewrite and are
                // skipped.
                if (statementToCheck.StartsWith("DBConfig") || int.TryParse(statementToCheck, out numericOperand))
                {
                    continue;
                }
                var indexOfFullStop = statementToCheck.IndexOf('.');
                // Without a dot there is no prefix to match, so bare names and literals are left
                // as written.
                if (indexOfFullStop < 0)
                {
                    continue;
                }

                // The text before the first dot chooses the rewrite. Replace acts on the whole
                // expression, so every occurrence of the operand is rewritten in one step. A
                // prefix with no case here, such as a plain variable name, is left unchanged.
                switch (statementToCheck.Substring(0, indexOfFullStop))
                {
                    case V24ExpressionConst.TargetPlaceholder:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30TargetExpression(statementToCheck));
                        continue;
                    case V24ExpressionConst.GraphicalObjectNamespace:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30GraphicsObjectExpression(statementToCheck));
                        continue;
                    case V24ExpressionConst.DataLoggingPlaceholder:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30DataLoggingExpression(statementToCheck));
                        continue;
                    case V24ExpressionConst.RecipeControlPlaceholder:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30RecipeControlExpression(statementToCheck));
                        continue;
                    case V24ExpressionConst.RecipeFamilyNamespace:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30RecipeFamilyExpression(statementToCheck));
                        continue;
                    case V24ExpressionConst.AlarmGroupPlaceholder:
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30AlarmGroupExpression(statementToCheck));
                        continue;
                    case "DBConfig":
                        v24Expression = v24Expression.Replace(statementToCheck, GetV30DBConfigGroupExpression(statementToCheck));
                        break;
                }
            }
            // Removing all spaces inside expression            
            v24Expression = Regex.Replace(v24Expression, @"\s+", "");

            foreach (var mapExpression in matchExpressionDictonary)
            {
                if (v24Expression.ToLower().Contains(mapExpression.Key.ToLower()))
                {
                    // The lookbehind requires that the name not follow a letter, digit, underscore
                    // or dot. So the "sin(" inside "asin(", and the "abs(" in an already mapped
                    // "Math.abs(", are not replaced again.
                    v24Expression = Regex.Replace(v24Expression, @"(?<![\w.])" + Regex.Escape(mapExpression.Key), mapExpression.Value);
                }
            }

            // v2.4 hand edited variable expressions doesn't include Property name at the end of expression. Adding it manually.
            v24Expression = AddMissingVariableProperty(v24Expression);
            return v24Expression;
        }

        internal static string AddMissingVariableProperty(string expression)
        {
            // Expressions without ']' have no indexed parts and are returned unchanged.
            if (expression.Contains(']'))
            {
                var builder = new StringBuilder();
                var variablePaths = expression.Split(new char[] { ']' });
                // Each segment is re-joined with its ']'. .Value is inserted when the next segment
                // is non-empty and starts with neither '.' nor '[', unless the bracket held
                // FromData. Example: "Arr[Idx.Value]+1" becomes "Arr[Idx.Value].Value+1", while
                // "Arr[1].Min" and "Arr[1][2]" stay as they are.
                for (var i = 0; i < variablePaths.Count() - 1; i++)
                {
                    builder.Append(variablePaths[i] + ']');
                    if (!variablePaths[i].EndsWith("[FromData", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(variablePaths[i + 1]) && !variablePaths[i + 1].StartsWith(".") && !variablePaths[i + 1].StartsWith("["))
                    {
                        // indirect variable in last part of expression doesn't contain .Value . appending explicitly
                        builder.Append(V24ExpressionConst.VariableValueProperty);
                    }
                }
                builder.Append(variablePaths.Last()); // last part is empty character
                return builder.ToString();
            }
            return expression;
        }

        internal static bool IsArrayIndirect(string expression)
        {
            // Returns true when some bracket holds a letter after its '['. "Arr[Idx.Value]" is
            // true; "Arr[3].Value", "Arr[*]" and names without ']' are false.
            if (expression.Contains(']'))
            {
                return expression.Split(new char[] { ']' }).Any(x => !string.IsNullOrEmpty(x) && x.Contains('[') && x.Substring(x.IndexOf('[')).Any(char.IsLetter));
            }
            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Old-to-new name pairs shared by every call in the process: AddEquipemntList fills them,
        /// GetRefinedVariableName reads them and ClearEquipemntList empties them.
        /// </summary>
        private static Dictionary<string, string> EquipmentList = new Dictionary<string, string>();

        /// <summary>
        /// Gets the Graphical Object type by going through all panels. Returns Undefined if not found
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="objectPanelName"></param>
        /// <returns></returns>
        private static string GetObjectType(string objectName, string objectPanelName)
        {
            // get the panel name from object definition            
            var navigator = ServiceLocator.Resolve<IPanelServiceReader>()[objectPanelName].ServiceXmlNavigator;
            // The object is found by its Name property anywhere under a Canvas of the panel, or
            // failing that under a Grid. Its Type property gives the object type used for property
            // mapping.
            var objectNode = navigator.SelectSingleNode("/SoImagine/Services/Panel//Canvas/*[Property[@ID='Name']='" + objectName + "']") ??
                      navigator.SelectSingleNode("/SoImagine/Services/Panel//Grid/*[Property[@ID='Name']='" + objectName + "']");
            return objectNode.GetStringValueFromProperty("Type");
        }

        /// <summary>
        /// Get State value index from the statement
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private static string GetStateValue(string statement)
        {
            // Only a single-digit index matches: "@State[1]" gives "1", while "@State[12]" gives
            // an empty string.
            var matches = Regex.Match(statement, @"@State\[(\d)\]");
            return matches.Groups[1].Value;
        }

        /// <summary>
        /// Get the v3 expression from v2
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private static string GetV30AlarmGroupExpression(string statement)
        {
            // Example: "#ALG.Count" becomes "@AllAlarm.Count".
            return statement.Replace(V24ExpressionConst.AlarmGroupPlaceholder, "@AllAlarm");
        }

        private static string GetV30DataLoggingExpression(string statement)
        {
            // The operand is only logged and returned as written, so it stays in V24 form in the
            // converted expression.
            Helper.Log(EventLogEntryType.Information, "Data logging expressions not implemented in 3.0. \"" + statement + "\" not migrated.");
            return statement;
        }

        private static string GetV30DBConfigGroupExpression(string statement)
        {
            // Treated like data logging operands: logged and left unchanged.
            Helper.Log(EventLogEntryType.Information, "Database configuration expressions not implemented in 3.0. \"" + statement + "\" not migrated.");
            return statement;
        }

        private static string GetV30GraphicsObjectExpression(string statement)
        {
            // In the dot-separated layout, segment 1 is the panel and segment 4 the object.
            // Example: "#COT.Panel1.x.y.Button3.Text" gives panel "Panel1", object "Button3" and
            // property path "Text", so the result is "@screen.Panel1.Button3" followed by the
            // mapped property.
            var parts = statement.Split(new[] { '.' });
            var panelName = parts[1];
            var objectName = parts[4];
            string mappedProperty;
            var objectType = GetObjectType(objectName, panelName);

            // for radio button, it depends on state
            if (statement.Contains("@States"))
            {
                // State-dependent properties get a state name prefix, chosen by object type and by
                // whether the state index is "0". StateLamp uses the index itself, and any other
                // type throws InvalidDataException.
                var state = GetStateValue(statement);
                string propName;
                switch (objectType)
                {
                    case "RadioSwitch":
                        propName = state == "0" ? "Unselect" : "Select";
                        break;
                    case "CheckBox":
                    case "ToggleSwitch":
                    case "Lamp":
                        propName = state == "0" ? "Off" : "On";
                        break;
                    case "Switch":
                        propName = state == "0" ? "Release" : "Press";
                        break;
                    case "StateLamp":
                        propName = state;
                        break;
                    default:
                        throw new InvalidDataException("Invalid object type \"" + objectType + "\"");
                }

                // The property path is whatever follows "PropertiesSet1.", mapped for the object
                // type. Example: a Lamp in state 1 gives "On." followed by the mapped name.
                mappedProperty = statement.Substring(statement.IndexOf("PropertiesSet1.", StringComparison.InvariantCulture) + "PropertiesSet1.".Length);
                mappedProperty = propName + "." + ServiceLocator.Resolve<IPropertyMapperService>().GetMappedPropertyByParentType(objectType, mappedProperty);
            }
            else
            {
                // Without states, the property path is everything after the object name and its
                // dot; when the mapper has no entry, the V24 name is kept.
                mappedProperty = statement.Substring(statement.IndexOf(objectName, StringComparison.InvariantCulture) + objectName.Length + 1);
                mappedProperty = ServiceLocator.Resolve<IPropertyMapperService>().GetMappedPropertyByParentType(objectType, mappedProperty)
                                ?? mappedProperty;
            }
            return string.Join(".", "@screen", panelName, objectName, mappedProperty);
        }

        /// <summary>
        /// Get the v3 expression from v2
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private static string GetV30RecipeControlExpression(string statement)
        {
            // Example: "#RCL.Start" becomes "@recipe.Start".
            return statement.Replace(V24ExpressionConst.RecipeControlPlaceholder, "@recipe");
        }

        /// <summary>
        /// Get the v3 expression from v2
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private static string GetV30RecipeFamilyExpression(string statement)
        {
            var indexOfFamily = statement.IndexOf('.') + 1;
            // The family is the text between the first dot and the dot before #RCG. The group is
            // the last dot segment before #RCC, and the command is the last segment after it.
            // Example: "#RCF.Fam.#RCG.Grp.#RCC.Load" gives "@recipe.Fam.Grp.Load.Value".
            var family = statement.Substring(indexOfFamily, statement.IndexOf(V24ExpressionConst.RecipeGroupNamespace, StringComparison.InvariantCulture) - indexOfFamily - 1);
            indexOfFamily = statement.IndexOf(V24ExpressionConst.RecipeGroupNamespace, StringComparison.InvariantCulture);
            var group = statement.Substring(indexOfFamily, statement.IndexOf(V24ExpressionConst.RecipeControlNamespace, StringComparison.InvariantCulture) - indexOfFamily - 1).Split(new[] { '.' }).Last();
            var command = statement.Substring(statement.IndexOf(V24ExpressionConst.RecipeControlNamespace, StringComparison.InvariantCulture)).Split(new[] { '.' }).Last();
            return string.Join(".", "@recipe", family, group, command, "Value");
        }

        /// <summary>
        /// Get the v3 expression from v2
        /// </summary>
        /// <param name="statement"></param>
        /// <returns></returns>
        private static string GetV30TargetExpression(string statement)
        {
            // #HMI.<namespace>#SYS.something.Propname
            var indexOfWatchName = statement.IndexOf('.') + 1;
            // Example: "#HMI.W1.#SYS.Net.Ip" gives watch name "W1" and property path "Net.Ip",
            // which becomes the XPath
            // /SoImagine/Targets/Target/Property[@ID='Net']/Net/Property[@ID='Ip'].
            var watchName = statement.Substring(indexOfWatchName, statement.IndexOf(V24ExpressionConst.TargetPropertyPlaceHolder, StringComparison.InvariantCulture) - indexOfWatchName - 1);
            var propertyPath = statement.Substring(statement.IndexOf(V24ExpressionConst.TargetPropertyPlaceHolder, StringComparison.InvariantCulture) + V24ExpressionConst.TargetPropertyPlaceHolder.Length + 1);
            string targetXPath = "/SoImagine/Targets/Target/" + GetV24XPathFromPropertyPath(propertyPath);
            // The XPath must equal a mapping's XPath exactly, and the mapping's property path has
            // its backslashes turned into dots. With no match the path is null, which string.Join
            // treats as empty, giving "@target.W1." with a trailing dot.
            var migratedPath = MigrateServiceTarget.TargetPropertyMappings.FirstOrDefault(x => x.XPath == targetXPath)?.PropertyPath.Replace('\\', '.');
            return string.Join(".", "@target", watchName, migratedPath);
        }

        internal static string GetV24XPathFromPropertyPath(string propertyPath)
        {
            // Every segment except the last becomes a Property predicate followed by a child
            // element of the same name; the last becomes only the predicate. A single segment "Ip"
            // gives "Property[@ID='Ip']".
            var propertyNames = propertyPath.Split(new[] { '.' });
            for (int i = 0; i < propertyNames.Length - 1; i++)
            {
                propertyNames[i] = "Property[@ID='" + propertyNames[i] + "']/" + propertyNames[i];
            }
            propertyNames[propertyNames.Length - 1] = "Property[@ID='" + propertyNames[propertyNames.Length - 1] + "']";
            return String.Join("/", propertyNames);
        }

        /// <summary>
        /// Some of variable property names have been changed in V30.
        /// One possible reason is Silverlight uses ReflectionProvider which is case insensitive to querying property names.
        /// </summary>
        /// <param name="oldName">old(V24) Property Name</param>
        /// <returns>new(V30) Property Name</returns>
        internal static string MapToLatestVariablePropertyName(string oldName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return oldName;
            }

            // The comparison ignores case, so "INPUTMIN" also maps to "Min"; every other name is
            // returned with its original case.
            switch (oldName.ToLower())
            {
                case "inputmin":
                    return "Min";
                case "inputmax":
                    return "Max";
                default:
                    return oldName;
            }
        }

        /// <summary>
        /// Instead variable.logging[*].value
        /// use variable[*].Value
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        internal static string RemoveFolderNamesFromVariablePath(string variable)
        {
            if (string.IsNullOrWhiteSpace(variable))
            {
                return variable;
            }

            // The path is split at dots and brackets so that each name or index is compared,
            // ignoring case, with the variable folder names. With folder "Plant",
            // "Plant.Tank[1].Value" becomes "Tank[1].Value".
            var pathParts = variable.Split(new char[] { '.', '[', ']' });
            for (var i = 0; i < pathParts.Length; ++i)
            {
                var part = pathParts[i];
                if (DomainLayer.ProjectService.TargetService.VariableService.Folders.Any(x => x.Name.Equals(part, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // Removes only the first occurrence of "<folder>." in the path. A folder name
                    // with no dot after it is left in place.
                    var folderIndex = variable.IndexOf(part + ".");
                    if (folderIndex >= 0)
                        variable = variable.Remove(folderIndex, part.Length + 1);
                }
            }
            return variable;
        }

        #endregion
    }
}
