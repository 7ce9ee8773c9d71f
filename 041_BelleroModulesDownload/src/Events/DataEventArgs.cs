/*
 * Event data for module operations. Deriving from CancelEventArgs gives handlers a Cancel flag
 * that the raiser can check to stop the action. It bundles old and new property values, a progress
 * value with a WPF brush colour, and a security version check result.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using Bellero.Modules.Download.Defines;

namespace Bellero.Modules.Download.Events
{
    public class DataEventArgs : CancelEventArgs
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
        public Brush ProgressStatusColor { get; set; }
        public int ProgressValue { get; set; }
        public string PropertyName { get; set; }
        public SecurityVersions SecurityVersionCheckResult { get; set; }
    }
}
