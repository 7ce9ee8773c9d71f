using Bellero.Core.ExplorerManagement;

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>
    /// Class to hold target associated with MoveScreenDesignExplorerEventArgs
    /// </summary>
    internal class MoveTargetInfo
    {
        /// <summary>
        /// Gets the target explorer item to be moved pointing upwards/downwards
        /// </summary>
        public ExplorerItemBase Target { get; }

        /// <summary>
        /// Gets a value whether to move downwards or upwards
        /// </summary>
        public bool IsMoveAfterTarget { get; }

        /// <summary>
        /// The target defaults to being placed after, so callers that omit the flag get a move
        /// below the target item.
        /// </summary>
        public MoveTargetInfo(ExplorerItemBase target, bool isMoveAfterTarget = true)
        {
            Target = target;
            IsMoveAfterTarget = isMoveAfterTarget;
        }
    }
}
