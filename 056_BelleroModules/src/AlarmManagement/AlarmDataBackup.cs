/*
 * Holds the ids and object type of alarm objects chosen for backup and reloads them on demand.
 * GetPropertyObjectsAsync streams the objects from the alarm service with backup options, picking
 * the typed query by ObjectType. Alarm groups and bool, calculate and level alarms are supported;
 * any other type throws InvalidOperation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement
{
    public sealed class AlarmDataBackup : PropertyObjectBackupData
    {
        private readonly IAlarmService _service;

        public AlarmDataBackup(IAlarmService alarmService, IList<Guid> ids, ObjectType objectType)
        {
            _service = alarmService;
            Ids = ids;
            ObjectType = objectType;
        }

        public override ObjectType ObjectType { get; set; }

        /// <summary>
        /// Not set by the constructor, so it holds null until assigned.
        /// </summary>
        public override Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// The switch runs when the method is called, so an unsupported type throws at the call
        /// rather than during enumeration.
        /// </summary>
        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            return ObjectType switch
            {
                ObjectType.AlarmGroup => _service.GetByIdsAsync<AlarmGroup>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.BoolAlarm => _service.GetByIdsAsync<BoolAlarm>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.CalculateAlarm => _service.GetByIdsAsync<CalculateAlarm>(Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.LevelAlarm => _service.GetByIdsAsync<LevelAlarm>(Ids, GetOptions.Backup(), cancellationToken),
                _ => throw Exceptions.InvalidOperation("Invalid Object Type")
            };
        }
    }
}
