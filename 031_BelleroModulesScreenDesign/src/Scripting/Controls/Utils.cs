/*
 * Extension helpers for the block editor's WPF trees and connection geometry. The ancestor and
 * descendant walks are lazy enumerations, and the parent lookups, GetEditor included, take the
 * first match from the ancestor walk. All HitTest overloads funnel into one
 * VisualTreeHelper.HitTest call, which skips hidden or non-hit-testable elements and collects hits
 * of type T. The other helpers classify an AttachPointAlignment by side and by centre, and compare
 * strings with null and empty treated alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
	internal static class Utils
	{
		/// <summary>
		/// RenderSize stays 0x0 until the element is arranged, so if either dimension is under 1
		/// the measured DesiredSize is returned instead.
		/// </summary>
		public static Size GetSize(this FrameworkElement frameworkElement)
		{
			_ = frameworkElement ?? throw new ArgumentNullException(nameof(frameworkElement));

			var size = frameworkElement.RenderSize;
			if (size.Width < 1 || size.Height < 1)
			{
				return frameworkElement.DesiredSize;
			}

			return size;
		}

		/// <summary>
		/// Returns the nearest BlockEditor above element, or null when there is none.
		/// </summary>
		public static BlockEditor GetEditor(this DependencyObject element)
		{
			return element.GetVisualParent<BlockEditor>();
		}
		
		public static T GetVisualParent<T>(this DependencyObject child) where T : DependencyObject
		{
			return child.GetVisualParent(c => c is T) as T;
		}

		public static DependencyObject GetVisualParent(this DependencyObject child, Func<DependencyObject, bool> predicate)
		{
			return child.EnumerateAncestors().FirstOrDefault(predicate);
		}
		
		public static IEnumerable<DependencyObject> EnumerateAncestors(this DependencyObject child)
		{
			return child.EnumerateAncestors(false);
		}

		/// <summary>
		/// Yields each ancestor from the bottom up, starting with the parent unless includeSelf is
		/// set. A FrameworkContentElement follows its logical Parent, and a Visual or Visual3D
		/// follows its visual parent. Any other type ends the walk, as does a null parent, and a
		/// null child yields nothing.
		/// </summary>
		private static IEnumerable<DependencyObject> EnumerateAncestors(this DependencyObject child, bool includeSelf)
		{
			if (child is null)
			{
				yield break;
			}

			if (includeSelf)
			{
				yield return child;
			}

			while (true)
			{
				switch (child)
				{
					case FrameworkContentElement contentElement:
						child = contentElement.Parent;
						break;
					case Visual _
					          or Visual3D _:
						child = VisualTreeHelper.GetParent(child);
						break;
					default:
						yield break;
				}

				if (child is null)
				{
					yield break;
				}

				yield return child;
			}
		}

		public static IEnumerable<T> EnumerateDescendants<T>(this DependencyObject parent) where T : DependencyObject
		{
			return parent.EnumerateDescendants().OfType<T>();
		}
		
		/// <summary>
		/// Depth-first pre-order over the visual tree: each child is yielded before its own
		/// descendants, and then its next sibling follows.
		/// </summary>
		public static IEnumerable<DependencyObject> EnumerateDescendants(this DependencyObject parent)
		{
			if (parent is null)
			{
				yield break;
			}
			
			var count = VisualTreeHelper.GetChildrenCount(parent);
			
			for (var idx = 0; idx < count; ++idx)
			{
				var child = VisualTreeHelper.GetChild(parent, idx);
				
				yield return child;

				foreach (var grandChild in child.EnumerateDescendants())
				{
					yield return grandChild;
				}
			}
		}

		/// <summary>
		/// Rectangle hits use geometry hit testing, so elements that intersect the rectangle are
		/// reported, not only those under a single point.
		/// </summary>
		public static IList<T> HitTest<T>(this Visual source, Rect rect, HitTestFilterCallback filter, Func<DependencyObject, (bool IsMatch, HitTestResultBehavior Behavior)> resultFilter) where T : DependencyObject
		{
			return HitTest<T>(source, new RectangleGeometry(rect), filter, resultFilter);
		}
		
		public static IList<T> HitTest<T>(this Visual source, Point point, HitTestFilterCallback filter, Func<DependencyObject, (bool IsMatch, HitTestResultBehavior Behavior)> resultFilter) where T : DependencyObject
		{
			return HitTest<T>(source, new PointHitTestParameters(point), filter, resultFilter);
		}
		
		public static IList<T> HitTest<T>(this Visual source, Geometry geometry, HitTestFilterCallback filter, Func<DependencyObject, (bool IsMatch, HitTestResultBehavior Behavior)> resultFilter) where T : DependencyObject
		{
			_ = source ?? throw new ArgumentNullException(nameof(source));
			_ = geometry ?? throw new ArgumentNullException(nameof(geometry));

			return HitTest<T>(source, new GeometryHitTestParameters(geometry), filter, resultFilter);
		}

		/// <summary>
		/// filter decides which parts of the tree are visited, and RecordResult decides which hits
		/// are kept and whether testing continues. Hits are returned in the order VisualTreeHelper
		/// reports them.
		/// </summary>
		private static IList<T> HitTest<T>(this Visual source, HitTestParameters parameters, HitTestFilterCallback filter, Func<DependencyObject, (bool IsMatch, HitTestResultBehavior Behavior)> resultFilter) where T : DependencyObject
		{
			_ = source ?? throw new ArgumentNullException(nameof(source));
			_ = parameters ?? throw new ArgumentNullException(nameof(parameters));

			var hits = new List<T>();
			VisualTreeHelper.HitTest(
			                         source,
			                         potentialHitTestObject =>
			                         {
				                         // Elements that are not hit-test visible or not Visible
				                         // are skipped together with their whole subtree before
				                         // the caller's filter runs. A null caller filter means
				                         // Continue.
				                         if (potentialHitTestObject is UIElement e)
				                         {
					                         if (!e.IsHitTestVisible)
					                         {
						                         return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
					                         }

					                         if (e.Visibility != Visibility.Visible)
					                         {
						                         return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
					                         }
				                         }
				                         return filter?.Invoke(potentialHitTestObject) ?? HitTestFilterBehavior.Continue;
			                         },
			                         RecordResult,
			                         parameters);
			return hits;
			
			HitTestResultBehavior RecordResult(HitTestResult result)
			{
				// A result with no visual ends the hit test.
				if (result?.VisualHit is null)
				{
					return HitTestResultBehavior.Stop;
				}

				// Without resultFilter every hit of type T is kept and testing continues. With it,
				// IsMatch decides whether the hit is kept (a match that is not a T is still
				// dropped), and Behavior can stop the test early.
				if (resultFilter is null)
				{
					if (result.VisualHit is T resultT)
					{
						hits.Add(resultT);
					}
					return HitTestResultBehavior.Continue;
				}

				var (isMatch, behavior) = resultFilter(result.VisualHit);

				if (isMatch)
				{
					if (result.VisualHit is T resultT)
					{
						hits.Add(resultT);
					}
				}

				return behavior;
			}
		}

		/// <summary>
		/// True when both points lie on the same edge, for example LeftAlignTop and
		/// LeftAlignBottom. An alignment on no edge never matches.
		/// </summary>
		public static bool IsAtSameSide(AttachablePoint point1, AttachablePoint point2)
		{
			return (IsLeftSide(point1.Alignment) && IsLeftSide(point2.Alignment))
			    || (IsRightSide(point1.Alignment) && IsRightSide(point2.Alignment))
			    || (IsTopSide(point1.Alignment) && IsTopSide(point2.Alignment))
			    || (IsBottomSide(point1.Alignment) && IsBottomSide(point2.Alignment));
		}

		/// <summary>
		/// True only for facing pairs, left with right or top with bottom, in either order.
		/// RightAlignCenter with LeftAlignTop gives true, and TopAlignLeft with LeftAlignTop gives
		/// false.
		/// </summary>
		public static bool IsAtOppositeSides(AttachablePoint point1, AttachablePoint point2)
		{
			return (IsLeftSide(point1.Alignment) && IsRightSide(point2.Alignment))
			    || (IsRightSide(point1.Alignment) && IsLeftSide(point2.Alignment))
			    || (IsTopSide(point1.Alignment) && IsBottomSide(point2.Alignment))
			    || (IsBottomSide(point1.Alignment) && IsTopSide(point2.Alignment));
		}

		public static bool IsLeftSide(this AttachPointAlignment alignment)
		{
			return alignment is AttachPointAlignment.LeftAlignTop or AttachPointAlignment.LeftAlignCenter or AttachPointAlignment.LeftAlignBottom;
		}

		public static bool IsRightSide(this AttachPointAlignment alignment)
		{
			return alignment is AttachPointAlignment.RightAlignTop or AttachPointAlignment.RightAlignCenter or AttachPointAlignment.RightAlignBottom;
		}

		public static bool IsTopSide(this AttachPointAlignment alignment)
		{
			return alignment is AttachPointAlignment.TopAlignLeft or AttachPointAlignment.TopAlignCenter or AttachPointAlignment.TopAlignRight;
		}

		public static bool IsBottomSide(this AttachPointAlignment alignment)
		{
			return alignment is AttachPointAlignment.BottomAlignLeft or AttachPointAlignment.BottomAlignCenter or AttachPointAlignment.BottomAlignRight;
		}

		/// <summary>
		/// Right and bottom count as far, while IsAtNearSide counts left and top as near; an
		/// alignment on no edge is neither.
		/// </summary>
		public static bool IsFarSide(this AttachPointAlignment alignment)
		{
			return alignment.IsRightSide() || alignment.IsBottomSide();
		}

		public static bool IsAtNearSide(this AttachablePoint attachablePoint)
		{
			return attachablePoint.Alignment.IsLeftSide() || attachablePoint.Alignment.IsTopSide();
		}
		
		public static bool IsAtFarSide(this AttachablePoint attachablePoint)
		{
			return attachablePoint.Alignment.IsFarSide();
		}

		/// <summary>
		/// Any alignment outside the twelve edge values maps to Side.None.
		/// </summary>
		public static Side GetSide(this AttachablePoint attachablePoint)
		{
			return attachablePoint.Alignment switch
			{
				AttachPointAlignment.LeftAlignTop or AttachPointAlignment.LeftAlignCenter or AttachPointAlignment.LeftAlignBottom => Side.Left,
				AttachPointAlignment.TopAlignLeft or AttachPointAlignment.TopAlignCenter or AttachPointAlignment.TopAlignRight   => Side.Top,
				AttachPointAlignment.RightAlignTop or AttachPointAlignment.RightAlignCenter or AttachPointAlignment.RightAlignBottom  => Side.Right,
				AttachPointAlignment.BottomAlignLeft or AttachPointAlignment.BottomAlignCenter or AttachPointAlignment.BottomAlignRight => Side.Bottom,
				_                          => Side.None
			};
		}

		/// <summary>
		/// True for the four alignments centred on an edge.
		/// </summary>
		public static bool IsCenter(this AttachPointAlignment alignment)
		{
			return alignment is AttachPointAlignment.LeftAlignCenter or AttachPointAlignment.TopAlignCenter or AttachPointAlignment.RightAlignCenter
			    or AttachPointAlignment.BottomAlignCenter;
		}

		/// <summary>
		/// Null and empty compare equal to each other; otherwise the comparison is exact and
		/// ordinal, so (null, "") is true and ("a", "A") is false.
		/// </summary>
		public static bool EqualOrEmpty(string text, string otherText)
		{
			return (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(otherText)) || string.Equals(text, otherText, StringComparison.Ordinal);
		}
	}
}
