using System.Windows;
using System.Windows.Media;
using Bellero.Utilities;

namespace Bellero.CommonControls.Helper
{
    public static class CommonControlsHelper
    {
        /// <summary>
        /// This method is used to find the parent component
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        [CoverageExclude]
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            //get parent item
            var parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            if (parentObject.GetType() == typeof(T))
                return parentObject as T;

            // Only an exact type match counts; subclasses of T are passed over and the search goes
            // on up the tree.
            return FindParent<T>(parentObject);
        }
    }
}
