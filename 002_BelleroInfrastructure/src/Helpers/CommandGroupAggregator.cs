namespace Bellero.Infrastructure.Helpers
{
    using Bellero.Infrastructure.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    ///   Configuration that holds the Groups
    /// </summary>
    public class CommandGroupAggregator : ICommandGroupAggregator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandGroupAggregator"/> class.
        /// </summary>
        /// <param name="deleteGroup">The delete group.</param>
        /// <param name="copyPasteGroup">The copy paste group.</param>
        /// <param name="frontBackGroup">The front back group.</param>
        /// <param name="groupingGroup">The grouping group.</param>
        /// <param name="undoGroup">The undo group.</param>
        public CommandGroupAggregator(IDeleteGroup deleteGroup, ICopyPasteGroup copyPasteGroup, IFrontBackGroup frontBackGroup, IGroupingGroup groupingGroup, IUndoRedoGroup undoGroup)
        {
            // Each group is stored exactly as injected; no null checks are made, so a missing
            // registration shows up later as a null group property.
            this.DeleteGroup = deleteGroup;
            this.CopyPasteGroup = copyPasteGroup;
            this.FrontBackGroup = frontBackGroup;
            this.UndoGroup = undoGroup;
            // Assignment order does not matter; the five groups are independent of one another.
            this.GroupingGroup = groupingGroup;
        }

        /// <summary>
        /// Gets the copy paste group.
        /// </summary>
        /// <value>
        /// The copy paste group.
        /// </value>
        public ICopyPasteGroup CopyPasteGroup { get; private set; }

        /// <summary>
        /// Gets the delete group.
        /// </summary>
        /// <value>
        /// The delete group.
        /// </value>
        public IDeleteGroup DeleteGroup { get; private set; }

        /// <summary>
        /// Gets the front back group.
        /// </summary>
        /// <value>
        /// The front back group.
        /// </value>
        public IFrontBackGroup FrontBackGroup { get; private set; }

        /// <summary>
        /// Gets the grouping group.
        /// </summary>
        /// <value>
        /// The grouping group.
        /// </value>
        public IGroupingGroup GroupingGroup { get; private set; }

        /// <summary>
        /// Gets the undo group.
        /// </summary>
        /// <value>
        /// The undo group.
        /// </value>
        public IUndoRedoGroup UndoGroup { get; private set; }
    }
}
