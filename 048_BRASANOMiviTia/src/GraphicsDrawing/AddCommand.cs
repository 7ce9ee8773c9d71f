/*
 * Records adding an object to a parent as an undoable step. Redo adds it through the parent, and
 * undo removes it from the parent's PropertyObjects. Only a redo asks for the added object to be
 * selected.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class AddCommand : UndoableCommand
	{
		private readonly IPropertyObject parent;
		private readonly IPropertyObject so;


		public AddCommand(IPropertyObject so, IPropertyObject parent, IScreenFocusManager manager = null)
			: base(manager)
		{
			Description = "Add " + so.Name;
			this.parent = parent;
			this.so = so;
		}

		public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
		{
			var result = new List<IPropertyObject>();
			if (!undo)
				result.Add(so);

			return result;
		}

		protected override void ConcreteRedo()
		{
			parent.Add(so);
		}

		protected override void ConcreteUndo()
		{
			parent.PropertyObjects.Remove(so);
		}
	}
}
