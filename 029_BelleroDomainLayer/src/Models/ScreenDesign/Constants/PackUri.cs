
/*
 * Holds six static readonly string keys that other code reads by field name; being readonly fields
 * rather than constants, their values are read at run time instead of being copied into callers.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.Constants
{
    public static class PackUri
    {
        public static readonly string GenericDirectoryIcon = @"Folder";
        public static readonly string GlobalScripts = @"GlobalScripts";
        public static readonly string ScreenDesignIcon = @"ScreenDesign";
        /// <summary>
        /// The field name and its string differ here, so look up this key by its value, not by the
        /// field name.
        /// </summary>
        public static readonly string ScreenIcon = @"ScreenOrContent";
        public static readonly string InitialScreen = @"InitialScreen";
        public static readonly string Scripts = @"Scripts";
    }
}
