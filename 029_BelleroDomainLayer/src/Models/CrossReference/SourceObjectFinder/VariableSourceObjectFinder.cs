/*
 * Checks that a variable named by a binding source exists in the target's variable service.
 * Replace-indirect items read nested "Source" dictionaries and return false when any level is
 * missing, while other items count as found when data is missing or the source has wildcards; both
 * paths end in IsVariablePresent.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public class VariableSourceObjectFinder : BaseSourceObjectFinder
    {
        #region Private Fields

        private readonly ITargetService _targetService;

        #endregion Private Fields

        #region Public Constructors

        public VariableSourceObjectFinder(ITargetService targetService)
        {
            _targetService = targetService;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool IsSourceObjectFound(SourceParameterItem sourceParameterItem)
        {
            var bindingDataValue = GetBindingSourceValue(sourceParameterItem, out var sourceValue);

            // For replace-indirect items the variable details sit two "Source" levels down inside
            // BindingSourceValue; unlike the general path, missing data here gives false.
            if (sourceParameterItem is ReplaceIndirectBindingParameterItem)
            {
                if (bindingDataValue == null)
                {
                    return false;
                }

                if (!bindingDataValue.TryGetValue("Source", out IDictionary<string, object> sourceBinding))
                {
                    return false;
                }

                if (sourceBinding.TryGetValue("Source", out IDictionary<string, object> propertyValue))
                {
                    // An empty or null Property is overwritten with "Value" in the item's own
                    // dictionary, so the change stays on the parameter item; for example Property
                    // "" becomes "Value" before the lookup.
                    if (propertyValue.TryGetValue("Property", out string propertyString) && string.IsNullOrEmpty(propertyString))
                    {
                        propertyValue["Property"] = "Value";
                    }
                    return IsVariablePresent(propertyValue);
                }
                else
                {
                    return false;
                }
            }
            if (sourceValue == null || bindingDataValue == null)
            {
                return true;
            }
            if (sourceValue.HasWildChar())
            {
                return true;
            }

            return IsVariablePresent(bindingDataValue);
        }

        private bool IsVariablePresent(IDictionary<string, object> sourceValues)
        {
            // An IsArrayIndirect entry set to true counts as found without a name lookup.
            if (sourceValues.TryGetValue("IsArrayIndirect", out bool isArrayIndirect) && isArrayIndirect)
            {
                return true;
            }

            // Without a "VariableName" entry the variable cannot be looked up and counts as
            // missing.
            if (!sourceValues.TryGetValue("VariableName", out string variableName))
            {
                return false;
            }

            // Found only when FindByName returns an object; a null service gives false.
            return _targetService?.VariableService?.FindByName(variableName) != null;
        }

        #endregion Public Methods
    }
}
