/*
 * Runs a migration from a legacy project into the newer project model, with file checks around it.
 * The constructor gives each instance its own service locator and registers the locator and the
 * logger in it. LoadLegacyProject and LoadBRASANOProject build the two project objects against
 * that locator. MigrateProjectToBRASANO registers the migration services and then runs them in a
 * fixed order. SaveProject and GenerateSimulationFiles work on the loaded target project, so a
 * successful LoadBRASANOProject has to come before them. Progress percentages from every step go
 * through the static Helper to the reporter given to the constructor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using Bellero.LanreLix.Classes.V24;
using Bellero.LanreLix.Classes.V30;
using System.Runtime.InteropServices.ComTypes;

namespace Bellero.LanreLix.Classes
{
    /// <summary>
    ///   BrasanoMigrate Class
    /// </summary>
    public class BrasanoMigrate : IBrasanoMigrate
    {
        /// <summary>
        /// One locator per instance, shared by both project objects and by every migration service.
        /// Services built by ResolveDependency take their constructor arguments from the instances
        /// registered here.
        /// </summary>
        readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// Both fields stay null until the matching load method runs. Each load replaces the field
        /// with a new project object.
        /// </summary>
        IV24Project _v24Project;
        IV30Project _v30Project;

        /// <summary>
        /// BrasanoMigrate Class constructor
        /// </summary>
        /// <param name="eventLogger"> Logger </param>
        /// <param name="progress"> Migration Process Progress Reporter </param>
        public BrasanoMigrate(ILogger eventLogger, IProgress<ProgressInformation> progress)
        {
            // Static helper state is set here, so a later BrasanoMigrate instance redirects progress
            // and logging for all services.
            Helper.Initialize(progress, eventLogger);
            // The locator registers itself under IServiceLocator, because field type fixes the
            // generic argument. ResolveDependency can then pass it to constructors that take
            // IServiceLocator, as GlobalActionServiceMigrate and MigrateProjectService do.
            _serviceLocator = new ServiceLocator();
            _serviceLocator.RegisterInstance(_serviceLocator);
            // RegisterInstance ignores null, so a null logger leaves ILogger unregistered.
            _serviceLocator.RegisterInstance(eventLogger);
        }

        /// <summary>
        ///   Closes Projects
        /// </summary>
        public void CloseProject()
        {
            // The target project closes before the legacy one. The null-conditional calls make
            // this a no-op for a project that was never loaded.
            _v30Project?.Close();
            _v24Project?.Close();
        }


        /// <summary>
        ///   GenerateSimulationFiles
        /// </summary>
        /// <param name="runtimeFilesPath"></param>
        /// <returns></returns>
        public bool GenerateSimulationFiles(string runtimeFilesPath)
        {
            var stopwatch = Stopwatch.StartNew();
            // Requires LoadBRASANOProject to have run first; _v30Project is otherwise null.
            var result = _v30Project.GenerateSimulationFiles(runtimeFilesPath);
            stopwatch.Stop();
            // The elapsed time goes only into this log line. The result from the target project is
            // returned as it is.
            Helper.Log(EventLogEntryType.Information, $"Finished generating simulation files. Elapsed: {stopwatch.ElapsedMilliseconds} ms.");
            return result;
        }

        /// <summary>
        ///   Gets the ProjectVersion from project file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public ProjectType GetProjectVersion(string path)
        {
            // Unknown is what comes back when the archive has none of the three checked parts, or
            // when any step throws.
            var projectType = ProjectType.Unknown;
            try
            {
                // The current package service writes a plain zip that its "_metadata" entry marks.
                using (var zip = ZipFile.OpenRead(path))
                {
                    // A package archive is also a zip file, so a package without a "_metadata"
                    // entry passes this check and reaches the part tests below.
                    if (zip.GetEntry("_metadata") != null)
                    {
                        return ProjectType.Current;
                    }
                }

                // Otherwise the file must be an Open Packaging Conventions archive; anything else
                // throws and ends as Unknown.
                using (var archive = Package.Open(path, FileMode.Open, FileAccess.Read))
                {
                    // Order matters: "/project/Project.XML" is tested before the root
                    // "/Project.XML", so an archive with both counts as Legacy.
                    if (archive.PartExists(new Uri(@"/project/Project.XML", UriKind.Relative)))
                    {
                        projectType = ProjectType.Legacy;
                    }
                    else if (archive.PartExists(new Uri(@"/Project.dat", UriKind.Relative)))
                    {
                        // With no "/project/Project.XML" part, a root "/Project.dat" part marks
                        // the current format.
                        projectType = ProjectType.Current;
                    }
                    else if (archive.PartExists(new Uri(@"/Project.XML", UriKind.Relative)))
                    {
                        // A root "/Project.XML" part with neither of the parts tested above is
                        // recognised but reported as Unsupported.
                        projectType = ProjectType.Unsupported;
                    }
                }
            }
            catch (Exception)
            {
                // Only a fixed message is logged, without the exception. A missing file, a locked
                // file and a bad format all end the same way, as Unknown.
                Helper.Log(EventLogEntryType.Error, "Unable to open source file.");
            }
            return projectType;
        }  
 
        
        /// <summary>
        ///  Checks if File path has valid permission.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsFileAndFolderHasValidPermissions(string filePath)
        {
            // Write access is probed by creating a randomly named file in the target's directory.
            // Only UnauthorizedAccessException and IOException turn into false; any other
            // exception type propagates to the caller.
            try
            {
                //Create some random file
                var fileName = Path.Combine(Path.GetDirectoryName(filePath) + "\\", Path.GetRandomFileName());
                // Buffer size 1 and DeleteOnClose make the probe file disappear when the empty
                // using block disposes the stream, so a true result leaves nothing behind.
                using (File.Create(fileName, 1, FileOptions.DeleteOnClose))
                {

                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if File path is valid .
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsValidPath(string path)
        {
            // A null or empty path, or one that does not name an existing file, returns false
            // before any length check.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return false;
            }

            // The path is rebuilt without its extension, so the extension never counts toward the
            // limit. Example: "C:\Projects\Plant.lgx" becomes "C:\Projects\Plant".
            var fileNameWithPath = Path.Combine(Path.GetDirectoryName(path) + "\\", Path.GetFileNameWithoutExtension(path));

            //If path is more than 260 character- Build is failing
            return fileNameWithPath.Count() < 256;
        }

        /// <summary>
        ///   LoadLegacyProject
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public bool LoadLegacyProject(string sourcePath)
        {
            // The legacy project must be loaded before MigrateProjectToBRASANO, since the services
            // read from it through the locator.
            _v24Project = new V24Project(_serviceLocator, sourcePath);
            // Loading the legacy project reports 1%, ahead of MigrateProjectToBRASANO's 5%.
            Helper.ReportProgress(1, "Initializing legacy project");
            // The result is whatever Initialize returns. A false result leaves _v24Project set
            // anyway.
            return _v24Project.Initialize();
        }

        /// <summary>
        ///   Loads a project of type BRASANO.
        /// </summary>
        /// <param name="sourcePath">BRASANO project file path.</param>
        /// <param name="domainLayer">DomainLayer</param>
        /// <returns></returns>
        public bool LoadBRASANOProject(string sourcePath = null, IDomainLayer domainLayer=null)
        {
            // Stays false unless LoadProject returns true. An exception from the constructor or
            // from the load also leaves it false.
            var fileLoaded = false;
            try
            {
                // domainLayer defaults to null and is passed on unchanged.
                _v30Project = new V30Project(domainLayer, _serviceLocator);
                // A whitespace-only path is treated like a missing one, so both take the
                // LoadProject(null) branch.
                fileLoaded = string.IsNullOrWhiteSpace(sourcePath) ? _v30Project.LoadProject(null) : _v30Project.LoadProject(sourcePath);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The caller sees only the false return.
                Helper.Log(EventLogEntryType.Error,  ex.Message);
            }

            return fileLoaded;
        }

        /// <summary>
        ///   MigrateProjectToBRASANO
        /// </summary>
        public void MigrateProjectToBRASANO()
        {
            // Migration progress runs from 5% up to the 99% and 100% reported by SaveProject.
            Helper.ReportProgress(5, "Migration process started...");

            // This line reaches the text log only after FileLogger.SetFilePath has been called.
            // Before that the write fails silently.
            global::LanreLix.FileLogger.Log(EventLogEntryType.Information, "Migration process started...");

            // Services are registered on every call. Concrete types are never cached by
            // ResolveDependency, so each call builds new service objects and replaces the previous
            // registrations.
            RegisterServices();


            var stopwatch = Stopwatch.StartNew();
            
            // A service missing from the locator resolves to null and would fail here. Every
            // service called below is registered by RegisterServices.
            _serviceLocator.Resolve<IMigrateServiceProject>().Migrate();
            var migrateTarget = _serviceLocator.Resolve<IMigrateServiceTarget>();
            migrateTarget.Migrate();
            _serviceLocator.Resolve<IDeviceServicesMigrate>().Migrate();
            _serviceLocator.Resolve<IMigrateServiceConverter>().Migrate();
            var variableMigrate = _serviceLocator.Resolve<IMigrateServiceVariable>();
            variableMigrate.Migrate();
            _serviceLocator.Resolve<IMigrateServiceLanguage>().Migrate();
            _serviceLocator.Resolve<IMigrateServiceAlarm>().Migrate();
            _serviceLocator.Resolve<IMigrateServiceRecipe>().Migrate();
            _serviceLocator.Resolve<IMigrateServiceDataLogging>().Migrate();
            _serviceLocator.Resolve<IMigrateServicePanel>().Migrate();
            _serviceLocator.Resolve<IMigrateServiceGlobalAction>().Migrate();
            // Variable and target bindings are a second pass that runs after every object-creating
            // Migrate call. Moving these two calls earlier changes which migrated objects exist
            // when they run.
            variableMigrate.MigrateBindings();
            migrateTarget.MigrateBindings();
            // Security is the last step of the migration.
            _serviceLocator.Resolve<IMigrateServiceSecurity>().Migrate();
        }

        /// <summary>
        ///   Save the project to KV path
        /// </summary>
        /// <param name="destinationPath"></param>
        public void SaveProject(string destinationPath)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            

            // Saving reports 99% before the save and 100% after it, the last two steps of the 0 to
            // 100 scale set in Helper.
            Helper.ReportProgress(99, "Saving project...");

            // Needs a loaded target project; otherwise _v30Project is null here.
            _v30Project.SaveProject(destinationPath);

            Helper.ReportProgress(100, "Opening project...");

            global::LanreLix.FileLogger.Log(EventLogEntryType.Information, "Migration completed successfully. Project saved at location \"" + destinationPath);

        }

        /// <summary>
        /// Register services
        /// </summary>
        void RegisterServices()
        {
            // Holds the name of the registration in progress. It is set before each step, so the
            // crash log names the service whose construction failed.
            string lastMethod = "MigrateServiceTarget";

            try
            {
                // ResolveDependency builds the concrete class from locator instances and the
                // result is registered under its interface. Order therefore matters: a constructor
                // parameter whose interface is not registered yet makes ResolveDependency throw,
                // because an interface has no constructors.
                _serviceLocator.RegisterInstance<IMigrateServiceTarget>((IMigrateServiceTarget)_serviceLocator.ResolveDependency(typeof(MigrateServiceTarget)));

                // Built before the migration services, so any of them that takes
                // IPropertyMapperService can receive this instance. Building it loads the mapping
                // XML, and a missing file fails here.
                lastMethod = "PropertyMapperService";

                //Property Mapper: Service for Mapping the properties from V24 to V30.
                _serviceLocator.RegisterInstance<IPropertyMapperService>((IPropertyMapperService)_serviceLocator.ResolveDependency(typeof(PropertyMapperService)));

                lastMethod = "MigrateProjectService";

                //Project Service.
                _serviceLocator.RegisterInstance<IMigrateServiceProject>((IMigrateServiceProject)_serviceLocator.ResolveDependency(typeof(MigrateProjectService)));

                // The panel service is built before the language, variable and other services that
                // follow.
                lastMethod = "MigratePanelService";

                //Panels and their movements to Screens.
                _serviceLocator.RegisterInstance<IMigrateServicePanel>((IMigrateServicePanel)_serviceLocator.ResolveDependency(typeof(MigratePanelService)));

                //Migration services
                lastMethod = "LanguageServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceLanguage>((IMigrateServiceLanguage)_serviceLocator.ResolveDependency(typeof(LanguageServiceMigrate)));

                lastMethod = "VariableTypeServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceVariableType>((IMigrateServiceVariableType)_serviceLocator.ResolveDependency(typeof(VariableTypeServiceMigrate)));

                lastMethod = "VariableServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceVariable>((IMigrateServiceVariable)_serviceLocator.ResolveDependency(typeof(VariableServiceMigrate)));

                lastMethod = "AlarmServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceAlarm>((IMigrateServiceAlarm)_serviceLocator.ResolveDependency(typeof(AlarmServiceMigrate)));

                lastMethod = "DataLoggingServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceDataLogging>((IMigrateServiceDataLogging)_serviceLocator.ResolveDependency(typeof(DataLoggingServiceMigrate)));

                lastMethod = "ConverterServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceConverter>((IMigrateServiceConverter)_serviceLocator.ResolveDependency(typeof(ConverterServiceMigrate)));

                lastMethod = "RecipeServiceMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceRecipe>((IMigrateServiceRecipe)_serviceLocator.ResolveDependency(typeof(RecipeServiceMigrate)));

                lastMethod = "DeviceServicesMigrate";
                _serviceLocator.RegisterInstance<IDeviceServicesMigrate>((IDeviceServicesMigrate)_serviceLocator.ResolveDependency(typeof(DeviceServicesMigrate)));

                lastMethod = "SecurityServicesMigrate";
                _serviceLocator.RegisterInstance<IMigrateServiceSecurity>((IMigrateServiceSecurity)_serviceLocator.ResolveDependency(typeof(SecurityServicesMigrate)));

                // The graphic object factory and the trigger and operation factories are
                // registered although MigrateProjectToBRASANO calls none of them directly.
                // Services resolved from the locator can use them.
                lastMethod = "GraphicObjectFactory";
                _serviceLocator.RegisterInstance<IGraphicObjectFactory>((IGraphicObjectFactory)_serviceLocator.ResolveDependency(typeof(GraphicObjectFactory)));


                lastMethod = "TriggerActionsMigrate";
                _serviceLocator.RegisterInstance<IMigrateTriggerActions>((IMigrateTriggerActions)_serviceLocator.ResolveDependency(typeof(TriggerActionsMigrate)));


                lastMethod = "MigrateTriggerFactory";
                // Fully qualified names select the factory classes in the V30.TOA namespace.
                _serviceLocator.RegisterInstance<IMigrateTriggerFactory>((IMigrateTriggerFactory)_serviceLocator.ResolveDependency(typeof(V30.TOA.MigrateTriggerFactory)));


                lastMethod = "MigrateOperationsFactory";
                _serviceLocator.RegisterInstance<IMigrateOperationsFactory>((IMigrateOperationsFactory)_serviceLocator.ResolveDependency(typeof(V30.TOA.MigrateOperationsFactory)));

                lastMethod = "GlobalActionsServiceMigrate";
                // Global actions come last, after TriggerActionsMigrate, because
                // GlobalActionServiceMigrate resolves IMigrateTriggerActions when Migrate runs.
                _serviceLocator.RegisterInstance<IMigrateServiceGlobalAction>((IMigrateServiceGlobalAction)_serviceLocator.ResolveDependency(typeof(GlobalActionServiceMigrate)));
            }
            catch (Exception ex)
            {
                // The crash log holds the stack trace and the name of the last service attempted.
                string log = ex.StackTrace + Environment.NewLine;
                log += Environment.NewLine + "Current Service:" + lastMethod;
                // The relative file name puts the log in the current working directory, and each
                // failure overwrites the previous log.
                File.WriteAllText("RegisterServices Crashlog.log", log);

                // A bare throw rethrows the original exception with its stack, so
                // MigrateProjectToBRASANO stops before any Migrate call.
                throw;
            }

        }
    }
}
