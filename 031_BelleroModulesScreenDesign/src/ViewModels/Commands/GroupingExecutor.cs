/*
 * Enables and runs the group and ungroup commands on the screen canvas selection by building
 * GroupCommand and UnGroupCommand objects and pushing them onto the canvas's undo/redo stack. Both
 * paths resolve the canvas together with its unique id, which is passed to the commands as the
 * view id; a canvas without one is treated as absent. Grouping needs at least two selected
 * elements sharing a parent that allows absolute positioning, while ungrouping needs exactly one
 * selected group container.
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
  internal static class GroupingExecutor
  {
    public static void CanGroup(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      (var screenCanvas, _) = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      bool result;
      // The result is cached on the canvas under the key CanGroup and reused for as long as a bool
      // is stored there.
      var cachedState = screenCanvas.GetCommandState("CanGroup");
      if (cachedState is bool cachedResult)
      {
        result = cachedResult;
      }
      else
      {
        result = CanGroup(screenCanvas.SelectedItems);
        screenCanvas.SetCommandState("CanGroup", result);
      }

      e.CanExecute = result;
    }

    private static bool CanGroup(IList<IElement> elements)
    {
      if (elements is null || elements.Count < 2)
      {
        return false;
      }

      var parent = elements[0].GetParent();
      // A null parent (top-level elements) skips the positioning check. The loop then requires
      // every element to have that same parent, null included.
      if (parent != null && !parent.DoesSupportAbsolutionPositioning())
      {
        return false;
      }

      for (int i = 1; i < elements.Count; i++)
      {
        if (parent != elements[i].GetParent())
        {
          return false;
        }
      }

      return true;
    }

    public static void CanUnGroup(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      (var screenCanvas, _) = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      e.CanExecute = GetSelectedGroup(screenCanvas) != null;
    }

    private static IContainerElement GetSelectedGroup(ScreenCanvas screenCanvas)
    {
      if (screenCanvas.SelectedItems.Count == 1
        && screenCanvas.SelectedItems[0] is IContainerElement container
        && container.IsGroupObject)
      {
        return container;
      }

      return null;
    }

    public static void Group(object sender, ExecutedRoutedEventArgs e)
    {
      (var screenCanvas, var viewId) = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      if (!CanGroup(screenCanvas.SelectedItems))
      {
        return;
      }

      // Ids are passed in their z-order within the shared parent, or within the canvas itself for
      // top-level elements.
      var allChildren = screenCanvas.SelectedItems[0].GetParent()?.Children ?? screenCanvas.Children;
      var command = new GroupCommand(
        screenCanvas.SelectedItems.OrderBy(allChildren.IndexOf).Select(x => x.Id).ToList(),
        viewId);
      // Without an undo/redo provider, nothing happens.
      screenCanvas.GetExtension<IUndoRedoStackProvider>()?.PushUndoableCommandToStack(command);
    }

    public static void UnGroup(object sender, ExecutedRoutedEventArgs e)
    {
      (var screenCanvas, var viewId) = GetScreenCanvas(e);
      if (screenCanvas is null)
      {
        return;
      }

      var selectedGroup = GetSelectedGroup(screenCanvas);
      if (selectedGroup is null)
      {
        return;
      }
      var command = new UnGroupCommand(selectedGroup.Id, viewId);
      screenCanvas.GetExtension<IUndoRedoStackProvider>()?.PushUndoableCommandToStack(command);
    }

    private static (ScreenCanvas, Guid) GetScreenCanvas(RoutedEventArgs e)
    {
      var screenCanvas = EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
      // Only a canvas whose UniqueId holds a Guid is returned; otherwise the pair is null with
      // Guid.Empty.
      if (screenCanvas?.UniqueId is Guid id)
      {
        return (screenCanvas, id);
      }

      return (null, Guid.Empty);
    }
  }
}
