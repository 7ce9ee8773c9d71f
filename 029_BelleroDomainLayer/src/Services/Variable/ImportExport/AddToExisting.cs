/*
 * Imports a parsed variable set next to the existing variables, renaming anything that clashes
 * instead of replacing it. CanImport adds up the counts for the top-level variables and asks the
 * application limit whether that many can be added. TryImport first renames colliding types and
 * variables, then creates the top-level types, then the top-level variables, all through one
 * shared VariableImportFactory. It reports progress at 25 and 50 and calls CleanUp on the factory
 * once both passes finish. Invalid types are recorded in the returned IgnoredVariableItem, and the
 * same item is handed to the factory's variable validation.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;
using Bellero.DomainLayer.Services.Variable.ImportExport.States;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    internal class AddToExisting : IImportType
    {
        private readonly IVariableService _service;
        private readonly IVariableTypeService _variableTypeService;
        /// <summary>
        /// Shared by the type pass and the variable pass; TryImport calls its CleanUp once, after
        /// both.
        /// </summary>
        private VariableImportFactory factory;

        /// <summary>
        /// Parsed import model. UpdateNames changes the names on it in place before anything is
        /// created.
        /// </summary>
        private VariableImportResult result;

        public AddToExisting(IVariableService service, IVariableTypeService variableTypeService
            , VariableImportResult result)
        {
            _service = service;
            this.result = result;
            _variableTypeService = variableTypeService;
            factory = new VariableImportFactory(service, variableTypeService, false);
        }

        public bool CanImport()
        {
            VariableImportCalculator variableImportCalculator = new VariableImportCalculator(result, _variableTypeService);
            var limit = _service.VariableApplicationLimit;
            int variablecount = 0;
            VariableCountCalculator calculator = new VariableCountCalculator(_variableTypeService);
            foreach (var variable in result.Variables)
            {
                // Only top-level variables are counted here; entries with a Parent add nothing on
                // their own.
                if (variable.Parent == null)
                {
                    int count = variableImportCalculator.CalculateVarCount(variable.ElementType ?? variable.DataType, null);
                    // The import-model calculator is keyed on ElementType, or on DataType when
                    // there is no element type. A result of 0 falls back to
                    // VariableCountCalculator, which is built only on the type service.
                    if (count == 0)
                    {
                        count = count + calculator.CalculateVarCount(variable.ElementType ?? variable.DataType);
                    }

                    variablecount += count;
                }
            }

            return limit.CanAdd(variablecount);
        }

        /// <summary>
        /// Returns prefix itself if it is free, otherwise strips a trailing number and appends
        /// rising numbers. Example: "Motor3" with Motor3 and Motor4 taken gives base "Motor" and
        /// start 3, then tries Motor4 and Motor5. "Tank" tries Tank, Tank1, Tank2. A null or empty
        /// prefix returns an empty string. A digit run too large for int leaves length at 0, so
        /// numbering restarts at 1.
        /// </summary>
        private string GetUniqueName(HashSet<string> propertyObjects, string prefix, Func<string, bool> predicate)
        {
            var finalName = string.Empty;
            if (string.IsNullOrEmpty(prefix))
            {
                return finalName;
            }

            var regexMatch = Regex.Match(prefix, @"[0-9]+$");
            var actualPrefix = prefix;
            int length = 0;
            if (regexMatch.Success)
            {
                int.TryParse(regexMatch.Value, out length);
                // "$`" is the text before the match, so prefix becomes the name without its
                // trailing digits.
                prefix = regexMatch.Result("$`");
            }

            while (true)
            {
                if (!propertyObjects.Contains(actualPrefix) && predicate(actualPrefix))
                {
                    finalName = actualPrefix;
                    break;
                }

                actualPrefix = prefix + (++length);
            }

            return finalName;
        }

        public IgnoredVariableItem TryImport()
        {
            var ignoredVariableItem = new IgnoredVariableItem();
            // Renaming must come before creation: the factory creates items under the names on the
            // model, and type renames also update the ElementType of types that reference them.
            UpdateNames();

            _service.UpdateImportProgress(25, "TXT_VARIABLE_IMPORT_CREATING_TYPE");
            TryCreateVariableTypes(ignoredVariableItem);
            _service.UpdateImportProgress(50, "TXT_VARIABLE_IMPORT_CREATING_VARIABLE");
            TryCreateVariables(ignoredVariableItem);

            factory.CleanUp();
            return ignoredVariableItem;
        }

        /// <summary>
        /// Returns true when the name is free, meaning it is neither an existing type name nor a
        /// struct element name.
        /// </summary>
        private bool CheckTypeNameExist(string newname, HashSet<string> structNames)
        {
            if (_variableTypeService.ContainsName(newname) || structNames.Contains(newname))
            {
                return false;
            }

            return true;
        }

        private void TryCreateVariables(IgnoredVariableItem ignoredVariableItem)
        {
            foreach (var variable in result.Variables)
            {
                if (variable.Parent == null)
                {
                    if (factory.ValidateVariable(variable, ignoredVariableItem))
                    {
                        factory.TryCreateVariable(variable);
                    }
                }
            }
        }

        /// <summary>
        /// Only Structure and Enumeration top-level types are created. A valid type of any other
        /// kind is neither created nor recorded as ignored. An enumeration creates itself first and
        /// then each of its child types.
        /// </summary>
        private void TryCreateVariableTypes(IgnoredVariableItem ignoredVariableItem)
        {
            foreach (var type in result.Types)
            {
                if (type.Parent == null)
                {
                    if (factory.IsValidType(type))
                    {
                        if (type.VarTypeName == Interface.UdtTypes.Structure)
                        {
                            factory.CreateVariableType(type);
                        }

                        if (type.VarTypeName == Interface.UdtTypes.Enumeration)
                        {
                            factory.CreateVariableType(type);
                            foreach (var childType in type.ChildTypes)
                            {
                                factory.CreateVariableType(childType);
                            }
                        }
                    }
                    else
                    {
                        ignoredVariableItem.VariableTypes.Add(type.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Runs two passes, types first and then variables. typeObjects collects the names already
        /// given out in this import, so two imported entries with the same name also get distinct
        /// names.
        /// </summary>
        private void UpdateNames()
        {
            HashSet<string> typeObjects = new HashSet<string>(StringComparer.CurrentCulture);
            HashSet<string> structNames = _variableTypeService.GetAllStructElementNames();
            foreach (var type in result.Types)
            {
                if (type.Parent == null)
                {
                    // A type is renamed if its name already exists as a type, exists as a struct
                    // element name, or was taken by an earlier imported type. The lambda checks
                    // the services; GetUniqueName itself checks typeObjects.
                    if (_variableTypeService.ContainsName(type.Name) || structNames.Contains(type.Name) || typeObjects.Contains(type.Name))
                    {
                        var typeName = GetUniqueName(typeObjects, type.Name, x => CheckTypeNameExist(x, structNames));
                        type.UpdateName(typeName);
                    }

                    // Enum member names only need to be unique within their own enumeration, so a
                    // fresh set is used per type and the predicate accepts everything. Members A,
                    // A, A become A, A1, A2.
                    var enumObjects = new HashSet<string>(StringComparer.CurrentCulture);
                    if (type.VarTypeName == Interface.UdtTypes.Enumeration)
                    {
                        foreach (var childType in type.ChildTypes)
                        {
                            childType.Name = GetUniqueName(enumObjects, childType.Name, x => true);
                            enumObjects.Add(childType.Name);
                        }
                    }

                    typeObjects.Add(type.Name);
                }
            }

            typeObjects = new HashSet<string>(StringComparer.CurrentCulture);
            foreach (var type in result.Variables)
            {
                if (type.Parent == null)
                {
                    // A variable is checked against existing variables by its FullName, which is
                    // its folder and name joined with a dot.
                    if (_service.FindByName(type.FullName) != null || typeObjects.Contains(type.Name))
                    {
                        // The unique name is built from the FullName, so a trailing number is
                        // raised: if Plant.Pump2 is taken, the result is Plant.Pump3.
                        // ImportVariable.UpdateName then splits it back into folder and name.
                        var typeName = GetUniqueName(typeObjects, type.FullName, x => _service.FindByName(x) == null);
                        type.UpdateName(typeName);
                    }

                    typeObjects.Add(type.FullName);
                }
            }
        }
    }
}
