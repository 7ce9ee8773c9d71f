/*
 * Copies project identity from the legacy project reader to the target project model. The name is
 * assigned directly. The GUID, the created version and the creation date go into a keyed
 * dictionary passed to InitializeData, together with a fixed modified version.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using System.Collections.Generic;

using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30
{
    class MigrateProjectService : IMigrateServiceProject
    {
        /// <summary>
        /// These key strings are the names under which InitializeData receives each value.
        /// </summary>
        const string CreatedDateTimeKey = "CreatedDateTime";
        const string GuidKey = "Guid";
        const string VersionCreatedKey = "VersionCreated";
        const string VersionModifiedKey = "VersionModified";

        readonly IDomainLayer _domainLayer;
        readonly IProjectServiceReader _projectServiceReader;

        public MigrateProjectService(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            // The reader is resolved once, in the constructor. If IProjectServiceReader is not
            // registered by then, this is null and Migrate fails on first use.
            _projectServiceReader = serviceLocator.Resolve<IProjectServiceReader>();
        }

        public void Migrate()
        {
            Helper.ReportProgress(9, "Migrating project details...");

            _domainLayer.ProjectService.ProjectModel.Name = _projectServiceReader.ProjectName;

            // VersionCreated is converted to a string, while the GUID and date go in as the
            // reader's own values. VersionModified is always the same literal, sent through
            // System.Version, which gives back the same four-part string.
            var modelData = new Dictionary<string, object>
            {
                [GuidKey] =_projectServiceReader.ProjectGuid,
                [VersionCreatedKey] = _projectServiceReader.VersionCreated.ToString(),
                [CreatedDateTimeKey] = _projectServiceReader.DateCreated,
                [VersionModifiedKey] = new System.Version("3.0.20.375").ToString()
            };

            _domainLayer.ProjectService.ProjectModel.InitializeData(modelData);
        }
    }
}
