/*
 * Connects this tool to a system-project host. It creates participant projects for the tool
 * project that is currently open, opens them from the repository into a local working copy, and
 * reports lock and sync state. The host's invoke context, the project service and the current
 * participant reference all live on the shared system-mode properties object, so most methods read
 * and write that shared state. Creating goes through AddCurrentParticipantProject, which saves,
 * registers, publishes and locks the project. Opening goes through OpenParticipantProject, which
 * releases the caller's own lock, makes a working copy, opens its first tool file and locks it
 * again. PerformAction sends host operations down these paths and records the resulting reference.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Modules.Project.Helper;
using Bellero.UI.Shared.Defines;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using SE.Swf;
using SE.Swf.Spm;

namespace Bellero.Modules.Project.ViewModels;

public class HmiToolConnector : IHmiToolConnector
{
    /// <summary>
    /// The open project path is compared against this name plus the app's project extension. When
    /// it matches, the project is treated as temporary and PerformAction saves it before creating a
    /// participant project.
    /// </summary>
    private const string DefaultProjectName = "_-~temp";

    private readonly IAppEnvService _appEnvService;
    private readonly IProjectT2TService _projectT2TService;

    private readonly ISystemModeProperties _systemModeProperties;

    private readonly string _toolId;

    private readonly string _toolProjectExtension;

    public HmiToolConnector(IAppEnvService appEnvService, IProjectT2TService projectT2TService,
        ISystemModeProperties systemModeProperties)
    {
        _appEnvService = appEnvService;
        _projectT2TService = projectT2TService;
        _systemModeProperties = systemModeProperties;
        // Reads the tool id and the supported project extension from the app settings. The tool id
        // is also written into the shared system-mode properties, so any code reading ToolId there
        // sees the same value.
        _toolId = _systemModeProperties.ToolId = Convert.ToString(ConfigurationManager.AppSettings["AppName"], CultureInfo.InvariantCulture);
        _toolProjectExtension = Convert.ToString(ConfigurationManager.AppSettings["SupportedFileExtension"], CultureInfo.InvariantCulture);
    }

    public bool IsSystemMode { get; set; }

    /// <summary>
    /// Looked up on every access rather than cached, so it follows whatever facade is currently on
    /// the invoke context. It is null when the facade is null, and IsProjectUpdated is the only
    /// caller that checks for that.
    /// </summary>
    private IParticipantProjectService ParticipantProjectService =>
        _systemModeProperties.SystemProjectExplorerInvokeContext.SystemFacade?.Services
            .GetService<IParticipantProjectService>().Value;

    public IParticipantProject AddCurrentParticipantProject(ISystemProjectReference systemProjectReference)
    {
        // The new project is named after the open project's file name and typed with this tool's
        // id and its single supported extension.
        var toolProjectExtensions = new List<string> {_toolProjectExtension};
        var properties = new ParticipantProjectProperties
        {
            Name = Path.GetFileName(_systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject),
            Description = "System Project",
            ParticipantProjectType = new ParticipantProjectType(_toolId, "HMIProject",
                toolProjectExtensions)
        };

        // The service creates the project under the working copy root. A null result returns
        // before any folder, callback or shared state is touched.
        var participantProject = ParticipantProjectService.CreateProject(systemProjectReference, properties,
            GetWorkingCopyPath());

        if (participantProject is null)
        {
            return null;
        }

        var projectDirectoryPath =
            ParticipantProjectService.GetProjectFilesRootFolderPath(participantProject.ParticipantProjectReference);

        if (!Directory.Exists(projectDirectoryPath))
        {
            Directory.CreateDirectory(projectDirectoryPath);
        }

        // Stored on the invoke context before the save-as callback, so the host knows where the
        // tool project will now live.
        _systemModeProperties.SystemProjectExplorerInvokeContext.ParticipantProjectPath = projectDirectoryPath;

        ParticipantProjectService.UpdateSharedDataInWorkingCopy(participantProject.ParticipantProjectReference);
        // Asks the host to save the open project into the participant project's folder under its
        // current file name. The third argument is the folder the file came from.
        _systemModeProperties.SystemProjectExplorerInvokeContext.SaveAsCallBack(projectDirectoryPath,
            Path.GetFileName(_systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject),
            Path.GetDirectoryName(_systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject));

        // This must be set before BeforePublish and AfterPublish run, because both act only when
        // the reference passed to them equals this stored one. Otherwise the host hooks and the
        // file registration would be skipped.
        _systemModeProperties.ParticipantProjectReference = participantProject.ParticipantProjectReference;

        // Publishing wraps SaveToRepository in the host's before and after hooks. Any repository
        // error comes back as a message, which is discarded here.
        BeforePublish(participantProject.ParticipantProjectReference);
        SaveToRepository(projectDirectoryPath, participantProject.ParticipantProjectReference);
        AfterPublish(participantProject.ParticipantProjectReference);

        try
        {
            // A failure to lock is swallowed, so the created project is still returned.
            ParticipantProjectService.LockProject(participantProject.ParticipantProjectReference);
        }
        // ReSharper disable once EmptyGeneralCatchClause
        catch
        {
        }

        return participantProject;
    }

    public void AfterGetChanges(IParticipantProjectReference participantProjectReference)
    {
        // Unlike AfterPublish, this notifies the host for any reference, not only the current one.
        _systemModeProperties.SystemProjectExplorerInvokeContext.AfterPublish();
    }

    public void AfterPublish(IParticipantProjectReference participantProjectReference)
    {
        if (_systemModeProperties.ParticipantProjectReference is not null &&
            _systemModeProperties.ParticipantProjectReference.Equals(participantProjectReference))
        {
            _systemModeProperties.SystemProjectExplorerInvokeContext.AfterPublish();
        }
    }

    public void BeforeGetChanges(IParticipantProjectReference participantProjectReference)
    {
        _systemModeProperties.SystemProjectExplorerInvokeContext.BeforePublish();
    }

    public void BeforePublish(IParticipantProjectReference participantProjectReference)
    {
        if (_systemModeProperties.ParticipantProjectReference is not null &&
            _systemModeProperties.ParticipantProjectReference.Equals(participantProjectReference))
        {
            _systemModeProperties.SystemProjectExplorerInvokeContext.BeforePublish();
            // This makes sure the tool project file is registered before the repository update
            // that normally follows.
            AddProjectFileToTheSystem(participantProjectReference);
        }
    }

    public bool CanAddParticipantProject()
    {
        return _systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject is not null;
    }

    public bool CanGetChanges(IParticipantProjectReference participantProjectReference)
    {
        return true;
    }

    /// <summary>
    /// Opening is refused when the project is Missing, when fetching its state produced an error
    /// message, or when it is already the current participant project. Otherwise it is allowed only
    /// if the project's tool id equals this tool's. A null state with no message passes the first
    /// two checks.
    /// </summary>
    public bool CanOpenParticipantProject(IParticipantProjectReference participantProjectReference)
    {
        // If it is deleted, we cannot open
        var ppProject = ParticipantProjectService.FindProject(participantProjectReference) ??
                        ParticipantProjectService.GetProject(participantProjectReference);

        var participantProjectState = FetchParticipantProjectState(participantProjectReference, out var message);

        if (participantProjectState?.ProjectDataState == SyncState.Missing)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(message))
        {
            return false;
        }

        // If the system is already opened don't open again from project selection
        if (_systemModeProperties.ParticipantProjectReference is not null &&
            _systemModeProperties.ParticipantProjectReference.Equals(participantProjectReference))
        {
            return false;
        }

        return ppProject?.ParticipantProjectType.ToolId == _toolId;
    }

    /// <summary>
    /// Publishing is allowed when no lock is held, or when the lock holder's user name equals the
    /// current OS user name. A lock that carries no user info blocks it.
    /// </summary>
    public bool CanPublish(IParticipantProjectReference participantProjectReference)
    {
        var ppReference = participantProjectReference;
        var currentUser = Environment.UserName;

        var lockInfo = ParticipantProjectService.GetLockInfo(ppReference);

        if (lockInfo is not null && lockInfo.IsLocked)
        {
            return lockInfo.UserInfo?.UserName == currentUser;
        }

        return true;
    }

    public bool CanSelectSystemProject(ISystemProjectReference systemProjectReference)
    {
        return false;
    }

    /// <summary>
    /// Creates the folder if needed and returns it: SystemProjectWorkingDirectory under the user's
    /// personal folder. Path.Combine with one argument returns it unchanged, so the backslash in
    /// the interpolated string is the only separator.
    /// </summary>
    public string GetWorkingCopyPath()
    {
        var participantProjectDirectory =
            Path.Combine(@$"{Environment.GetFolderPath(Environment.SpecialFolder.Personal)}\SystemProjectWorkingDirectory");

        if (!Directory.Exists(participantProjectDirectory))
        {
            Directory.CreateDirectory(participantProjectDirectory);
        }

        return participantProjectDirectory;
    }

    /// <summary>
    /// Returns true only when a service and a current reference exist, the state fetch raised no
    /// error, and the state is InSync. A fetch error is handed back through message.
    /// </summary>
    public bool IsProjectUpdated(out string message)
    {
        message = string.Empty;

        if (ParticipantProjectService is not null && _systemModeProperties.ParticipantProjectReference is not null)
        {
            var participantProjectState =
                FetchParticipantProjectState(_systemModeProperties.ParticipantProjectReference, out message);

            if (!string.IsNullOrEmpty(message))
            {
                return false;
            }

            return participantProjectState is { ProjectDataState: SyncState.InSync };
        }

        message = string.Empty;
        return false;
    }

    public bool OnlySystemSelectionModeAllowed()
    {
        return false;
    }

    public async Task<IParticipantProjectReference> OpenParticipantProject(
        IParticipantProjectReference participantProjectReference)
    {
        var currentUser = Environment.UserName;

        // A lock held by another user makes this return null, which PerformAction turns into the
        // host's locked-project prompt. A lock held by the current user is released first so it
        // can be taken again below. UnlockSystemProject checks the lock state of the stored
        // current reference, not of this one.
        var lockInfo = ParticipantProjectService.GetLockInfo(participantProjectReference);

        if (lockInfo is not null && lockInfo.IsLocked)
        {
            if (lockInfo.UserInfo?.UserName != currentUser)
            {
                return null;
            }

            UnlockSystemProject(participantProjectReference);
        }

        var localParticipantProjectReference =
            ParticipantProjectService.CreateWorkingCopy(participantProjectReference, GetWorkingCopyPath());

        var projectDirectoryPath =
            ParticipantProjectService.GetProjectFilesRootFolderPath(localParticipantProjectReference);

        // Without a files folder there is nothing to open, so the working copy reference is
        // returned without locking it.
        if (!Directory.Exists(projectDirectoryPath))
        {
            return localParticipantProjectReference;
        }

        // Only the top-level folder is searched. When there are several matches, the first entry
        // returned by GetFiles is opened.
        var applicationFiles = Directory.GetFiles(projectDirectoryPath, "*" + _toolProjectExtension,
            SearchOption.TopDirectoryOnly);
        string applicationFile = null;

        if (applicationFiles.Any())
        {
            applicationFile = applicationFiles[0];
        }

        if (!string.IsNullOrEmpty(applicationFile))
        {
            // The path is exposed through the static PathConstants only while the open call runs,
            // and it is cleared afterwards.
            PathConstants.ProjectFilePathOpenedWithApplication = applicationFile;

            await _projectT2TService.OpenSystemProjectAsync(PathConstants.ProjectFilePathOpenedWithApplication)
                .ConfigureAwait(true);
            PathConstants.ProjectFilePathOpenedWithApplication = null;
        }

        if (localParticipantProjectReference is not null)
        {
            ParticipantProjectService.LockProject(localParticipantProjectReference);
        }

        return localParticipantProjectReference;
    }

    /// <summary>
    /// Every operation kind returns the system-mode flag. Create and open set it to true through
    /// SetSystemModeProperties when they succeed, while save, close and all other kinds only report
    /// it.
    /// </summary>
    public async Task<bool> PerformAction(IToolOperation toolOperation)
    {
        if (toolOperation is null)
        {
            return false;
        }

        switch (toolOperation.OperationKind)
        {
            case OperationKind.CreateProject:

                if (toolOperation.SystemProjectReference is null)
                {
                    break;
                }

                // A temporary unsaved project is saved first, so the participant project is
                // created from a named file.
                if (_systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject.EndsWith(
                        $"{DefaultProjectName}{_appEnvService.ProjectFileExtension}", StringComparison.OrdinalIgnoreCase))
                {
                    await _projectT2TService.SaveSystemProjectAsync().ConfigureAwait(true);
                }

                var createdParticipantProject = AddCurrentParticipantProject(toolOperation.SystemProjectReference);

                if (createdParticipantProject is null)
                {
                    break;
                }

                // When the participant project is created, the system is to be opened
                SetSystemModeProperties(createdParticipantProject.ParticipantProjectReference);

                break;
            case OperationKind.OpenProject:

                if (toolOperation.ParticipantProjectReference is null)
                {
                    break;
                }

                var participantProjectReference =
                    await OpenParticipantProject(toolOperation.ParticipantProjectReference).ConfigureAwait(true);

                if (participantProjectReference is null)
                {
                    // The open failed because another user holds the lock, so the host is told to
                    // handle the locked project.
                    _systemModeProperties.SystemProjectExplorerInvokeContext.CanOpenLockedProject();
                    break;
                }

                // When project is selected from the list in kickstart dialog
                SetSystemModeProperties(participantProjectReference);
                break;
            default:
                return _systemModeProperties.IsSystemMode;
            case OperationKind.SaveProject:
            case OperationKind.Close:
                return _systemModeProperties.IsSystemMode;
        }

        return _systemModeProperties.IsSystemMode;
    }

    /// <summary>
    /// Registers the project file if needed and then pushes it to the repository. Returns the
    /// exception message on failure, or an empty string on success.
    /// </summary>
    public string SaveToRepository(string path, IParticipantProjectReference participantProjectReference)
    {
        var message = string.Empty;
        AddProjectFileToTheSystem(participantProjectReference);

        try
        {
            ParticipantProjectService.UpdateInRepository(participantProjectReference);
        }
        catch (Exception e)
        {
            message = e.Message;
        }

        return message;
    }

    /// <summary>
    /// Returns an empty string on success or when the stored current project is not locked.
    /// Otherwise it returns the unlock exception's message.
    /// </summary>
    public string UnlockSystemProject(IParticipantProjectReference participantProjectReference)
    {
        var message = string.Empty;

        if (IsSystemProjectLocked())
        {
            try
            {
                ParticipantProjectService.UnlockProject(participantProjectReference);
            }
            catch (Exception e)
            {
                message = e.Message;
            }
        }

        return message;
    }

    public bool IsSystemProjectLocked()
    {
        // Any exception while reading the lock info, including one from a null service or
        // reference, counts as not locked.
        try
        {
            var lockInfo = ParticipantProjectService.GetLockInfo(_systemModeProperties.ParticipantProjectReference);
            return lockInfo is not null && lockInfo.IsLocked;
        }
        // ReSharper disable once EmptyGeneralCatchClause
        catch
        {
            return false;
        }
    }

    public bool IsSystemProjectDeletedFromRepository()
    {
        var participantProjectState =
            FetchParticipantProjectState(_systemModeProperties.ParticipantProjectReference, out var message);
        // A null state, a Missing sync state or any fetch error all count as deleted. A null
        // current reference therefore also reads as deleted, because the fetch returns null for
        // it.
        return participantProjectState is null || participantProjectState.ProjectDataState == SyncState.Missing ||
               !string.IsNullOrEmpty(message);
    }

    private void AddProjectFileToTheSystem(IParticipantProjectReference participantProjectReference)
    {
        // Acts only for the current participant project. The stored reference must be non-null
        // here because Equals is called on it.
        if (!_systemModeProperties.ParticipantProjectReference.Equals(participantProjectReference))
        {
            return;
        }

        var participantProject = ParticipantProjectService.GetProject(participantProjectReference);

        if (participantProject is null)
        {
            return;
        }

        // True when none of the listed files belongs to this project reference, and also when the
        // list is empty. In that case the open project's file name is added as an unshared file,
        // so a project that already has its file is not registered twice.
        var hasNoProjectFiles = ParticipantProjectService.GetProjectFiles(participantProject.ParticipantProjectReference)
            .All(x => !Equals(x.ParticipantProjectReference, participantProject.ParticipantProjectReference));

        if (hasNoProjectFiles)
        {
            ParticipantProjectService.AddProjectFile(participantProject.ParticipantProjectReference,
                new ParticipantProjectFileProperties
                {
                    RelativePath =
                        Path.GetFileName(_systemModeProperties.SystemProjectExplorerInvokeContext.CurrentOpenProject),
                    IsShared = false
                });
        }
    }

    /// <summary>
    /// Searches the system project's participant projects, retrieved against the working copy root,
    /// for one with the same Id. A null reference gives null with an empty message. An exception
    /// gives null with its message, which every caller treats as failure.
    /// </summary>
    private IParticipantProjectState FetchParticipantProjectState(IParticipantProjectReference participantProjectReference, out string message)
    {
        try
        {
            if (participantProjectReference is not null)
            {
                var participantProjectState = ParticipantProjectService
                    .RetrieveProjects(participantProjectReference.SystemProjectReference, GetWorkingCopyPath())
                    .FirstOrDefault(p => p.ParticipantProject is not null &&
                                         p.ParticipantProject.ParticipantProjectReference.Id
                                             .Equals(participantProjectReference.Id));
                message = string.Empty;
                return participantProjectState;
            }
        }
        catch (Exception ex)
        {
            message = ex.Message;
            return null;
        }

        message = string.Empty;
        return null;
    }

    /// <summary>
    /// Sets the flag both on the shared properties and on this connector, and makes the reference
    /// current so the publish hooks and lock checks target it.
    /// </summary>
    private void SetSystemModeProperties(IParticipantProjectReference ppReference)
    {
        _systemModeProperties.ParticipantProjectReference = ppReference;
        _systemModeProperties.IsSystemMode = true;
        IsSystemMode = true;
    }
}
