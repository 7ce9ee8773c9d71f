/*
 * Holds pack URIs for the icons used by this module's views.
 */
namespace Bellero.Modules.ScreenDesign.Constants
{
    /// <summary>
    /// 正しいpack: URIを提供するクラス
    /// </summary>
    public static class PackUri
    {
        /// <summary>
        /// ジェネリックなディレクトリアイコンのURI
        /// </summary>
        public static string GenericDirectoryIcon = @"pack://application:,,,/Bellero.Modules.Project;component/Views/Resources/Directory.png";

        /// <summary>
        /// GenericDirectoryIcon points into the Project assembly's resources, while this entry and
        /// the next point into this module's own.
        /// </summary>
        public static string ScreenDesignIcon = @"pack://application:,,,/Bellero.Modules.ScreenDesign;component/Views/Resources/Universe/ScreenDesign.png";

        public static string ScreenIconChild = @"pack://application:,,,/Bellero.Modules.ScreenDesign;component/Views/Resources/Universe/Screen.png";
    }
}
