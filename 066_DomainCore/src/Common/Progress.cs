using System;
using System.Collections.Generic;

namespace Domain.Core.Common
{
    /// <summary>How far a long service operation (an import, a paste) is: a value (0 to 100) and a message.</summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int value, string message)
        {
            Value = value;
            Message = message;
        }

        public int Value { get; }

        /// <summary>The localization key of the text to show.</summary>
        public string Message { get; }

        /// <summary>Whether the operation cannot tell how far it is (the value means nothing then).</summary>
        public bool IsIndeterminate { get; private set; }

        /// <summary>A report that only tells what is being done.</summary>
        public static ProgressEventArgs CreateIndeterminate(string message) => new ProgressEventArgs(0, message) { IsIndeterminate = true };
    }

    /// <summary>A progress report that also tells the user something (the names a paste had to change).</summary>
    public class StatusEventArgs : ProgressEventArgs
    {
        public StatusEventArgs(int value, string message, IEnumerable<string> parameters)
            : base(value, message)
        {
            Parameters = new List<string>(parameters ?? new string[0]);
        }

        /// <summary>The values the message names.</summary>
        public IList<string> Parameters { get; }
    }

    /// <summary>Hands the progress reports of a service operation to the one who started it.</summary>
    public class ProgressReporter : IProgress<ProgressEventArgs>
    {
        private readonly Action<ProgressEventArgs> _report;

        public ProgressReporter(Action<ProgressEventArgs> report)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
        }

        public void Report(ProgressEventArgs value) => _report(value);

        public void ReportProgress(ProgressEventArgs value) => Report(value);
    }
}
