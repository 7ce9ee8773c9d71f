using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.DataVirtualization;
using Bellero.Core.TabManagement;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;

namespace Bellero.Modules.AlarmManagement.DataVirtualization
{
    /// <summary>
    /// The alarm rows of an alarm editor. The editor of one group's alarms (<see cref="IsParentFilterRequired"/>) shows no
    /// rows until the filter on its group is set; the all-alarm editor shows every alarm.
    /// </summary>
    public class AlarmObjectItemSourceProvider : ItemsSourceProvider<AlarmObject, IAlarmService>
    {
        public AlarmObjectItemSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<AlarmObject, GridViewItem> createItem, bool showValidationErrors = false)
            : base(storeInfo, serviceClientFactory, appEnvService, createItem, showValidationErrors)
        {
        }

        /// <summary>Whether rows are read only under a filter on the alarms' group.</summary>
        public bool IsParentFilterRequired { get; set; }

        protected override Task<int> GetCountOverrideAsync(PageFilters filters) =>
            HasRequiredFilter(filters) ? base.GetCountOverrideAsync(filters) : Task.FromResult(0);

        protected override Task<IList> GetItemsOverrideAsync(PageRequest pageRequest, CancellationToken cancellationToken = default) =>
            HasRequiredFilter(pageRequest.Filters) ? base.GetItemsOverrideAsync(pageRequest, cancellationToken) : Task.FromResult<IList>(Array.Empty<object>());

        private bool HasRequiredFilter(IEnumerable<PageFilterItem> filters) =>
            !IsParentFilterRequired || filters?.Any(f => f.PropertyName == nameof(AlarmObject.AlarmGroupId)) == true;
    }
}
