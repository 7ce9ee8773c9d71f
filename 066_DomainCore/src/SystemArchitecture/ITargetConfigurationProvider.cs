namespace Domain.Core.SystemArchitecture
{
    /// <summary>
    /// The configuration of the target panels a project can run on.
    /// </summary>
    public interface ITargetConfigurationProvider
    {

    }
}
