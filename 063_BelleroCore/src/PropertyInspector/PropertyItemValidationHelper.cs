using System.Collections.Generic;
using System.Linq;
using Domain.Core.ValidationSystem;

namespace Bellero.Core.PropertyInspector
{
    public static class PropertyItemValidationHelper
    {
        /// <summary>The most serious level of <paramref name="validationModels"/>; the lowest level when there are none.</summary>
        public static ErrorLevel GetErrorLevelIndicator(IList<ValidationModel> validationModels) =>
            validationModels == null || validationModels.Count == 0 ? default : validationModels.Max(m => m.ErrorLevel);
    }
}
