/*
 * Runs a list of undoable commands as one step. Redo replays them in list order, and undo reverses
 * them from last to first. The selection targets are the union of the children's targets. When a
 * screen editor view model is given, arranging is suspended while the children run.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class CompositeCommand : UndoableCommand
	{
		protected IEnumerable<UndoableCommand> Commands;
		private IScreenEditorViewModel screenEditorViewModel;

		public CompositeCommand(IEnumerable<UndoableCommand> _commands, IScreenFocusManager screenFocusManager = null)
			: base(screenFocusManager)
		{
			// Copies the input into a list so later changes to the caller's sequence don't alter
			// this command.
			Commands = new List<UndoableCommand>(_commands);
		}

		public CompositeCommand(
			IEnumerable<UndoableCommand> _commands, IScreenEditorViewModel screenEditorViewModel, IScreenFocusManager screenFocusManager = null)
			: this(_commands, screenFocusManager)
		{
			this.screenEditorViewModel = screenEditorViewModel;
		}

		public override IEnumerable<IPropertyObject> GetSelectTargets(bool undo)
		{
			List<IPropertyObject> result = null;
			foreach (var elem in (Commands))
			{
				var selects = elem.GetSelectTargets(undo);
				if (selects != null)
				{
					if (result == null)
						result = new List<IPropertyObject>();
					result.AddRange(selects);
				}
			}
			if (result == null)
				return null;
			// Null is returned only when no child returned targets. Duplicates across children are
			// dropped, so two children both selecting A yield A once.
			return result.Distinct();
		}

		public override bool MergeWith(UndoableCommand cmd)
		{
			if (cmd is CompositeCommand c)
			{
				// Merging takes the other composite's command list in place of this one's.
				Commands = c.Commands;
				return true;
			}
			return false;

		}

		protected override void ConcreteRedo()
		{
			if (screenEditorViewModel != null)
				screenEditorViewModel.IsArrangeSuspended = true;

			var commandsRedoQueue = new Queue<UndoableCommand>(Commands);
			while (commandsRedoQueue.Any())
				commandsRedoQueue.Dequeue()
				                 .Redo(false);

			if (screenEditorViewModel != null)
				screenEditorViewModel.IsArrangeSuspended = false;
		}

		protected override void ConcreteUndo()
		{
			if (screenEditorViewModel != null)
				screenEditorViewModel.IsArrangeSuspended = true;

			var commandsUndoQueue = new Stack<UndoableCommand>(Commands);
			while (commandsUndoQueue.Any())
				commandsUndoQueue.Pop().Undo(false);

			if (screenEditorViewModel != null)
				screenEditorViewModel.IsArrangeSuspended = false;
		}
	}
}
