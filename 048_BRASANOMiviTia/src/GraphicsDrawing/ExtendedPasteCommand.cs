/*
 * Pastes several objects into one parent as a single undoable step. Redo adds each one in order
 * and undo removes each one, calling Synchronize on every object after it moves.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class ExtendedPasteCommand : UndoableCommand
	{
		private readonly IEnumerable<IPropertyObject> _objects;
		private readonly IPropertyObject _parent;

		public ExtendedPasteCommand(IEnumerable<IPropertyObject> objects, IPropertyObject parent, IScreenFocusManager screenFocusManager = null)
			: base(screenFocusManager)
		{
			_parent = parent;
			// The objects are copied to a list once, so redo and undo walk the same objects even
			// if the source sequence is lazy.
			_objects = objects.ToList();
		}

		protected override void ConcreteRedo()
		{
			foreach (var pastedObject in _objects)
			{
				_parent.Add(pastedObject);
				Synchronize(pastedObject);
			}
		}

		protected override void ConcreteUndo()
		{
			foreach (var pastedObject in _objects)
			{
				_parent.PropertyObjects.Remove(pastedObject);
				Synchronize(pastedObject);
			}
		}
	}
}
