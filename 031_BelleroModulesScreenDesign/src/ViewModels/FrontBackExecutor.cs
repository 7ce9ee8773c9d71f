/*
 * Reorders the selected graphic objects within their parent's child list, moving them one step
 * back or forward, or all the way to the bottom or top. The CanObject* properties decide per
 * parent group whether any selected object still has room to move. Each operation takes a snapshot
 * of the selection and builds one OrderChangeCommand per object that actually moves, applying each
 * immediately. It then pushes them onto the undo stack as a single localized CompositeCommand and
 * tells the front/back command group to re-evaluate its can-execute state.
 */
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class FrontBackExecutor : IFrontBack
    {
        /// <summary>
        /// Optional, may be null; it is only handed on to each CompositeCommand this class creates.
        /// </summary>
        private IScreenFocusManager focusManager;
        private IScreenOperation screenOperation;
        private IResourceService resourceService;
        public FrontBackExecutor(IScreenOperation screenOperation, IResourceService resourceService, IScreenFocusManager screenFocusManager = null)
        {
            this.screenOperation = screenOperation;
            this.focusManager = screenFocusManager;
            this.resourceService = resourceService;
        }

        #region Évaluations
        public bool CanObjectBack
        {
            get
            {
                if (!this.CanChangeOrder())
                {
                    return false;
                }

                // Groups by parent because indexes are only comparable within one parent's
                // PropertyObjects list.
                foreach (var objectGroup in this.screenOperation.ScreenInformation.SelectedObjects.GroupBy(x => x.Parent))
                {
                    var indexes = objectGroup.Select(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model)).ToList();
                    // -1 acts as a floor sentinel, so an object at index 0 counts as blocked. With
                    // selected indexes 0 and 1 the set is {0,1,-1}, and both index-1 values are in
                    // it, so nothing can move. With 0 and 2, 2-1=1 is missing, so the result is
                    // true.
                    indexes.Add(-1);

                    // True as soon as any selected object has an unselected sibling directly below
                    // it.
                    if (objectGroup.Any(x => !indexes.Contains(x.Parent.Model.PropertyObjects.IndexOf(x.Model) - 1)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool CanObjectFront
        {
            get
            {
                if (!this.CanChangeOrder())
                {
                    return false;
                }

                foreach (var objectGroup in this.screenOperation.ScreenInformation.SelectedObjects.GroupBy(x => x.Parent))
                {
                    var indexes = objectGroup.Select(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model)).ToList();
                    // Count is the ceiling sentinel, so the last child counts as blocked. With
                    // Count 3 and selected 1 and 2 the set is {1,2,3}, so every index+1 is found
                    // and the result is false.
                    indexes.Add(objectGroup.First().Parent.Model.PropertyObjects.Count);

                    if (objectGroup.Any(x => !indexes.Contains(x.Parent.Model.PropertyObjects.IndexOf(x.Model) + 1)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sending to the bottom is offered in exactly the cases where a single step back is, and
        /// likewise for the top.
        /// </summary>
        public bool CanObjectScreenBottom => this.CanObjectBack;

        public bool CanObjectScreenTop => this.CanObjectFront;
        #endregion

        #region Fonctions
        public void ObjectBack()
        {
            if (this.screenOperation.ScreenInformation.SelectedObjects == null)
            {
                return;
            }

            // Snapshot taken before any command runs, since each Redo changes the parent lists
            // being read.
            var selections = this.screenOperation.ScreenInformation.SelectedObjects.ToList();
            var commands = new List<OrderChangeCommand>();

            // Ascending order moves the lowest object first. With selected 1 and 2, item 1 goes to
            // 0; then item 2's lower neighbour is the unselected former item 0, so it goes to 1.
            // The block shifts together and keeps its order. The sort keys are computed once,
            // before the loop starts.
            foreach (var x in selections.OrderBy(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model), Comparer<int>.Create((x, y) => x - y)))
            {
                var propertyObjects = x.Parent.Model.PropertyObjects;
                var index = propertyObjects.IndexOf(x.Model);

                if (index > 0)
                {
                    // An object whose lower neighbour is also selected stays put, so the selected
                    // block does not swap with itself.
                    if (!selections.Select(y => y.Model).Contains(propertyObjects[index - 1]))
                    {
                        var command = this.ChangeOrder(x, index - 1);
                        commands.Add(command);
                    }
                }
            }

            string description = LocExtension.GetLocalizedValue<string>($"{Localization.ScreenDesignLocalizationAssembly}{Localization.Unstack_MoveBackward}");

            // All the moves are grouped into one undo step, even when no object moved.
            this.screenOperation.CommandGroup.UndoGroup.Push(new CompositeCommand(commands, this.focusManager) { Description = description });
            // Lets bound front/back commands re-query CanObject* against the new order.
            this.screenOperation.CommandGroup.FrontBackGroup.CanExecuteChanged();
        }

        public void ObjectFront()
        {
            if (this.screenOperation.ScreenInformation.SelectedObjects == null)
            {
                return;
            }

            var selections = this.screenOperation.ScreenInformation.SelectedObjects.ToList();
            var commands = new List<OrderChangeCommand>();

            // Descending order moves the highest object first, mirroring ObjectBack so that
            // adjacent selected objects rise together.
            foreach (var x in selections.OrderByDescending(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model), Comparer<int>.Create((x, y) => x - y)))
            {
                var propertyObjects = x.Parent.Model.PropertyObjects;
                var index = propertyObjects.IndexOf(x.Model);

                if (index < propertyObjects.Count - 1)
                {
                    if (!selections.Select(y => y.Model).Contains(propertyObjects[index + 1]))
                    {
                        var command = this.ChangeOrder(x, index + 1);
                        commands.Add(command);
                    }
                }
            }

            string description = LocExtension.GetLocalizedValue<string>($"{Localization.ScreenDesignLocalizationAssembly}{Localization.Unstack_MoveForward}");

            this.screenOperation.CommandGroup.UndoGroup.Push(new CompositeCommand(commands, this.focusManager) { Description = description });
            this.screenOperation.CommandGroup.FrontBackGroup.CanExecuteChanged();
        }

        public void ObjectScreenBottom()
        {
            if (this.screenOperation.ScreenInformation.SelectedObjects == null)
            {
                return;
            }

            var selections = this.screenOperation.ScreenInformation.SelectedObjects.ToList();
            var commands = new List<OrderChangeCommand>();

            // Highest first, with each object sent to 0, so the lowest selected object is placed
            // last and ends at the very bottom. With selected 2 and 4, item 4 goes to 0, then
            // former 2 (now 3) goes to 0, so their relative order is preserved.
            foreach (var x in selections.OrderByDescending(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model), Comparer<int>.Create((x, y) => x - y)))
            {
                var propertyObjects = x.Parent.Model.PropertyObjects;
                // Recomputed each pass because earlier moves have shifted indexes.
                var index = propertyObjects.IndexOf(x.Model);

                if (index > 0)
                {
                    var command = this.ChangeOrder(x, 0);
                    commands.Add(command);
                }
            }

            string description = LocExtension.GetLocalizedValue<string>($"{Localization.ScreenDesignLocalizationAssembly}{Localization.Unstack_SendToBack}");

            this.screenOperation.CommandGroup.UndoGroup.Push(new CompositeCommand(commands, this.focusManager) { Description = description });
            this.screenOperation.CommandGroup.FrontBackGroup.CanExecuteChanged();
        }

        public void ObjectScreenTop()
        {
            if (this.screenOperation.ScreenInformation.SelectedObjects == null)
            {
                return;
            }

            var selections = this.screenOperation.ScreenInformation.SelectedObjects.ToList();
            var commands = new List<OrderChangeCommand>();

            // Ascending, with each object sent to Count-1, so the highest selected object is
            // placed last and ends on top, keeping relative order.
            foreach (var x in selections.OrderBy(x => x.Parent.Model.PropertyObjects.IndexOf(x.Model), Comparer<int>.Create((x, y) => x - y)))
            {
                var propertyObjects = x.Parent.Model.PropertyObjects;
                var index = propertyObjects.IndexOf(x.Model);

                if (index < propertyObjects.Count - 1)
                {
                    var command = this.ChangeOrder(x, propertyObjects.Count - 1);
                    commands.Add(command);
                }
            }

            string description = LocExtension.GetLocalizedValue<string>($"{Localization.ScreenDesignLocalizationAssembly}{Localization.Unstack_BringToFront}");

            this.screenOperation.CommandGroup.UndoGroup.Push(new CompositeCommand(commands, this.focusManager) { Description = description });
            this.screenOperation.CommandGroup.FrontBackGroup.CanExecuteChanged();
        }
        #endregion
        /// <summary>
        /// False for a null or empty selection, if any selected object is not removable, or if any
        /// selected object's parent has fewer than two children.
        /// </summary>
        private bool CanChangeOrder()
        {
            if (this.screenOperation.ScreenInformation.SelectedObjects == null)
            {
                return false;
            }

            if (this.screenOperation.ScreenInformation.SelectedObjects.Count == 0)
            {
                return false;
            }

            foreach (var selectedObject in this.screenOperation.ScreenInformation.SelectedObjects)
            {
                if (!selectedObject.IsRemovable)
                {
                    return false;
                }
            }
            foreach (var selectedObject in this.screenOperation.ScreenInformation.SelectedObjects)
            {
                if (selectedObject.Parent.Model.PropertyObjects.Count < 2)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the move right away with Redo(false) and returns the command so it can be undone
        /// later as part of the composite.
        /// </summary>
        private OrderChangeCommand ChangeOrder(IGraphicObjectViewModel obj, int newIndex)
        {
            OrderChangeCommand command = new OrderChangeCommand(obj.Model, newIndex, obj.Parent.Model);
            // Runs before Redo, so the resource service sees the object and its subtree in their
            // pre-move order.
            this.UpdateResourceBeforeChangingOrder(obj.Model);
            command.Redo(false);

            return command;
        }

        /// <summary>
        /// Depth-first recursion over the model's PropertyObjects, so every descendant is updated
        /// as well as the object itself.
        /// </summary>
        private void UpdateResourceBeforeChangingOrder(IPropertyObject propertyObject)
        {
            this.resourceService.UpdateResource(propertyObject);

            if ((propertyObject.PropertyObjects != null) && (propertyObject.PropertyObjects.Count > 0))
            {
                foreach (var child in propertyObject.PropertyObjects)
                {
                    this.UpdateResourceBeforeChangingOrder(child);
                }
            }
        }
    }
}
