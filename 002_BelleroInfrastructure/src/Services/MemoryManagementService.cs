/*
 * Forces a full garbage collection after a project is rebuilt, after a project is closed and
 * whenever a MainRegionEvent is published. It does this by subscribing to those events through the
 * event aggregator in the constructor.
 */
namespace Bellero.Infrastructure.Services
{
    using System;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Interfaces.Services;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class MemoryManagementService : IMemoryManagementService
    {
        public MemoryManagementService(IEventAggregator aggregator)
        {
            // With no aggregator the service subscribes to nothing, and GoGC runs only when called
            // directly.
            if (aggregator == null)
            {
                return;
            }

            aggregator.GetEvent<RebuiltAllProjectEvent>().Subscribe((e) =>
            {
                GoGC();
            });

            aggregator.GetEvent<ClosedProjectEvent>().Subscribe((e) =>
            {
                GoGC();
            });

            aggregator.GetEvent<MainRegionEvent>().Subscribe((e) =>
            {
                GoGC();
            });
        }

        public void GoGC()
        {
            // A first collection queues finalizers. The wait lets them run, and the second
            // collection frees the objects they released.
            GC.Collect();

            // Wait for all finalizers to complete before continuing.
            GC.WaitForPendingFinalizers();

            // Collect all generations of memory.
            GC.Collect();
        }
    }
}
