/*
 * Lays out script blocks on a canvas-like panel. Each child BlockElementPresenter has an attached
 * Left/Top position, but blocks joined by connections are snapped so that their connection points
 * meet. Measure sorts the children into trees: roots are triggers or blocks with nothing at
 * connection point 0, and each root is followed depth-first by its connected blocks, tagged with
 * their depth. That list, cached in _orderedChildren, is walked with a chain of parent nodes to
 * place each block against its parent and to compute the extent, and Arrange walks it again.
 * BeginDrag/EndDrag freeze this layout, and PanelLookup caches ElementId-to-presenter lookups for
 * both layout and z-ordering.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Shared.Helpers;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
	public class BlockSectionPanel : Panel
	{
		/// <summary>
		/// Left and Top are attached offsets within the panel. Both default to 0, accept NaN (read
		/// back as 0) and reject infinities through IsDoubleFiniteOrNaN, and a change re-lays out
		/// the parent panel via OnPositionChanged.
		/// </summary>
		public static readonly DependencyProperty LeftProperty;
		public static readonly DependencyProperty TopProperty;
		/// <summary>
		/// Extent returned by the last full measure. MeasureOverride returns it unchanged while
		/// dragging, and ArrangeOverride compares against it to decide whether to measure again.
		/// </summary>
		private Size _lastSize;
		/// <summary>
		/// Children in tree order with their depth (0 for roots), rebuilt on every measure that is
		/// not during a drag. It is null until the first measure, and ArrangeOverride skips its
		/// snapping pass while it is null.
		/// </summary>
		private IList<(BlockElementPresenter Presenter, int Level)> _orderedChildren;
		/// <summary>
		/// True between BeginDrag and EndDrag; measure then keeps _lastSize and arrange only places
		/// children at their attached positions.
		/// </summary>
		private bool _dragging;
		/// <summary>
		/// Created lazily through Lookup; OnVisualChildrenChanged reads the field directly, so a
		/// removal never builds the map.
		/// </summary>
		private PanelLookup _lookup;
		
		static BlockSectionPanel()
		{
			LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(BlockSectionPanel),
			                                                   new FrameworkPropertyMetadata(0d, OnPositionChanged),
			                                                   IsDoubleFiniteOrNaN);
			TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(BlockSectionPanel),
			                                                  new FrameworkPropertyMetadata(0d, OnPositionChanged),
			                                                  IsDoubleFiniteOrNaN);
		}
		
		[TypeConverter(typeof(LengthConverter))]
		[AttachedPropertyBrowsableForChildren]
		public static double GetLeft(UIElement element)
		{
			// A null element throws ArgumentNullException. A NaN value, which the validator lets
			// through, reads as 0, so the result is always finite.
			_ = element ?? throw new ArgumentNullException(nameof(element));

			var value = (double)element.GetValue(BlockSectionPanel.LeftProperty);
			if (!double.IsNaN(value))
			{
				return value;
			}

			return 0;
		}

		public static void SetLeft(UIElement element, double length)
		{
			_ = element ?? throw new ArgumentNullException(nameof(element));

			// Positive or negative infinity fails IsDoubleFiniteOrNaN, which WPF reports as an
			// ArgumentException.
			element.SetValue(BlockSectionPanel.LeftProperty, length);
		}
		
		[TypeConverter(typeof(LengthConverter))]
		[AttachedPropertyBrowsableForChildren]
		public static double GetTop(UIElement element)
		{
			_ = element ?? throw new ArgumentNullException(nameof(element));

			var value = (double)element.GetValue(BlockSectionPanel.TopProperty);
			if (!double.IsNaN(value))
			{
				return value;
			}

			return 0;
		}

		public static void SetTop(UIElement element, double length)
		{
			_ = element ?? throw new ArgumentNullException(nameof(element));

			element.SetValue(BlockSectionPanel.TopProperty, length);
		}

		internal PanelLookup Lookup => _lookup ??= new PanelLookup(this);

		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			// Only presenters with an ElementId can be in the lookup map, so only those are
			// evicted. A removal while the left mouse button is held cancels any drag on the
			// enclosing BlockEditor.
			if (visualRemoved is BlockElementPresenter { ElementId: not null } elementPresenter)
			{
				_lookup?.Remove(elementPresenter);
				
				if (Mouse.LeftButton is MouseButtonState.Pressed)
				{
					this.GetVisualParent<BlockEditor>()?.CancelDrag();
				}
			}
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);
		}

		private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not UIElement element)
			{
				return;
			}

			// Positions written during the panel's own layout passes find
			// _disableMeasureInvalidation set and queue no further layout. Any other change to a
			// child's Left or Top invalidates both measure and arrange.
			if (VisualTreeHelper.GetParent(element) is not BlockSectionPanel { _disableMeasureInvalidation: false } parent)
			{
				return;
			}
			
			parent.InvalidateMeasure();
			parent.InvalidateArrange();
		}

		private static Point GetPosition(UIElement child)
		{
			return new Point(GetLeft(child), GetTop(child));
		}

		/// <summary>
		/// Validate callback for Left and Top: NaN and finite values pass, and +/-Infinity fails.
		/// </summary>
		private static bool IsDoubleFiniteOrNaN(object o)
		{
			return !double.IsInfinity((double)o);
		}

		/// <summary>
		/// Set while this panel's own layout passes run, so that OnPositionChanged ignores the
		/// positions they write. It is saved and restored rather than cleared, so a nested pass
		/// keeps the outer value.
		/// </summary>
		private bool _disableMeasureInvalidation;
		protected override Size MeasureOverride(Size availableSize)
		{
			// During a drag the layout is frozen at the last computed extent, and children are
			// neither re-measured nor repositioned.
			if (_dragging)
			{
				return _lastSize;
			}
			
			var prev = _disableMeasureInvalidation;
			try
			{
				_disableMeasureInvalidation = true;
				
				_orderedChildren = OrderChildrenByConnection();
				// Each ordered child is measured, starting from the last entry, so that its
				// DesiredSize is ready when the extent adds it to the block's position. Presenters
				// that are not reachable from a root are not in the list and are not measured
				// here.
				for (var i = _orderedChildren.Count - 1; i >= 0; i--)
				{
					var (item, _) = _orderedChildren[i];
					item.Measure(availableSize);
				}

				_lastSize = UpdateRelativePositionAndCalculateRequiredSize();

				return _lastSize;
			}
			finally
			{
				_disableMeasureInvalidation = prev;
			}
		}

		/// <summary>
		/// Each root is added at level 0 and is followed at once by its connected blocks in
		/// depth-first order, so a block's descendants always come right after it and before its
		/// next sibling.
		/// </summary>
		private IList<(BlockElementPresenter, int Level)> OrderChildrenByConnection()
		{
			var children = new List<(BlockElementPresenter, int Level)>(this.InternalChildren.Count);

			foreach (var rootPresenter in EnumerateRootElementPresenters())
			{
				children.Add((rootPresenter, 0));
				children.AddRange(EnumerateConnectedPresenters(rootPresenter, null, 1));
			}

			return children;
		}

		/// <summary>
		/// Yields the blocks reachable from presenter, depth-first, with level counting hops from
		/// the root. The connection that points back to previousObjectId, the block just came from,
		/// is skipped so the walk does not bounce between two linked blocks. Connections with no
		/// target id or no matching presenter are skipped too.
		/// </summary>
		private IEnumerable<(BlockElementPresenter Presenter, int Level)> EnumerateConnectedPresenters(BlockElementPresenter presenter, object previousObjectId, int level)
		{
			var connections = presenter.Connections;

			if (connections is null)
			{
				yield break;
			}
			
			if (connections.Count == 0)
			{
				yield break;
			}

			var id = presenter.ElementId;
			foreach (var connection in connections)
			{
				if (previousObjectId is not null && Equals(connection.TargetElementId, previousObjectId))
				{
					continue;
				}
				
				var nextPresenter = Lookup.GetConnectedItem(connection);
				if (nextPresenter is null)
				{
					continue;
				}

				yield return (nextPresenter, level);
				
				foreach (var child in EnumerateConnectedPresenters(nextPresenter, id, level + 1))
				{
					yield return child;
				}
			}
		}

		/// <summary>
		/// The extent is the largest right and bottom edge over all placed blocks, starting from
		/// zero. For example, blocks at (0,0) sized 100x40 and at (20,40) sized 90x30 give 110x70.
		/// </summary>
		private Size UpdateRelativePositionAndCalculateRequiredSize()
		{
			var requiredSize = default(Size);
			foreach (var (element, position) in UpdateRelativePositionAndEnumerateChildren())
			{
				var size = element.DesiredSize;
				
				requiredSize.Width  = Math.Max(requiredSize.Width, position.X + size.Width);
				requiredSize.Height = Math.Max(requiredSize.Height, position.Y + size.Height);
			}

			return requiredSize;
		}

		/// <summary>
		/// Entry in the ancestor chain: Item is the block that children are placed against, and
		/// Parent is the entry one level up.
		/// </summary>
		private class Node
		{
			public Node(BlockElementPresenter item, Node parent = null)
			{
				Item = item;
				Parent = parent;
			}
			
			public BlockElementPresenter Item { get; }
			public Node Parent { get; }
		}

		/// <summary>
		/// parentNode holds the chain of ancestors of the current entry. When the level rises, the
		/// previous block becomes the parent; when it falls, the chain is popped once per level.
		/// For (A,0),(B,1),(C,2),(D,1), B and C get the parents A and B, D pops one level and is
		/// placed against A, and a later (E,0) pops back to null and is treated as a root.
		/// Positions are written as the sequence is enumerated, so only the entries a caller
		/// actually iterates are updated.
		/// </summary>
		private IEnumerable<(BlockElementPresenter Element, Point Position)> UpdateRelativePositionAndEnumerateChildren()
		{
			var prevLevel = 0;
			Node parentNode = null;
			BlockElementPresenter prevElement = null;
			foreach (var child in _orderedChildren)
			{
				var (element, level) = child;
				var position = default(Point);

				if (level > prevLevel)
				{
					parentNode = new Node(prevElement, parentNode);
				}
				else if (level < prevLevel)
				{
					// Not reached for lists from OrderChildrenByConnection: they start at level 0,
					// so a fall in level needs an earlier rise, and that rise has already created
					// parentNode.
					if (parentNode is null)
					{
						throw new InvalidOperationException();
					}
					
					while (prevLevel > level)
					{
						parentNode = parentNode.Parent;
						--prevLevel;
					}
				}
				
				prevLevel = level;
				prevElement = element;

				position = UpdateElementPositionRelativeToParent(element, parentNode?.Item);
				
				yield return (element, position);
			}
		}

		/// <summary>
		/// Places the child so that the centre of its connection rect meets the centre of the
		/// parent's, using the parent connection whose target is this child. That connection exists
		/// because the child was reached through it during ordering. If either attachable part is
		/// missing or either connection rect is empty, the child keeps its own position, clamped to
		/// non-negative values.
		/// </summary>
		private static Point UpdateElementPositionRelativeToParent(BlockElementPresenter child, BlockElementPresenter parent)
		{
			if (parent is null)
			{
				return UpdateAndGetMinZeroPosition(child);
			}
			
			var childElementId = child.ElementId;
			
			var childModel = child.BlockElement;
			var parentModel = parent.BlockElement;
			
			var connection                 = parent.Connections.First(c => Equals(c.TargetElementId, childElementId));
			var childAttachablePart        = childModel.GetAttachablePart(connection.TargetPartName);
			
			if (childAttachablePart is null)
			{
				return UpdateAndGetMinZeroPosition(child);
			}

			var parentAttachablePart       = parentModel.GetAttachablePart(connection.PartName);
			
			if (parentAttachablePart is null)
			{
				return UpdateAndGetMinZeroPosition(child);
			}
			
			var parentConnectionRect       = parentAttachablePart.GetConnectionRect(connection.PointIndex);

			if (parentConnectionRect.IsEmpty)
			{
				return UpdateAndGetMinZeroPosition(child);
			}
			
			var childConnectionRect        = childAttachablePart.GetConnectionRect(connection.TargetPointIndex);

			if (childConnectionRect.IsEmpty)
			{
				return UpdateAndGetMinZeroPosition(child);
			}

			var position                   = GetDesiredPosition(parent, child, parentConnectionRect, childConnectionRect, parentAttachablePart, childAttachablePart);

			// Storing the result on the child lets later children placed against it read the new
			// Left and Top in GetDesiredPosition.
			child.Left = position.X;
			child.Top  = position.Y;
			
			return position;
		}

		/// <summary>
		/// Roots and blocks that cannot be snapped keep their attached Left/Top, but negative
		/// coordinates are set to 0 and written back. For example, (-15, 30) becomes (0, 30).
		/// </summary>
		private static Point UpdateAndGetMinZeroPosition(BlockElementPresenter element)
		{
			var position = GetPosition(element);
			if (position.X < 0)
			{
				element.Left = position.X = 0;
			}

			if (position.Y < 0)
			{
				element.Top = position.Y = 0;
			}
			
			return position;
		}

		/// <summary>
		/// The centre of each connection rect is mapped from its part's coordinates into its
		/// block's coordinates, and the child is offset so the two centres coincide. Example: a
		/// parent at (100,50) with its centre at (40,20), and a child centre at (5,10), gives
		/// (100+40-5, 50+20-10) = (135,60).
		/// </summary>
		private static Point GetDesiredPosition(BlockElementPresenter parent, BlockElementPresenter child, Rect parentConRect, Rect childConRect, AttachableElement parentPart, AttachableElement childPart)
		{
			var parentPoint = new Point(parentConRect.Left + parentConRect.Width / 2, parentConRect.Top + parentConRect.Height / 2);
			var childPoint  = new Point(childConRect.Left  + childConRect.Width / 2, childConRect.Top  + childConRect.Height / 2);

			parentPoint = parentPart.TransformToAncestor(parent).Transform(parentPoint);
			childPoint  = childPart.TransformToAncestor(child).Transform(childPoint);

			var relativeX = parent.Left + parentPoint.X - childPoint.X;
			var relativeY = parent.Top  + parentPoint.Y - childPoint.Y;

			return new Point(relativeX, relativeY);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// Every presenter is first placed at its attached Left/Top, including presenters
			// outside the ordered trees; during a drag this is the only placement.
			foreach (var child in this.InternalChildren.OfType<BlockElementPresenter>())
			{
				var rect = new Rect(GetPosition(child), child.DesiredSize);
				
				child.Arrange(rect);
			}

			// Positions are computed again after the first arrange, so that TransformToAncestor
			// sees the parts as just arranged. The ordered blocks are then arranged a second time
			// at the snapped positions.
			if (!_dragging && _orderedChildren is not null)
			{
				var prev = _disableMeasureInvalidation;
				try
				{
					_disableMeasureInvalidation = true;
				
					var size = default(Size);
					foreach (var (element, position) in UpdateRelativePositionAndEnumerateChildren())
					{
						var desiredSize = element.DesiredSize;
				
						size.Width  = Math.Max(size.Width, position.X + desiredSize.Width);
						size.Height = Math.Max(size.Height, position.Y + desiredSize.Height);

						var rect = new Rect(position, desiredSize);
						
						element.Arrange(rect);
					}

					// If this extent differs from the one measure returned, measure runs again so
					// the panel's desired size follows the snapped layout.
					if (!AreClose(size, _lastSize))
					{
						InvalidateMeasure();
					}
				}
				finally
				{
					_disableMeasureInvalidation = prev;
				}
			}
			return finalSize;
		}

		private static bool AreClose(Size size1, Size size2)
		{
			return DoubleUtil.AreEqual(size1.Width , size2.Width) && DoubleUtil.AreEqual(size1.Height, size2.Height);
		}

		private IEnumerable<BlockElementPresenter> EnumerateRootElementPresenters()
		{
			return this.InternalChildren.OfType<BlockElementPresenter>().Where(IsRootElementPresenter);
		}

		/// <summary>
		/// A block is a root if it is a trigger, if it has no connections, or if nothing is
		/// connected at point index 0.
		/// </summary>
		private static bool IsRootElementPresenter(BlockElementPresenter presenter)
		{
			if (IsTrigger(presenter))
			{
				return true;
			}
			
			return presenter.Connections?.GetByPointIndex(0) is null;
		}

		private static bool IsTrigger(BlockElementPresenter presenter)
		{
			if (presenter.DataContext is not BlockItemViewModel itemViewModel)
			{
				return false;
			}
			
			return itemViewModel.Definition.Type is Domain.Core.Scripting.ScriptBlockType.Trigger;
		}

		/// <summary>
		/// Renumbers z-order from 0. Roots go in order of their current ZIndex, and each root is
		/// followed by its connected blocks, so a root's chain sits above it and below the next
		/// root. Example: roots with ZIndex 7 and 3, each with one connected block, become 0 and 1
		/// (the old 3 and its block), then 2 and 3. Returns the next unused z-index.
		/// </summary>
		public int RearrangeZIndex()
		{
			var zIndex = 0;
			foreach (var rootItem in EnumerateRootElementPresenters().OrderBy(rootItem => rootItem.ZIndex))
			{
				rootItem.ZIndex = zIndex++;

				var connections = rootItem.Connections;
				if (connections is null || connections.Count == 0)
				{
					continue;
				}
				
				UpdateConnectedElementZIndex(rootItem, connections, null, ref zIndex);
			}
			
			return zIndex;
		}

		/// <summary>
		/// Gives each block connected to elementPresenter the next z-index, skipping the connection
		/// back to parentBlockId and any target with no presenter on this panel. It descends only
		/// into blocks that have more than one connection.
		/// </summary>
		private void UpdateConnectedElementZIndex(BlockElementPresenter  elementPresenter, ConnectionInfoCollection connections, 
		                                          object                 parentBlockId, 
		                                          ref int                zIndex)
		{
			var itemId = elementPresenter.ElementId;
			
			foreach (var connection in connections)
			{
				if (parentBlockId is not null && Equals(parentBlockId, connection.TargetElementId))
				{
					continue;
				}
				
				var element = Lookup.GetConnectedItem(connection);

				if (element is null)
				{
					continue;
				}
				
				element.ZIndex = zIndex++;

				var subConnections = element.Connections;

				if (subConnections is not null && subConnections.Count > 1)
				{
					UpdateConnectedElementZIndex(element, subConnections, itemId, ref zIndex);
				}
			}
		}

		internal void BeginDrag()
		{
			this._dragging = true;
		}

		internal void EndDrag()
		{
			this._dragging = false;
		}

		/// <summary>
		/// Maps ElementIds to this panel's child presenters. The map is built on first use from
		/// every child that has an ElementId; ids added later are found by scanning the children
		/// after a miss and are then cached.
		/// </summary>
		internal class PanelLookup
		{
			private readonly BlockSectionPanel _panel;
			private Dictionary<object, BlockElementPresenter> _elementIdMap;

			public PanelLookup(BlockSectionPanel panel)
			{
				_panel = panel ?? throw new ArgumentNullException(nameof(panel));
			}
			
			public BlockElementPresenter GetConnectedItem(ConnectionInfo connection)
			{
				if (connection.TargetElementId is null)
				{
					return null;
				}
				
				return GetItemFromPanel(connection.TargetElementId);
			}
			
			public BlockElementPresenter GetItem(object targetElementId)
			{
				if (targetElementId is null)
				{
					return null;
				}
				
				
				return GetItemFromPanel(targetElementId);
			}

			public IEnumerable<BlockElementPresenter> GetItems()
			{
				return _panel.Children.OfType<BlockElementPresenter>();
			}
			
			/// <summary>
			/// A miss right after the map was built returns null straight away. A miss on an older
			/// map falls back to a linear scan of the children and caches any match.
			/// </summary>
			private BlockElementPresenter GetItemFromPanel(object elementId)
			{
				var dataLookup = InitializeLookup();

				if (_elementIdMap.TryGetValue(elementId, out var elementPresenter))
				{
					return elementPresenter;
				}
				
				if (dataLookup)
				{
					return null;
				}
				
				foreach (var child in this.GetItems())
				{
					var currentElementId = child.ElementId;
					if (currentElementId is not null && Equals(elementId, currentElementId))
					{
						_elementIdMap[currentElementId] = child;
						return child;
					}
				}
				
				return null;
			}

			public void Remove(BlockElementPresenter elementPresenter)
			{
				if (_elementIdMap is null || _elementIdMap.Count == 0)
				{
					return;
				}

				var elementId = elementPresenter.ElementId;
				
				_elementIdMap.Remove(elementId);
			}

			private bool InitializeLookup()
			{
				// Only a map built by this call reports as freshly built, so a miss then returns
				// null without scanning.
				if (_elementIdMap is not null)
				{
					return false;
				}
				
				if (_elementIdMap is null)
				{
					// ToDictionary throws ArgumentException if two children share an ElementId.
					_elementIdMap = _panel.Children.OfType<BlockElementPresenter>().Where(i => i.ElementId is not null).ToDictionary(i => i.ElementId!);
				}

				return true;
			}
		}
	}
}
