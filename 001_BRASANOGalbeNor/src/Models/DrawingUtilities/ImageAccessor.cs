namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;
    using System.Windows;
    using Bellero.ScriptServices.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.GalbeNor.Interfaces.Models;

    /// <summary>
    /// The image accessor.
    /// </summary>
    internal static class ImageAccessor
    {
        /// <summary>
        /// The success.
        /// </summary>
        public const int SUCCESS = 0;

        /// <summary>
        /// The error_not_available_format_or_size.
        /// </summary>
        public const int ERROR_NOT_AVAILABLE_FORMAT_OR_SIZE = 1;

        /// <summary>
        /// The error_no_free_space_in_cache.
        /// </summary>
        public const int ERROR_NO_FREE_SPACE_IN_CACHE = 2;

        /// <summary>
        /// The default cache max size.
        /// </summary>
        private const int DAFULT_CACHE_MAX_SIZE = 40000;

        /// <summary>
        /// The error_no_free_space_in_cache_text.
        /// </summary>
        private const string ERROR_NO_FREE_SPACE_IN_CACHE_TEXT = "Unable to load image.";

        /// <summary>
        /// The error_not_available_format_or_size_text.
        /// </summary>
        private const string ERROR_NOT_AVAILABLE_FORMAT_OR_SIZE_TEXT = "Image not found.\nThere are no files with\n .png in the Image folder.";

        /// <summary>
        /// The proportional mode helper.
        /// </summary>
        private static ProportionalModeHelper proportionalModeHelper;

        /// <summary>
        /// Initializes static members of the <see cref="ImageAccessor"/> class.
        /// </summary>
        static ImageAccessor()
        {
            // Created once, on first use of the class, and shared by every ApplyProportionalMode
            // call.
            proportionalModeHelper = new ProportionalModeHelper(ScriptAccessService.Instance);
        }

        /// <summary>
        /// The apply proportional mode.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="propertyCollectionCore">The property collection core.</param>
        /// <param name="pointX">The point x.</param>
        /// <param name="pointY">The point y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>The <see cref="Rect"/>.</returns>
        public static Rect ApplyProportionalMode(IImage image, IPropertyCollectionCore propertyCollectionCore, int pointX, int pointY, int width, int height)
        {
            return proportionalModeHelper.ApplyProportionalMode(image, propertyCollectionCore, pointX, pointY, width, height);
        }

        /// <summary>
        /// The error text.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public static string ErrorText(int result)
        {
            // Any code other than SUCCESS and ERROR_NO_FREE_SPACE_IN_CACHE, unknown values
            // included, gets the format-or-size text.
            switch (result)
            {
                case SUCCESS:
                    return string.Empty;
                case ERROR_NO_FREE_SPACE_IN_CACHE:
                    return ERROR_NO_FREE_SPACE_IN_CACHE_TEXT;
                default:
                    return ERROR_NOT_AVAILABLE_FORMAT_OR_SIZE_TEXT;
            }
        }

        /// <summary>
        /// Gets image.
        /// </summary>
        /// <param name="path">image path.</param>
        /// <param name="width">image width.</param>
        /// <param name="height">image height.</param>
        /// <param name="result">Get image result.</param>
        /// <returns>Image.</returns>
        public static IImage GetImage(string path, int width, int height, out int result)
        {
            Func<Image, string, int> action = delegate (Image aImage, string aPath)
            {
                return aImage.SetImageFile(aPath);
            };

            // The size is given to the image before the file is loaded into it.
            Image image = new Image(width, height);

            // result carries SetImageFile's code, so callers can pass it to ErrorText. For any
            // code other than SUCCESS the image is dropped and null is returned.
            result = action(image, path);
            if (result == SUCCESS)
            {
                return image;
            }

            return null;
        }
    }
}
