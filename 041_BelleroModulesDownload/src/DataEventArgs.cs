/*
 * Carries settable event data, such as changed values, display and progress state, and a
 * security-version result; deriving from CancelEventArgs adds a Cancel flag that the raiser can
 * read after handlers run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using Domain.Core.DownloadManagement;

namespace Bellero.Modules.Download
{
    public class DataEventArgs: CancelEventArgs
    {
        public Dictionary<string, string> DataCollection { get; set; }

        public string DisplayName { get; set; }

        public object EventDataObject { get; set; }

        public bool IsAddSystemErrorGroupEnabled { get; set; }

        public bool IsOperationLogEnabled { get; set; }

        public bool IsRowSelected { get; set; }

        public string ModuleName { get; set; }

        public string NewValue { get; set; }

        public string ObjectType { get; set; }

        public string OldValue { get; set; }

        /// <summary>
        /// This is a WPF Brush, which ties this event data to System.Windows.Media types.
        /// </summary>
        public Brush ProgressStatusColor { get; set; }

        public int ProgressValue { get; set; }

        public string PropertyName { get; set; }

        public SecurityVersions SecurityVersionCheckResult { get; set; }
    }
}
