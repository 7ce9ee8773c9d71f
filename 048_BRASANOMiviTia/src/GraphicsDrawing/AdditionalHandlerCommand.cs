/*
 * Wraps one or more undoable commands in an UpdatePropertiesCommand and changes what happens after
 * they execute: it clears the focus, switches selection to parent mode, then focuses the targets.
 */
using System.Collections.Generic;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;

namespace BRASANO.MiviTia.GraphicsDrawing
{
	public class AdditionalHandlerCommand : UpdatePropertiesCommand
	{
		public AdditionalHandlerCommand(IList<UndoableCommand> commands, IScreenFocusManager screenFocusManager = null)
			: base(commands, screenFocusManager)
		{
		}

		/// <summary>
		/// Puts the single command in a one-element list so both constructors share the list path.
		/// </summary>
		public AdditionalHandlerCommand(UndoableCommand command, IScreenFocusManager screenFocusManager = null)
			: this(new List<UndoableCommand> { command }, screenFocusManager)
		{
		}

		protected override void NotifyCommandExecuted(IEnumerable<IPropertyObject> targets)
		{
			ClearFocus();
			SetSelectionMode(ObjectSelectionMode.Parent);
			SetFocus( targets);
		}
	}
}
