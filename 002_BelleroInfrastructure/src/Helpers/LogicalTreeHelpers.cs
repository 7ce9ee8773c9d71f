/*
 * Searches the WPF logical tree, either upward for the nearest ancestor of a given type or
 * downward, depth first, for a FrameworkElement with a given name.
 */
namespace Bellero.Infrastructure.Helpers
{
	using System.Windows;
	using Bellero.Utilities;

	public static class LogicalTreeHelpers
	{
		[CoverageExclude]
		public static TAncestor FindLogicalAncestor<TAncestor>(this DependencyObject frameworkElement) where TAncestor : DependencyObject
		{
			do
			{
				var parent = LogicalTreeHelper.GetParent(frameworkElement);

				// Reaching the root without a match returns null. The starting element itself is
				// never tested.
				if (parent == null) return null;
				var ancestor = parent as TAncestor;
				if (ancestor != null)
				{
					return ancestor;
				}

				frameworkElement = parent;
			} while (true);
		}

		public static object FindVisualChild(object sender, string name)
		{
			object result = null;
			// Logical children that are not DependencyObjects, such as plain text content, yield
			// null here.
			if (sender is DependencyObject)
			{
				foreach (var rb in LogicalTreeHelper.GetChildren((DependencyObject)sender))
				{
					if (rb is FrameworkElement && (rb as FrameworkElement).Name.Equals(name))
					{
						return rb;
					}
					// Recurses into every child, matching or not, and stops at the first hit in
					// child order.
					result = FindVisualChild(rb, name);
					if (result != null)
					{
						break;
					}

				}
			}
			return result;
		}
	}
}
