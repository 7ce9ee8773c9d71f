namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// What an undoable command did; each module's undo/redo arguments read it to know how to undo
    /// and redo the change. Modules name the same kind of change in their own words (Add, Added,
    /// ADDED, AddRecord, ...), so every name they use stands here.
    /// </summary>
    public enum UndoableAction
    {
        Add,
        Added,
        ADDED,
        AddItem,
        AddRecord,
        Create,
        New,
        Paste,
        Pasted,
        PasteItem,
        PasteRecord,
        Copy,
        Cut,
        Delete,
        Deleted,
        DeleteItem,
        Remove,
        REMOVED,
        RemoveRecord,
        VariableRemoved,
        Update,
        UPDATE,
        UpdateProperty,
        Edit,
        EditProperty,
        Modify,
        Modified,
        Change,
        ChangeData,
        ChangeFont,
        ChangePropertyValue,
        ChangeUdtArrayLowerBound,
        Set,
        Property,
        PropertyChange,
        PropertyChangedUpdateModel,
        IngredientPropertyChanged,
        MemberValueChanged,
        VariableModification,
        VariablePropertyChanged,
        Redo,
        // The user group screens' words are the same actions as the plain ones that their undo
        // command keys on.
        UserGroupCreated = Add,
        UserGroupPasted = Paste,
        UserGroupRemoved = Remove,
        UserGroupChanged = Update
    }
}
