namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// Provides context for undo/redo operations.
    /// </summary>
    public class TargetUndoRedoContext
    {
        /// <summary>
        /// Old and new values are kept as plain objects so one context serves both directions: undo
        /// writes OldValue, redo writes NewValue.
        /// </summary>
        public TargetUndoRedoContext(string targetName, string propertyName, object oldValue, object newValue)
        {
            this.TargetName = targetName;
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the name of the target for which an undo/redo must be performed.
        /// </summary>
        internal string TargetName { get; set; }

        /// <summary>
        /// Gets the names of the property to undo/redo.
        /// </summary>
        internal string PropertyName { get; set; }

        /// <summary>
        /// Gets the value before the change.
        /// </summary>
        internal object OldValue { get; set; }

        /// <summary>
        /// Gets the value after the change.
        /// </summary>
        public object NewValue { get; set; }
    }
}
