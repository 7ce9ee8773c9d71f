using System;
using System.IO;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Class to hold the Project in V30.
    /// </summary>
    /// <seealso cref="Interfaces.V30.IV30Project" />
    internal class V30Project: IV30Project
    {
        #region Fields
        #region m_oServiceLocator
        /// <summary>
        /// Service Locator instance for resolving Service interfaces.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;
        #endregion

        #region m_oDomainLayer
        /// <summary>
        /// Domain layer instance keeping all the project data.
        /// </summary>
        private DomainLayer.Interface.Services.IDomainLayer m_oDomainLayer;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="V30Project" /> class.
        /// </summary>
        /// <param name="domainLayer">The o domain layer.</param>
        /// <param name="serviceLocator">The o service locator.</param>
        public V30Project(DomainLayer.Interface.Services.IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            // The layer may be null here; LoadProject then creates one, and every other method
            // returns early or fails while it is still null.
            m_oDomainLayer = domainLayer;

            _serviceLocator = serviceLocator;
        }
        #endregion

        #region Properties
        #region ApplicationEnvService
        /// <summary>
        /// Gets the application environment service.
        /// </summary>
        /// <value>The application environment service.</value>
        public IApplicationEnvService ApplicationEnvService { get; private set; }
        #endregion

        #region MigratePanelService
        /// <summary>
        /// Gets the migrate panel service.
        /// </summary>
        /// <value>The migrate panel service.</value>
        public IMigrateServicePanel MigratePanelService { get { return _serviceLocator.Resolve<IMigrateServicePanel>(); } }
        #endregion

        #region MigrateServiceTarget
        /// <summary>
        /// Gets the migrate service target.
        /// </summary>
        /// <value>The migrate service target.</value>
        public IMigrateServiceTarget MigrateServiceTarget { get { return _serviceLocator.Resolve<IMigrateServiceTarget>(); } }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Closes the project.
        /// </summary>
        public void Close()
        {
            m_oDomainLayer.ProjectService.Close();

            var l_sProjectCachePath = m_oDomainLayer.ProjectService.ApplicationEnvService.CurrentProjectCachePath;
            // The cache is deleted only after the project service has closed, so nothing still
            // writes into the folder while it is removed.
            if (Directory.Exists(l_sProjectCachePath)) Directory.Delete(l_sProjectCachePath, true);
        }

        /// <summary>
        /// Generates the simulation files in the specified runtimeFolderPath folder.
        /// </summary>
        /// <param name="runtimeFolderPath">The runtime folder path.</param>
        /// <returns>System.Boolean.</returns>
        public bool GenerateSimulationFiles(string runtimeFolderPath)
        {
            //Error occured while loading the project.
            if (m_oDomainLayer == null) return false;

            #region Code from IProjectStateMonitor.OnSave
            // Create all global alarms
            m_oDomainLayer.ProjectService.TargetService.AlarmService.GetOrCreateAllAlarm();

            // update run time path
            ApplicationEnvService.RuntimeRootPath = runtimeFolderPath;

            // save data to disk
            m_oDomainLayer.ProjectService.TargetService.VariableService.Save();
            // Variables and screens are saved before the project itself so the project save writes
            // out their current state.
            m_oDomainLayer.ProjectService.TargetService.ScreenService.Save(ApplicationEnvService.CurrentSimulationPath);

            // save project
            m_oDomainLayer.ProjectService.Save(ApplicationEnvService.CurrentProjectFullFilePath, false);
            #endregion

            // Generate simulation files.
            m_oDomainLayer.ProjectService.Generate(ApplicationEnvService.CurrentSimulationPath, false);
            // collect all assemblies
            m_oDomainLayer.SimulationService.Collect(ApplicationEnvService.CurrentSimulationPath);

            // True means only that the layer existed; failures inside save or generation surface
            // as exceptions, not as false.
            return true;
        }

        /// <summary>
        /// Loads the project from the specified sourcePath.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <returns><c>true</c> if project is loaded successfully, <c>false</c> otherwise.</returns>
        public bool LoadProject(string sourcePath = null)
        {
            // Load project
            if (m_oDomainLayer == null)
            {
                // Created only when none was supplied, so a layer given to the constructor keeps
                // its state across loads.
                m_oDomainLayer = new DomainLayer.Services.DomainLayer();

                // update the chaged project guid to force loading all protocols (specific to V30 project migration for new protocol support).
                m_oDomainLayer.ProjectService.ApplicationEnvService.UpdateProjectGuid(Guid.NewGuid());

                // Binding implementations are registered only for a freshly created layer; a layer
                // passed to the constructor is assumed to have them already.
                DomainLayer.Services.Binding.BindingFactoryHelper.RegisterBindingImp(m_oDomainLayer.ProjectService.TargetService.BindingService, m_oDomainLayer.ProjectService.EventHandler);
            }

            // Registered before Utility.Init so that services resolved through the locator during
            // loading see this same layer.
            _serviceLocator.RegisterInstance(m_oDomainLayer);

            // Must be set before any use of ApplicationEnvService, since GenerateSimulationFiles
            // and SaveProject read this property and it is null until a load has run.
            ApplicationEnvService = m_oDomainLayer.ProjectService.ApplicationEnvService;
            // update the project location.
            if (string.IsNullOrWhiteSpace(sourcePath)==false) ApplicationEnvService.UpdateCurrentProject(sourcePath);
            // initialize migration utility methods.
            Utility.Init(m_oDomainLayer, _serviceLocator);

            // create new dictionary with objects
            var l_oObjects = m_oDomainLayer.ProjectService.Load(ApplicationEnvService.CurrentProjectCachePath);
            // initialize data if the project file exist
            if (l_oObjects != null) m_oDomainLayer.ProjectService.InitializeData(l_oObjects);

            // Connect TOA
            return m_oDomainLayer.ProjectService.TargetService.ScreenService.Connect(m_oDomainLayer.ProjectService.ApplicationEnvService.CurrentProjectCachePath);
        }

        /// <summary>
        /// Saves the project to the specified destination path.
        /// </summary>
        /// <param name="destinationPath">The destination path.</param>
        public void SaveProject(string destinationPath = null)
        {
            // Nothing is saved when no project was ever loaded.
            if (m_oDomainLayer == null) return;

            // Update the project location.
            if (string.IsNullOrWhiteSpace(destinationPath) == false) ApplicationEnvService.UpdateCurrentProject(destinationPath);

            #region Code from ProjectStateMonitor CtrlS_Event
            // create the proj
            m_oDomainLayer.PackageService.UnpackOrCreateProjectFile();
            // save variable
            m_oDomainLayer.ProjectService.TargetService.VariableService.Save();
            // save the symbol library
            m_oDomainLayer.ProjectService.TargetService.ScreenService.Save(null);
            // save project
            m_oDomainLayer.ProjectService.Save(ApplicationEnvService.CurrentProjectFullFilePath, false);
            #endregion
        }
        #endregion
    }
}
