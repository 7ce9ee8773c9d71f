/*
 * Answers whether a converter binding source exists, but every branch of IsSourceObjectFound
 * returns true, so any parameter item counts as found.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public class ConverterSourceObjectFinder : BaseSourceObjectFinder
    {
        #region Private Fields

        private readonly ITargetService _targetService;

        #endregion Private Fields

        #region Public Constructors

        public ConverterSourceObjectFinder(ITargetService targetService)
        {
            _targetService = targetService;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool IsSourceObjectFound(SourceParameterItem sourceParameterItem)
        {
            var bindingDataValue = GetBindingSourceValue(sourceParameterItem, out var sourceValue);
            // Null source or data covers non-binding items, missing entries and sources containing
            // "*", which GetBindingSourceValue turns into null data.
            if (sourceValue == null || bindingDataValue == null)
            {
                return true;
            }
            if (sourceValue.HasWildChar())
            {
                return true;
            }

            return true;
        }

        #endregion Public Methods
    }
}
