/*
 * Batches Add and Remove requests from any thread into a pending dictionary and applies them to an
 * observable hash set on the UI dispatcher. Each request restarts a 500 ms one-shot timer, so a
 * burst is flushed once it goes quiet. It is flushed at once when the batch passes a size
 * threshold or, with pushFrequently, when a second has passed since the last push. A flush hands
 * the whole dictionary to a background-priority dispatcher operation and starts a fresh one, and
 * Clear bumps a generation counter so operations queued before it are dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.SearchUtility
{
    public sealed class MessageQueue<T> : BindableBase, IDisposable
    {
        private const int MaxQueueSize = 200000;

        private readonly object _queueLock = new object();
        private readonly bool _keepDuplicates;
        private readonly DeferredObservableHashSet<T> _messages;
        private readonly int MinQueueSize = 5000;
        private readonly bool _pushFrequently;
        private DateTime? _lastPushTime;
        /// <summary>
        /// Pending batch, keyed by message so repeated requests for one item collapse into a single
        /// entry; it is null between a flush and the next request.
        /// </summary>
        private Dictionary<T, MessageHolder> _messageQueue;
        private Timer _queueFlushTimer;
        private DispatcherOperation _dispatcherOperation;
        /// <summary>
        /// Incremented by Clear; each dispatched batch records the value it was queued under and
        /// skips itself if that value has changed.
        /// </summary>
        private int _clearGeneration;

        private class MessageHolder
        {
            public MessageHolder(T message, bool isAdd)
            {
                Message = message;
                IsAdd = isAdd;
            }

            /// <summary>
            /// Mutable so a pending add can be turned into a remove, and back again, within one
            /// batch.
            /// </summary>
            public bool IsAdd { get; set; }
            public T Message { get; }
        }

        public MessageQueue(bool pushFrequently = true, bool keepDuplicates = true)
        {
            _messages = new DeferredObservableHashSet<T>();
            _pushFrequently = pushFrequently;
            _keepDuplicates = keepDuplicates;
        }

        public bool HasPendingMessages
        {
            get
            {
                lock (_queueLock)
                {
                    Dictionary<T, MessageHolder> messageQueue = _messageQueue;
                    if (messageQueue != null && messageQueue.Count > 0)
                    {
                        return true;
                    }

                    if (_dispatcherOperation != null)
                    {
                        // Once the last batch has been dispatched, messages still count as pending
                        // until that UI operation has completed.
                        return _dispatcherOperation.Status != DispatcherOperationStatus.Completed;
                    }

                    return false;
                }
            }
        }

        public IEnumerable<T> Messages => _messages;

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler ProcessingQueueCompleted;

        public void Add(T message)
        {
            UpdateQueue(message, true);
        }

        public void Clear()
        {
            Action clearAction = () =>
            {
                lock (_queueLock)
                {
                    _messageQueue = null;
                    _queueFlushTimer?.Dispose();
                    _clearGeneration++;
                    _messages.Clear();
                    OnCollectionChanged(
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            };

            // Without an application dispatcher, or once shutdown has started, Clear does nothing.
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownStarted)
            {
                return;
            }

            if (dispatcher.CheckAccess()) // If we are in the UI thread, just do it
            {
                clearAction();
            }
            else // If not, send it as an operation.
            {
                // Off the UI thread the clear is only queued, so the method returns before the set
                // is emptied.
                dispatcher.InvokeAsync(clearAction);
            }
        }

        public void Remove(T message)
        {
            UpdateQueue(message, false);
        }

        private void InitProcessQueue()
        {
            // Called only from UpdateQueue while it holds _queueLock; disposing the previous timer
            // makes the 500 ms wait restart with every change.
            _queueFlushTimer?.Dispose();

            DateTime now = DateTime.Now;
            var forceProcess = false;
            if (_lastPushTime == null)
            {
                _lastPushTime = now;
            }
            else if (_pushFrequently)
            {
                forceProcess = now.Subtract((DateTime) _lastPushTime).TotalSeconds >= 1.0;
            }

            int forceQueueSize;
            if (_pushFrequently && _lastPushTime != null)
            {
                double differenceTime = (now - (DateTime) _lastPushTime).TotalMilliseconds;
                // A zero interval, as on the very first request, is replaced by 0.0009 ms to avoid
                // dividing by zero.
                if (differenceTime.Equals(0))
                {
                    differenceTime = 0.0009;
                }

                // The threshold scales with the arrival rate and is clamped to 5000..200000.
                // Example: 6000 entries 0.5 ms after the last push give 12000, so the 6000 wait
                // for the timer; after 3 ms they give 2000, raised to 5000, and the 6000 are
                // pushed at once.
                int maximumMessagesPerTimingInterval = (int) Math.Ceiling(_messageQueue.Count / differenceTime);
                forceQueueSize = Math.Min(MaxQueueSize,
                    Math.Max(MinQueueSize, maximumMessagesPerTimingInterval));
            }
            else
            {
                // Without pushFrequently, only the 500 ms quiet period or 200000 pending entries
                // trigger a push.
                forceQueueSize = MaxQueueSize;
            }

            if (!forceProcess && _messageQueue.Count < forceQueueSize)
            {
                // The timer callback runs on a thread-pool thread and takes the lock again in
                // ProcessQueueImpl.
                _queueFlushTimer = new Timer(s => { ProcessQueueImpl(); }, null, 500, Timeout.Infinite);
            }
            else
            {
                ProcessQueueImpl();
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        private void ProcessQueueImpl()
        {
            lock (_queueLock)
            {
                // The batch now belongs to the UI operation; clearing the field makes the next
                // request start a new dictionary instead of changing the one being applied.
                _lastPushTime = DateTime.Now;
                PushMessagesToUi(_messageQueue);

                _messageQueue = null;
            }
        }

        private void PushMessagesToUi(Dictionary<T, MessageHolder> newMessages)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            if (dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
            {
                return;
            }

            // Captured now so that a Clear between queuing and running discards this batch instead
            // of re-adding its items.
            int generation = _clearGeneration;
            _dispatcherOperation = dispatcher.InvokeAsync(() =>
            {
                if (generation != _clearGeneration)
                {
                    return;
                }

                try
                {
                    UpdateObservable(newMessages);
                }
                catch (Exception)
                {
                }
            }, DispatcherPriority.Background);
        }

        private void UpdateObservable(Dictionary<T, MessageHolder> newMessages)
        {
            // For more than ten entries, the set's own notifications are suspended during the loop
            // and resumed afterwards, even if an item fails; this queue's CollectionChanged still
            // fires per item.
            var suspendNotification = newMessages.Count > 10;
            try
            {
                if (suspendNotification)
                {
                    _messages.SuspendNotifications();
                }

                foreach (MessageHolder m in newMessages.Select(m => m.Value))
                {
                    if (m.IsAdd)
                    {
                        // Events are raised only for items whose membership actually changed, so
                        // adding an item already present or removing an absent one is silent.
                        if (_messages.Add(m.Message))
                        {
                            OnCollectionChanged(
                                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, m.Message));
                        }
                    }
                    else
                    {
                        if (_messages.Remove(m.Message))
                        {
                            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                                m.Message));
                        }
                    }
                }

                // Raised after all items are applied but before the set's notifications are
                // resumed.
                ProcessingQueueCompleted?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                if (suspendNotification)
                {
                    _messages.ResumeNotifications(true);
                }
            }
        }

        private void UpdateQueue(T message, bool add)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            lock (_queueLock)
            {
                if (_messageQueue == null)
                {
                    _messageQueue = new Dictionary<T, MessageHolder>();
                }

                // Check if the message was already added/removed in the Queue.
                if (_messageQueue.TryGetValue(message, out MessageHolder messageHolder))
                {
                    if (add)
                    {
                        // If it was already marked for addition, just return.
                        if (messageHolder.IsAdd)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // If it was not marked to be added, just return.
                        if (!messageHolder.IsAdd)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    messageHolder = new MessageHolder(message, add);
                    _messageQueue[message] = messageHolder;
                }

                // Reached for a new entry or for one whose pending operation is reversed: Add(x)
                // then Remove(x) in one batch leave a single removal, so x ends absent from the
                // set. A request that matches the pending operation returned above without
                // restarting the timer.
                messageHolder.IsAdd = add;
                InitProcessQueue();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Disposing clears the pending messages and the set through Clear, which only posts
            // the clear when called off the UI thread.
            if (disposing)
            {
                Clear();
            }
        }
    }
}
