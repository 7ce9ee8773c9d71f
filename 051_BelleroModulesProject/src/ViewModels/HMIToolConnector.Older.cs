/*
 * Lets this tool join a system project: the currently open tool project can be added as a
 * participant project, or an existing participant project can be checked out and opened. Every
 * operation gets IParticipantProjectService through the invoke context held on the shared
 * ISystemModeProperties object. That object also carries the tracked participant project
 * reference, which the publish, lock, state and file-registration calls all read. PerformAction is
 * the entry point. ADD runs AddCurrentParticipantProject (create, save, publish, lock) and SELECT
 * runs OpenParticipantProject (working copy, open event, lock). Both then mark system mode through
 * SetSystemModeProperties, and the before/after hooks forward to callbacks on the invoke context.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using SE.Swf;
using SE.Swf.Spm;
using System.Linq;


namespace Bellero.Modules.Project.ViewModels
{
    /// <summary>
    /// IHMIToolConnector
    /// </summary>
    public class HMIToolConnector : IHMIToolConnector, IToolConnector
    {
        /// <summary>
        /// Read only in PerformAction, where the current project file name decides whether an
        /// unsaved project must be saved first.
        /// </summary>
        private readonly IApplicationEnvService _appEnvService;

        /// <summary>
        /// Container taken from the application resources; it is used only in the constructor, to
        /// resolve ptn.
        /// </summary>
        private readonly IUnityContainer ioc;

        /// <summary>
        /// Shared properties object holding the invoke context (service access, current project
        /// path, callbacks), the tracked participant project reference and the system-mode flag;
        /// most methods read the reference from it, so it must be set before publishing or locking.
        /// </summary>
        private readonly ISystemModeProperties ptn;

        /// <summary>
        /// Value of the AppName setting, also copied into ptn.ToolId; a participant project is
        /// openable here only when its type's ToolId equals this.
        /// </summary>
        private readonly string toolId;

        /// <summary>
        /// Value of the SupportedFileExtension setting, used both as the single extension of the
        /// created participant project type and in the "*" + extension search pattern when opening
        /// a working copy.
        /// </summary>
        private readonly string toolProjectExtension;
        /// <summary>
        /// Local copy of system mode, set to true by SetSystemModeProperties; PerformAction returns
        /// ptn.IsSystemMode, not this field.
        /// </summary>
        private bool _isSystemMode;


        /// <summary>
        /// HMIToolConnector
        /// </summary>
        /// <param name="systemProjectExplorerInvokeContext">systemProjectExplorerInvokeContext</param>
        /// <param name="appEnvService">appEnvService</param>
        public HMIToolConnector(SystemProjectExplorerInvokeContext systemProjectExplorerInvokeContext, IApplicationEnvService appEnvService)
        {
            // The resource is cast with as, so a missing or differently typed resource leaves ioc
            // null and the Resolve call below throws.
            ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            ptn = ioc.Resolve<ISystemModeProperties>();
            toolId = ptn.ToolId = Convert.ToString(ConfigurationManager.AppSettings["AppName"], CultureInfo.InvariantCulture);
            toolProjectExtension = Convert.ToString(ConfigurationManager.AppSettings["SupportedFileExtension"], CultureInfo.InvariantCulture);
            // Stores the caller's context on the shared object so every later service lookup and
            // callback goes through it.
            ptn.SystemProjectExplorerInvokeContext = systemProjectExplorerInvokeContext;
            _appEnvService = appEnvService;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is system mode
        /// </summary>
        public bool IsSystemMode
        {
            get
            {
                return _isSystemMode;
            }
            set
            {
                _isSystemMode = value;
            }
        }

        /// <summary>
        /// AddCurrentParticipantProject
        /// </summary>
        /// <param name="systemProjectReference">systemProjectReference</param>
        /// <returns>IParticipantProject</returns>
        public IParticipantProject AddCurrentParticipantProject(ISystemProjectReference systemProjectReference)
        {
            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            List<string> projectExtension = new List<string>();
            projectExtension.Add(toolProjectExtension);
            // The participant project is named after the current project's file name
            // (C:\Work\Line1.ext gives Line1.ext), typed with this tool's id and extension, and
            // created under the shared working-copy folder.
            IParticipantProject participantProject = participantProjectService.CreateProject(systemProjectReference, new ParticipantProjectProperties { Name = Path.GetFileName(ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject), Description = "System Project", ParticipantProjectType = new ParticipantProjectType(toolId, "HMIProject", projectExtension) }, GetWorkingCopyPath());
            // When creation returns null, nothing is saved, published or locked, and null is
            // returned.
            if (participantProject != null)
            {
                // The project files folder is created if missing so the save-as callback below has
                // a target folder.
                string filePath = participantProjectService.GetProjectFilesRootFolderPath(participantProject.ParticipantProjectReference, null);
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }

                ptn.SystemProjectExplorerInvokeContext.ParticipantProjectPath = filePath;
                participantProjectService.UpdateSharedDataInWorkingCopy(participantProject.ParticipantProjectReference);

                // The save-as callback gets the project files folder, the current project's name
                // without extension (twice), its directory and true, so the current project is
                // written into the participant folder before anything is published.
                ptn.SystemProjectExplorerInvokeContext.SaveAsCallBack.Invoke(filePath, Path.GetFileNameWithoutExtension(ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject), Path.GetDirectoryName(ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject), Path.GetFileNameWithoutExtension(ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject), true);

                // Must come before BeforePublish and SaveToRepository, which register the project
                // file and update the repository through ptn.ParticipantProjectReference;
                // otherwise they would act on a null or earlier reference.
                ptn.ParticipantProjectReference = participantProject.ParticipantProjectReference;

                // BeforePublish registers the project file and SaveToRepository tries again; the
                // duplicate check in AddProjectFileToTheSystem turns the second attempt into a
                // no-op.
                BeforePublish(participantProject.ParticipantProjectReference);
                SaveToRepository(filePath);

                AfterPublish(participantProject.ParticipantProjectReference);

                try
                {
                    // A locking failure is only written to the console; the created project is
                    // still returned.
                    participantProjectService.LockProject(participantProject.ParticipantProjectReference);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            
            return participantProject;
        }

        /// <summary>
        /// AfterGetChanges
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        public void AfterGetChanges(IParticipantProjectReference participantProjectReference)
        {
            // After getting changes, the same AfterPublish callback used after publishing runs.
            ptn.SystemProjectExplorerInvokeContext.AfterPublish.Invoke();
        }

        /// <summary>
        /// AfterPublish
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        public void AfterPublish(IParticipantProjectReference participantProjectReference)
        {
            ptn.SystemProjectExplorerInvokeContext.AfterPublish.Invoke();
        }

        /// <summary>
        /// BeforeGetChanges
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        public void BeforeGetChanges(IParticipantProjectReference participantProjectReference)
        {
            // Before getting changes only the BeforePublish callback runs; unlike BeforePublish,
            // no project file is registered.
            ptn.SystemProjectExplorerInvokeContext.BeforePublish.Invoke();
        }

        /// <summary>
        /// BeforePublish
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        public void BeforePublish(IParticipantProjectReference participantProjectReference)
        {
            // The callback runs first, then the current project file is registered in the tracked
            // participant project; registration does nothing when no reference is tracked.
            ptn.SystemProjectExplorerInvokeContext.BeforePublish.Invoke();
            AddProjectFileToTheSystem();
        }

        /// <summary>
        /// CanAddParticipantProject
        /// </summary>
        /// <returns>bool</returns>
        public bool CanAddParticipantProject()
        {
            // Adding needs an open project, because its path supplies the participant project's
            // name and file.
            return ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject != null;
        }

        /// <summary>
        /// CanGetChanges
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        /// <returns>bool</returns>
        public bool CanGetChanges(IParticipantProjectReference participantProjectReference)
        {
            return true;
        }

        /// <summary>
        /// CanOpenParticipantProject
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        /// <returns>bool</returns>
        public bool CanOpenParticipantProject(IParticipantProjectReference participantProjectReference)
        {
            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            // FindProject is tried first, and GetProject is used when it returns null.
            IParticipantProject material = participantProjectService.FindProject(participantProjectReference) ?? participantProjectService.GetProject(participantProjectReference);

            string message;
            // Checks run in order: a DELETED state, any error while fetching state, or the
            // reference already being the tracked one each rule out opening; a state that cannot
            // be found (null) passes the first check.
            IParticipantProjectState participantProjectState = this.FetchParticipantProjectState(participantProjectReference, participantProjectService, out message);
            if (participantProjectState?.ProjectDataState == SyncState.DELETED)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            if (ptn.ParticipantProjectReference != null && ptn.ParticipantProjectReference.Equals(participantProjectReference))
            {
                return false;
            }
            // Only after those checks does the tool id decide, so a project created by another
            // tool returns false.
            return material?.ParticipantProjectType.ToolId == toolId;
        }

        /// <summary>
        /// CanPublish
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        /// <returns>bool</returns>
        public bool CanPublish(IParticipantProjectReference participantProjectReference)
        {
            // Publishing is allowed only for the reference currently tracked in ptn, compared with
            // Equals.
            return ptn.ParticipantProjectReference != null && ptn.ParticipantProjectReference.Equals(participantProjectReference);
        }

        /// <summary>
        /// CanSelectSystemProject
        /// </summary>
        /// <param name="systemProjectReference">systemProjectReference</param>
        /// <returns>bool</returns>
        public bool CanSelectSystemProject(ISystemProjectReference systemProjectReference)
        {
            return false;
        }

        /// <summary>
        /// GetWorkingCopyPath
        /// </summary>
        /// <returns>string</returns>
        public string GetWorkingCopyPath()
        {
            // Working copies go to SystemProjectWorkingDirectory under the user's Personal
            // (Documents) folder; it is created on first use, and every caller gets the same path.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\SystemProjectWorkingDirectory");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// IsProjectUpdated
        /// </summary>
        /// <param name="message">message</param>
        /// <returns>bool</returns>
        public bool IsProjectUpdated(out string message)
        {
            // The message stays empty unless fetching the state fails.
            message = string.Empty;
            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            if (participantProjectService != null && ptn.ParticipantProjectReference != null)
            {
                IParticipantProjectState participantProjectState = this.FetchParticipantProjectState(ptn.ParticipantProjectReference, participantProjectService, out message);
                if (!string.IsNullOrEmpty(message))
                {
                    return false;
                }

                // True only when the tracked project's state is Changed; a missing state, any
                // other state or a fetch error gives false.
                return participantProjectState != null && participantProjectState.ProjectDataState == SyncState.Changed;
            }

            // With no service or no tracked reference, the result is not updated and the message
            // is empty.
            message = string.Empty;
            return false;
        }

        /// <summary>
        /// OnlySystemSelectionModeAllowed
        /// </summary>
        /// <returns>bool</returns>
        public bool OnlySystemSelectionModeAllowed()
        {
            return false;
        }

        /// <summary>
        /// OpenParticipantProject
        /// </summary>
        /// <param name="participantProjectReference">participantProjectReference</param>
        /// <returns>IParticipantProjectReference</returns>
        public IParticipantProjectReference OpenParticipantProject(IParticipantProjectReference participantProjectReference)
        {
            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            if (participantProjectService != null)
            {
                // A locked project is not opened; the null result makes PerformAction call
                // CanOpenLockedProject.
                ILockInfo lockInfo = participantProjectService.GetLockInfo(participantProjectReference);
                if (lockInfo?.IsLocked == true)
                {
                    return null;
                }

                // The steps below use the working copy reference, not the one passed in, and that
                // is the reference returned.
                IParticipantProjectReference participantProjectWorkingCopyReference = participantProjectService.CreateWorkingCopy(participantProjectReference, GetWorkingCopyPath());
                string filePath = participantProjectService.GetProjectFilesRootFolderPath(participantProjectWorkingCopyReference, null);
                if (Directory.Exists(filePath))
                {
                    // Only the top-level folder is searched; when several files match, the first
                    // entry of the array from Directory.GetFiles is opened.
                    string[] fileName = Directory.GetFiles(filePath, "*" + toolProjectExtension, SearchOption.TopDirectoryOnly);
                    string selectedFile = null;
                    if (fileName.Any())
                    {
                        selectedFile = fileName[0];
                    }

                    if (!string.IsNullOrEmpty(selectedFile))
                    {
                        // The path goes through the static PathConstants value and is cleared as
                        // soon as Publish returns, so code reading it afterwards sees null.
                        PathConstants.ProjectFilePathOpenedWithApplication = selectedFile;
                        this.ptn.SystemProjectExplorerInvokeContext.EventAggregator?.GetEvent<ProjectOpenedOnApplicationStart>().Publish(PathConstants.ProjectFilePathOpenedWithApplication);
                        PathConstants.ProjectFilePathOpenedWithApplication = null;
                    }

                    // The lock is taken only when the files folder exists; otherwise the working
                    // copy reference is returned unlocked.
                    if (participantProjectWorkingCopyReference != null)
                    {
                        participantProjectService.LockProject(participantProjectWorkingCopyReference);
                    }
                }

                return participantProjectWorkingCopyReference;
            }

            // Without a service nothing is opened, and null sends PerformAction to the
            // locked-project path.
            return null;
        }

        /// <summary>
        /// PerformAction
        /// </summary>
        /// <param name="toolOperation">toolOperation</param>
        /// <returns>bool</returns>
        public bool PerformAction(IToolOperation toolOperation)
        {
            // Only ADD and SELECT act; REMOVE, UPDATE and any other kind fall through and just
            // report the current mode.
            switch (toolOperation.OperationKind)
            {
                case OperationKind.ADD:
                    if (toolOperation.SystemProjectReference != null)
                    {
                        // A current file name starting with "_-~temp" (any case) makes
                        // SaveNewProject run first, so the participant project is created from a
                        // saved project path.
                        if (_appEnvService.CurrentProjectFileName.StartsWith("_-~temp", StringComparison.OrdinalIgnoreCase))
                        {
                            ptn.SystemProjectExplorerInvokeContext.SaveNewProject();
                        }

                        IParticipantProject participantProject = this.AddCurrentParticipantProject(toolOperation.SystemProjectReference);
                        // System mode is set even when creation returned null; the tracked
                        // reference then becomes null.
                        this.SetSystemModeProperties(participantProject?.ParticipantProjectReference);
                    }

                    break;
                case OperationKind.SELECT:
                    if (toolOperation.ParticipantProjectReference != null)
                    {
                        IParticipantProjectReference obj = this.OpenParticipantProject(toolOperation.ParticipantProjectReference);
                        if (obj == null)
                        {
                            // A null result (locked, or no service) calls the context's
                            // CanOpenLockedProject and leaves system mode unchanged.
                            ptn.SystemProjectExplorerInvokeContext.CanOpenLockedProject();
                        }
                        else
                        {
                            this.SetSystemModeProperties(obj);
                        }
                    }

                    break;
                case OperationKind.REMOVE:
                    break;
                case OperationKind.UPDATE:
                    break;
                default:
                    break;
            }

            // Returns the shared flag, so an operation that did nothing reports whatever mode was
            // set earlier.
            return ptn.IsSystemMode;
        }

        /// <summary>
        /// SaveToRepository
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>string</returns>
        public string SaveToRepository(string path)
        {
            // Returns an empty string on success or the exception message from UpdateInRepository;
            // file registration and the service lookup run outside the try.
            string message = string.Empty;
            AddProjectFileToTheSystem();

            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            try
            {
                participantProjectService.UpdateInRepository(ptn.ParticipantProjectReference);
            }
            catch (Exception exception)
            {
                message = exception.Message;
            }

            return message;
        }

        /// <summary>
        /// UnlockSystemProject
        /// </summary>
        /// <param name="systemProjectExplorerInvokeContext">systemProjectExplorerInvokeContext</param>
        /// <returns>string</returns>
        public string UnlockSystemProject(SystemProjectExplorerInvokeContext systemProjectExplorerInvokeContext)
        {
            string message = string.Empty;

            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            if (participantProjectService != null)
            {
                try
                {
                    // Unlocking is attempted only when GetLockInfo reports IsLocked; an unlock
                    // exception becomes the returned message.
                    if (this.IsSystemProjectUnlocked())
                    {
                        try
                        {
                            participantProjectService.UnlockProject(ptn.ParticipantProjectReference);
                        }
                        catch (Exception exception)
                        {
                            message = exception.Message;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any other exception is written to the console and also returned as the
                    // message.
                    Console.WriteLine(exception);
                    message = exception.Message;
                }
            }

            return message;
        }

        public bool IsSystemProjectUnlocked()
        {
            ILockInfo lockInfo = this.GetLockInfo();
            // True when lock info exists and its IsLocked is set; null lock info, including from a
            // failed lookup, gives false.
            return lockInfo != null && lockInfo.IsLocked;
        }

        public ILockInfo GetLockInfo()
        {
            try
            {
                // Any exception, for example a missing service or a null tracked reference, is
                // caught and reported as null.
                return ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value.GetLockInfo(ptn.ParticipantProjectReference);
            }
            catch
            {
                return null;
            }
        }

        private void AddProjectFileToTheSystem()
        {
            IParticipantProjectService participantProjectService = ptn.SystemProjectExplorerInvokeContext.SystemFacade.Services.GetService<IParticipantProjectService>().Value;
            if (ptn.ParticipantProjectReference != null)
            {
                IParticipantProject participantProject = participantProjectService.GetProject(ptn.ParticipantProjectReference);
                // Equals decides whether the file is already registered, so repeated publishes do
                // not add it twice.
                if (participantProject != null && !participantProjectService.GetProjectFiles(participantProject.ParticipantProjectReference).Any(x => Equals(x.ParticipantProjectReference, participantProject.ParticipantProjectReference)))
                {
                    // The registered relative path is only the current project's file name, and
                    // the file is marked as not shared.
                    participantProjectService.AddProjectFile(participantProject.ParticipantProjectReference, new ParticipantProjectFileProperties { RelativePath = Path.GetFileName(ptn.SystemProjectExplorerInvokeContext.CurrentOpenProject), IsShared = false });
                }
            }
        }

        private IParticipantProjectState FetchParticipantProjectState(IParticipantProjectReference participantProjectReference, IParticipantProjectService ppService, out string message)
        {
            try
            {
                // A null reference yields a null state and an empty message without calling the
                // service.
                if (participantProjectReference != null)
                {
                    // Retrieves the participant states of the reference's system project for the
                    // working folder and takes the first whose project Id equals the given Id; a
                    // null service skips the call through ?. and yields null.
                    IParticipantProjectState participantProjectStates = ppService?.RetrieveProjects(participantProjectReference.SystemProjectReference, this.GetWorkingCopyPath()).FirstOrDefault(p => p.ParticipantProject != null && p.ParticipantProject.ParticipantProjectReference.Id.Equals(participantProjectReference.Id));
                    message = string.Empty;
                    return participantProjectStates;
                }
            }
            catch (Exception exp)
            {
                // Callers treat a non-empty message as failure, whatever the returned state.
                message = exp.Message;
                return null;
            }

            message = string.Empty;
            return null;
        }

        private void SetSystemModeProperties(IParticipantProjectReference ppReference)
        {
            // The reference and both system-mode flags are set together; the reference may be
            // null.
            this.ptn.ParticipantProjectReference = ppReference;
            this.ptn.IsSystemMode = true;
            this.IsSystemMode = true;
        }
    }
}
