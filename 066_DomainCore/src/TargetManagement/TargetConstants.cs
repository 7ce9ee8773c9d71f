using System.Collections.Generic;

namespace Domain.Core.TargetManagement
{
    public static class TargetConstants
    {
        /// <summary>The target types whose language-text limit the user may not change; no file names any, so the list is empty.</summary>
        public static readonly IReadOnlyList<string> TargetNotSupportedForLanguageTextLimitChange = new string[0];
    }
}
