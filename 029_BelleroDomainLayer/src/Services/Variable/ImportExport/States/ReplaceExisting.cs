/*
 * Import step that replaces the project's types and variables that share a name with top-level
 * imported ones, and adds the rest. CanImport checks the application's variable limit against the
 * net change. TryCreateVariableTypes and TryCreateVariables remove each clashing entry before
 * handing the imported one to the factory, whose checks reject a name that is still taken.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;

namespace Bellero.DomainLayer.Services.Variable.ImportExport.States
{
    /// <summary>
    /// Import mode that replaces the project's types and variables of the imported names; the
    /// other names are added.
    /// </summary>
    internal class ReplaceExisting : ImportType
    {
        private readonly VariableImportResult _result;

        public ReplaceExisting(IVariableService service, IVariableTypeService variableTypeService, VariableImportResult result)
            : base(service, variableTypeService)
        {
            _result = result;
        }

        /// <summary>
        /// Counts the top-level variables of the import less the variables they replace.
        /// </summary>
        public override bool CanImport()
        {
            // The import's own types are counted first. A name they do not define counts 0, and
            // the count then falls back to the project's types through calculator.
            var importCalculator = new VariableImportCalculator(_result, VarTypeService);
            var calculator = new VariableCountCalculator(VarTypeService);
            int variablecount = 0;
            foreach (var variable in _result.Variables)
            {
                // Children are skipped because a top-level variable is counted through its type.
                if (variable.Parent == null)
                {
                    int count = importCalculator.CalculateVarCount(variable.ElementType ?? variable.DataType, null);
                    if (count == 0)
                    {
                        count = calculator.CalculateVarCount(variable.ElementType ?? variable.DataType);
                    }

                    var existing = Service.FindByName(variable.FullName);
                    if (existing != null)
                    {
                        // A replaced variable frees its own count, so the net can be negative. For
                        // example, an imported structure of 3 elements replacing a variable whose
                        // type counts 2 adds 1.
                        count -= calculator.CalculateVarCount(existing.UdtType?.FullName ?? existing.DataType);
                    }

                    variablecount += count;
                }
            }

            return Service.VariableApplicationLimit.CanAdd(variablecount);
        }

        protected override void TryCreateVariables(IgnoredVariableItem ignoredVariableItem)
        {
            foreach (var variable in _result.Variables)
            {
                if (variable.Parent == null)
                {
                    // Removing first is needed because ValidateVariable rejects a full name the
                    // service still finds.
                    if (Service.FindByName(variable.FullName) != null)
                    {
                        Service.Remove(new List<string> { variable.FullName });
                    }

                    if (Factory.ValidateVariable(variable, ignoredVariableItem))
                    {
                        Factory.TryCreateVariable(variable);
                    }
                }
            }
        }

        protected override void TryCreateVariableTypes(IgnoredVariableItem ignoredVariableItem)
        {
            foreach (var type in _result.Types)
            {
                if (type.Parent == null)
                {
                    // A type the service will not remove stays in place, so IsValidType sees its
                    // name taken and the type is listed as ignored.
                    if (VarTypeService.ContainsName(type.Name) && VarTypeService.CanRemove(type.Name))
                    {
                        VarTypeService.Remove(type.Name);
                    }

                    if (Factory.IsValidType(type))
                    {
                        // CreateVariableType adds a structure together with its elements unless
                        // the factory is for a symbol link.
                        if (type.VarTypeName == UdtTypes.Structure)
                        {
                            Factory.CreateVariableType(type);
                        }
                    }
                    else
                    {
                        ignoredVariableItem.VariableTypes.Add(type.Name);
                    }
                }
            }
        }
    }
}
