/*
 * Reads and writes JSON files under a fixed root directory, given paths relative to it. Read and
 * ReadList return null and Write returns false when the target file does not exist, so none of
 * them creates files; parse failures are logged and turned into null, while write failures are
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bellero.Logging.Services;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Compatibility.ReaderWriter
{
    public class FileReadWrite
    {
        #region Properties

        /// <summary>
        /// Set once by the constructor; GetFullPath resolves every relative path against it.
        /// </summary>
        protected readonly string CurrentProjectCachePath;

        #endregion Properties

        #region Constructor

        public FileReadWrite(string currentProjectCachePath)
        {
            CurrentProjectCachePath = currentProjectCachePath;            
        }

        #endregion Constructor

        #region Methods
        public IDictionary<string, object> Read(string relativePath)
        {
            if (!IsValidPath(relativePath))
            {
                return null;
            }

            // Opening the stream sits outside the try, so an access or sharing error here
            // propagates instead of returning null; FileShare.ReadWrite lets other open handles
            // keep writing.
            using (var inStream = new FileStream(GetFullPath(relativePath), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    // Any result that is not a Dictionary<string, object> makes the as-cast yield
                    // null, without a log entry.
                    return JsonHelper.Deserialize(new StreamReader(inStream).ReadToEnd()) as Dictionary<string, object>;  
                }
                catch (Exception e)
                {
                    LogService.LogError(e);
                    return null;
                }
            }
        }

        public IList<object> ReadList(string relativePath)
        {
            if (!IsValidPath(relativePath))
            {
                return null;
            }

            using (var inStream = new FileStream(GetFullPath(relativePath), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    // Same as Read, but only a List<object> result survives the cast.
                    return JsonHelper.Deserialize(new StreamReader(inStream).ReadToEnd()) as List<object>;
                }
                catch (Exception e)
                {
                    LogService.LogError(e);
                    return null;
                }
            }
        }

        public bool Write(string relativePath, object fileContent)
        {
            if (!IsValidPath(relativePath))
            {
                return false;
            }


            // Any exception from opening, serialising or writing returns false without logging.
            try
            {
                // false means overwrite: the existing file is truncated and replaced by the new
                // JSON.
                using (var outputFile = new StreamWriter(GetFullPath(relativePath), false))
                {
                    var json = JsonHelper.Serialize(fileContent, false);                          
                    outputFile.Write(json);
                }
            }
            catch
            {
                return false;
            }

            return true;            
        }

        private string GetFullPath(string relativePath)
        {
            // A rooted relativePath makes Path.Combine return it unchanged, so the root no longer
            // applies.
            return Path.Combine(CurrentProjectCachePath, relativePath);
        }

        private bool IsValidPath(string relativePath)
        {
            return File.Exists(GetFullPath(relativePath));
        }

        #endregion Methods
    }

}
