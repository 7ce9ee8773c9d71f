/*
 * Holds folder names for scripts, design-time scripts and themes as string constants.
 */
namespace Bellero.DomainLayer.Constants
{
    public static class DesignTimeScriptsDirectoryNames
    {
        public const string BelleroScripts = "BelleRoScripts";
        public const string DesignTimeScripts = "DesignTimeScripts";
        public const string Theme = "Theme";
    }
}
