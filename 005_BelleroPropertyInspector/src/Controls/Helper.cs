/*
 * Walks up from an element to the nearest ancestor of type T, returning the element itself if it
 * already matches. Visual and 3D elements step up through the visual tree, and content elements
 * step up through their logical Parent.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Visual = System.Windows.Media.Visual;

namespace Bellero.PropertyInspector.Controls
{
    static class Helper
    {
        public static T GetVisualParent<T>(this DependencyObject element)
            where T : DependencyObject
        {
            while (element != null)
            {

                if (element is T result)
                {
                    return result;
                }

                switch (element)
                {
                    case Visual _:
                    case Visual3D _:
                        element = VisualTreeHelper.GetParent(element);
                        break;
                    case FrameworkContentElement frameworkContentElement:
                        element = frameworkContentElement.Parent;
                        break;
                    // Any other kind of object ends the search with null.
                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
