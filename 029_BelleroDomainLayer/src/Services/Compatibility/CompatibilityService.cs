/*
 * Backs up a project file under a free numbered name and runs the project migrations that apply to
 * the loaded version. BackupProjectFile fills a missing directory, name or extension from the
 * source path or fixed defaults, and copies to a name from FindUnusedFileName when the target
 * already exists. Convert and ConvertAfterload both go through GetConverters, which rebuilds the
 * version converters on each call and keeps those from the newest version ProjectVersion has
 * reached onward; ConvertAfterload also clears DoConvert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Services.Compatibility.Migrations.VersionMigration;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Logging.Services;

namespace Bellero.DomainLayer.Services.Compatibility
{
    public class CompatibilityService : CoreServiceBase, ICompatibilityService
    {
        #region Fields

        private readonly IServiceFileHelper _serviceFileHelper;

        /// <summary>
        /// Rebuilt on every GetConverters call, so each Convert or ConvertAfterload works with
        /// fresh converter instances.
        /// </summary>
        private List<ICompatibilityProjectConvert> _converterMapper;
        /// <summary>
        /// Matches an underscore and digits with no digit anywhere after them, that is the last
        /// numeric suffix: in "plant_1_2" it matches "_2".
        /// </summary>
        private static readonly Regex _fileVersionRex = new Regex(@"_(\d+)(?!.*\d)");
        /// <summary>
        /// Appended only when the cleaned name does not already contain it, so a backup of a backup
        /// keeps a single marker.
        /// </summary>
        private const string BackupString = "_backup";
        #endregion Fields

        #region Properties

        /// <summary>
        /// Only written here by ConvertAfterload, which sets it to false once the after-load
        /// migrations have run.
        /// </summary>
        public bool? DoConvert { get; set; }
        /// <summary>
        /// Decides which converters GetConverters returns; a null value never compares as reaching
        /// the first converter version, so all of them run.
        /// </summary>
        public Version ProjectVersion { get; set; }

        #endregion Properties

        #region Constructor
        public CompatibilityService(IServiceFileHelper serviceFileHelper)
        {
            if (serviceFileHelper == null)
            {
                throw new ArgumentNullException();
            }

            _serviceFileHelper = serviceFileHelper;

        }
        #endregion Constructor

        #region Override
        internal override ServiceType ServiceType => ServiceType.CompatibilityService;

        #endregion Override

        #region Methods

        #region Public Method

        /// <param name="sourcePath">Source path of the file, that was loaded</param>
        /// <param name="destinationPath">Path, where the file should be saved on new version</param>
        /// <returns>result of process</returns>
        public bool BackupProjectFile(string sourcePath, string destinationPath = "")
        {
            var ext = string.Empty;
            var filename = string.Empty;
            var directory = string.Empty;
            // A blank destination means the backup is taken next to the source file, from the
            // source path itself.
            if (string.IsNullOrWhiteSpace(destinationPath))
            {
                destinationPath = sourcePath;
            }
            try
            {
                ext      = Path.GetExtension(destinationPath)?.TrimStart('.');
                filename = Path.GetFileNameWithoutExtension(destinationPath);
                directory = Path.GetDirectoryName(destinationPath);
            }
            catch (Exception ex)
            {
                LogService.LogError(ex);
            }

            // Fallbacks: directory from the source path or the application base directory, name
            // from the source path or "project", extension "vxdz".
            if (string.IsNullOrWhiteSpace(directory))
            {
                directory = string.IsNullOrWhiteSpace(sourcePath)
                    ? AppDomain.CurrentDomain.BaseDirectory
                    : Path.GetDirectoryName(sourcePath);
            }

            if (string.IsNullOrWhiteSpace(filename))
            {
                filename = string.IsNullOrWhiteSpace(sourcePath) ? "project" : Path.GetFileNameWithoutExtension(sourcePath);
            }

            if (string.IsNullOrWhiteSpace(ext))
            {
                ext = "vxdz";
            }

            var destinationFilePath = Path.Combine(directory, $"{filename}.{ext}");
            // An existing file is kept and copied to a numbered backup, e.g. "plant.vxdz" becomes
            // "plant_backup_1.vxdz" or, if that exists, "plant_backup_2.vxdz".
            if (_serviceFileHelper.IsFileExist(destinationFilePath))
            {
                destinationFilePath = FindUnusedFileName(directory, filename, ext);
                try
                {
                    if (ProjectPathValidationHelper.IsPathTooLong(destinationFilePath, false))
                    {
                        return false;
                    }
                    _serviceFileHelper.Copy(destinationPath, destinationFilePath);
                }
                catch (Exception ex)
                {
                    // The returned name is discarded here; a failed copy is logged and ends in
                    // returning false.
                    LogService.LogError(ex);
                    FindUnusedFileName(directory, filename, ext);
                    return false;
                }
            }
            else
            {
                // When no file exists yet, only the length of destinationPath is checked and the
                // directory is created; no copy is made.
                if (ProjectPathValidationHelper.IsPathTooLong(destinationPath, false))
                {
                    return false;
                }
                _serviceFileHelper.CreateDirectory(directory);
            }

            // Runs after either branch: a read-only source has that attribute cleared before true
            // is returned.
            if (ProjectPathValidationHelper.IsProjectFileReadOnly(sourcePath, false))
            {
                ProjectPathValidationHelper.RemoveReadOnlyAttribute(sourcePath);
            }


            return true;
        }

        public void Convert()
        {
            foreach (var item in GetConverters())
            {
                item.Convert();
            }
        }

        public void ConvertAfterload()
        {
            foreach (var item in GetConverters())
            {
                item.ConvertAfterload();
            }
            DoConvert = false;
        }
        #endregion Public Method
        #region Private Methods

        private static string FindUnusedFileName(string directoryPath, string fileName, string extension)
        {
            // The old suffix is stripped and the counter starts one above it: "plant_3" gives
            // "plant_backup_4", "plant_backup_1" gives "plant_backup_2"; the loop below probes
            // File.Exists directly and joins with a backslash.
            var fileVersion = FindVersionNumber(fileName);
            //Remove _filVersionNumber
            var cleanFileName = _fileVersionRex.Replace(fileName, string.Empty);
            if (!cleanFileName.Contains(BackupString))
            {
                cleanFileName += BackupString;
            }

            var fullPath = $"{directoryPath}\\{cleanFileName}_{++fileVersion}.{extension}";
            while (File.Exists(fullPath))
            {
                fullPath = $"{directoryPath}\\{cleanFileName}_{++fileVersion}.{extension}";
            }

            return fullPath;

        }

        private static int FindVersionNumber(string fileName)
        {
            var results = _fileVersionRex.Matches(fileName);
            if (results.Count <= 0)
            {
                return 0;
            }

            // "_12" becomes " 12", which int.TryParse accepts despite the leading space; an
            // unparsable or overflowing number yields 0.
            return int.TryParse(results[0].ToString().Replace('_', ' '), out var version) ? version : 0;
        }
        /// <summary>
        ///     Gets convert action for each version
        /// </summary>
        private IEnumerable<ICompatibilityProjectConvert> GetConverters()
        {
            _converterMapper = new List<ICompatibilityProjectConvert>
            {
                 new Compatibility_V3_0_0_0(AppEnvironmentService.CurrentProjectCachePath) 
                ,new Compatibility_3_0_20_400(AppEnvironmentService.CurrentProjectCachePath)
                ,new Compatibility_3_1_100_27(AppEnvironmentService.CurrentProjectCachePath)
            };
            Version fromVersion = _converterMapper.First().CompatibilityVersion;

            for (int index = 0; index < _converterMapper.Count; index++)
            {
                Version item = _converterMapper[index].CompatibilityVersion;
                if (!(ProjectVersion >= item))
                {
                    break;
                }

                fromVersion = item;
            }

            return _converterMapper.Where(x => x.CompatibilityVersion >= fromVersion);
        }
        #endregion Private Methods

        #endregion Methods
    }
}
