/*
 * Runs the canvas editor's align and distribute commands on the selected elements of a
 * ScreenCanvas, and records each move as undo/redo data. The CanAlign and CanDistribute handlers
 * decide whether a command is enabled, and the execute handlers check the same rules again before
 * they do anything. Alignment computes one target coordinate from the selection's edges, records
 * the old positions, moves every element and pushes a dataset only when something changed.
 * Distribution measures each element's laid-out bounds relative to its parent visual and keeps the
 * outermost two elements in place. It then spaces the inner ones with equal gaps and records Left
 * or Top values through the nested undo data classes.
 */
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Aligns and distributes visual elements.
    /// </summary>
    internal static class AlignmentExecutor
    {
        /// <summary>
        /// Alignment needs at least two elements and distribution at least three, because
        /// distribution keeps the two outermost elements fixed and needs an inner one to move.
        /// </summary>
        private const int MinimumNoOfElementsForAlignment = 2;
        private const int MinimumNoOfElementsForDistribution = 3;
        /// <summary>
        /// Integer divisor, so the center computed in GetCenterPosition truncates toward zero, for
        /// example a span of 81 gives a half of 40.
        /// </summary>
        private const int MidPoint = 2;
        /// <summary>
        /// Floating divisor for half an element's size, so the half can be rounded with RoundToInt
        /// instead of truncated.
        /// </summary>
        private const double DoubleMidPoint = 2d;

        /// <summary>
        /// CanExecute handler; the canvas found by the private overload is discarded here and only
        /// the yes/no answer is reported.
        /// </summary>
        public static void CanAlign(object sender, CanExecuteRoutedEventArgs e)
        {
            ScreenCanvas screenCanvas;
            e.CanExecute = CanAlign(e, out screenCanvas);
        }

        /// <summary>
        /// Returns false when no canvas is resolved, when fewer than two elements are selected or
        /// any of them is immovable, or when the parent container lays out its children without
        /// absolute positioning. The resolved canvas is handed back so that Align can reuse it.
        /// </summary>
        private static bool CanAlign(RoutedEventArgs e, out ScreenCanvas screenCanvas)
        {
            screenCanvas = GetScreenCanvas(e);

            if (screenCanvas == null)
            {
                return false;
            }
            SelectedElementsCollection selectedItems = screenCanvas.SelectedItems;
            if (selectedItems.Count < MinimumNoOfElementsForAlignment ||
                selectedItems.ImmovableObjectCount > 0)
            {
                return false;
            }

            // Only the first selected element's parent is inspected. A null parent, meaning the
            // element sits at the root, counts as absolute positioning.
            IContainerElement container = selectedItems[0].GetParent();
            return (container == null || container.IsElementPositioningAbsolute);
        }

        /// <summary>
        /// CanExecute handler for both distribute commands; apart from the element count it follows
        /// the same rules as CanAlign.
        /// </summary>
        public static void CanDistribute(object sender, CanExecuteRoutedEventArgs e)
        {
            ScreenCanvas screenCanvas;
            e.CanExecute = CanDistribute(e, out screenCanvas);
        }

        /// <summary>
        /// Same checks as CanAlign except that it needs three or more selected elements.
        /// </summary>
        private static bool CanDistribute(RoutedEventArgs e, out ScreenCanvas screenCanvas)
        {
            screenCanvas = GetScreenCanvas(e);

            if (screenCanvas == null)
            {
                return false;
            }
            SelectedElementsCollection selectedItems = screenCanvas.SelectedItems;
            if (selectedItems.Count < MinimumNoOfElementsForDistribution ||
                selectedItems.ImmovableObjectCount > 0)
            {
                return false;
            }
            IContainerElement container = selectedItems[0].GetParent();
            return (container == null || container.IsElementPositioningAbsolute);
        }

        public static void AlignLeft(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Left, e);
        }

        public static void AlignCenter(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Center, e);
        }

        public static void AlignRight(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Right, e);
        }

        public static void AlignTop(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Top, e);
        }

        public static void AlignMiddle(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Middle, e);
        }

        public static void AlignBottom(object sender, ExecutedRoutedEventArgs e)
        {
            Align(AlignMode.Bottom, e);
        }

        /// <summary>
        /// Shared body of the six align handlers. It resolves the target coordinate, captures the
        /// old positions, moves the elements and records one undoable step named after the mode.
        /// </summary>
        private static void Align(AlignMode alignMode, RoutedEventArgs e)
        {
            ScreenCanvas screenCanvas;
            // The rules are checked again at execution time, because a command can be invoked
            // without a fresh CanExecute query.
            if (!CanAlign(e, out screenCanvas))
            {
                return;
            }
            // Determine orientation of the alignment operation and required position of alignment.
            (Orientation orientation, int requiredPosition) = GetOrientationAndRequiredPosition(screenCanvas, alignMode);


            UndoRedoDataCollection previousPositionalAttributes = GetUndoData(screenCanvas, orientation);

            // Perform the movement.
            UndoRedoDataCollection updatedPositionalAttributes = SetPosition(screenCanvas, alignMode, orientation, requiredPosition);

            // The previous data is captured before SetPosition runs, since capturing it afterwards
            // would record the new positions as the old ones.
            IUndoRedoStackProvider undoRedoStackProvider = screenCanvas.GetExtension<IUndoRedoStackProvider>();
            // The second argument is passed as null; the dataset pairs the positions captured
            // before the move with those produced by it.
            UndoRedoDataSet dataSet = new UndoRedoDataSet(GetCommandName(alignMode), null, previousPositionalAttributes, updatedPositionalAttributes);
            // When every element already sat on the target line, nothing is pushed and no empty
            // undo step is created.
            if (dataSet.IsChanged())
            {
                undoRedoStackProvider.PushDataToStackAsync(dataSet);
            }
        }

        /// <summary>
        /// Produces names such as "AlignLeft" or "AlignBottom" from the enum member name.
        /// </summary>
        private static string GetCommandName(AlignMode alignMode)
        {
            return $"Align{alignMode}";
        }

        public static void DistributeHorizontally(object sender, ExecutedRoutedEventArgs e)
        {
            Distribute(Orientation.Horizontal, e);
        }

        public static void DistributeVertically(object sender, ExecutedRoutedEventArgs e)
        {
            Distribute(Orientation.Vertical, e);
        }

        /// <summary>
        /// Shared body of both distribute handlers. The old positions come out of
        /// PrepareForDistribution rather than being captured separately.
        /// </summary>
        private static void Distribute(Orientation orientation, RoutedEventArgs e)
        {
            ScreenCanvas screenCanvas;
            if (!CanDistribute(e, out screenCanvas))
            {
                return;
            }
            (bool isNoActionRequired, IList<ElementInfo> elementsToArrange, double gap, double startPosition, UndoRedoDataCollection undoData) = PrepareForDistribution(screenCanvas, orientation);
            // Set when the outermost elements touch or overlap, so no space is left to share. The
            // method then returns without moving anything or pushing undo data.
            if (isNoActionRequired)
            {
                return;
            }
            // Only the inner elements move; the first and last keep their positions.
            UndoRedoDataCollection updatedPositionalAttributes = ApplySpacing(elementsToArrange, gap, startPosition, orientation);

            IUndoRedoStackProvider undoRedoStackProvider = screenCanvas.GetExtension<IUndoRedoStackProvider>();
            // Named "DistributeHorizontal" or "DistributeVertical" by the overload below.
            UndoRedoDataSet dataSet = new UndoRedoDataSet(GetCommandName(orientation), null, undoData, updatedPositionalAttributes);
            if (dataSet.IsChanged())
            {
                undoRedoStackProvider.PushDataToStackAsync(dataSet);
            }
        }

        private static string GetCommandName(Orientation orientation)
        {
            return $"Distribute{orientation}";
        }

        /// <summary>
        /// Maps each mode to an axis and a reference line. Top and Left use the smallest leading
        /// edge, Bottom and Right the largest trailing edge, and Middle and Center the midpoint of
        /// the selection's overall span.
        /// </summary>
        private static (Orientation orientation, int requiredPosition) GetOrientationAndRequiredPosition(ScreenCanvas screenCanvas, AlignMode alignMode)
        {
            Orientation orientation;
            int requiredPosition;
            switch (alignMode)
            {
                case AlignMode.Top:
                    {
                        orientation = Orientation.Vertical;
                        requiredPosition = GetMinPosition(screenCanvas, orientation);
                        break;
                    }
                case AlignMode.Middle:
                    {
                        orientation = Orientation.Vertical;
                        requiredPosition = GetCenterPosition(screenCanvas, orientation);
                        break;
                    }
                case AlignMode.Bottom:
                    {
                        orientation = Orientation.Vertical;
                        requiredPosition = GetMaxPosition(screenCanvas, orientation);
                        break;
                    }
                case AlignMode.Center:
                    {
                        orientation = Orientation.Horizontal;
                        requiredPosition = GetCenterPosition(screenCanvas, orientation);
                        break;
                    }
                case AlignMode.Right:
                    {
                        orientation = Orientation.Horizontal;
                        requiredPosition = GetMaxPosition(screenCanvas, orientation);
                        break;
                    }
                // Covers AlignMode.Left, the only member that no case above names.
                default:
                    {
                        orientation = Orientation.Horizontal;
                        requiredPosition = GetMinPosition(screenCanvas, orientation);
                        break;
                    }
            }
            return (orientation, requiredPosition);
        }

        /// <summary>
        /// A null Left or Top is read as 0. For lefts of 30, 10 and 50 this returns 10.
        /// </summary>
        private static int GetMinPosition(ScreenCanvas screenCanvas, Orientation orientation)
        {
            return screenCanvas.SelectedItems.Min(e => orientation == Orientation.Horizontal ? e.Left.GetValueOrDefault() : e.Top.GetValueOrDefault());
        }

        /// <summary>
        /// Takes the largest far edge, so elements spanning 10..30 and 50..90 give 90.
        /// </summary>
        private static int GetMaxPosition(ScreenCanvas screenCanvas, Orientation orientation)
        {
            return screenCanvas.SelectedItems.Max(e => orientation == Orientation.Horizontal ? e.Left.GetValueOrDefault() + e.ActualWidth : e.Top.GetValueOrDefault() + e.ActualHeight);
        }

        /// <summary>
        /// For spans 10..30 and 50..90, min is 10 and max is 90, so the result is 10 + 80 / 2 = 50.
        /// Null positions count as 0.
        /// </summary>
        private static int GetCenterPosition(ScreenCanvas screenCanvas, Orientation orientation)
        {
            int min = int.MaxValue, max = int.MinValue;
            foreach (var e in screenCanvas.SelectedItems)
            {
                if (orientation == Orientation.Horizontal)
                {
                    min = Math.Min(min, e.Left.GetValueOrDefault());
                    max = Math.Max(max, e.Left.GetValueOrDefault() + e.ActualWidth);
                }
                else
                {
                    min = Math.Min(min, e.Top.GetValueOrDefault());
                    max = Math.Max(max, e.Top.GetValueOrDefault() + e.ActualHeight);
                }
            }
            // Uses integer division, so an odd span rounds the center down toward min.
            return min + (max - min) / MidPoint;
        }


        /// <summary>
        /// Captures positions before an alignment. When the first selected element's parent is a
        /// GroupGraphicVisual, the group builds the data itself. Otherwise only the coordinate on
        /// the affected axis is stored for each element, keyed by its Id.
        /// </summary>
        private static UndoRedoDataCollection GetUndoData(ScreenCanvas screenCanvas, Orientation orientation)
        {
            // Only the first element's parent is tested, and the result applies to the whole
            // selection.
            if (screenCanvas.SelectedItems.FirstOrDefault()?.GetParent() is GroupGraphicVisual visual)
            {
                return visual.PrepareUndoRedoDataForElementPositionalPropertyChange(screenCanvas.SelectedItems);
            }
            else if (orientation == Orientation.Horizontal)
            {
                // Horizontal alignment changes only Left, so Top is not recorded.
                List<HorizontalUndoData> previousPositionalAttributes = new List<HorizontalUndoData>();
                previousPositionalAttributes.AddRange(screenCanvas.SelectedItems.Select(e => new HorizontalUndoData(e.Left, e.Id)));
                return new UndoRedoDataCollection(previousPositionalAttributes.Count, previousPositionalAttributes);
            }
            else
            {
                // Vertical alignment changes only Top, so Left is not recorded.
                List<VerticalUndoData> previousPositionalAttributes = new List<VerticalUndoData>();
                previousPositionalAttributes.AddRange(screenCanvas.SelectedItems.Select(e => new VerticalUndoData(e.Top, e.Id)));
                return new UndoRedoDataCollection(previousPositionalAttributes.Count, previousPositionalAttributes);
            }
        }

        /// <summary>
        /// Moves every selected element onto the target line and returns data describing the new
        /// positions. It has the same shape as GetUndoData so that the before and after collections
        /// match.
        /// </summary>
        private static UndoRedoDataCollection SetPosition(ScreenCanvas screenCanvas, AlignMode alignMode, Orientation orientation, int requiredPosition)
        {
            // This branch must agree with the one in GetUndoData. For groups, the data is rebuilt
            // by the group after the moves instead of being taken from SetElementPosition.
            if (screenCanvas.SelectedItems.FirstOrDefault()?.GetParent() is GroupGraphicVisual visual)
            {
                if (orientation == Orientation.Horizontal)
                {
                    // Elements are moved in descending order of their far edge on the affected
                    // axis. A null Left makes the sort key null, which orders last when
                    // descending.
                    screenCanvas.SelectedItems.OrderByDescending(e => e.Left + e.ActualWidth).DoForAll(e => SetElementPosition(e, alignMode, orientation, requiredPosition));
                }
                else
                {
                    screenCanvas.SelectedItems.OrderByDescending(e => e.Top + e.ActualHeight).DoForAll(e => SetElementPosition(e, alignMode, orientation, requiredPosition));
                }
                return visual.PrepareUndoRedoDataForElementPositionalPropertyChange(screenCanvas.SelectedItems);
            }
            else
            {
                // Non-group path, where each SetElementPosition call yields the undo entry for its
                // element.
                List<AlignmentUndoRedoData> undoRedoDataList = new List<AlignmentUndoRedoData>();
                if (orientation == Orientation.Horizontal)
                {
                    // Select is lazy, so the moves actually happen while AddRange enumerates the
                    // query.
                    undoRedoDataList.AddRange(screenCanvas.SelectedItems.OrderByDescending(e => e.Left + e.ActualWidth)
                                                                    .Select(e => SetElementPosition(e, alignMode, orientation, requiredPosition)));
                }
                else
                {
                    undoRedoDataList.AddRange(screenCanvas.SelectedItems.OrderByDescending(e => e.Top + e.ActualHeight)
                                                           .Select(e => SetElementPosition(e, alignMode, orientation, requiredPosition)));
                }
                return new UndoRedoDataCollection(undoRedoDataList.Count, undoRedoDataList);
            }
        }

        /// <summary>
        /// Turns the reference line into the element's own Left or Top by subtracting the part of
        /// the element that lies before the line, assigns it, and returns the new value as undo
        /// data.
        /// </summary>
        private static AlignmentUndoRedoData SetElementPosition(IElement element, AlignMode alignMode, Orientation orientation, int requiredPosition)
        {
            // Left and Top need no adjustment, because the reference line already is the element's
            // edge. For Right with a line at 90 and a width of 20, Left becomes 70. For Center
            // with a line at 50 and a width of 20, Left becomes 40.
            switch (alignMode)
            {
                case AlignMode.Center:
                    {
                        requiredPosition -= (element.ActualWidth / DoubleMidPoint).RoundToInt();
                        break;
                    }
                case AlignMode.Middle:
                    {
                        requiredPosition -= (element.ActualHeight / DoubleMidPoint).RoundToInt();
                        break;
                    }
                case AlignMode.Right:
                    {
                        requiredPosition -= element.ActualWidth;
                        break;
                    }
                case AlignMode.Bottom:
                    {
                        requiredPosition -= element.ActualHeight;
                        break;
                    }
            }
            // Orientation rather than the mode picks which coordinate is written, so the two must
            // come from the same GetOrientationAndRequiredPosition call.
            if (orientation == Orientation.Vertical)
            {
                element.Top = requiredPosition;
                return new VerticalUndoData(requiredPosition, element.Id);
            }
            element.Left = requiredPosition;
            return new HorizontalUndoData(requiredPosition, element.Id);
        }

        /// <summary>
        /// Builds laid-out bounds for every selected element, finds the two outermost ones and
        /// collects the current positions as undo data. It returns a flag meaning "do nothing"
        /// together with the ordered list, the gap and the starting coordinate.
        /// </summary>
        private static (bool NoActionRequired, IList<ElementInfo> ElementsToArrange, double Gap, double StartPosition, UndoRedoDataCollection undoData) PrepareForDistribution(ScreenCanvas screenCanvas, Orientation orientation)
        {
            // Filled as a side effect of GetFirstAndLastElement, one entry for each selected
            // element in selection order.
            UndoRedoDataCollection undoData = new UndoRedoDataCollection(screenCanvas.SelectedItems.Count);
            // Bounds are measured once here, before anything moves, and ApplySpacing relies on
            // these pre-move sizes.
            var orderedItems = screenCanvas.SelectedItems.Select(element => new ElementInfo(screenCanvas, element)).ToArray();
            (ElementInfo elementFirst, ElementInfo elementLast) = GetFirstAndLastElement(orderedItems, orientation, undoData);
            // Also catches the case where a single element holds both the smallest leading edge
            // and the largest trailing edge. First and last are then the same object, and its own
            // right edge is at least its left edge.
            if (Overlaps(elementFirst, elementLast, orientation))
            {
                return (NoActionRequired: true, ElementsToArrange: null, Gap: 0, StartPosition: 0, undoData: null);
            }
            // The first and last entries must be the fixed outer elements, because ApplySpacing
            // skips exactly index 0 and the final index.
            IList<ElementInfo> itemsToArrange = OrderItemsToArrange(orderedItems, elementFirst, elementLast, orientation);

            // Computed from the pre-move bounds; it can be negative when the inner elements
            // together are longer than the free space.
            double gap = GetGap(itemsToArrange, screenCanvas, orientation);
            double startPosition = GetDistributionStartPosition(elementFirst, orientation);
            return (NoActionRequired: false, ElementsToArrange: itemsToArrange, Gap: gap, StartPosition: startPosition, undoData: undoData);
        }

        /// <summary>
        /// Picks the element with the smallest leading edge as first and the one with the largest
        /// trailing edge as last. The comparisons are strict, so on a tie the element met earlier
        /// in selection order wins.
        /// </summary>
        private static (ElementInfo FirstElement, ElementInfo LastElement) GetFirstAndLastElement(ElementInfo[] items, Orientation orientation, UndoRedoDataCollection undoData)
        {
            // These initial picks are replaced on the first iteration, because any finite edge is
            // below double.MaxValue and above double.MinValue.
            ElementInfo elementFirst = items[0];
            ElementInfo elementLast = items[items.Length - 1];
            double firstExtent = double.MaxValue;
            double lastExtent = double.MinValue;

            foreach (var elementInfo in items)
            {
                (double min, double max) = SetExtentsAndAddPropertiesToUndoData(orientation, elementInfo, firstExtent, lastExtent, undoData);

                // The helper returns the running minimum, so this is true only when this element's
                // edge is strictly smaller than every edge before it.
                if (min < firstExtent)
                {
                    firstExtent = min;
                    elementFirst = elementInfo;
                }

                if (max > lastExtent)
                {
                    lastExtent = max;
                    elementLast = elementInfo;
                }
            }
            return (elementFirst, elementLast);
        }

        /// <summary>
        /// Dispatches on orientation. Each branch also appends the element's current Left or Top to
        /// the undo data, so every element is recorded exactly once during the scan.
        /// </summary>
        private static (double currentMin, double currentMax) SetExtentsAndAddPropertiesToUndoData(Orientation orientation, ElementInfo elementInfo, double currentMin, double currentMax, UndoRedoDataCollection undoData)
        {
            (double min, double max) = orientation == Orientation.Horizontal ? SetExtentsForHorizontal(elementInfo, currentMin, currentMax, undoData) : SetExtentsForVertical(elementInfo, currentMin, currentMax, undoData);
            return (min, max);
        }

        /// <summary>
        /// Uses laid-out bounds for the extents but records the element's own Top property, which
        /// is what an undo restores.
        /// </summary>
        private static (double currentMin, double currentMax) SetExtentsForVertical(ElementInfo elementInfo, double currentMin, double currentMax, UndoRedoDataCollection undoData)
        {
            undoData.Add(new VerticalUndoData(elementInfo.Element.Top, elementInfo.Element.Id));
            Rect bounds = elementInfo.Bounds;
            double min = Math.Min(currentMin, bounds.Top);
            double max = Math.Max(currentMax, bounds.Bottom);
            return (min, max);
        }

        private static (double currentMin, double currentMax) SetExtentsForHorizontal(ElementInfo elementInfo, double currentMin, double currentMax, UndoRedoDataCollection undoData)
        {
            undoData.Add(new HorizontalUndoData(elementInfo.Element.Left, elementInfo.Element.Id));
            Rect bounds = elementInfo.Bounds;
            double min = Math.Min(currentMin, bounds.Left);
            double max = Math.Max(currentMax, bounds.Right);
            return (min, max);
        }

        /// <summary>
        /// True when the first element's trailing edge reaches or passes the last element's leading
        /// edge, which leaves no room between them.
        /// </summary>
        private static bool Overlaps(ElementInfo elementFirst, ElementInfo elementLast, Orientation orientation)
        {
            Rect firstBounds = elementFirst.Bounds;
            Rect lastBounds = elementLast.Bounds;
            // Touching edges, such as a first right edge of 50 and a last left edge of 50, count
            // as overlapping.
            return (orientation == Orientation.Horizontal) ? (firstBounds.Right >= lastBounds.Left) : (firstBounds.Bottom >= lastBounds.Top);
        }

        /// <summary>
        /// Free space between the two outer elements, minus the lengths of the inner ones, divided
        /// by the number of gaps.
        /// </summary>
        private static double GetGap(IList<ElementInfo> elements, ScreenCanvas screenCanvas, Orientation orientation)
        {
            Rect firstBounds = elements.First().Bounds;
            Rect lastBounds = elements.Last().Bounds;

            // Distance from the first element's trailing edge to the last element's leading edge.
            double totalSpace = (orientation == Orientation.Horizontal)
                ? lastBounds.Left - firstBounds.Right
                : lastBounds.Top - firstBounds.Bottom;
            // The outer lengths are subtracted back out, so only the inner elements count.
            double totalElementLength = (orientation == Orientation.Horizontal)
                ? elements.Sum(element => element.Bounds.Width) - firstBounds.Width - lastBounds.Width
                : elements.Sum(element => element.Bounds.Height) - firstBounds.Height - lastBounds.Height;

            // n elements have n - 1 gaps. With outer spans 0..10 and 90..100 and inner widths 20
            // and 10, the result is (80 - 30) / 3 ≈ 16.67.
            return (totalSpace - totalElementLength) / (screenCanvas.SelectedItems.Count - 1);
        }

        /// <summary>
        /// Inner elements are laid out starting from the first element's trailing edge.
        /// </summary>
        private static double GetDistributionStartPosition(ElementInfo elementFirst, Orientation orientation)
        {
            Rect firstBounds = elementFirst.Bounds;
            return (orientation == Orientation.Horizontal) ? firstBounds.Right : firstBounds.Bottom;
        }

        /// <summary>
        /// Returns the first element, then the inner elements sorted by leading edge, then the
        /// last, so the inner elements keep their relative order along the axis.
        /// </summary>
        private static IList<ElementInfo> OrderItemsToArrange(ElementInfo[] items, ElementInfo elementFirst, ElementInfo elementLast, Orientation orientation)
        {
            var itemsToArrange = new List<ElementInfo>(items.Length) { elementFirst };
            // Reference comparison; each ElementInfo is a distinct object, so only the two outer
            // entries are excluded.
            itemsToArrange.AddRange(items.Where(e => e != elementFirst && e != elementLast)
                                         .OrderBy(e => orientation == Orientation.Horizontal ? e.Bounds.Left : e.Bounds.Top));
            itemsToArrange.Add(elementLast);

            return itemsToArrange;
        }

        /// <summary>
        /// Walks the ordered list and places each inner element one gap past the previous trailing
        /// edge. Entries are added for every element, outer ones included, so that this collection
        /// covers the same elements as the captured undo data.
        /// </summary>
        private static UndoRedoDataCollection ApplySpacing(IList<ElementInfo> elementsToArrange,
            double gap, double startPosition, Orientation orientation)
        {
            UndoRedoDataCollection updatedProperties = new UndoRedoDataCollection(elementsToArrange.Count);

            // Continuing the GetGap example: 10 + 16.67 places the first inner element at about
            // 26.67, and its width brings the position to 46.67. The next lands at 63.33 and ends
            // at 73.33, and one more gap reaches 90, the last element's left edge.
            var runningPosition = startPosition;

            switch (orientation)
            {
                case Orientation.Horizontal:
                    {
                        for (int i = 0; i < elementsToArrange.Count; i++)
                        {
                            // The outer elements are excluded from moving but still fall through
                            // to the undo entry below.
                            if (i > 0 && i < elementsToArrange.Count - 1)
                            {
                                IElement element = elementsToArrange[i].Element;
                                Rect bounds = elementsToArrange[i].Bounds;

                                runningPosition += gap;
                                // Parses as (bounds.Left - element.Left) ?? 0. It is the offset
                                // between the laid-out bounds and the Left property, for example
                                // from a transform, and it is 0 when Left is null.
                                double partOfElementOnCanvas = bounds.Left - element.Left ?? 0;

                                // The offset is removed so that the laid-out edge, not the raw
                                // Left value, lands on the running position.
                                elementsToArrange[i].Element.Left = (runningPosition - partOfElementOnCanvas).RoundToInt();
                                runningPosition += bounds.Width;
                            }
                            // The value read back is the rounded Left actually assigned, not the
                            // unrounded running position.
                            updatedProperties.Add(new HorizontalUndoData(elementsToArrange[i].Element.Left, elementsToArrange[i].Element.Id));
                        }
                        break;
                    }
                case Orientation.Vertical:
                    {
                        for (int i = 0; i < elementsToArrange.Count; i++)
                        {
                            if (i > 0 && i < elementsToArrange.Count - 1)
                            {
                                IElement element = elementsToArrange[i].Element;
                                Rect bounds = elementsToArrange[i].Bounds;

                                runningPosition += gap;
                                // Vertical counterpart of the offset above, 0 when Top is null.
                                double partOfElementOnCanvas = bounds.Top - element.Top ?? 0;

                                elementsToArrange[i].Element.Top = (runningPosition - partOfElementOnCanvas).RoundToInt();
                                runningPosition += bounds.Height;
                            }
                            updatedProperties.Add(new VerticalUndoData(elementsToArrange[i].Element.Top, elementsToArrange[i].Element.Id));
                        }
                        break;
                    }
                default:
                    {
                        // Reached only for an Orientation value outside Horizontal and Vertical.
                        throw new ArgumentOutOfRangeException(nameof(orientation), orientation, null);
                    }
            }
            return updatedProperties;
        }

        /// <summary>
        /// Returns null when no command target provider is registered, which makes both Can checks
        /// report false.
        /// </summary>
        private static ScreenCanvas GetScreenCanvas(RoutedEventArgs e)
        {
            return EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
        }

        /// <summary>
        /// Describes an element to be aligned.
        /// </summary>
        private sealed class ElementInfo
        {
            /// <summary>
            /// Bounds are computed once here and never refreshed, so they describe the element as
            /// laid out at construction time.
            /// </summary>
            public ElementInfo(ScreenCanvas screenCanvas, IElement element)
            {
                if (screenCanvas == null)
                {
                    throw new ArgumentNullException(nameof(screenCanvas));
                }
                Element = element ?? throw new ArgumentNullException(nameof(element));
                // For a rotated or scaled visual, TransformBounds returns the axis-aligned box
                // around the transformed rectangle, which can be larger than ActualWidth by
                // ActualHeight.
                Bounds = GetElementBounds(screenCanvas, element);
            }

            public IElement Element { get; }

            /// <summary>
            /// Gets the bounds of this element's visual object relative to
            /// its parent's visual object (root element's visual object is considered
            /// parent to the root element).
            /// </summary>
            public Rect Bounds { get; }

            /// <summary>
            /// Returns the bounding rectangle of <paramref name="element"/> as layed out in
            /// the system, relative to <paramref name="screenCanvas"/>. Usually equal to
            /// <paramref name="element"/> position and size on the canvas.
            /// </summary>
            private static Rect GetElementBounds(ScreenCanvas screenCanvas, IElement element)
            {
                // The rectangle starts at the visual's own origin and is then mapped into the
                // parent's coordinate space.
                Visual visual = element.ToVisual();
                // Root-level elements have no parent visual, so the canvas container serves as the
                // reference.
                Visual parentVisual = element.GetParent().AsVisual() ?? screenCanvas.Container;
                // TransformToAncestor throws InvalidOperationException when parentVisual is not an
                // ancestor of visual.
                return visual.TransformToAncestor(parentVisual).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            }
        }



        /// <summary>
        /// Member names feed GetCommandName directly, so renaming a member changes the recorded
        /// undo command name.
        /// </summary>
        private enum AlignMode
        {
            Left,
            Center,
            Right,
            Top,
            Middle,
            Bottom,
        }

        /// <summary>
        /// Stores one nullable coordinate for one element id. Left or Top is chosen by the
        /// subclass.
        /// </summary>
        private abstract class AlignmentUndoRedoData : UndoRedoData
        {
            protected int? Position { get; }

            protected AlignmentUndoRedoData(int? position, Guid elementId) : base(elementId)
            {
                Position = position;
            }

            /// <summary>
            /// Compares only the stored position, not the type, so horizontal and vertical data
            /// with equal positions compare as equal here.
            /// </summary>
            protected override bool Equals(UndoRedoData other)
            {
                if (other is AlignmentUndoRedoData item)
                {
                    return item.Position == Position;
                }
                return false;
            }

            /// <summary>
            /// A null position hashes to 0, which matches the position-only equality above.
            /// </summary>
            protected override int GetHashCodeInternal()
            {
                return Position?.GetHashCode() ?? 0;
            }
        }


        private sealed class HorizontalUndoData : AlignmentUndoRedoData
        {
            public HorizontalUndoData(int? position, Guid elementId) : base(position, elementId) { }

            /// <summary>
            /// Reports the nested path "Location.Left" as the only affected property.
            /// </summary>
            private static readonly IList<string> AffectedProperties =
                Array.AsReadOnly(new[] { $"{nameof(IElement.Location)}.{nameof(IElement.Left)}" });

            public override IList<string> GetAffectedPropertyNames()
            {
                return AffectedProperties;
            }

            /// <summary>
            /// Writes the stored value straight back, so a recorded null restores a null Left.
            /// </summary>
            protected override void OnApplyData(IElement element, out ICollection<string> changedProperties)
            {
                element.Left = Position;
                // It is known in advance exactly which properties should be
                // marked as changed.
                changedProperties = new[] { nameof(IElement.Left) };
            }
        }

        /// <summary>
        /// Vertical counterpart of HorizontalUndoData; it records and restores only Top.
        /// </summary>
        private sealed class VerticalUndoData : AlignmentUndoRedoData
        {
            public VerticalUndoData(int? position, Guid elementId) : base(position, elementId) { }

            private static readonly IList<string> AffectedProperties =
                Array.AsReadOnly(new[] { $"{nameof(IElement.Location)}.{nameof(IElement.Top)}" });

            public override IList<string> GetAffectedPropertyNames()
            {
                return AffectedProperties;
            }

            protected override void OnApplyData(IElement element, out ICollection<string> changedProperties)
            {
                element.Top = Position;
                // It is known in advance exactly which properties should be
                // marked as changed.
                changedProperties = new[] { nameof(IElement.Top) };
            }
        }
    }
}
