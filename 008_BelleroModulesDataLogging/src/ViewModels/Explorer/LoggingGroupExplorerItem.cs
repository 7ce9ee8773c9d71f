/*
 * Explorer tree node for a logging group. Its label joins the group name with a record count that
 * callers push in. Each update raises DisplayName again so bound views refresh.
 */
using System;
using Bellero.Core.ExplorerManagement;

namespace Bellero.Modules.DataLogging.ViewModels.Explorer
{
    public class LoggingGroupExplorerItem : ExplorerItemBase
    {
        /// <summary>
        /// Starts at zero and changes only through UpdateLoggingRecordCount.
        /// </summary>
        private int _loggingRecordCount;

        public LoggingGroupExplorerItem(Guid objectId, string objectName, ExplorerItemViewModelBase root, ExplorerNode parent, long order) : base(root, parent)
        {
            this.ObjectId = objectId;
            this.ObjectName = objectName;
            this.Order = order;
        }

        /// <summary>
        /// A group named "Pumps" with a count of 3 shows as "Pumps (3)".
        /// </summary>
        public override string DisplayName => $"{ObjectName} ({_loggingRecordCount})";

        public override string IconName => "LoggingGroup";

        public Guid ObjectId { get; set; }
        
        public string ObjectName { get; set; }

        public long Order { get; }

        public void UpdateLoggingRecordCount(int count)
        {
            _loggingRecordCount = count;
            OnPropertyChanged(nameof(DisplayName));
        }

        public void UpdateDisplayName(string name)
        {
            // Both the name and the count reach the label only through DisplayName, so that is the
            // property raised.
            ObjectName = name;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
