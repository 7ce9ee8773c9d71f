using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;

namespace Domain.Core.Common
{
    /// <summary>The open project: its id, its settings and its objects, which the project's domain services read and change.</summary>
    public sealed class ProjectStore
    {
        public ProjectStore()
        {
            Settings = new ProjectSettings { UniqueId = ProjectId, Type = ObjectType.Project };
        }

        public Guid ProjectId { get; } = Guid.NewGuid();

        public ProjectSettings Settings { get; }

        /// <summary>The objects of the project (users, logging groups, variables, ...); a change locks the list.</summary>
        internal List<PropertyObject> Objects { get; } = new List<PropertyObject>();

        /// <summary>The ids of the project's objects, the settings first.</summary>
        public IList<Guid> GetObjectIds()
        {
            lock (Objects)
            {
                return new[] { Settings.UniqueId }.Concat(Objects.Select(o => o.UniqueId)).ToList();
            }
        }
    }
}
