/*
 * Target-level limit checks and limit-message creation for simulation, download, project size and
 * struct lists.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public interface ITargetApplicationLimit
    {
        bool CanSimulate();

        void CreateProjectSizeInfo();

        bool CanDownload(string transferPath);

        void CreateStructListMessage(int maxCount);
        void CreateStructListMessage(int minimum, int maximum);
    }
}
