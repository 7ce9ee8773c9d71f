using System;

namespace Bellero.Modules.AlarmManagement.Interfaces
{
    /// <summary>An alarm explorer node of one alarm group: the group's node, or a node of the group's alarms.</summary>
    internal interface IAlarmExplorerItem
    {
        /// <summary>The id of the node's object (an alarm group's for the group's node).</summary>
        Guid Id { get; }

        /// <summary>The id of the alarm group the node's alarms belong to.</summary>
        Guid ParentId { get; }

        /// <summary>The node's name (the group's, or the alarms' kind).</summary>
        string Name { get; }
    }
}
