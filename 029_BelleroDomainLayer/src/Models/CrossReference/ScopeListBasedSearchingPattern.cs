/*
 * Runs a cross-reference search by handing the same parameter item, scope list and cancellation
 * token to every source finder, each inside Task.Run through the ForEachAsync helper.
 * ExecuteSearchAsync creates the token source that CancelSearch later cancels, and publishes
 * SearchCompletedEvent when the run ends, whether it finished or was cancelled.
 */
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Helpers.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.DomainLayer.Models.CrossReference
{
    internal class ScopeListBasedSearchingPattern : IScopeListBasedSearchingPattern, IDisposable
    {
        private CancellationTokenSource _cancellationTokenSource;

        private IReadOnlyCollection<IScopeItem> scopeItems;
        private IEnumerable<ISourceFinder> sourceFinders;
        private IEventPublisher _eventPublisher;

        public EventHandler SearchCompletedEvent { get; }

        public ScopeListBasedSearchingPattern(IEnumerable<ISourceFinder> sourceFindersParam, IReadOnlyCollection<IScopeItem> scopeItemsParam, IEventPublisher eventPublisher)
        {
            sourceFinders = sourceFindersParam;
            scopeItems = scopeItemsParam;
            _eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Does nothing before the first search, since no token source exists yet; afterwards it
        /// cancels the most recent search.
        /// </summary>
        public void CancelSearch()
        {
            _cancellationTokenSource?.Cancel();
        }

        public async Task ExecuteSearchAsync(SourceParameterItem sourceParameterItem)
        {
            try
            {
                // Each search gets a new token source that replaces the field, so CancelSearch and
                // Dispose act on the latest one.
                _cancellationTokenSource = new CancellationTokenSource();

                await sourceFinders.ForEachAsync(i => Task.Run(() => i.FindSource(sourceParameterItem, scopeItems, _cancellationTokenSource.Token)), 16, _cancellationTokenSource.Token, true);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
               // Runs after cancellation too, while exceptions other than
               // OperationCanceledException still propagate once the event has been published.
               _eventPublisher?.Publish(new SearchCompletedEvent());
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cancellationTokenSource?.Dispose();
            }
        }
    }
}
