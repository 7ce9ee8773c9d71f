namespace Bellero.DomainLayer
{
    /// <summary>
    /// Error keys of saved feedback items that the compatibility migrators look for.
    /// </summary>
    internal static class BuildValidationErrorMessages
    {
        /// <summary>Too many user groups, as UserGroupValidator reports it.</summary>
        public const string MaxUserGroupCount = "ERROR_MAX_USERGROUPCOUNT";

        /// <summary>A trend channel with no variable.</summary>
        public const string VariableBinding = "ERROR_VARIABLEBINDING";

        /// <summary>A graphical object's property out of its range ({0} to {1}).</summary>
        public const string RangeMessageForGraphicalObjectPropertyInvalid = "ERROR_MESSAGE_RANGE_GRAPHICAL_OBJECT";
    }
}
