namespace Bellero.Infrastructure.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.GraphicsDrawing;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// Ordered command for undo and redo
    /// </summary>
    public class OrderedCompositeCommand : CompositeCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderedCompositeCommand"/> class.
        /// </summary>
        /// <param name="commands">The commands.</param>
        /// <param name="screenFocusManager">The screen focus manager.</param>
        public OrderedCompositeCommand(IEnumerable<UndoableCommand> commands, IScreenFocusManager screenFocusManager = null)
            : base(commands, screenFocusManager)
        {
        }

        /// <summary>
        /// Handle the Redo logic.
        /// </summary>
        protected override void ConcreteRedo()
        {
            // Commands run in their stored order for both redo and undo, and undo is not reversed.
            // Passing false to each child command's Redo or Undo is the required argument for the
            // children.
            var commandQueue = new Queue<UndoableCommand>(this.Commands);
            while (commandQueue.Any())
            {
                commandQueue.Dequeue().Redo(false);
            }
        }

        /// <summary>
        /// Handle the Undo logic.
        /// </summary>
        protected override void ConcreteUndo()
        {
            // Same order as redo, so commands whose undo depends on order must be listed with that
            // in mind.
            var commandQueue = new Queue<UndoableCommand>(this.Commands);
            while (commandQueue.Any())
            {
                commandQueue.Dequeue().Undo(false);
            }
        }
    }
}
