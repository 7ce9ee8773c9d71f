using Bellero.Core.TabManagement;

namespace Bellero.Core
{
    /// <summary>The application context for code that cannot have it injected: the one the container created.</summary>
    public static class AppContextProvider
    {
        public static IApplicationContext CurrentContext { get; internal set; }

        public static IEditable CurrentEditor => CurrentContext?.CurrentEditor;

        public static SelectionContext SelectionContext => CurrentContext?.SelectionContext;
    }
}
