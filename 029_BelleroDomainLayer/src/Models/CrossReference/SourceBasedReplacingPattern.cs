/*
 * Drives a replace operation in three phases, prepare, replace and undo, each passing the same
 * organized item list and replacement parameter to every executor in list order and skipping null
 * executors.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class SourceBasedReplacingPattern : ISourceBasedReplacingPattern
    {
        private readonly IEnumerable<IReplaceExecutor> _replaceExecutorList;
        
        private readonly IReadOnlyList<OrganizedData> _toBeReplacedItemList;
        
        private IEventPublisher _eventPublisher;

        public SourceBasedReplacingPattern(IEnumerable<IReplaceExecutor> replaceExecutorList, IReadOnlyList<OrganizedData> toBeReplacedItemList, IEventPublisher eventPublisher)
        {
            _replaceExecutorList = replaceExecutorList;
            _toBeReplacedItemList = toBeReplacedItemList;
            _eventPublisher = eventPublisher;
        }
        /// <summary>
        /// An OperationCanceledException from any executor is swallowed and skips the remaining
        /// executors; PrepareReplaceCompletedEvent is published in every case, including when
        /// another exception propagates.
        /// </summary>
        public void ExecutePrepareReplace(SourceParameterItem toBeReplacedWith)
        {
            try
            {
                foreach (var replaceExecutor in _replaceExecutorList)
                {
                    replaceExecutor?.ExecutePrepareReplace(_toBeReplacedItemList, toBeReplacedWith);
                }
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                _eventPublisher?.Publish(new PrepareReplaceCompletedEvent());
            }
        }

        /// <summary>
        /// Unlike the prepare phase, this publishes no event and lets every exception, cancellation
        /// included, reach the caller; ExecuteUndoReplace behaves the same way.
        /// </summary>
        public void ExecuteReplace(SourceParameterItem toBeReplacedWith)
        {
            foreach (var replaceExecutor in _replaceExecutorList)
            {
                replaceExecutor?.ExecuteReplace(_toBeReplacedItemList, toBeReplacedWith);
            }
        }

        public void ExecuteUndoReplace(SourceParameterItem toBeReplacedWith)
        {
            foreach (var replaceExecutor in _replaceExecutorList)
            {
                replaceExecutor?.ExecuteUndoReplace(_toBeReplacedItemList, toBeReplacedWith);
            }
        }
    }
}
