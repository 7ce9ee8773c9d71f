/*
 * Names the undo/redo stacks a module can mean, as plain enum values numbered in declaration order
 * from zero.
 */
namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// Which undo/redo stack of a module is meant; None means all of them.
    /// </summary>
    public enum UndoRedoStackType
    {
        /// <summary>
        /// None is 0, the default of an unset field, so an unset value means all stacks; adding a
        /// name above any entry renumbers everything below it (All is now 7).
        /// </summary>
        None,
        Default,
        Normal,
        Editor,
        Universe,
        UniverseAndEditor,
        Both,
        All,
        Active,
        IsActive,
        IsClosed,
        Application,
        Project,
        PerProject,
        ProjectUserChanges,
        Document,
        Local,
        ModuleLevel,
        MainUndoRedoStack,
        UndoRedoStack,
        UndoStack,
        Undo,
        ActionStack,
        ScriptStack,
        UndoableCommand,
        Transaction,
        ScreenSpecific,
        TabSpecific,
        SingleSelect,
        MultipleSelect,
        Driver,
        Equipment,
        Tolerance,
    }
}
