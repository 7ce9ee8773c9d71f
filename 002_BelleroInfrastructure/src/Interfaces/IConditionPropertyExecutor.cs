namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A view model that decides, by property name, whether a conditional property is enabled.
    /// </summary>
    public interface IConditionPropertyExecutor
    {
        bool ConditionPropertyExecute(string propertyName);
    }
}
