using System;

namespace Domain.Core.ProjectManagement
{
    /// <summary>Which changes of a project a question about changes counts.</summary>
    public enum ChangeTrackingType
    {
        All
    }

    /// <summary>Tells whether the open project changed since it was opened or last saved.</summary>
    public interface IDataChangeTracker
    {
        bool IsProjectChanged(Guid projectId, ChangeTrackingType changeTrackingType);
    }

    /// <summary>Answers from the open project's store, which its services mark changed and a save marks unchanged.</summary>
    public class DataChangeTracker : IDataChangeTracker
    {
        private readonly Common.ProjectStore _store;

        public DataChangeTracker(Common.ProjectStore store)
        {
            _store = store;
        }

        public bool IsProjectChanged(Guid projectId, ChangeTrackingType changeTrackingType) =>
            _store.IsOpen && _store.ProjectId == projectId && _store.IsChanged;
    }
}
