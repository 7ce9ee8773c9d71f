/*
 * Treats a target source as found when its data is missing or its source has wildcards, and
 * otherwise only when the target service currently has a target with a name.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public class TargetSourceObjectFinder : BaseSourceObjectFinder
    {
        private readonly ITargetService _targetService;

        public TargetSourceObjectFinder(ITargetService targetService)
        {
            _targetService = targetService;
        }

        public override bool IsSourceObjectFound(SourceParameterItem sourceParameterItem)
        {
            var bindingDataValue = GetBindingSourceValue(sourceParameterItem, out var sourceValue);
            if (sourceValue == null || bindingDataValue == null)
            {
                return true;
            }

            if (sourceValue.HasWildChar())
            {
                return true;
            }

            // A null service, null target or null name all give false.
            return _targetService?.Target?.Name != null;
        }
    }
}
