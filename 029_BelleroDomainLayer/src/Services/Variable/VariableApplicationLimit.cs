/*
 * Answers whether a proposed variable or folder change still fits the configured limits, and shows
 * localized messages when a limit is reached. Each variable check reduces the change to a signed
 * difference in variable count and hands it to CanAdd(int). CanAdd(int) compares the current count
 * plus that difference with the user-defined variable limit when one is set, otherwise with the
 * default limit. Type, dimension and struct-element edits build two VariableCountCalculator
 * instances, one over the stored types and one with the pending change mapped in. CalcualteDiff
 * then weighs their difference by how many variables use each dependent type, while folder checks
 * run separately against the folder limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.Variable
{
    public class VariableApplicationLimit : IVariableApplicationLimit
    {
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;
        private readonly IApplicationLimits _applicationLimits;
        private readonly IVariableService _service;
        private readonly IVariableTypeService _typeService;

        public VariableApplicationLimit(IVariableService service, IVariableTypeService typeService, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _service = service;
            _typeService = typeService;
            _applicationLimits = applicationLimits;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        public bool CanAdd(int diff)
        {
            int currVarCount = _service.QueryProvider.GetAllVariableItemsCount();
            // A user-defined limit object, when present, replaces the default variable limit
            // entirely; CreateVariableMaxLimitInfo makes the same choice for its message.
            int maxVars = _applicationLimits.UserDefinedLimits != null ? _applicationLimits.UserDefinedLimits.Variables : _applicationLimits.Variables;

            // A negative diff, as from a type that shrinks, passes whenever the current count is
            // already within the limit; e.g. 98 existing plus a diff of 3 against a limit of 100
            // gives 101 and fails.
            if ((diff + currVarCount) <= maxVars)
            {
                return true;
            }

            return false;
        }

        public bool CanAdd(string typeName)
        {
            VariableCountCalculator calcuator = new VariableCountCalculator(_typeService);
            int diff = calcuator.CalculateVarCount(typeName);
            // The calculator returns 0 for a type the type service knows but that is neither array
            // nor structure, so such a type is counted as one variable.
            if (diff == 0)
            {
                diff = 1;
            }

            return CanAdd(diff);
        }

        public bool CanAddByDimension(string dimension)
        {
            // The number VariableHelper derives from the dimension string is used directly as the
            // count of added variables.
            return CanAdd(VariableHelper.GetArrayNumberFrom(dimension));
        }

        public bool CanAddFolder(HashSet<string> importFolders)
        {
            HashSet<string> existingFolders = new HashSet<string>(_service.QueryProvider.GetAllVariableFolderNames());
            // UnionWith changes the caller's set in place, so afterwards it also holds every
            // existing folder name; e.g. import {A,B} with existing {B,C} gives a union of 3,
            // minus 2 existing, so 1 new folder.
            importFolders.UnionWith(existingFolders);
            // Only the folders that do not exist yet are passed on, since CanAddFolder(int) adds
            // the current folder count itself.
            return CanAddFolder(importFolders.Count - existingFolders.Count);
        }

        public bool CanAddFolder(int count)
        {
            // Only the default folder limit applies here; user-defined limits are not consulted
            // for folders.
            return ((_service.GetFolderCount() + count) <= _applicationLimits.VariableFolder);
        }

        public bool CanAddStructElement(string name, string typeName)
        {
            VariableCountCalculator oldCountCalculator = new VariableCountCalculator(_typeService);
            // The new calculator gives the struct named name an extra contribution equal to the
            // variable count of typeName, which CalculateStructCount adds on top of its existing
            // members.
            VariableCountCalculator newCountCalculator = new VariableCountCalculator(_typeService, new Dictionary<string, int>() { { name, oldCountCalculator.CalculateVarCount(typeName) } });
            int count = 0;
            return CalcualteDiff(name, oldCountCalculator, newCountCalculator, ref count);
        }

        /// <summary>
        /// The ref count receives the computed difference, so the caller can accumulate or report
        /// it whether or not the check passes.
        /// </summary>
        public bool CanAddStructElement(string name, int diff, ref int count)
        {
            VariableCountCalculator oldCountCalculator = new VariableCountCalculator(_typeService);
            VariableCountCalculator newCountCalculator = new VariableCountCalculator(_typeService, new Dictionary<string, int>() { { name, diff } });
            return CalcualteDiff(name, oldCountCalculator, newCountCalculator, ref count);
        }

        public bool CanChangeType(string typeName, string newTypeName)
        {
            VariableCountCalculator calculator = new VariableCountCalculator(_typeService);
            // e.g. changing from a 10-element array of a basic type (10) to a basic type (1) gives
            // a diff of -9.
            int diff = calculator.CalculateVarCount(newTypeName) - calculator.CalculateVarCount(typeName);
            return CanAdd(diff);
        }

        public bool CanUpdateDimensions(string name, string oldValue, string newValue, ref int count)
        {
            int newDim = VariableHelper.GetArrayNumberFrom(newValue);
            VariableCountCalculator oldCountCalculator = new VariableCountCalculator(_typeService);
            // The new calculator overrides only the element count of the array type name, while
            // the old one still reads ArrayNoOfElements from the stored type.
            VariableCountCalculator newCountCalculator = new VariableCountCalculator(_typeService, new Dictionary<string, int>() { { name, newDim } });
            return CalcualteDiff(name, oldCountCalculator, newCountCalculator, ref count);
        }

        public bool CanUpdateDimensions(string name, string oldValue, string newValue)
        {
            int newDim = VariableHelper.GetArrayNumberFrom(newValue);
            VariableCountCalculator oldCountCalculator = new VariableCountCalculator(_typeService);
            VariableCountCalculator newCountCalculator = new VariableCountCalculator(_typeService, new Dictionary<string, int>() { { name, newDim } });
            int count = 0;
            return CalcualteDiff(name, oldCountCalculator, newCountCalculator, ref count);
        }

        public bool CanUpdateType(string name, string oldElementTypeName, string newElementTypeName)
        {
            VariableCountCalculator oldCountCalculator = new VariableCountCalculator(_typeService);
            // The mapping swaps the element type of name from oldElementTypeName to
            // newElementTypeName, but only where the stored element type still equals the old one.
            VariableCountCalculator newCountCalculator = new VariableCountCalculator(_typeService, new Dictionary<string, KeyValuePair<string, string>>() { { name, new KeyValuePair<string, string>(oldElementTypeName, newElementTypeName) } });
            int count = 0;
            return CalcualteDiff(name, oldCountCalculator, newCountCalculator, ref count);
        }

        public void CreateVariableFolderMaxLimitInfo()
        {
            // The invariant culture keeps the formatting of the folder limit number independent of
            // the UI locale.
            string message = string.Format(
                CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_FOLDER"),
                _applicationLimits.VariableFolder);
            _applicationLimitMessageService.ShowMessage(message);
        }

        public void CreateVariableImportMaxLimitInfo()
        {
            string message = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_VARIABLE_IMPORT");
            _applicationLimitMessageService.ShowMessage(message);
        }

        public void CreateVariableMaxLimitInfo()
        {
            string message = string.Format(CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_VARIABLE"),
                _applicationLimits.UserDefinedLimits != null ? _applicationLimits.UserDefinedLimits.Variables : _applicationLimits.Variables);
            _applicationLimitMessageService.ShowMessage(message);
        }

        /// <summary>
        /// Caculates the diffrence between old and new data
        /// </summary>
        /// <param name="name">variable name</param>
        /// <param name="count">diffrence</param>
        /// <returns>true if possible</returns>
        private bool CalcualteDiff(string name, VariableCountCalculator oldCountCalculator, VariableCountCalculator newCountCalculator, ref int count)
        {
            int diff = 0;
            foreach (IVariableType type in _service.GetDependentTypeList(name))
            {
                int typeCount = _service.GetVariableCountByType(type.Name);
                // Types with no variables are skipped, since a change to their size creates or
                // removes nothing.
                if (typeCount != 0)
                {
                    // Each dependent type contributes its per-instance change times the number of
                    // variables declared with it; e.g. 3 variables of type T, with T growing from
                    // 10 to 12, adds 3 * 2 = 6.
                    diff += typeCount * (newCountCalculator.CalculateVarCount(type.Name) - oldCountCalculator.CalculateVarCount(type.Name));
                }
            }

            // count is set before the check, so the caller sees the difference even when CanAdd
            // rejects it.
            count = diff;
            return CanAdd(diff);
        }
    }
}
