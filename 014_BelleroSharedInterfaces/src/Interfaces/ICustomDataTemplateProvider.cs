namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Indicates that this class can return a DataTemplate based on the properties it holds.  This may be useful for returning
    /// a DataTemplate that is custom to a class
    /// </summary>
    public interface ICustomDataTemplateProvider
    {
        /// <summary>
        /// Returns object so that this assembly need not depend on a WPF DataTemplate type.
        /// </summary>
        object GetCustomDataTemplate(IConditionParticipant customProperty);
    }
}
