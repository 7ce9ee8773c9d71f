using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.VariableManagement
{
    /// <summary>A variable that belongs to one screen (or panel) rather than to the project.</summary>
    public class LocalVariable : Variable
    {
    }

    /// <summary>The local variables of one screen.</summary>
    public interface ILocalVariableService : IServiceBase
    {
        /// <summary>The screen whose local variables this service holds.</summary>
        Guid ScreenId { get; }

        /// <summary>The ids of the screen's local variables that are arrays.</summary>
        System.Threading.Tasks.Task<IList<Guid>> GetAllArrayIdsAsync(System.Threading.CancellationToken cancellationToken = default);
    }
}

namespace Domain.Core.VariableManagement
{
    /// <summary>The local variables of one screen: those that name the screen as their first parent.</summary>
    public class LocalVariableService : StoreService, ILocalVariableService
    {
        public LocalVariableService(ProjectStore store, IDomainServiceProvider domainServiceProvider, Guid screenId)
            : base(store, domainServiceProvider)
        {
            ScreenId = screenId;
        }

        public Guid ScreenId { get; }

        /// <summary>A local variable added without a parent belongs to the screen.</summary>
        public override Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default)
        {
            foreach (var variable in models.OfType<LocalVariable>().Where(v => v.ParentIds.Count == 0))
            {
                variable.ParentIds.Add(ScreenId);
            }

            return base.AddRangeAsync(models, options, cancellationToken);
        }

        public Task<IList<Guid>> GetAllArrayIdsAsync(CancellationToken cancellationToken = default)
        {
            IList<Guid> ids = Select<LocalVariable>(v => v.IsArray || v.IsUdtArray).Select(v => v.UniqueId).ToList();
            return Task.FromResult(ids);
        }

        protected override Guid? ScreenUniqueId => ScreenId;

        protected override bool IsInScope(PropertySystem.PropertyObject propertyObject) =>
            propertyObject is LocalVariable && propertyObject.ParentIds.FirstOrDefault() == ScreenId;
    }
}
