using Bellero.Core.TabManagement;

namespace Bellero.Core
{
    public static class ApplicationContextExtensions
    {
        /// <summary>The editor the user works in now (the innermost of its container); null when none is active.</summary>
        public static IEditable GetActiveLeafEditor(this IApplicationContext context) => context?.CurrentEditor;
    }
}
