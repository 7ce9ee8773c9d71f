using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// The resource step of a command that changes a resource value of several objects: each object's value goes from
    /// its old to its new value through <see cref="ResourceValueChangeCommandManager"/>.
    /// </summary>
    public class MultiResourceValueChangeCommandManager
    {
        private readonly ResourceValueChangeCommandManager _resourceManager;

        public MultiResourceValueChangeCommandManager(IResourceProviderService resourceProviderService)
        {
            _resourceManager = new ResourceValueChangeCommandManager(resourceProviderService);
        }

        public async Task UpdateResourcesAsync(IList<Guid> objectIds, UndoRedoValueCollection fromValues, UndoRedoValueCollection toValues)
        {
            foreach (var objectId in objectIds)
            {
                await _resourceManager.UpdateResourceAsync(fromValues.GetValue(objectId), toValues.GetValue(objectId)).ConfigureAwait(true);
            }
        }
    }
}
