/*
 * Moves a handle on a graphic object like MoveHandleCommand, but puts the object and all its
 * descendants into rescaling state around each redo and undo. After the first redo, leaving that
 * state also calls Resize on every group view model in the subtree.
 */
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class GroupObjectMoveHandleCommand : MoveHandleCommand
	{
		private bool firstTimeRedo;
		private readonly IPropertyObject graphicObj;
		private readonly IScreenViewModel screen;

		public GroupObjectMoveHandleCommand(
			IGraphicObjectViewModel so,
			IScreenViewModel screen,
			IObjectLocation location,
			int handle,
			int deltaX,
			int deltaY,
			IScreenFocusManager manager) : base(
			so, location, handle, deltaX, deltaY, manager)
		{
			graphicObj = so.Model;
			this.screen = screen;
			firstTimeRedo = true;
		}

		protected override void ConcreteRedo()
		{
			SetRescalingState(true);
			base.ConcreteRedo();
			SetRescalingState(false);
			firstTimeRedo = false;
		}

		protected override void ConcreteUndo()
		{
			SetRescalingState(true);
			base.ConcreteUndo();
			SetRescalingState(false);
		}

		private void SetRescalingState(bool rescaling)
		{
			// The view model is looked up on the screen each time from the stored model, rather
			// than keeping the view model passed in.
			var graphicsObject = GraphicObjectHelper.FindViewModel(screen, graphicObj);
			if (!rescaling && !firstTimeRedo)
			{
				graphicsObject.DescendantsAndSelf()
				              .OfType<IGroupObjectViewModel>()
				              .ForEach(x => x.Resize());
			}

			graphicsObject.DescendantsAndSelf()
			              .SetRescalingState(rescaling);
		}
	}
}
