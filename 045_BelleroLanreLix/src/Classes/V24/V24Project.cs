/*
 * Opens a legacy V24 project for migration and removes its cache afterwards. The constructor
 * derives a location service from the source path and a brand taken from the AppName setting, and
 * registers it in the shared service locator. Initialize then unpacks the package through Load,
 * requires the project service reader to load, and after that loads sixteen further readers. Every
 * service or reader is resolved from the locator by implementation type, registered back under its
 * interface type, and then initialized, so it can be fetched from the same locator. Close deletes
 * the top-level cache directory that the location service reports.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;

namespace Bellero.LanreLix.Classes.V24
{
    /// <summary>
    /// Close only touches the file system. It does not remove anything that the constructor or
    /// Initialize registered in the locator.
    /// </summary>
    internal class V24Project : IV24Project
    {
        /// <summary>
        /// Shared locator supplied by the caller. Every resolve and register in this class goes
        /// through it, so the registrations made here are visible to anyone holding the same
        /// locator.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;
        /// <summary>
        /// Set by InitializeProjectServiceReader and kept as a field, unlike the other readers,
        /// which stay local. It is null until Initialize gets past Load.
        /// </summary>
        private IProjectServiceReader _projectServiceReader;

        /// <summary>
        /// sourcePath is only split into parts here and is not opened, so a missing file is not
        /// detected at construction.
        /// </summary>
        public V24Project(IServiceLocator serviceLocator, string sourcePath)
        {
            _serviceLocator = serviceLocator;
            // Any AppName other than "blue" (compared case-insensitively) selects Zallanex. A missing
            // AppName setting makes ToLowerInvariant throw a NullReferenceException.
            Brand brand = ConfigurationManager.AppSettings["AppName"].ToLowerInvariant() == "blue"
                ? Brand.Peltetro
                : Brand.Zallanex;

            // Example: for C:\work\plant.ext the file name plant.ext and the directory C:\work are
            // passed separately. A path ending in a separator yields an empty file name.
            ProjectLocationService = new ProjectLocationService(Path.GetFileName(sourcePath), Path.GetDirectoryName(sourcePath), brand);
            // The generic argument is inferred from the property's declared type, so the instance
            // is registered as IProjectLocationService. This happens before any reader is resolved
            // in Initialize.
            _serviceLocator.RegisterInstance(ProjectLocationService);
        }

        /// <summary>
        /// Assigned once in the constructor. Close and Load read their cache paths from it.
        /// </summary>
        public IProjectLocationService ProjectLocationService { get; }

        /// <summary>
        /// Returns true when the cache directory is absent, has been deleted, or failed to delete
        /// with an I/O error. Only other exceptions, such as UnauthorizedAccessException, are
        /// logged and give false.
        /// </summary>
        public bool Close()
        {
            try
            {
                // The path is fetched twice. If the directory vanishes between the check and the
                // delete, the DirectoryNotFoundException that results is an IOException and falls
                // into the silent catch.
                if (Directory.Exists(ProjectLocationService.GetTopLevelProjectCachePath()))
                {
                    // Recursive delete: the directory and everything beneath it are removed.
                    Directory.Delete(ProjectLocationService.GetTopLevelProjectCachePath(), true);
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                // Reached only by non-I/O exceptions, because IOException and its subclasses are
                // caught first.
                Helper.Log(EventLogEntryType.Error, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs three stages in a fixed order: unpack, then the project reader, then the remaining
        /// readers. A false from either of the first two returns at once, so none of the later
        /// readers are resolved or registered.
        /// </summary>
        public bool Initialize()
        {
            if (!Load())
            {
                return false;
            }

            if (!InitializeProjectServiceReader())
            {
                return false;
            }

            // Uses & rather than &&, so every reader is resolved, registered and initialized in
            // this left-to-right order even after one fails. The result is true only if all
            // sixteen return true. Example: if the graphical reader fails, the panel through
            // global-action readers still run and Initialize returns false. An exception from any
            // reader is not caught here and ends the chain.
            return InitializeTargetServiceReader()
                          & InitializeGraphicalServiceReader()
                          & InitializePanelServiceReader()
                          & InitializeNavigationServiceReader()
                          & InitializeLanguageServiceReader()
                          & InitializeVariableTypeServiceReader()
                          & InitializeVariableServiceReader()
                          & InitializeAlarmServiceReader()
                          & InitializeIoManagerServiceReader()
                          & InitializeConnectionServiceReader()
                          & InitializeDataLoggingServiceReader()
                          & InitializeConverterServiceReader()
                          & InitializeSecurityServiceReader()
                          & InitializeResourceServiceReader()
                          & InitializeRecipeServiceReader()
                          & InitializeGlobalActionServiceReader();
        }

        /// <summary>
        /// Follows the same steps as the other reader methods: resolve by implementation type,
        /// register under the interface, then Initialize. Because registration comes before
        /// Initialize, a reader that fails to load is still left in the locator.
        /// </summary>
        private bool InitializeAlarmServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            // The explicit cast throws InvalidCastException if the locator returns an object that
            // does not implement the interface. That exception propagates out of Initialize.
            IAlarmServiceReader reader = (IAlarmServiceReader)_serviceLocator.ResolveDependency(typeof(AlarmServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load alarm xml");

                return false;
            }

            // Elapsed time is logged only on success. A failed load logs just the error message.
            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Alarm service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs after the IO manager reader in Initialize's chain and before the data-logging
        /// reader.
        /// </summary>
        private bool InitializeConnectionServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IConnectionServiceReader reader = (IConnectionServiceReader)_serviceLocator.ResolveDependency(typeof(ConnectionServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load Connection service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Connection service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs between the data-logging and security readers in the chain.
        /// </summary>
        private bool InitializeConverterServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            IConverterServiceReader reader = (IConverterServiceReader)_serviceLocator.ResolveDependency(typeof(ConverterServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load converter service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Converter service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs between the connection and converter readers in the chain.
        /// </summary>
        private bool InitializeDataLoggingServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IDataLoggingServiceReader reader = (IDataLoggingServiceReader)_serviceLocator.ResolveDependency(typeof(DataLoggingServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load data logging xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Data Logging service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Last reader in the chain, so it runs even when any earlier reader has failed.
        /// </summary>
        private bool InitializeGlobalActionServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IGlobalActionServiceReader globalActionReader = (IGlobalActionServiceReader)_serviceLocator.ResolveDependency(typeof(GlobalActionServiceReader));
            _serviceLocator.RegisterInstance(globalActionReader);
            if (!globalActionReader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load global action service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Global action service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Second in the chain, directly after the target reader.
        /// </summary>
        private bool InitializeGraphicalServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IGraphicalServiceReader reader = (IGraphicalServiceReader)_serviceLocator.ResolveDependency(typeof(GraphicalServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                // project likely has no panels
                Helper.Log(EventLogEntryType.Error, "Could not load graphical service XML");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Graphical service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs between the alarm and connection readers.
        /// </summary>
        private bool InitializeIoManagerServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            IIoManagerServiceReader reader = (IIoManagerServiceReader)_serviceLocator.ResolveDependency(typeof(IoManagerServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load IOManager service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"IO Manager service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs after the navigation reader and before the variable-type reader.
        /// </summary>
        private bool InitializeLanguageServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            ILanguageServiceReader reader = (ILanguageServiceReader)_serviceLocator.ResolveDependency(typeof(LanguageServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load language xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Language service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Comes after the panel reader and before the language reader.
        /// </summary>
        private bool InitializeNavigationServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            INavigationServiceReader reader = (INavigationServiceReader)_serviceLocator.ResolveDependency(typeof(NavigationServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                // project likely has no navigations.
                Helper.Log(EventLogEntryType.Error, "Could not load navigation service XML");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Navigation service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// IPanelServiceReader does not derive from IServiceReader. It declares its own Initialize,
        /// so the same resolve, register and initialize steps apply.
        /// </summary>
        private bool InitializePanelServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IPanelServiceReader reader = (IPanelServiceReader)_serviceLocator.ResolveDependency(typeof(PanelServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load panels xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Navigation service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// The result is kept in _projectServiceReader instead of a local. A failure here stops
        /// Initialize before any further reader is touched.
        /// </summary>
        private bool InitializeProjectServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            _projectServiceReader = (IProjectServiceReader)_serviceLocator.ResolveDependency(typeof(ProjectServiceReader));
            // Registered as IProjectServiceReader, the field's declared type.
            _serviceLocator.RegisterInstance(_projectServiceReader);
            if (!_projectServiceReader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load project service XML");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Project service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Second to last in the chain, before the global-action reader.
        /// </summary>
        private bool InitializeRecipeServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IRecipeServiceReader reader = (IRecipeServiceReader)_serviceLocator.ResolveDependency(typeof(RecipeServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load RecipeService.XAML");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Recipe Service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs between the security and recipe readers.
        /// </summary>
        private bool InitializeResourceServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IResourceServiceReader reader = (IResourceServiceReader)_serviceLocator.ResolveDependency(typeof(ResourceServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load resource service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Resource service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs between the converter and resource readers.
        /// </summary>
        private bool InitializeSecurityServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            ISecurityServiceReader reader = (ISecurityServiceReader)_serviceLocator.ResolveDependency(typeof(SecurityServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load security service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Security service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");
            return true;
        }


        /// <summary>
        /// First reader in the &amp; chain in Initialize.
        /// </summary>
        private bool InitializeTargetServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            ITargetServiceReader targetReader = (ITargetServiceReader)_serviceLocator.ResolveDependency(typeof(TargetServiceReader));
            _serviceLocator.RegisterInstance(targetReader);
            if (!targetReader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load target service XML");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information, $"Project Target loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Runs after the variable-type reader and before the alarm reader.
        /// </summary>
        private bool InitializeVariableServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IVariableServiceReader reader = (IVariableServiceReader)_serviceLocator.ResolveDependency(typeof(VariableServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load variable xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information,  $"Variable service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");
            return true;
        }

        /// <summary>
        /// Runs directly before the variable reader.
        /// </summary>
        private bool InitializeVariableTypeServiceReader()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            IVariableTypeServiceReader reader = (IVariableTypeServiceReader)_serviceLocator.ResolveDependency(typeof(VariableTypeServiceReader));
            _serviceLocator.RegisterInstance(reader);
            if (!reader.Initialize())
            {
                Helper.Log(EventLogEntryType.Error, "Could not load variable type service xml");

                return false;
            }

            stopwatch.Stop();
            Helper.Log(EventLogEntryType.Information,$"Variable type service loaded. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");

            return true;
        }

        /// <summary>
        /// Registers three services in a fixed order: build mode, codec factory, then the package
        /// service. The first two are therefore already in the locator when the package service is
        /// resolved. Success is judged only by the file check at the end, not by anything the
        /// unpack call reports.
        /// </summary>
        private bool Load()
        {
            IBuildModeService buildMode = (IBuildModeService)_serviceLocator.ResolveDependency(typeof(BuildModeService));
            _serviceLocator.RegisterInstance(buildMode);

            ICodecServiceFactory codecService = (ICodecServiceFactory)_serviceLocator.ResolveDependency(typeof(CodecServiceFactory));
            _serviceLocator.RegisterInstance(codecService);

            IUnpackService packageService = (IUnpackService)_serviceLocator.ResolveDependency(typeof(CompatibilityPackageService));
            _serviceLocator.RegisterInstance(packageService);

            Helper.Log(EventLogEntryType.Information, "Unpacking package.");

            packageService.UnpackOrCreateProjectFile(true);

            Helper.Log(EventLogEntryType.Information, "Package unpacked.");
            // If UnpackOrCreateProjectFile throws, neither this Close nor the file check runs, and
            // the exception leaves Initialize.
            packageService.Close();
            // Example: with CurrentProjectCachePath C:\cache\p1 the checked file is
            // C:\cache\p1\project\Project.XML. The backslash is literal, so the relative part is
            // Windows-style.
            return File.Exists(Path.Combine(ProjectLocationService.CurrentProjectCachePath, "project\\" + "Project.XML"));
        }
    }
}
