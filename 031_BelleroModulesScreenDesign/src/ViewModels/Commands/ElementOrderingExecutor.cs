/*
 * Decides whether the z-order commands (to front, forward, backward, to back) may run on the
 * canvas selection, and carries them out by moving each selected element within its parent's child
 * collection. The CanExecute handlers share CanChangeOrder for the common checks. Each Execute
 * handler sorts the selection by current child index and records each element's id and index
 * before and after the moves. Both sets are pushed as one undo step, and only when at least one
 * move happened. Undo and redo replay an entry by removing the element and reinserting it at the
 * stored index.
 */
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using BRASANO.Core.GraphicObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
  internal static class ElementOrderingExecutor
  {
    #region CanExecute
    public static void CanBringToFront(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      if (!CanChangeOrder(e, out ScreenCanvas screenCanvas))
      {
        return;
      }

      // Only the first selected element's parent is inspected here; for a multi-selection the
      // decision is handed to CheckSequenceOfSelectedItems.
      var element = screenCanvas.SelectedItems[0];
      var parent = element.GetParent() as ContainerGraphicVisual;
      if (parent is null)
      {
        return;
      }

      int index = parent.Children.IndexOf(element);
      int count = parent.Children.Count;

      // With one element selected, the command is enabled unless that element is already last
      // (topmost); index 3 of 4 children gives false.
      e.CanExecute = screenCanvas.SelectedItems.Count > 1
        ? CheckSequenceOfSelectedItems(screenCanvas, EditorAction.BringForward)
        : index < count - 1;
    }

    public static void CanSendToBack(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      if (!CanChangeOrder(e, out ScreenCanvas screenCanvas))
      {
        return;
      }

      var element = screenCanvas.SelectedItems[0];
      var parent = element.GetParent() as ContainerGraphicVisual;
      if (parent is null)
      {
        return;
      }

      int index = parent.Children.IndexOf(element);
      // With one element selected, the command is enabled unless that element already sits at
      // index 0 (bottom).
      e.CanExecute = screenCanvas.SelectedItems.Count > 1
        ? CheckSequenceOfSelectedItems(screenCanvas, EditorAction.SendBackward)
        : index > 0;
    }

    /// <summary>
    /// Forward is enabled under exactly the same conditions as to-front.
    /// </summary>
    public static void CanBringForward(object sender, CanExecuteRoutedEventArgs e)
    {
      CanBringToFront(sender, e);
    }

    public static void CanSendBackward(object sender, CanExecuteRoutedEventArgs e)
    {
      CanSendToBack(sender, e);
    }

    /// <summary>
    /// Returns true when the selected elements are not already a contiguous block at the top
    /// (BringForward) or the bottom (any other action). With children A,B,C,D and C,D selected, the
    /// reversed lists D,C,B,A and D,C match, so the result is false. With B,D selected, the second
    /// entries C and B differ, so it is true.
    /// </summary>
    private static bool CheckSequenceOfSelectedItems(ScreenCanvas screenCanvas, EditorAction action)
    {
      var correctOrder = screenCanvas.SelectedItems[0].GetParent().Children.ToList();
      var possibleElements = screenCanvas.SelectedItems
        .OrderBy(z => correctOrder.IndexOf(z))
        .ToList();

      // If every child is selected, there is no unselected element to move past, so the order
      // cannot change.
      if (correctOrder.Count == possibleElements.Count)
      {
        return false;
      }

      if (action == EditorAction.BringForward)
      {
        correctOrder.Reverse();
        possibleElements.Reverse();
      }

      for (int i = 0; i < possibleElements.Count && i < correctOrder.Count; i++)
      {
        if (possibleElements[i] != correctOrder[i])
        {
          return true;
        }
      }

      return false;
    }

    private static bool CanChangeOrder(RoutedEventArgs e, out ScreenCanvas screenCanvas)
    {
      screenCanvas = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return false;
      }

      var selectedItems = screenCanvas.SelectedItems;

      if (selectedItems.Count == 0)
      {
        return false;
      }

      // Disabled when the first element's parent is not a ContainerGraphicVisual, has at most one
      // child, or the selection holds any immovable object.
      if (screenCanvas.SelectedItems[0].GetParent() is not ContainerGraphicVisual parent || parent.Children.Count <= 1 || selectedItems.ImmovableObjectCount > 0)
      {
        return false;
      }

      return true;
    }
    #endregion CanExecute

    #region Execute
    public static void BringToFront(object sender, ExecutedRoutedEventArgs e)
    {
      var screenCanvas = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      using (screenCanvas.BeginAction(EditorAction.BringToFront))
      {
        var allChildren = screenCanvas.SelectedItems[0].GetParent().Children;
        // Ascending order keeps the selected elements' relative order, because each is appended in
        // turn. A,B,C,D with A and C selected becomes B,C,D,A and then B,D,A,C.
        var elements = screenCanvas.SelectedItems.OrderBy(z => allChildren.IndexOf(z)).ToList();

        var undoableData = GetUndoRedoData(elements);
        // Select is deferred, so GetElementInfo reads each element's index only when the chain
        // below reaches it, after the earlier moves.
        var elementPropertyChanges = elements.Select(GetElementInfo);

        bool changed = false;
        elementPropertyChanges
        .Where(element => element.Index < element.ParentCollection.Count - 1)
        .DoForAll(i => { if (ChangeOrder(i.Element, i.ParentCollection, i.Index, i.ParentCollection.Count - 1)) changed = true; });

        var redoableData = GetUndoRedoData(elements);
        // Reversal puts redo entries in descending index order. Replayed in list order with
        // remove-and-insert, C@3 then A@2 turns A,B,C,D back into B,D,A,C, whereas A@2 first would
        // not.
        redoableData.Reverse();

        if (changed)
        {
          PushToStack(screenCanvas, undoableData, redoableData, EditorAction.BringToFront);
        }
      }
    }

    public static void BringForward(object sender, ExecutedRoutedEventArgs e)
    {
      var screenCanvas = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      using (screenCanvas.BeginAction(EditorAction.BringForward))
      {
        var allChildren = screenCanvas.SelectedItems[0].GetParent().Children;
        // The highest element goes first, so it vacates room for a selected element below it:
        // A,B,C,D with B,C selected becomes A,B,D,C and then A,D,B,C.
        var elements = screenCanvas.SelectedItems.OrderBy(z => allChildren.IndexOf(z)).Reverse().ToList();

        var undoableData = GetUndoRedoData(elements);
        undoableData.Reverse();
        var elementPropertyChanges = elements.Select(GetElementInfo);
        bool changed = false;
        // Elements already on top, or whose upper neighbour is selected, are skipped, so a block
        // pressed against the top stays put. The neighbour is read at enumeration time, after the
        // earlier moves.
        elementPropertyChanges
          .Where(element => element.Index < element.ParentCollection.Count - 1 && !elements.Contains(element.ParentCollection[element.Index + 1]))
          .DoForAll(i => { if (ChangeOrder(i.Element, i.ParentCollection, i.Index, i.Index + 1)) changed = true; });

        var redoableData = GetUndoRedoData(elements);

        if (changed)
        {
          PushToStack(screenCanvas, undoableData, redoableData, EditorAction.BringForward);
        }
      }
    }

    public static void SendToBack(object sender, ExecutedRoutedEventArgs e)
    {
      var screenCanvas = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      using (screenCanvas.BeginAction(EditorAction.SendToBack))
      {
        var allChildren = screenCanvas.SelectedItems[0].GetParent().Children;
        // Processed from the highest index down, each element is inserted at 0, so relative order
        // survives: B and D selected in A,B,C,D give D,A,B,C and then B,D,A,C.
        var elements = screenCanvas.SelectedItems.OrderBy(z => allChildren.IndexOf(z)).Reverse().ToList();

        var undoableData = GetUndoRedoData(elements);
        var elementPropertyChanges = elements.Select(GetElementInfo);

        bool changed = false;
        elementPropertyChanges
          .Where(element => element.Index > 0)
          .DoForAll(i => { if (ChangeOrder(i.Element, i.ParentCollection, i.Index, 0)) changed = true; });

        var redoableData = GetUndoRedoData(elements);
        redoableData.Reverse();

        if (changed)
        {
          PushToStack(screenCanvas, undoableData, redoableData, EditorAction.SendToBack);
        }
      }
    }

    public static void SendBackward(object sender, ExecutedRoutedEventArgs e)
    {
      var screenCanvas = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      using (screenCanvas.BeginAction(EditorAction.SendBackward))
      {
        var allChildren = screenCanvas.SelectedItems[0].GetParent().Children;
        var elements = screenCanvas.SelectedItems.OrderBy(z => allChildren.IndexOf(z)).ToList();

        var undoableData = GetUndoRedoData(elements);
        undoableData.Reverse();
        var elementPropertyChanges = elements.Select(GetElementInfo);
        bool changed = false;
        // Mirror of BringForward: lowest first, skipping elements at the bottom or whose lower
        // neighbour is selected, each moved down one step.
        elementPropertyChanges
          .Where(element => element.Index > 0 && !elements.Contains(element.ParentCollection[element.Index - 1]))
          .DoForAll(i => { if (ChangeOrder(i.Element, i.ParentCollection, i.Index, i.Index - 1)) changed = true; });

        var redoableData = GetUndoRedoData(elements);

        if (changed)
        {
          PushToStack(screenCanvas, undoableData, redoableData, EditorAction.SendBackward);
        }
      }
    }

    private static UndoRedoDataCollection GetUndoRedoData(IList<IElement> elements)
    {
      // Pairs each element's id with its current index in its parent collection, keeping the
      // list's order; called before and after the moves to build the undo and redo entries.
      return new UndoRedoDataCollection(elements.Count, elements.Select(e => new OrderUndoRedoData(e.Id, GetParentCollection(e).IndexOf(e))));
    }

    private static ElementInfo GetElementInfo(IElement element)
    {
      var parentCollection = GetParentCollection(element);
      return new ElementInfo(element, parentCollection.IndexOf(element), parentCollection);
    }

    /// <summary>
    /// Returns false and leaves the collection untouched when newIndex is outside 0..Count-1 or
    /// equals oldIndex. The insert index applies after the removal, so a target of Count-1 appends.
    /// </summary>
    private static bool ChangeOrder(IElement element, ElementCollection parentVisuals, int
      oldIndex, int newIndex)
    {
      if (newIndex > parentVisuals.Count - 1)
      {
        return false;
      }

      if (newIndex < 0)
      {
        return false;
      }

      if (oldIndex == newIndex)
      {
        return false;
      }

      parentVisuals.RemoveAt(oldIndex);
      parentVisuals.Insert(newIndex, element);
      return true;
    }

    public static ElementCollection GetParentCollection(IElement element)
    {
      var parent = element.GetParent();
      // Top-level elements have no parent, so the nearest ScreenCanvas ancestor's children are
      // used; if none is found, an InvalidOperationException is thrown.
      return parent != null
        ? parent.Children
        : element.ToVisual().EnumerateAncestors().OfType<ScreenCanvas>().FirstOrDefault()?.Children
          ?? throw new InvalidOperationException("Invalid state of object while performing undo.");
    }

    private static void PushToStack(ScreenCanvas screenCanvas, UndoRedoDataCollection undoData, UndoRedoDataCollection redoData, EditorAction action)
    {
      // Without an undo/redo provider, the reorder stays applied but is not recorded; otherwise
      // the entry is named after the action.
      var undoRedoStackProvider = screenCanvas.GetExtension<IUndoRedoStackProvider>();
      if (undoRedoStackProvider is null)
      {
        return;
      }

      var dataSet = new UndoRedoDataSet(action.ToString(), null, undoData, redoData);
      undoRedoStackProvider.PushDataToStackAsync(dataSet);
    }

    private static ScreenCanvas GetScreenCanvas(RoutedEventArgs e)
    {
      return EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
    }

    /// <summary>
    /// Snapshot of an element, its index and its parent collection, taken at the moment
    /// GetElementInfo runs.
    /// </summary>
    private sealed class ElementInfo
    {
      public ElementInfo(IElement element, int index, ElementCollection parentCollection)
      {
        Element = element;
        Index = index;
        ParentCollection = parentCollection;
      }

      public IElement Element { get; }

      public int Index { get; }

      public ElementCollection ParentCollection { get; }
    }

    public class OrderUndoRedoData : UndoRedoData
    {
      private readonly int _index;

      public OrderUndoRedoData(Guid elementId, int index)
        : base(elementId)
      {
        _index = index;
      }

      public override IList<string> GetAffectedPropertyNames()
      {
        return Array.Empty<string>();
      }

      /// <summary>
      /// Removes the element and reinserts it at the recorded index, reporting Index as the changed
      /// property.
      /// </summary>
      protected override void OnApplyData(IElement element, out ICollection<string> changedProperties)
      {
        var parentCollection = GetParentCollection(element);
        parentCollection.Remove(element);
        parentCollection.Insert(_index, element);
        changedProperties = new[] { "Index" };
      }

      /// <summary>
      /// Only the recorded index is compared and hashed here.
      /// </summary>
      protected override bool Equals(UndoRedoData other)
      {
        return other is OrderUndoRedoData otherData && otherData._index == _index;
      }

      protected override int GetHashCodeInternal()
      {
        return _index;
      }
    }
    #endregion Execute
  }
}
