namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    ///     Define how alarms were added.
    /// </summary>
    public enum AddedAlarmType
    {
        /// <summary>
        ///     Newly created alarms.
        /// </summary>
        NewAlarms = 0,

        /// <summary>
        ///     Alarms that were removed before and added again.
        /// </summary>
        PreviouslyRemovedAlarms = 1,

        /// <summary>
        ///     Pasted alarms.
        /// </summary>
        PastedAlarms = 2,

        /// <summary>
        ///     Imported alarms.
        /// </summary>
        ImportedAlarms = 3,
    }

    /// <summary>
    ///     Define how drivers were added.
    /// </summary>
    public enum AddedDriverType
    {
        /// <summary>
        ///     Newly created driver.
        /// </summary>
        NewDriver = 0,

        /// <summary>
        ///     Driver that was removed before and added again.
        /// </summary>
        PreviouslyRemovedDriver = 1,
    }

    /// <summary>
    ///     Define how equipments were added.
    /// </summary>
    public enum AddedEquipmentType
    {
        /// <summary>
        ///     Newly created equipments.
        /// </summary>
        NewEquipments = 0,

        /// <summary>
        ///     Equipments that were removed before and added again.
        /// </summary>
        PreviouslyRemovedEquipments = 1,
    }

    /// <summary>
    ///     Define how variable types were added.
    /// </summary>
    public enum AddedUdtType
    {
        /// <summary>
        ///     Newly created variable types.
        /// </summary>
        NewVariableTypes = 0,

        /// <summary>
        ///     Variable types that were removed before and added again.
        /// </summary>
        PreviouslyRemovedVariableTypes = 1,

        /// <summary>
        ///     Pasted variable types.
        /// </summary>
        PastedVariableTypes = 2,

        /// <summary>
        ///     Updated structure element.
        /// </summary>
        UpdatedStructureElement = 3,

        /// <summary>
        ///     A member added to a type for a variable: the grid selects it and records no step of its own.
        /// </summary>
        Variable = 4,

        /// <summary>
        ///     An element attached to a structure by a symbol: the grid selects it and records no undo step.
        /// </summary>
        SymbolAttach = 5,

        /// <summary>
        ///     Types added from a template: no undo step is recorded.
        /// </summary>
        TemplateAdded = 6,

        /// <summary>
        ///     A type changed to or from an array: no undo step is recorded.
        /// </summary>
        ChangeVariableTypeFromToArray = 7,
    }

    /// <summary>
    ///     Define how users were added.
    /// </summary>
    public enum AddedUserType
    {
        /// <summary>
        ///     Newly created users.
        /// </summary>
        NewUsers = 0,

        /// <summary>
        ///     Users that were removed before and added again.
        /// </summary>
        PreviouslyRemovedUsers = 1,

        /// <summary>
        ///     Pasted users.
        /// </summary>
        PastedUsers = 2,
    }

    /// <summary>
    ///     Define how variables were added.
    /// </summary>
    public enum AddedVariableType
    {
        /// <summary>
        ///     Newly created variables.
        /// </summary>
        NewVariables = 0,

        /// <summary>
        ///     Variables that were removed before and added again.
        /// </summary>
        PreviouslyRemovedVariables = 1,

        /// <summary>
        ///     Pasted variables.
        /// </summary>
        PastedVariables = 2,

        /// <summary>
        ///     Duplicated variable.
        /// </summary>
        DuplicateVariable = 3,

        /// <summary>
        ///     Array variables.
        /// </summary>
        ArrayVariables = 4,

        /// <summary>
        ///     Variables added as PLC symbols (the symbol tab lists them).
        /// </summary>
        Symbol = 5,

        /// <summary>A variable whose standard type was changed to a user-defined type.</summary>
        StandardTypeToComplexType = 6,
    }
}
