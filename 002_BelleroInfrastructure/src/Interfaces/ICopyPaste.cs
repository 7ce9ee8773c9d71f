namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// An editor whose selection can be copied, cut and pasted; CopyPasteGroup hands its commands on to the active one.
    /// </summary>
    public interface ICopyPaste
    {
        bool CanCopy { get; }

        bool CanCut { get; }

        bool CanPaste { get; }

        void Copy();

        void Cut();

        void Paste();
    }
}
