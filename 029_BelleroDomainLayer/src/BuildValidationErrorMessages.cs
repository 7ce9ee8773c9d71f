namespace Bellero.DomainLayer
{
    /// <summary>
    /// Error keys of saved feedback items that the compatibility migrators look for.
    /// </summary>
    internal static class BuildValidationErrorMessages
    {
        /// <summary>Too many user groups, as UserGroupValidator reports it.</summary>
        public const string MaxUserGroupCount = "ERROR_MAX_USERGROUPCOUNT";
    }
}
