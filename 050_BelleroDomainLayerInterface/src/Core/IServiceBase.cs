namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Common state of the domain layer services: changed since the last save, and validation.
    /// </summary>
    public interface IServiceBase
    {
        bool IsDirty { get; set; }

        bool IsModified { get; set; }

        void Validate();
    }
}
