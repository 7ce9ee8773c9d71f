using System;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.DownloadManagement
{
    /// <summary>Builds the open project into the files a panel runs (the step before they are sent to it).</summary>
    public interface IDownloadService
    {
        /// <summary>Whether the open project can be built for a transfer now.</summary>
        Task<bool> CanTransfer();

        /// <summary>Builds the project, reporting its progress.</summary>
        Task<TransferResult> Transfer(IProgress<ProgressEventArgs> progress, CancellationToken cancellationToken);
    }

    /// <summary>How a build for a transfer ended; on failure, the localization key of its message, if it has one.</summary>
    public class TransferResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMessageKey { get; set; }
    }
}
