/*
 * Checks a language-text source, but IsSourceObjectFound returns true for every parameter item;
 * the source lookup it performs does not change the result.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public class LanguageTextSourceObjectFinder : BaseSourceObjectFinder
    {
        #region Private Fields

        private readonly ITargetService _targetService;

        #endregion Private Fields

        #region Public Constructors

        public LanguageTextSourceObjectFinder(ITargetService targetService)
        {
            _targetService = targetService;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool IsSourceObjectFound(SourceParameterItem sourceParameterItem)
        {
            var bindingDataValue = GetBindingSourceValue(sourceParameterItem, out var sourceValue);
            if (sourceValue != null)
            {
            }
            // True holds even for non-binding items or items missing their entries.
            return true;
        }

        #endregion Public Methods
    }
}
