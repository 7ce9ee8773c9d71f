/*
 * Extends the target undo context with list-edit data (index, added-or-removed flag, backup value)
 * and builds the patch paths the target update command uses to add, remove or replace one list
 * item.
 */
namespace Bellero.Modules.SystemArchitecture.Undo
{
    public class ListTargetUndoRedoContext : TargetUndoRedoContext
    {
        #region Constants

        private const string PropertyNameIndexSeparator = ".";

        private const string IndexCountSeparator = "-";

        #endregion

        public ListTargetUndoRedoContext(string targetName, string propertyName, object oldValue, object newValue)
            : base(targetName, propertyName, oldValue, newValue)
        {
        }

        internal object BackUpValue
        {
            get;
            set;
        }

        internal int IndexToModify
        {
            get;
            set;
        }

        internal bool IsItemAdded
        {
            get;
            set;
        }

        internal string GetPropertyName()
        {
            // For PropertyName "Items", index 2 and NewValue "A" this yields "Items.2-A".
            return PropertyName + PropertyNameIndexSeparator + IndexToModify + IndexCountSeparator + NewValue;
        }

        internal string GetPropertyFullName()
        {
            // Same path without the value suffix, e.g. "Items.2", used when replacing the whole
            // item with its backup.
            return PropertyName + PropertyNameIndexSeparator + IndexToModify;
        }
    }
}
