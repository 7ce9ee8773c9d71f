namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// An editor whose selection can be deleted; DeleteGroup hands its command on to the active one.
    /// </summary>
    public interface IDelete
    {
        bool CanDelete { get; }

        void Delete();
    }
}
