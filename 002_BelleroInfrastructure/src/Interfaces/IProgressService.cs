namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// The progress bar of the shell as the editors drive it: started with a title (and a message), moved on in
    /// percent, its status text changed, then ended.
    /// </summary>
    public interface IProgressService
    {
        void StartProgress(string title, bool isIndeterminate);

        void StartProgress(string title, string message, bool isIndeterminate);

        /// <summary>Moves the bar to <paramref name="progress"/> percent.</summary>
        void ChangeProgress(int progress);

        void ChangeStatusMessage(string message);

        void EndProgress();

        /// <summary>Brings the progress window back in front when the main window is activated.</summary>
        void OnMainWindowActivated();

        /// <summary>Shows <paramref name="title"/> as the running progress's title.</summary>
        void ChangeProgressTitle(string title);

        /// <summary>Whether a progress run is active.</summary>
        bool IsRunning { get; }
    }
}
