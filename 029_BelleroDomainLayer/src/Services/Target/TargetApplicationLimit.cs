using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.Target
{
    /// <summary>
    /// The target's limit on the project size (ProjectFileSize, in megabytes: the size of the files
    /// that a simulation or a download takes) and the messages of the structure lists.
    /// </summary>
    public class TargetApplicationLimit : ITargetApplicationLimit
    {
        private readonly IApplicationLimits _applicationLimit;
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;

        public TargetApplicationLimit(IApplicationLimits applicationLimit, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _applicationLimit = applicationLimit;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        /// <summary>
        /// The project's files (its cache folder) fit the limit.
        /// </summary>
        public bool CanSimulate()
        {
            var locationService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>() as IProjectLocationService;
            return FitsProjectSize(locationService?.CurrentProjectCachePath);
        }

        /// <summary>
        /// The files to transfer (a file or a folder) fit the limit.
        /// </summary>
        public bool CanDownload(string transferPath)
        {
            return FitsProjectSize(transferPath);
        }

        public void CreateProjectSizeInfo()
        {
            ShowMessage("APPLICATION_LIMIT_PROJECT_SIZE", _applicationLimit.ProjectFileSize);
        }

        public void CreateStructListMessage(int maxCount)
        {
            ShowMessage("APPLICATION_LIMIT_STRUCT_LIST", maxCount);
        }

        public void CreateStructListMessage(int minimum, int maximum)
        {
            ShowMessage("APPLICATION_LIMIT_STRUCT_LIST", minimum, maximum);
        }

        private bool FitsProjectSize(string path)
        {
            long size = 0;
            if (File.Exists(path))
            {
                size = new FileInfo(path).Length;
            }
            else if (Directory.Exists(path))
            {
                size = new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(x => x.Length);
            }

            return size <= _applicationLimit.ProjectFileSize * 1024L * 1024L;
        }

        private void ShowMessage(string key, params object[] values)
        {
            string messageFormat = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + key);
            _applicationLimitMessageService.ShowMessage(string.Format(CultureInfo.InvariantCulture, messageFormat, values));
        }
    }
}
