/*
 * Shared logic for the group and ungroup undo commands, moving elements between their parent
 * collection and a group container while recording what is needed to reverse each step. Grouping
 * checks the elements, measures their combined bounds, records their z-order slot, builds the
 * group element and rebases the children into its coordinates. Ungrouping moves the children back
 * out, restoring exact earlier geometry where it has it and otherwise deriving positions from the
 * group's offset and rotation. Each direction writes the fields the other reads (GroupId, group
 * name, Index, ElementIds, OriginalOrder and the position dictionaries), so alternating calls
 * rebuild the group with the same id and name. Both directions run inside an editor action and
 * then notify the screen service of the added or deleted group model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    public abstract class GroupUnGroupCommand : ScreenElementUndoableCommand
    {
        /// <summary>
        /// Child geometry inside the group, captured per child on ungroup and reapplied on regroup,
        /// so those children keep their exact relative placement instead of being rebased by the
        /// group origin.
        /// </summary>
        private readonly IDictionary<Guid, ElementPositionInfo> _groupedPosition = new Dictionary<Guid, ElementPositionInfo>();
        /// <summary>
        /// The group's own geometry, captured on ungroup. When set, a regroup applies it instead of
        /// sizing the group from the children's bounds.
        /// </summary>
        private ElementPositionInfo _groupContainerPosition;
        /// <summary>
        /// Taken from the group on ungroup or generated on the first grouping, then reused so every
        /// regroup keeps the same name.
        /// </summary>
        private string _groupName;
        /// <summary>
        /// Each element's geometry before the latest grouping. Ungroup restores these exactly and
        /// computes a position from the group only for elements missing here, as on the first
        /// ungroup of a group this command did not create.
        /// </summary>
        private IDictionary<Guid, ElementPositionInfo> _unGroupedPosition = new Dictionary<Guid, ElementPositionInfo>();

        /// <summary>
        /// -1 means the slot has not been computed yet. Otherwise it is where the group is inserted
        /// in the parent collection; ungroup also sets it to the group's index, so a regroup skips
        /// recomputing it.
        /// </summary>
        protected int Index { get; set; } = -1;

        /// <summary>
        /// Id given to the created group and looked up on ungroup. It is kept across undo and redo
        /// so both address the same element.
        /// </summary>
        protected Guid? GroupId { get; set; }

        protected IList<Guid> ElementIds { get; set; }

        /// <summary>
        /// Each grouped element's index in the parent collection before the first grouping. Ungroup
        /// puts children back at these indexes, or consecutively from the group's slot when this is
        /// null.
        /// </summary>
        protected Dictionary<Guid, int> OriginalOrder { get; set; }

        protected GroupUnGroupCommand(Guid screenId) : base(screenId, null)
        {
        }

        #region Group Element

        /// <summary>
        /// Arguments are checked here, outside the async method, so null errors throw at the call
        /// instead of inside the returned task. The task yields null when the elements cannot be
        /// grouped.
        /// </summary>
        public Task<IElement> PerformGroup(ScreenCanvas screenCanvas, IList<IElement> elements)
        {
            if (screenCanvas is null)
                throw new ArgumentNullException(nameof(screenCanvas));
            if (elements is null)
                throw new ArgumentNullException(nameof(elements));

            return PerformGroupCore(screenCanvas, elements);
        }

        private async Task<IElement> PerformGroupCore(ScreenCanvas screenCanvas, IList<IElement> elements)
        {
            var (elementsToGroup, parentContainer, previousPositions) = CreateElementListToGroup(screenCanvas, elements);
            // A null list means fewer than two elements, differing parents, or a parent without
            // absolute positioning. Nothing is changed in that case.
            if (elementsToGroup is null)
                return null;

            var nameGenerator = ScreenViewModel.GetNameGenerator(screenCanvas);

            using (screenCanvas.BeginAction(EditorAction.GroupObjects))
            {
                // Must run while the elements are still under the container in the visual tree,
                // before the removal below, because it transforms them to that ancestor.
                var bounds = GetBounds(screenCanvas, elementsToGroup, parentContainer);
                // Also runs before removal, because it reads the elements' positions in the parent
                // collection.
                UpdateIndexAndOriginalOrder(parentContainer, elements, screenCanvas);

                if (parentContainer != null)
                {
                    parentContainer.Children.RemoveAll(elements.Contains);
                }
                else
                {
                    screenCanvas.Children.RemoveAll(elements.Contains);
                }

                screenCanvas.SelectedItems.Clear();

                var groupElement = CreateGroupElement(nameGenerator);
                // A captured position exists only after an ungroup, so the rebuilt group takes the
                // exact geometry of the one that was dissolved.
                if (_groupContainerPosition != null)
                {
                    _groupContainerPosition.ApplyPositionsTo(groupElement);
                }
                else
                {
                    SetBounds(groupElement, bounds);
                }

                AddChildrenToGroup(groupElement, elementsToGroup, bounds);

                if (parentContainer != null)
                {
                    // Index counts only the remaining siblings, so the group takes the place of
                    // the last selected element.
                    parentContainer.Children.Insert(Index, groupElement);
                }
                else
                {
                    screenCanvas.Children.Insert(Index, groupElement);
                }

                // Clearing the ids makes a repeated grouping fail until an ungroup rebuilds them.
                // The pre-group snapshots become the restore data for that ungroup.
                ElementIds = null;
                _unGroupedPosition = previousPositions;

                var service = await UndoHelper.GetScreenServiceAsync(ScreenId).ConfigureAwait(true);
                await service.NotifyAddRangeAsync(new[] { groupElement.Cast<GraphicVisualBase>().Model }, new Domain.Core.Common.AddOperationOptions { IgnoreChildren = true }).ConfigureAwait(true);

                return groupElement;
            }
        }

        /// <summary>
        /// Index becomes the number of unselected siblings before the last selected element, and
        /// each selected element's index is recorded; the scan stops once all are found. Example:
        /// with siblings A,B,C,D,E and B,D selected, OriginalOrder is B→1 and D→3 and Index is 2,
        /// so after removal (A,C,E) the group is inserted between C and E. Once Index is set this
        /// does nothing, so the first grouping's values survive undo and redo.
        /// </summary>
        private void UpdateIndexAndOriginalOrder(IContainerElement parentContainer, IList<IElement> elements, ScreenCanvas screenCanvas)
        {
            var elementCollection = parentContainer?.Children ?? screenCanvas.Children;
            var ids = new HashSet<Guid>(elements.Select(x => x.Id));
            if (Index >= 0)
            {
                return;
            }

            Index = 0;
            OriginalOrder = new Dictionary<Guid, int>();
            var currentIndex = 0;
            foreach (var id in elementCollection.Select(x => x.Id))
            {
                if (ids.Remove(id))
                {
                    OriginalOrder.Add(id, currentIndex);
                    if (ids.Count == 0)
                    {
                        break;
                    }
                }
                else
                {
                    Index++;
                }

                currentIndex++;
            }
        }

        /// <summary>
        /// GroupId and the stored name are reused when present, so a regroup creates the element
        /// that undo and redo look up by id. The first call generates both and stores them.
        /// </summary>
        private IContainerElement CreateGroupElement(Bellero.Shared.UniqueNameGenerator nameGenerator)
        {
            var groupModel = (GraphicObject)ScreenDesignContext.Instance.PropertyObjectFactory.CreatePropertyObject(
                Domain.Core.Common.ObjectType.GraphicObject, "GroupObject", null, null);
            groupModel.UniqueId = GroupId ?? Guid.NewGuid();
            GroupId = groupModel.UniqueId;
            groupModel.Name = _groupName ?? (_groupName = nameGenerator.GetNextName("GroupObject"));

            return (IContainerElement)GraphicObjectFactory.CreateVisual(groupModel);
        }

        /// <summary>
        /// Returns the elements, their shared parent (null for top-level) and a geometry snapshot
        /// of each. It returns all nulls for fewer than two elements, a parent that is not a
        /// ContainerGraphicVisual with absolute positioning, or any element with a different
        /// parent.
        /// </summary>
        private static (IList<IElement> ElementsToGroup, IContainerElement ParentContainer, Dictionary<Guid, ElementPositionInfo> PreviousPositions) CreateElementListToGroup(ScreenCanvas screenCanvas, IList<IElement> elements)
        {
            if (elements is null || elements.Count < 2)
            {
                return (null, null, null);
            }

            var previousPositions = new Dictionary<Guid, ElementPositionInfo>(elements.Count);
            var elementsToGroup = new List<IElement>(screenCanvas.SelectedItems.Count);
            var firstParent = elements[0].GetParent();
            if (firstParent != null)
            {
                var parentVisual = firstParent.To<ContainerGraphicVisual>();
                if (parentVisual is null || !parentVisual.DoesSupportAbsolutionPositioning())
                {
                    return (null, null, null);
                }
            }

            elementsToGroup.Add(elements[0]);
            previousPositions[elements[0].Id] = new ElementPositionInfo(elements[0]);

            for (var index = 1; index < elements.Count; index++)
            {
                // Parents are compared by reference, and top-level elements all share a null
                // parent.
                if (!ReferenceEquals(firstParent, elements[index].GetParent()))
                    return (null, null, null);
                elementsToGroup.Add(elements[index]);
                previousPositions[elements[index].Id] = new ElementPositionInfo(elements[index]);
            }

            return (elementsToGroup, firstParent, previousPositions);
        }

        /// <summary>
        /// Applies the stored geometry and returns true. When no entry exists for the element's id,
        /// it leaves the element unchanged and returns false.
        /// </summary>
        private static bool SetPreviousPositionIfAvailable(IDictionary<Guid, ElementPositionInfo> previousPositions, IElement element)
        {
            if (!previousPositions.TryGetValue(element.Id, out var positionInfo))
                return false;
            positionInfo.ApplyPositionsTo(element);
            return true;
        }

        /// <summary>
        /// The origin is the group's Left/Top, or the rounded bounds when those are null. Children
        /// without a stored in-group position are rebased: with group Left 100, a child at Left 150
        /// becomes Left 50.
        /// </summary>
        private void AddChildrenToGroup(IContainerElement group, IList<IElement> elements, Rect bounds)
        {
            var groupLeft = group.Left ?? bounds.Left.RoundToInt();
            var groupTop = group.Top ?? bounds.Top.RoundToInt();

            elements.DoForAll(element =>
            {
                if (!SetPreviousPositionIfAvailable(_groupedPosition, element))
                {
                    element.Left = element.Left - groupLeft;
                    element.Top = element.Top - groupTop;
                }

                group.Children.Add(element);
            });
        }

        /// <summary>
        /// Starts from Rect.Empty and unions each element's rectangle mapped into the parent
        /// container, or the canvas container for top-level elements. Rotated or transformed
        /// elements contribute their enclosing axis-aligned box.
        /// </summary>
        private static Rect GetBounds(ScreenCanvas screenCanvas, IList<IElement> elements, IContainerElement parentContainer)
        {
            var container = parentContainer.AsVisual() ?? screenCanvas.Container;
            var bounds = Rect.Empty;
            foreach (var element in elements)
            {
                var transformToContainer = element.ToVisual().TransformToAncestor(container);
                var rect = transformToContainer.TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
                bounds.Union(rect);
            }

            return bounds;
        }

        private static void SetBounds(IElement groupElement, Rect bounds)
        {
            groupElement.Left = bounds.Left.RoundToInt();
            groupElement.Top = bounds.Top.RoundToInt();
            groupElement.Width = bounds.Width.RoundToInt();
            groupElement.Height = bounds.Height.RoundToInt();
        }

        /// <summary>
        /// Succeeds only when a group element was created. An element list that cannot be grouped
        /// gives (false, null).
        /// </summary>
        protected async Task<(bool Success, IList<IElement>)> GroupFromUndoData(ScreenCanvas screenCanvas)
        {
            var elementsToGroup = GetElementsToGroupOnUndo(screenCanvas);
            var groupElement = await PerformGroup(screenCanvas, elementsToGroup).ConfigureAwait(true);

            IList<IElement> data = null;
            if (groupElement != null)
            {
                data = new[] { groupElement };
            }

            return (data != null, data);
        }

        /// <summary>
        /// Throws InvalidDataException when no ids are recorded or when any id's lookup yields
        /// null.
        /// </summary>
        protected IList<IElement> GetElementsToGroupOnUndo(ScreenCanvas screenCanvas)
        {
            if (ElementIds == null)
            {
                throw ScreenElementUndoableCommand.InvalidDataException();
            }

            var elementsToGroup = new List<IElement>(ElementIds.Count);
            elementsToGroup.AddRange(
                ElementIds.Select(e =>
                    {
                        var element = screenCanvas.ElementLookup[e];
                        if (element == null)
                        {
                            throw ScreenElementUndoableCommand.InvalidDataException();
                        }

                        return element;
                    }));

            return elementsToGroup;
        }

        #endregion Group Element


        #region UnGroup Element

        /// <summary>
        /// Only the canvas is checked at the call. A null argument, an element that is not a group
        /// object, or an empty group makes the task yield null.
        /// </summary>
        public Task<IList<IElement>> PerformUnGroup(ScreenCanvas screenCanvas, IContainerElement group)
        {
            if (screenCanvas is null)
                throw new ArgumentNullException(nameof(screenCanvas));

            return PerformUnGroupCore(screenCanvas, group);
        }

        private async Task<IList<IElement>> PerformUnGroupCore(ScreenCanvas screenCanvas, IContainerElement group)
        {
            if (group is null || !group.IsGroupObject)
            {
                return null;
            }

            if (group.Children.Count == 0)
            {
                return null;
            }

            var groupModel = group.Cast<GraphicVisualBase>().Model;
            using (screenCanvas.BeginAction(EditorAction.UnGroupObjects))
            {
                // The group's geometry, id and name are recorded before it is dismantled, so a
                // regroup can recreate the same element.
                _groupContainerPosition = new ElementPositionInfo(group);
                var elementCollection = group.GetParent()?.Children ?? screenCanvas.Children;
                screenCanvas.SelectedItems.Clear();
                // Copied because the loop below empties group.Children, and this copy is what the
                // method returns.
                var children = new List<IElement>(group.Children);
                GroupId = group.Id;
                _groupName = groupModel.Name;
                ElementIds = new List<Guid>(group.Children.Count);
                var index = elementCollection.IndexOf(group);
                Index = index;
                while (group.Children.Count > 0)
                {
                    var child = group.Children[0];
                    group.Children.RemoveAt(0);
                    SetUnGroupedPosition(child, group);
                    // With OriginalOrder, each child returns to its pre-group index. Without it,
                    // children are inserted one after another from the group's slot, pushing the
                    // group behind them until it is removed. Example: group at 2 in A,C,G,E with
                    // children B,D gives A,C,B,D,E.
                    elementCollection.Insert(OriginalOrder != null ? OriginalOrder[child.Id] : index, child);
                    index++;
                    ElementIds.Add(child.Id);
                }

                elementCollection.Remove(group);

                var service = await UndoHelper.GetScreenServiceAsync(ScreenId).ConfigureAwait(true);
                await service.NotifyDeleteRangeAsync(new[] { groupModel }).ConfigureAwait(true);

                return children;
            }
        }

        /// <summary>
        /// Records the child's in-group geometry for a later regroup, then restores its pre-group
        /// geometry if known. Otherwise Left is group X plus child X plus the shift of the child's
        /// bounds center under RotatePointRelativeToTheCenterOfRect with the group's size and
        /// angle, and the group's angle is added to the child's. Example: group X 100, child X 20
        /// and a center shift of 30 give Left 150.
        /// </summary>
        private void SetUnGroupedPosition(IElement element, IContainerElement group)
        {
            _groupedPosition[element.Id] = new ElementPositionInfo(element);
            if (SetPreviousPositionIfAvailable(_unGroupedPosition, element))
            {
                return;
            }

            int offsetX = element.X;
            int offsetY = element.Y;

            var currentCenterPoint = element.GetBounds().Center();
            int angle = group.Angle;
            var referenceRect = new Rect(0, 0, group.ActualWidth, group.ActualHeight);
            var newCenterPoint = currentCenterPoint.RotatePointRelativeToTheCenterOfRect(referenceRect, angle);

            double deltaAngleX = (newCenterPoint.X - currentCenterPoint.X);
            double deltaAngleY = (newCenterPoint.Y - currentCenterPoint.Y);

            element.Left = (group.X + offsetX + deltaAngleX).RoundToInt();
            element.Top = (group.Y + offsetY + deltaAngleY).RoundToInt();
            element.Angle = (element.Angle + group.Angle).To360Angle();
        }

        /// <summary>
        /// Throws InvalidDataException when no group id is recorded or the id no longer resolves to
        /// a group container.
        /// </summary>
        protected Task<(bool Success, IList<IElement>)> UnGroupFromUndoData([NotNull] ScreenCanvas screenCanvas)
        {
            if (screenCanvas is null)
                throw new ArgumentNullException(nameof(screenCanvas));

            if (GroupId == null)
                throw ScreenElementUndoableCommand.InvalidDataException();

            if (screenCanvas.ElementLookup[GroupId.Value] is not IContainerElement { IsGroupObject: true } element)
                throw ScreenElementUndoableCommand.InvalidDataException();

            return UnGroupFromUndoDataCore(screenCanvas, element);
        }

        private async Task<(bool Success, IList<IElement>)> UnGroupFromUndoDataCore([NotNull] ScreenCanvas screenCanvas, IContainerElement group)
        {
            var data = await PerformUnGroup(screenCanvas, group).ConfigureAwait(true);
            // Success requires at least one child to have been moved out; a null or empty result
            // counts as failure.
            return (data is { Count: > 0 }, data);
        }

        #endregion UnGroup Element


        /// <summary>
        /// Read-only snapshot of an element's Left, Top, Angle, Width and Height. Applying it
        /// writes all five back, null values included.
        /// </summary>
        private sealed class ElementPositionInfo
        {
            private int? Left { get; }
            private int? Top { get; }
            private int Angle { get; }
            private int? Width { get; }
            private int? Height { get; }

            public ElementPositionInfo(IElement element)
            {
                Left = element.Left;
                Top = element.Top;
                Angle = element.Angle;
                Width = element.Width;
                Height = element.Height;
            }

            public void ApplyPositionsTo(IElement element)
            {
                element.Left = Left;
                element.Top = Top;
                element.Angle = Angle;
                element.Width = Width;
                element.Height = Height;
            }
        }
    }
}
