namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// Gives the providers of the default values of object properties.
    /// </summary>
    public interface IDefaultValueProviderFactory
    {

    }
}
