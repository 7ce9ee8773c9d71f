using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.UndoRedo
{
    /// <summary>The resource step of a command that changes a resource value of several objects, each with its own value.</summary>
    public class MultiResourceValueChangeCommandManager
    {
        private readonly ResourceValueChangeCommandManager _manager;

        public MultiResourceValueChangeCommandManager(IResourceProviderService resourceProviderService)
        {
            _manager = new ResourceValueChangeCommandManager(resourceProviderService);
        }

        /// <summary>Puts into the project the resources that <paramref name="toValues"/> name for the objects and the project lacks.</summary>
        public async Task UpdateResourcesAsync(IEnumerable<Guid> objectIds, UndoRedoValueCollection fromValues, UndoRedoValueCollection toValues)
        {
            foreach (var objectId in objectIds)
            {
                await _manager.UpdateResourceAsync(fromValues?.GetValue(objectId), toValues?.GetValue(objectId)).ConfigureAwait(true);
            }
        }
    }
}
