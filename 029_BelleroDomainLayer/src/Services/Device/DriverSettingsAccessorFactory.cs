/*
 * Provides an IDriverSettingsAccessor whose methods check their path arguments and otherwise hand
 * the work to XmlHelper. An empty path or a file that does not exist yields an empty dictionary or
 * false, and XmlHelper is not called. Create returns a new instance each time, and the accessor
 * holds no state of its own.
 */
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Device
{
    [CoverageExclude]
    internal static class DriverSettingsAccessorFactory
    {
        public static IDriverSettingsAccessor Create()
        {
            return new DriverSettingsAccessorCore();
        }

        [CoverageExclude]
        private class DriverSettingsAccessorCore : IDriverSettingsAccessor
        {
            public IDictionary<string, System.Tuple<string, string>> BuildDriverList(string filePath)
            {
                if (string.IsNullOrEmpty(filePath) || File.Exists(filePath) == false)
                {
                    return new Dictionary<string, System.Tuple<string, string>>();
                }

                return XmlHelper.BuildDriverList(filePath);
            }

            public IDictionary<string, IDictionary<string, object>> CreateDriverDictionary(string filePath)
            {
                if (string.IsNullOrEmpty(filePath) || File.Exists(filePath) == false)
                {
                    return new Dictionary<string, IDictionary<string, object>>();
                }

                return XmlHelper.CreateDriverDictionary(filePath);
            }

            /// <summary>
            /// Unlike the other methods, this one does not check its paths; they go straight to
            /// XmlHelper.CreateFile.
            /// </summary>
            public IEnumerable<string> CreateFile(IEnumerable<DirectoryInfo> directories, string filePath, string correctVersion, System.Func<string, string> driverExists, System.Func<string, string> getDriverConfig)
            {
                var result = XmlHelper.CreateFile(directories, filePath, correctVersion, driverExists, getDriverConfig);

                var filesNotUpgradedList = new List<string>();
                // On failure, the result's Messages are returned as the list of files not
                // upgraded. On success the list is empty, so an empty return means success.
                if (result.IsSuccess == false)
                {
                    filesNotUpgradedList.AddRange(result.Messages);
                }

                return filesNotUpgradedList;
            }

            public bool IsValidVersion(string filePath, string correctVersionString)
            {
                // The path and the expected version string must both be non-empty and the file
                // must exist; otherwise the result is false.
                if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(correctVersionString) || File.Exists(filePath) == false)
                {
                    return false;
                }

                return XmlHelper.IsValidVersion(filePath, correctVersionString);
            }
        }
    }
}
