using Bellero.DomainLayer.Interface.Models;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// IBitmap extends from IEditor<BitmapModel> design interface class.
    /// Inherits the common editor functionalites from IEditor<BitmapModel> interface.
    /// BitmapModel provides the model implementations for Bitmap.
    /// </summary>
    public interface IBitmap : IEditor<BitmapModel>
    {
        /// <summary>
        /// Saves the current working bitmap as project status bar logo
        /// </summary>
        void SetAsLogo(bool isTrigger);

        /// <summary>
        /// Cuts the current bitmap.
        /// </summary>
        void Cut();

        /// <summary>
        /// Replaces a bitmap image with a new one
        /// </summary>
        void Replace(string relativePath);
        /// <summary>
        /// Writes the bitmap under the given name into the given directory.
        /// </summary>
        void Export(string name, string directory);
        void Filter(int selectedIndex);
    }
}
