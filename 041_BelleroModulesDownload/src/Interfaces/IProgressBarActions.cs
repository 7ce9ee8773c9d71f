/*
 * Defines what a progress bar source exposes: Start and Cancel commands, plus change notifications
 * for progress, status indicator, status message and whether cancelling is allowed.
 */
using System;

namespace Bellero.Modules.Download.Interfaces
{
    public interface IProgressBarActions
    {
        event EventHandler ProgressCanceled;
        event EventHandler ProgressChanged;
        event EventHandler ProgressStatusIndicatorChanged;
        event EventHandler ProgressStatusMessageChanged;
        event EventHandler CancelAllowedChanged;
        void Cancel();
        void Start();
    }
}
