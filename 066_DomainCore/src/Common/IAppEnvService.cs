using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// The application's environment: the project that is open and the edition the designer runs as.
    /// </summary>
    public interface IAppEnvService
    {
        /// <summary>The id of the open project, or null when none is open.</summary>
        Guid? CurrentProjectId { get; }

        bool IsPelteTro { get; }

        /// <summary>The folder the open project is built into (what a download sends).</summary>
        string CurrentBuildFilesPath { get; }

        /// <summary>Whether the store (the project or one of its documents) is open.</summary>
        bool IsStoreOpened(StoreInfo storeInfo);
   
        /// <summary>The file of the open project; null while it has never been saved.</summary>
        string CurrentProjectPath { get; }

        /// <summary>The extension of the project files of the brand.</summary>
        string ProjectFileExtension { get; }

        /// <summary>Marks the store closed before it closes.</summary>
        void MarkStoreAsClosed(StoreInfo storeInfo);

        /// <summary>The folder of the designer's data files (configurations, project templates, drivers).</summary>
        string BelleRoDataPath { get; }

        /// <summary>The open project's folder in the temporary folder of the brand; null when no project is open.</summary>
        string ProjectTempPath { get; }

        /// <summary>The folder of the definition files of the objects' properties, graphic objects and script blocks.</summary>
        string PropertyDefinitionPath { get; }

        /// <summary>The name of the brand the designer runs as ("Zallanex" or "Peltetro").</summary>
        string Brand { get; }
    }
}
