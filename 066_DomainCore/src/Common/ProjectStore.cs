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

        public Guid ProjectId { get; private set; } = Guid.NewGuid();

        public ProjectSettings Settings { get; private set; }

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

        /// <summary>Whether a project is open (the designer starts with a new one).</summary>
        public bool IsOpen { get; private set; } = true;

        /// <summary>The file the open project was opened from or saved to; null while it has never been saved.</summary>
        public string FilePath { get; internal set; }

        /// <summary>The limits the user set for the project (<see cref="IApplicationLimits.UpdateLimit"/>); null while the target's hold.</summary>
        public UserDefinedLimits UserDefinedLimits { get; internal set; }

        /// <summary>Opens a project under a new id with <paramref name="settings"/>, <paramref name="objects"/> and the user's limits in place of the one before.</summary>
        internal void Open(ProjectSettings settings, IEnumerable<PropertyObject> objects, UserDefinedLimits userDefinedLimits, string filePath)
        {
            lock (Objects)
            {
                ProjectId = Guid.NewGuid();
                settings.UniqueId = ProjectId;
                settings.Type = ObjectType.Project;
                Settings = settings;
                Objects.Clear();
                Objects.AddRange(objects);
                UserDefinedLimits = userDefinedLimits;
                FilePath = filePath;
                IsOpen = true;
                IsChanged = false;
            }
        }

        /// <summary>Closes the project: its objects go, no project is open.</summary>
        internal void Close()
        {
            lock (Objects)
            {
                Objects.Clear();
                UserDefinedLimits = null;
                FilePath = null;
                IsOpen = false;
                IsChanged = false;
            }
        }

        /// <summary>Whether the open project changed since it was opened, created or last saved.</summary>
        public bool IsChanged { get; internal set; }
    }
}
