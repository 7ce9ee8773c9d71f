using System;
using System.Threading.Tasks;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>
    /// The application's progress window: started for a long job, updated while it runs, ended when it is done.
    /// </summary>
    public interface IProgressService
    {
        /// <summary>Opens the progress window; disposing the result ends it.</summary>
        IDisposable StartProgress(string title, bool indeterminate = false, bool canClose = false, bool showClose = false);

        IDisposable StartProgress(string title, string message, bool indeterminate = false, bool canClose = false, bool showClose = false);

        void ShowTaskWithProgress(Task task, string title, bool indeterminate = true);

        void EndProgress();

        void UpdateProgress(int progressValue, string progressMessage);

        void UpdateProgressValue(int progressValue);

        void UpdateProgressBrush(string brush);

        void UpdateProgressTitle(string progressTitle);

        void UpdateProgressMessage(string progressMessage);

        void ToggleProgressState(bool isIndeterminate);

        void UpdateProgressType(bool isIndeterminate);

        void EnableCloseButton(bool enable);

        void SetCloseButtonVisibility(bool visibility);

        /// <summary>Whether the progress window is open.</summary>
        bool IsRunning { get; }
    }
}
