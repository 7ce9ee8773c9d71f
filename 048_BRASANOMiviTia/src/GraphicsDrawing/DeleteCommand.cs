/*
 * Removes an object from its parent as an undoable step and remembers its position so undo puts it
 * back there. Both directions call Synchronize on the object, and only an undo selects it.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class DeleteCommand : UndoableCommand
	{
		private readonly int index;
		private readonly IPropertyObject parent;
		private readonly IPropertyObject so;


		public DeleteCommand(IPropertyObject so, IPropertyObject parent, IScreenFocusManager screenFocusManager = null)
			: base(screenFocusManager)
		{
			Description = "Delete:" + so.Name;
			this.parent = parent;
			this.so = so;
			// The index is read before any removal. For the third child it is 2, where undo
			// reinserts it.
			index = this.parent.PropertyObjects.IndexOf(this.so);
		}

		public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
		{
			var result = new List<IPropertyObject>();
			if (undo)
				result.Add(so);

			return result;
		}

		protected override void ConcreteRedo()
		{
			parent.PropertyObjects.Remove(so);
			Synchronize(so);
		}

		protected override void ConcreteUndo()
		{
			parent.Insert(index, so);
			Synchronize(so);
		}
	}
}
