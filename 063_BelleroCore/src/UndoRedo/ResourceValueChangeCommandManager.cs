using System;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// The resource step of a command that changes a resource value: before the property takes its value, the resource
    /// it names is put into the project when the project lacks it (a new file, or one an earlier step removed). The
    /// value it leaves stays in the project, other objects may name it.
    /// </summary>
    public class ResourceValueChangeCommandManager
    {
        private readonly IResourceProviderService _resourceProviderService;

        public ResourceValueChangeCommandManager(IResourceProviderService resourceProviderService)
        {
            _resourceProviderService = resourceProviderService ?? throw new ArgumentNullException(nameof(resourceProviderService));
        }

        public Task UpdateResourceAsync(object fromValue, object toValue)
        {
            if (toValue is ResourceValue resourceValue && !_resourceProviderService.DoesResourceExist(resourceValue.DisplayValue, resourceValue.Type))
            {
                _resourceProviderService.AddResource(resourceValue);
            }

            return Task.CompletedTask;
        }
    }
}
