/*
 * Declares a single download step that collects into the given output path.
 */
namespace Bellero.DomainLayer.Interface.Services.Download
{
    public interface IDownloadService
    {
        void Collect(string outputPath);
    }
}
