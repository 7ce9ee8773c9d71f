// Stand-in for the system project manager's participant-project API (namespace SE.Swf.Spm): the service
// that creates, opens, locks and publishes a tool's projects inside a system project, and its data types.
// Only the members the designer calls. The facade stand-in serves no such service (no system project is
// open), so the designer's connector finds none and takes its stand-alone paths.
using System.Collections.Generic;

namespace SE.Swf.Spm
{
    public enum SyncState
    {
        InSync,
        Missing
    }

    public interface IParticipantProject
    {
        IParticipantProjectReference ParticipantProjectReference { get; }
        ParticipantProjectType ParticipantProjectType { get; }
    }

    public interface IParticipantProjectState
    {
        IParticipantProject ParticipantProject { get; }
        SyncState ProjectDataState { get; }
    }

    public interface IParticipantProjectFile
    {
        IParticipantProjectReference ParticipantProjectReference { get; }
    }

    public class UserInfo
    {
        public string UserName { get; set; }
    }

    public interface ILockInfo
    {
        bool IsLocked { get; }
        UserInfo UserInfo { get; }
    }

    public class ParticipantProjectType
    {
        public ParticipantProjectType(string toolId, string name, List<string> fileExtensions)
        {
            ToolId = toolId;
            Name = name;
            FileExtensions = fileExtensions;
        }

        public string ToolId { get; }
        public string Name { get; }
        public List<string> FileExtensions { get; }
    }

    public class ParticipantProjectProperties
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ParticipantProjectType ParticipantProjectType { get; set; }
    }

    public class ParticipantProjectFileProperties
    {
        public string RelativePath { get; set; }
        public bool IsShared { get; set; }
    }

    public interface IParticipantProjectService
    {
        IParticipantProject CreateProject(ISystemProjectReference systemProjectReference,
            ParticipantProjectProperties properties, string workingCopyPath);
        IParticipantProject FindProject(IParticipantProjectReference participantProjectReference);
        IParticipantProject GetProject(IParticipantProjectReference participantProjectReference);
        string GetProjectFilesRootFolderPath(IParticipantProjectReference participantProjectReference);
        void UpdateSharedDataInWorkingCopy(IParticipantProjectReference participantProjectReference);
        IParticipantProjectReference CreateWorkingCopy(IParticipantProjectReference participantProjectReference,
            string workingCopyPath);
        void UpdateInRepository(IParticipantProjectReference participantProjectReference);
        ILockInfo GetLockInfo(IParticipantProjectReference participantProjectReference);
        void LockProject(IParticipantProjectReference participantProjectReference);
        void UnlockProject(IParticipantProjectReference participantProjectReference);
        IEnumerable<IParticipantProjectFile> GetProjectFiles(IParticipantProjectReference participantProjectReference);
        void AddProjectFile(IParticipantProjectReference participantProjectReference,
            ParticipantProjectFileProperties properties);
        IEnumerable<IParticipantProjectState> RetrieveProjects(ISystemProjectReference systemProjectReference,
            string workingCopyPath);
    }
}
