namespace Bellero.Infrastructure.Helpers
{
    using System.Collections.Generic;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.GraphicsDrawing;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// Extended UndoableCommand compositeCommand class for intermediate type of CompositeCommand
    /// </summary>
    public class ExtendedCompositeCommand : CompositeCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedCompositeCommand"/> class.
        /// </summary>
        /// <param name="_commands">The commands.</param>
        /// <param name="screenFocusManager">The screen focus manager.</param>
        public ExtendedCompositeCommand(IEnumerable<UndoableCommand> _commands, IScreenFocusManager screenFocusManager = null)
            : base(_commands, screenFocusManager)
        {
        }
    }
}
