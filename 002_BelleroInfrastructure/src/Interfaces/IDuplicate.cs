namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// An editor whose selection can be duplicated; CopyPasteGroup hands its command on to the active one.
    /// </summary>
    public interface IDuplicate
    {
        bool CanDuplicate { get; }

        void Duplicate(object parameter);
    }
}
