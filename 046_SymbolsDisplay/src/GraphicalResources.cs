/*
 * Lazily builds a single shared tree-icon ImageList from a resource image stream on first access,
 * then returns that same instance on later reads.
 */
using System.Windows.Forms;
using System.Resources;
using SymbolsDisplay.Properties;

namespace SymbolsDisplay
{
    static class GraphicalResources
    {
        static ImageList _TreeIcons;
        static internal ImageList TreeIcons
        {
            get
            {
                if (_TreeIcons == null)
                {
                    _TreeIcons = new ImageList();
                    // Assigning ImageStream loads all images and list settings stored in that
                    // resource stream.
                    _TreeIcons.ImageStream = SymbolsDisplay.Properties.TreeIcons.TreeIcons_ImageStream;
                }
                return _TreeIcons;
            }
        }
    }
}
