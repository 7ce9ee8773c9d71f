namespace Bellero.DomainLayer.Constants
{
    public static class ProjectTargetKeys
    {
        /// <summary>
        /// Project Booting mode
        /// </summary>
        public const string BootingMode = "BootingMode";
        /// <summary>
        /// Full Screen Mode Key
        /// </summary>
        public const string FullScreenMode = "FullScreen";
        
        /// <summary>
        /// The key differs from its member name. Its values are the Position* constants below.
        /// </summary>
        public const string Position = "DisplayPosition";

        public const string PositionCenter = "Center";
        
        public const string PositionCustom = "Custom";

        /// <summary>
        /// Position left top
        /// </summary> 
        public const string PositionLeftTop = "LeftTop";

        /// <summary>
        /// Position PreviousPosition
        /// </summary>
        public const string PositionPrevious = "PreviousPosition";
        
        /// <summary>
        /// To get the X position of target
        /// </summary>
        public const string PositionX = "Xposition";
        
        /// <summary>
        /// To get the Y position of target
        /// </summary>
        public const string PositionY = "Yposition";
        public const string WindowHeight = "WindowHeight";
        public const string WindowMode = "WindowMode";
        public const string WindowSettings = "WindowSettings";
        public const string WindowWidth = "WindowWidth";
    }
    /// <summary>
    /// Folder names for per-target configuration files.
    /// </summary>
    public static class TargetConfigurationDirectoryNames
    {
        public const string Root = "TargetConfigurations";
        public const string TargetType = "Target";
    }
}
