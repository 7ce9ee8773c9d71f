/*
 * Works with a driver settings file at a path. It builds driver lists and dictionaries from the
 * file and checks its version string. It creates the file from directories using two
 * string-to-string callbacks supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDriverSettingsAccessor
    {
        IDictionary<string, Tuple<string, string>> BuildDriverList(string filePath);
        IDictionary<string, IDictionary<string, object>> CreateDriverDictionary(string filePath);

        IEnumerable<string> CreateFile(
            IEnumerable<DirectoryInfo> directories, 
            string filePath, 
            string correctVersion, 
            Func<string, string> driverExists, 
            Func<string, string> getDriverConfig);

        bool IsValidVersion(string filePath, string correctVersionString);
    }
}
