/*
 * Passes paste positioning and test moves to the container's attached script table, but only when
 * the script defines the matching function. It keeps child view models in step with the container
 * through state propagation, disposal and drawing order. Children are kept in two parallel lists,
 * Children (visuals) and GraphicObjectViewModels, which are inserted into and cleared together at
 * the same positions.
 */
using Bellero.DomainLayer;
using Bellero.Logging;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.GalbeNor.ViewModels
{
    public partial class ContainerViewModel : AbstractGraphicObjectViewModel
    {
        public void SetPasteObjectLocation(IPropertyObject obj, ICopyPastePositionInfo info)
        {
            // Typed as dynamic, so ContainsKey and Invoke are bound at runtime; if the script
            // lacks the key or the version is unsupported, the call does nothing.
            dynamic script = Script;
            if (script != null && script.ContainsKey("SetPasteObjectPosition") && IsSupportedVersion)
            {
                script.Invoke("SetPasteObjectPosition", this, obj, info);
            }
        }

        /// <summary>
        /// Same as SetPasteObjectLocation but calls the script function with the Prev suffix.
        /// </summary>
        public void SetPasteObjectLocationPrevious(IPropertyObject obj, ICopyPastePositionInfo info)
        {
            dynamic script = Script;
            if (script != null && script.ContainsKey("SetPasteObjectPositionPrev") && IsSupportedVersion)
            {
                script.Invoke("SetPasteObjectPositionPrev", this, obj, info);
            }
        }

        public override void SetState(int state)
        {
            base.SetState(state);
            // Each child gets the same state, so the whole subtree matches the container.
            foreach (var child in GraphicObjectViewModels)
            {
                child.SetState(state);
            }
        }

        public override object TestMoveHandle(IGraphicObjectViewModel obj, IObjectLocation location, int handle, int positionX, int positionY, int deltaX, int deltaY)
        {
            if (Script is IScriptTable scriptTable && scriptTable.ContainsKey(nameof(TestMoveHandle)))
            {
                // The raw move is run through PreMoveHandle first, and its result is what the
                // script sees; the script's reply is unwrapped by GetWrappedTable. Without a
                // script function the result is null.
                var p = PreMoveHandle(obj, location, handle, positionX, positionY, deltaX, deltaY, false, null);
                return scriptTable.Invoke(nameof(TestMoveHandle), this, obj, handle, p).GetWrappedTable();
            }
            return null;
        }

        public override object TestMoveTo(IPropertyObject obj, IObjectLocation location, int positionX, int positionY, int deltaX, int deltaY)
        {
            // Also requires obj to belong to this container's model, otherwise null is returned.
            if (Script is IScriptTable scriptTable && scriptTable.ContainsKey(nameof(TestMoveTo)) &&
                Model.PropertyObjects.Contains(obj))
            {
                var p = PreMoveTo(obj, location, positionX, positionY, deltaX, deltaY);
                return scriptTable.Invoke(nameof(TestMoveTo), this, obj, p).GetWrappedTable();
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                RemoveCollectionChanged();
                foreach (var child in GraphicObjectViewModels)
                {
                    child.Dispose();
                }

                // Both lists are cleared only after every child has been disposed.
                GraphicObjectViewModels.Clear();
                Children.Clear();
            }
        }

        protected void DrawChildren()
        {
            foreach (var child in GraphicObjectViewModels)
            {
                // When a child's index equals MovingObjectIndex, the moving object is drawn just
                // before that child; with MovingObjectIndex 2, it is drawn before the third child.
                if (MovingObject != null && GraphicObjectViewModels.IndexOf(child) == MovingObjectIndex)
                {
                    MovingObject.Draw();
                }

                child.Draw();
            }
        }

        protected virtual void DrawHitTestArea(DrawingContext dc)
        {
            // A transparent fill over ActualWidth by ActualHeight keeps the whole area
            // hit-testable in WPF while drawing nothing visible.
            var pen = new Pen(Brushes.Transparent, 0);
            dc.DrawRectangle(Brushes.Transparent, pen, new Rect(0, 0, ActualWidth, ActualHeight));
        }

        private void AddViewModelChild(IPropertyObject model)
        {
            // The model must already be in PropertyObjects; otherwise IndexOf gives -1 and Insert
            // throws. Using the model's index keeps both lists in model order.
            var position = Model.PropertyObjects.IndexOf(model);

            var childViewModel = graphicObjectViewModelFactory.GetObject(model);
            childViewModel.Parent = this;

            // The new child starts in the container's current state, matching what SetState gives
            // existing children.
            childViewModel.SetState(_state);

            Children.Insert(position, childViewModel as Visual);
            GraphicObjectViewModels.Insert(position, childViewModel);
        }
    }
}
