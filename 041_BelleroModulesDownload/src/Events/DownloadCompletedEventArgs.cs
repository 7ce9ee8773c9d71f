/*
 * Carries no data; raising it only signals that a download finished.
 */
using System;

namespace Bellero.Modules.Download.Events
{
    public class DownloadCompletedEventArgs : EventArgs
    {
    }
}
