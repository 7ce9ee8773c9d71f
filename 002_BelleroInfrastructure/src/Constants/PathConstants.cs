using System;

namespace Bellero.Infrastructure.Constants
{
    /// <summary>
    /// All Paths required throughout the Application
    /// </summary>
    public static class PathConstants
    {
        /// <summary>
        /// This is assigned in the static constructor, like the other fields here.
        /// </summary>
        public static string CommonContextMenu;

        /// <summary>
        /// The application language file
        /// </summary>
        public static string ApplicationLanguageFile;

        /// <summary>
        /// The default docking layout
        /// </summary>
        public static string DefaultDockingLayout;

        /// <summary>
        /// The docking layout file
        /// </summary>
        public static string DockingLayoutFile;

        /// <summary>
        /// The Favorite Count Per Type File
        /// </summary>
        public static string FavoriteCountPerTypeFile;

        /// <summary>
        /// The Favorite Properties File
        /// </summary>
        public static string FavoritePropertiesFile;

        /// <summary>
        /// The Project File Path that Opened With the Application
        /// </summary>
        public static string ProjectFilePathOpenedWithApplication;
        /// <summary>
        /// This is the menu layout for the screen context. CommonContextMenu holds the shared one.
        /// </summary>
        public static string ScreenContextMenu;

        /// <summary>
        /// Initializes static members of the <see cref="PathConstants"/> class
        /// </summary>
        static PathConstants()
        {
            DockingLayoutFile = "DockingLayout.xml";
            DefaultDockingLayout = "DefaultDockingLayoutFile.xml";
            ApplicationLanguageFile = "ApplicationLanguage.xml";
            FavoritePropertiesFile = @"FavoriteProperties.config";
            FavoriteCountPerTypeFile = @"FavoriteCountPerType.config";
            ScreenContextMenu = "ScreenContextMenu.xml";
            CommonContextMenu = "CommonContextMenu.xml";
        }
    }
}
