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

        /// <summary>The older key of a target (of the Kanpai series) that does not support an object; saved items now take BUILD_ERROR_MESSAGE_TARGET_NOT_SUPPORTED.</summary>
        public const string KanpaiNotSupported = "BUILD_ERROR_MESSAGE_KANPAI_NOT_SUPPORTED";
    }
}
