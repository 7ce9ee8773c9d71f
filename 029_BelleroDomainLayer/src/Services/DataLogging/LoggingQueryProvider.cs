using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Models.DataLogging;
using Bellero.DomainLayer.Models.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.DataLogging
{
    /// <summary>
    /// Provides queries for logging records
    /// </summary>
    internal class LoggingQueryProvider : ILoggingQueryProvider
    {
        private const int MAX_LOGGING_COUNT = 2048;
        /// <summary>
        /// This is filled lazily by EventPublisher from the service locator and reused once a
        /// non-null publisher has been resolved.
        /// </summary>
        private IEventPublisher eventPublisher;
        private ILoggingDataConnector loggingDataConnector;

        internal LoggingQueryProvider(ILoggingDataConnector dataConnector)
        {
            this.loggingDataConnector = dataConnector;
        }

        /// <summary>
        /// Gets the event manager to publish events
        /// </summary>
        protected IEventPublisher EventPublisher => this.eventPublisher ?? (this.eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>());

        /// <summary>
        /// Add a logging record to the logging group collection
        /// </summary>
        /// <param name="loggingRecord">Logging record instance to be added</param>
        /// <returns>Index of the added logging record</returns>
        public int AddLoggingRecord(ILoggingRecord loggingRecord)
        {
            // This overload always raises the record count update event.
            return this.AddLoggingRecord(loggingRecord, true);
        }

        /// <summary>
        /// Add a logging record to the logging group collection
        /// </summary>
        /// <param name="loggingRecord">Logging record instance to be added</param>
        /// <param name="raiseEvent">Indicates whether to raise update event or not</param>
        /// <returns>Index of the added logging record</returns>
        public int AddLoggingRecord(ILoggingRecord loggingRecord, bool raiseEvent)
        {
            // The group is found by the record's LoggingGroupId. A record whose id matches no
            // group is not added anywhere.
            var group = this.GetLoggingGroup(loggingRecord);

            if (group != null)
            {
                loggingRecord.Parent = group;
                group.AddLoggingRecord(loggingRecord);
                group.PropertyObjects.Add(loggingRecord);

                // raise event to update count ofd records while adding to collections.
                if (raiseEvent)
                {
                    InvokeDataLoggingGroupRecordUpdateEvent(group.Name, group.LoggingRecordCount);
                }

                // With the record appended last, this is its index. For example, a count of 5
                // after adding gives 4.
                return group.LoggingRecordCount - 1;
            }

            // When no group matches, nothing is added and 0 is returned, which is also the index
            // of the first record in a group.
            return 0;
        }

        /// <summary>
        /// Checks whether the logging group containing the specified name exists
        /// </summary>
        /// <param name="name">Logging record name to check</param>
        /// <returns>Boolean value indicating whether the specified logging group exists</returns>
        public bool ContainsName(string name)
        {
            return this.loggingDataConnector.LoggingGroups.ContainsName(name);
        }

        /// <summary>
        /// Gets the index of the specified logging record
        /// </summary>
        /// <param name="loggingRecord">Logging record instance to retrieve</param>
        /// <returns>Index of the specified logging record</returns>
        public int GetIndex(ILoggingRecord loggingRecord)
        {
            // Returns -1 both for a null record and for a record whose group is not in the
            // collection.
            if (loggingRecord == null)
            {
                return -1;
            }

            var group = this.GetLoggingGroup(loggingRecord);

            if (group == null)
            {
                return -1;
            }

            return group.IndexOfLoggingRecord(loggingRecord);
        }

        /// <summary>
        /// Returns the logging group for the associated record
        /// </summary>
        /// <param name="loggingRecord">Logging record instance to retrieve</param>
        /// <returns>Instance of the requested <see cref="LoggingGroup"/></returns>
        public ILoggingGroup GetLoggingGroup(ILoggingRecord loggingRecord)
        {
            // The boolean result is ignored, and group is the only outcome. The record must not be
            // null, because its LoggingGroupId is read directly.
            this.loggingDataConnector.LoggingGroups.TryFindItemById(loggingRecord.LoggingGroupId, out ILoggingGroup group);

            return group;
        }

        /// <summary>
        /// Gets the total logging record count of the specified logging group
        /// </summary>
        /// <param name="groupId">Logging group ID to retrieve</param>
        /// <returns>Requested logging record count</returns>
        public int GetLoggingRecordCount(int groupId)
        {
            this.loggingDataConnector.LoggingGroups.TryFindItemById(groupId, out ILoggingGroup group);

            if (group == null)
            {
                // -1 marks an unknown group, so it differs from an existing group with 0 records.
                return -1;
            }

            return group.LoggingRecordCount;
        }

        /// <summary>
        /// Gets the next available group Id
        /// </summary>
        /// <returns>Returns the next available Id for logging group</returns>
        public int GetNextAvailableGroupID()
        {
            return this.loggingDataConnector.LoggingGroups.GetNextAvailableId();
        }

        /// <summary>
        /// Gets logging records with paging
        /// </summary>
        /// <param name="groupId">Logging group ID to retrieve</param>
        /// <param name="startIndex">Start index of the paging</param>
        /// <param name="count">Count of the items to retrieve</param>
        /// <returns>List of logging records</returns>
        public IEnumerable<ILoggingRecord> GetPaged(int groupId, int startIndex, int count)
        {
            this.loggingDataConnector.LoggingGroups.TryFindItemById(groupId, out ILoggingGroup group);

            var records = group?.LoggingRecords;
            if (records == null)
            {
                // An unknown group, or a group without a record list, yields null rather than an
                // empty sequence.
                return null;
            }

            // Skip and Take are deferred, so the records are read when the caller enumerates, not
            // when this returns.
            return records.Skip(startIndex).Take(count);
        }

        /// <summary>
        /// Gets the paged items
        /// </summary>
        /// <param name="startIndex">Start index to retrieve</param>
        /// <param name="count">Total items to retrieve</param>
        /// <returns>List of logging records</returns>
        public IEnumerable<ILoggingRecord> GetPaged(int startIndex, int count)
        {
            // Records from all groups are flattened in collection order and paged as one sequence.
            // Evaluation is deferred until enumeration.
            return this.loggingDataConnector
                .LoggingGroups
                .Select(x => x.LoggingRecords)
                .SelectMany(v => v)
                .Skip(startIndex)
                .Take(count);
        }

        /// <summary>
        /// Gets the total count of logging records
        /// </summary>
        /// <returns>Total record count</returns>
        public int GetTotalLoggingRecordCount()
        {
            return this.loggingDataConnector.LoggingGroups.Sum(x => x.LoggingRecordCount);
        }

        /// <summary>
        /// Index of the specified logging record
        /// </summary>
        /// <param name="record">Logging record to retrieve index</param>
        /// <returns>Index</returns>
        public int IndexOfAllGroupItem(ILoggingRecord record)
        {
            // This is the position in the flattened list across all groups, and -1 when the record
            // is absent. Every record is copied into a list on each call.
            return this.loggingDataConnector.LoggingGroups.Select(x => x.LoggingRecords).SelectMany(x => x).ToList().IndexOf(record);
        }

        /// <summary>
        /// Removes the specified logging record
        /// </summary>
        /// <param name="loggingRecord">Logging record to remove</param>
        public void RemoveRecord(ILoggingRecord loggingRecord)
        {
            this.RemoveRecord(loggingRecord, true);
        }

        /// <summary>
        /// Removes the specified logging record
        /// </summary>
        /// <param name="loggingRecord">Logging record to remove</param>
        /// <param name="raiseEvent">Indicates whether to raise update event or not</param>
        public void RemoveRecord(ILoggingRecord loggingRecord, bool raiseEvent)
        {
            if (loggingRecord == null)
            {
                return;
            }

            // The record's group must be in the collection, because the result is used without a
            // null check.
            var group = this.GetLoggingGroup(loggingRecord);
            group.RemoveLoggingRecord(loggingRecord);
            group.PropertyObjects.Remove(loggingRecord);

            // The record must implement IValidate; the cast throws otherwise. Its current errors
            // are published through CreateOld after it is removed.
            this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(((IValidate)loggingRecord).GetErrors()));

            if (raiseEvent)
            {
                // The count reported here is taken after the removal.
                InvokeDataLoggingGroupRecordUpdateEvent(group.Name, group.LoggingRecordCount);
            }
        }

        internal ILoggingGroup FindGroupById(int id)
        {
            return this.loggingDataConnector.LoggingGroups.FindItemById(id);
        }

        /// <summary>
        /// Invokes event to notify update in number of logging records.
        /// </summary>
        /// <param name="groupName">Logging Group Name</param>
        /// <param name="count">Count default should be passed to avoid conflicts</param>
        private void InvokeDataLoggingGroupRecordUpdateEvent(string groupName, int count)
        {
            // The publisher is resolved on every call instead of using the cached EventPublisher.
            // If none resolves, no event is raised.
            var eventService = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            var updateEvent = new DataLoggingGroupRecordUpdateEvent(new System.Tuple<string, int>(groupName, count));
            eventService?.Publish(updateEvent);
        }
    }
}
