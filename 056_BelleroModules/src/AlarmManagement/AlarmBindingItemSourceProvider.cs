/*
 * Supplies the rows of a paged alarm-binding list for one requested target. SetRequestedObjectType
 * picks the target, and the paging base class then calls GetCountOverrideAsync and
 * GetItemsOverrideAsync. The all-alarm, system-error and operation-log targets each yield a single
 * row built by the item delegate. An alarm group yields its own row first, followed by the base
 * class's paged alarm rows unless alarms are excluded. With no target set, the count is 0 and the
 * list is empty.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.DataVirtualization;
using Bellero.Core.TabManagement;
using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement
{
    public class AlarmBindingItemSourceProvider : ItemsSourceProvider<AlarmObject, IAlarmService>
    {
        private readonly Func<PropertyObject, AlarmBindingRowItem> _createItemDelegate;
        /// <summary>
        /// Set only together with an accepted object type; clearing the type to null keeps its
        /// previous value.
        /// </summary>
        private bool _excludeAlarm;

        public AlarmBindingItemSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<PropertyObject, AlarmBindingRowItem> createItemDelegate, bool showValidationErrors = false)
            : base(storeInfo, serviceClientFactory, appEnvService, createItemDelegate, showValidationErrors)
        {
            _createItemDelegate = createItemDelegate;
        }

        public ObjectType? RequestedObjectType { get; private set; }

        public Guid? RequestedObjectId { get; private set; }

        /// <summary>
        /// Accepts only the four listed types or null. Any other type throws NotSupportedException
        /// before anything is assigned, so the earlier request stays in place.
        /// </summary>
        public void SetRequestedObjectType(ObjectType? objectType, Guid? objectId, bool excludeAlarm = false)
        {
            switch (objectType)
            {
                case ObjectType.AllAlarmExplorer or ObjectType.AlarmGroup or ObjectType.SystemErrorExplorer or ObjectType.OperationLogEditor:
                    RequestedObjectType = objectType;
                    RequestedObjectId = objectId;
                    _excludeAlarm = excludeAlarm;
                    break;
                case null:
                    RequestedObjectType = null;
                    RequestedObjectId = null;
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each fixed target counts as one row. An alarm group adds one row for itself to the base
        /// count, or counts as exactly 1 when alarms are excluded.
        /// </summary>
        protected override async Task<int> GetCountOverrideAsync(PageFilters filters)
        {
            switch (RequestedObjectType)
            {
                case ObjectType.AllAlarmExplorer or ObjectType.SystemErrorExplorer or ObjectType.OperationLogEditor:
                    return 1;
                case null:
                    return 0;
            }

            if (_excludeAlarm)
                return 1;

            return await base.GetCountOverrideAsync(filters).ConfigureAwait(true) + 1;
        }

        /// <summary>
        /// These fetches pass CancellationToken.None, so cancelling a page request does not stop
        /// them.
        /// </summary>
        private Task<AllAlarm> GetAllAlarmAsync()
        {
            return Service.GetAllAlarmAsync(CancellationToken.None);
        }

        private Task<OperationLog> GetOperationLogAsync()
        {
            return Service.GetOperationLogAsync(CancellationToken.None);
        }

        private Task<SystemErrorGroup> GetSystemErrorGroupAsync()
        {
            return Service.GetSystemErrorGroupAsync(CancellationToken.None);
        }

        protected override async Task<IList> GetItemsOverrideAsync(PageRequest pageRequest, CancellationToken cancellationToken = default)
        {
            if (RequestedObjectType == null)
                return Array.Empty<object>();

            switch (RequestedObjectType)
            {
                case ObjectType.AllAlarmExplorer:
                {
                    var allAlarm = await GetAllAlarmAsync().ConfigureAwait(true);
                    return CreateResult(allAlarm);
                }
                case ObjectType.OperationLogEditor:
                {
                    var operationLog = await GetOperationLogAsync().ConfigureAwait(true);
                    return CreateResult(operationLog);
                }
                case ObjectType.SystemErrorExplorer:
                {
                    var systemErrorGroup = await GetSystemErrorGroupAsync().ConfigureAwait(true);
                    return CreateResult(systemErrorGroup);
                }
            }

            // Reached only for AlarmGroup; without an id there is no group to load.
            if (RequestedObjectId == null)
                return Array.Empty<object>();

            var alarmGroup = await Service.GetByIdAsync<AlarmGroup>(RequestedObjectId.Value, null, cancellationToken).ConfigureAwait(true);

            var group = _createItemDelegate(alarmGroup);

            if (_excludeAlarm)
                return new[] { group };

            // At offset 0, slot 0 is reserved for the group row, so the base request shrinks by
            // one: offset 0, size 20 becomes offset 0, size 19. Later pages shift back by one to
            // account for that row: offset 20, size 20 becomes offset 19, size 20.
            var alarmStartIndex = pageRequest.Offset == 0 ? 1 : 0;

            pageRequest = new PageRequest(pageRequest.Offset - (1 - alarmStartIndex), pageRequest.PageSize - alarmStartIndex, pageRequest.SortDescriptions, pageRequest.Filters);

            var items = await base.GetItemsOverrideAsync(pageRequest, cancellationToken).ConfigureAwait(true);

            var rows = new object[items.Count + alarmStartIndex];

            // On later pages alarmStartIndex is 0, so the copy below replaces this entry and the
            // group appears only on the first page. An empty later page returns an empty array.
            if (rows.Length > 0)
                rows[0] = group;

            if (items.Count > 0)
            {
                items.CopyTo(rows, alarmStartIndex);
            }

            return rows;
        }

        private object[] CreateResult(PropertyObject obj)
        {
            return new object[] { _createItemDelegate(obj) };
        }
    }
}
