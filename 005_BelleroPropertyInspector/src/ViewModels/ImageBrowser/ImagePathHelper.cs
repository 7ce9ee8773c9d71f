namespace Bellero.PropertyInspector.ViewModels.ImageBrowser
{
    /// <summary>
    /// Image path helper
    /// </summary>
    public sealed class ImagePathHelper
    {
        /// <summary>
        /// Construct a new instance of the <see cref="ImagePathHelper"/>.
        /// </summary>
        static ImagePathHelper()
        {
            // Ensure lazy initialisation
            Instance = new ImagePathHelper();
        }

        /// <summary>
        /// Private constructor.
        /// </summary>
        private ImagePathHelper()
        {
        }

        /// <summary>
        /// Gets a singleton instance of the <see cref="ImagePathHelper"/>.
        /// </summary>
        public static ImagePathHelper Instance { get; }

        /// <summary>
        /// To save last used image browser path
        /// </summary>
        /// <param name="imagePath">Image path</param>
        public void SaveLastImagePath(string imagePath)
        {
            // Writes through to the user settings and saves at once, so the folder survives a
            // restart.
            Properties.Settings.Default.LastImagePath = imagePath;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// To get the last used image browser path
        /// </summary>
        /// <returns>Returns last used image path</returns>
        public string GetLastImagePath()
        {
            // May return null or empty when no folder has been saved yet; callers check for this.
            return Properties.Settings.Default.LastImagePath;
        }
    }
}
