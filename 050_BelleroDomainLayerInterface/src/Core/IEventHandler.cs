namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// A service that gives access to the domain layer event handler.
    /// </summary>
    public interface IEventHandler
    {
        IServiceEventHandler EventHandler { get; }
    }
}
