using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Offers services to manage project.
    /// </summary>
    public interface IProjectService : IServiceBase, IEventHandler, IDisposable
    {
        /// <summary>
        /// Environment service the project was opened with, exposed so other services reach it
        /// through the project rather than holding their own copy.
        /// </summary>
        IApplicationEnvService ApplicationEnvService { get; }

        /// <summary>
        /// Driver service for the project; device drivers are looked up through it.
        /// </summary>
        IDriverService DriverService { get; }

        /// <summary>
        /// Gets the factory aggregator.
        /// </summary>
        IFactoryAggregator FactoryAggregator { get; }

        /// <summary>
        /// Service for graphical targets of the project, kept beside the plain target service.
        /// </summary>
        IGraphicalTargetService GraphicalTargetService { get; }
        /// <summary>
        /// Gets the limits of Application.
        /// </summary>
        IApplicationLimits ApplicationLimits { get; }

        /// <summary>
        /// Gets the models of CurrentProject.
        /// </summary>
        IProjectModel ProjectModel { get; }

        /// <summary>
        /// Gets the model of the project Package .
        /// </summary>
        IPackageService PackageService { get; }

        /// <summary>
        /// Gets the project Setting service.
        /// </summary>
        IProjectSettings ProjectSettings { get; }
        /// <summary>
        /// Gets the service of <see cref="Target"/>.
        /// </summary>
        ITargetService TargetService { get; }

        /// <summary>
        /// Service for variable types, including user defined types, shared by every target of the
        /// project.
        /// </summary>
        IVariableTypeService VariableTypeService { get; }


        /// <summary>
        /// To Build Validate.
        /// </summary>
        void BuildValidate(string outputPath);

        /// <summary>
        /// Check whether the project is Changed or not.
        /// </summary>
        bool CheckIsDirty();

        /// <summary>
        /// Close Project.
        /// </summary>
        void Close();

        /// <summary>
        /// Generates the C# files at the specified path.
        /// </summary>
        void Generate(string outputPath, bool isIncremental);

        /// <summary>
        /// Initializes the data of project.<see cref="Bellero.DomainLayer.Interface.Services.IObjectSerializer.InitializeData"/>.
        /// </summary>
        void InitializeData(IDictionary<string, object> data);

        /// <summary>
        /// Loads the project of specified path.
        /// </summary>
        /// <param name="path">Xml file full path</param>
        /// <returns>Serilaized Objects</returns>
        IDictionary<string, object> Load(string path);

        /// <summary>
        /// Rebuilds Project.
        /// </summary>
        void RebuildProject();

        /// <summary>
        /// Saves Project to the specified path.
        /// </summary>
        void Save(string path, bool isSaveAs = false);

        /// <summary>
        /// Save under a new path; the path is chosen by the implementation, unlike Save with an
        /// explicit path.
        /// </summary>
        void SaveAs();

        /// <summary>
        /// Clears the changed flag so CheckIsDirty reports false until the next edit; call only
        /// after the project state has been persisted.
        /// </summary>
        void ResetIsDirty();
    }
}
