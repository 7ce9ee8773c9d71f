/*
 * Moves a graphic object by an offset inside its parent as an undoable step. Redo applies the
 * offset through the parent's AdjustBy, and undo applies its negation. Repeated adjustments of the
 * same object fold into one command.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class AdjustCommand : UndoableCommand
	{
		private readonly IGraphicObjectViewModel container;
		private readonly IGraphicObjectViewModel so;
		private int x;
		private int y;


		public AdjustCommand(
			IGraphicObjectViewModel so, int positionX, int positionY, IScreenFocusManager manager) : base(manager)
		{
			this.so = so;
			this.x = positionX;
			this.y = positionY;
			// The parent is captured at construction, so redo and undo go through this container
			// even if the object's Parent changes later.
			this.container = so.Parent;
			Description = "Adjust:" + so.Model.Name;
		}

		public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
			=> new List<IPropertyObject> { so.Model };

		/// <summary>
		/// Merging adds the later offset to this one, so consecutive
		/// nudges of the same object keep the total delta.
		/// </summary>
		public override bool MergeWith(UndoableCommand cmd)
		{
			if (cmd is AdjustCommand c && ReferenceEquals(c.so, so))
			{
				x += c.x;
				y += c.y;
				return true;
			}
			return false;
		}

		protected override void ConcreteRedo()
		{
			container.AdjustBy(so.Model, x, y);
		}

		protected override void ConcreteUndo()
		{
			container.AdjustBy(so.Model, -x, -y);
		}
	}
}
