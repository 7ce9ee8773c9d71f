/*
 * Reads a per-user registry switch that tells DownloadWorker whether to keep a downloaded file
 * whose signature check failed.
 */
using System;
using Microsoft.Win32;

namespace JaldeMex.SesuBrick
{
    public class SharedBrickHelpers
    {
        public static bool KeepFilesWithBadSignature()
        {
            bool keepFilesWithBadSignature = false;
            try
            {
                using (
                    var key =
                        Registry.CurrentUser.OpenSubKey(@"Software\ExampleVendor\Software Update"))
                {
                    if (key != null)
                    {
                        // Only a string value equal to "true" in any letter case turns the switch
                        // on. A non-string value makes the cast throw InvalidCastException, which
                        // is caught below.
                        var keepFilesSetting = (string)key.GetValue("KeepFilesWithBadSignature");
                        if (keepFilesSetting != null &&
                            string.Equals(keepFilesSetting, "true", StringComparison.OrdinalIgnoreCase))
                        {
                            keepFilesWithBadSignature = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is discarded, so any registry failure leaves the result false.
                ex.ToString();
            }
            return keepFilesWithBadSignature;
        }
    }
}
