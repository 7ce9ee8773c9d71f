/*
 * Code-behind for the image browser view, with no logic beyond loading its XAML-defined content at
 * construction.
 */
namespace Bellero.PropertyInspector.Views.ImageBrowser
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ImageBrowserView
    /// </summary>
    public partial class ImageBrowserView : UserControl
    {
        #region Constructors

        public ImageBrowserView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
